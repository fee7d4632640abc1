using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Error pop-up made from UserAuthentication's errorOccuredPrefab; its button closes it.
/// </summary>
public class ErrorOccured : MonoBehaviour
{
    public Text text;

    public void SetText(string _text)
    {
        text.text = _text;
    }

    public void Close()
    {
        AudioManager.instance.Play("Click1");
        Destroy(gameObject);
    }
}
