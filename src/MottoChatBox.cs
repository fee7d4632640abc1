/*
 * Deactivates its own game object when MottoChatBoxDisappear is called.
 */
using UnityEngine;

public class MottoChatBox : MonoBehaviour
{
    public void MottoChatBoxDisappear()
    {
        gameObject.SetActive(false);
    }
}
