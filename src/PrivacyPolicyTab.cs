/*
 * Shows or hides the assigned privacyPolicyPanel by setting its active state through two public
 * methods.
 */
using UnityEngine;

public class PrivacyPolicyTab : MonoBehaviour
{
    public GameObject privacyPolicyPanel;

    public void ShowPrivacyPolicyTab()
    {
        privacyPolicyPanel.SetActive(true);
    }

    public void HidePrivacyPolicyTab()
    {
        privacyPolicyPanel.SetActive(false);
    }
}
