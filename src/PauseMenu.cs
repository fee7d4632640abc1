/*
 * Runs the in-level menus. It pauses through Time.timeScale and the static gameIsPaused flag,
 * restarts a stage for a crystal price after confirmation, shows the death, error and confirmation
 * panels, and leaves for other scenes with time restored. Each action plays a sound through
 * AudioManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour
{
    public static PauseMenu instance = null;

    public Button pauseButton;
    public GameObject pauseMenuUI;
    public GameObject rewardPanel;
    public GameObject deathMenu;

    /// <summary>
    /// Static so that other scripts, such as FallingBall's click check, can read it without a
    /// reference.
    /// </summary>
    public static bool gameIsPaused;

    [Header("Error Panel")]
    public GameObject errorPanel;
    public Text errorText;

    public GameObject actionConfirmPanel;
    public Text actionConfirmText;

    void Awake()
    {
        // A second instance logs a message and then replaces the first, so instance points at the
        // newest one.
        if (instance != null)
        {
            Debug.Log("More than one instance of PauseMenu found!");
        }
        instance = this;
    }

    public void PauseGame()
    {
        pauseMenuUI.SetActive(true);
        // A time scale of 0 stops FixedUpdate and scaled time, so physics-driven movement halts
        // while paused.
        Time.timeScale = 0f;
        gameIsPaused = true;
        AudioManager.instance.Play("Click1");
    }

    public void ResumeGame()
    {
        pauseMenuUI.SetActive(false);
        gameIsPaused = false;
        Time.timeScale = 1f;
        AudioManager.instance.Play("Click1");
    }

    public void RestartGame()
    {
        // Hides the panel opened by AttemptRestart, whether or not the payment succeeds.
        actionConfirmPanel.SetActive(false);

        // RemoveDust is given the stage price, and its result picks the branch; on success, time
        // is restored before the transition because timeScale carries over into the next scene.
        if (Loot.RemoveDust(GauntletManager.currentLevelPrice))
        {
            Time.timeScale = 1f;
            Inventory.instance.SaveCharacterData();
            StartCoroutine(Transition.TransitionClose("4. Gauntlet"));
            PlayerStats.instance.RefreshStates();
            gameIsPaused = false;
            AudioManager.instance.Play("Click1");
        }
        else
        {
            // When RemoveDust returns false, the error panel is shown instead of restarting.
            ShowErrorPanel("No more crystals.");
        }
    }

    public void ShowDeathMenu()
    {
        // The pause button is disabled so the game can't be paused over the death menu; time isn't
        // stopped here.
        pauseButton.interactable = false;
        deathMenu.SetActive(true);
        AudioManager.instance.Play("Dead");
    }

    public void ChangeSceneNormalTime(string _sceneName)
    {
        // Time.timeScale carries over between scenes, so it is reset to 1 here; otherwise a scene
        // left from the pause menu would load frozen.
        Time.timeScale = 1f;
        StartCoroutine(Transition.TransitionClose(_sceneName));
        PlayerStats.instance.RefreshStates();
        gameIsPaused = false;
        AudioManager.instance.Play("Click1");
    }

    public void ChangeSceneNormalTimeAndSave(string _sceneName)
    {
        Time.timeScale = 1f;
        PlayerStats.instance.RefreshStates();
        gameIsPaused = false;
        // Saving and the scene change are both handed to DBSaveAndChangeScene, together with the
        // current character slot.
        UserAuthentication.instance.DBSaveAndChangeScene(GameManager.currentCharacterSlot, _sceneName);

        // Match history is also updated, but only when leaving the "5. Battle" scene during a PvP
        // match.
        if (SceneManager.GetActiveScene().name == "5. Battle" && BattleManager.isPvP)
        {
            UserAuthentication.instance.DBUpdateMatchHistory();
        }

        AudioManager.instance.Play("Click1");
    }

    public void AttemptRestart()
    {
        actionConfirmPanel.SetActive(true);
        // The price sits inside rich-text color tags, so it shows in blue when the Text component
        // allows rich text.
        actionConfirmText.text = "Restart stage for <color=blue>" + GauntletManager.currentLevelPrice + " crystals</color>?";
        AudioManager.instance.Play("Attention");
    }

    public void CancelActionConfirmPanel()
    {
        actionConfirmPanel.SetActive(false);
        AudioManager.instance.Play("Click1");
    }

    public void ShowErrorPanel(string _message)
    {
        errorPanel.SetActive(true);
        errorText.text = _message;
        AudioManager.instance.Play("Error");
    }

    public void HideErrorPanel()
    {
        errorPanel.SetActive(false);
        AudioManager.instance.Play("Click1");
    }
}
