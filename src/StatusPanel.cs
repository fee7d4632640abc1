using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The log-in screen's two status lines: sign-in ("Auth") and the game server. UserAuthentication
/// writes them.
/// </summary>
public class StatusPanel : MonoBehaviour
{
    public static StatusPanel instance;

    [Header("Sign In Status")]
    public Text loginStatusText;
    public Image loginStatusIcon;

    [Header("Game Server Status")]
    public Text gameStatusText;
    public Image gameStatusImage;

    void Awake()
    {
        if (instance != null)
        {
            Debug.Log("More than one instance of StatusPanel found!");
        }
        instance = this;
    }
}
