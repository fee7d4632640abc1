using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The home screen: loads the chosen character on start, shows and hides its panels (each plays a
/// click), and enters a map stage.
/// </summary>
public class HomeManager : MonoBehaviour
{
    public static HomeManager instance;

    [Header("Action Confirm Panel")]
    public GameObject actionConfirmPanel;
    public Text confirmText;
    public Button agreeConfirmButton;

    [Header("Error Panel")]
    public GameObject errorPanel;
    public Text errorText;

    [Header("Loot Panel")]
    public GameObject lootPanel;
    public Text lootNameText;
    public Image lootImage;

    [Header("Crafting Panels")]
    public GameObject craftingPanel;
    public GameObject craftInfoPanel;

    [Header("Other Panels")]
    public GameObject settingsPanel;
    public GameObject reportBugPanel;
    public GameObject mapPanel;

    [Header("Map")]
    // Crystals charged to enter each stage, by the stage index that MapButton.mapIndex counts.
    public int[] stagePrices;

    void Awake()
    {
        if (instance != null)
        {
            Debug.Log("More than one instance of HomeManager found!");
        }
        instance = this;
    }

    /// <summary>
    /// The character's data comes from the server here; UserAuthentication then fills the stats,
    /// looks, abilities and arena panels.
    /// </summary>
    void Start()
    {
        if (!AudioManager.instance.CheckIfIsPlaying("Menu"))
        {
            AudioManager.instance.StopBackgroundMusic();
            AudioManager.instance.Play("Menu");
        }

        UserAuthentication.instance.DBRefreshThisCharacter(GameManager.currentCharacterSlot);
        PvPManager.instance.LoadAdTimers();
    }

    /// <summary>
    /// A map stage button. Like an arena fight, it needs a weapon. The price is taken first; if the
    /// save fails, AttemptSaveAndChangeScene gives it back.
    /// </summary>
    public void EnterStage(int _stageIndex)
    {
        int price = stagePrices[_stageIndex];

        if (Inventory.instance.equippedWeapon == null)
        {
            ShowErrorPanel("You need a weapon before you can enter a stage.");
        }
        else if (Loot.RemoveDust(price))
        {
            GauntletManager.farBackgroundIndex = _stageIndex;
            GauntletManager.terrainIndex = _stageIndex;
            GauntletManager.currentLevelPrice = price;
            BattleManager.isPvP = false;
            AudioManager.instance.Play("Click1");
            UserAuthentication.instance.DBSaveAndChangeScene(GameManager.currentCharacterSlot, "4. Gauntlet");
        }
        else
        {
            ShowErrorPanel("Not enough crystals.");
        }
    }

    /// <summary>
    /// The save on the way out also drops the objects kept across scenes.
    /// </summary>
    public void BackToCharacterSelection()
    {
        AudioManager.instance.Play("Click1");
        UserAuthentication.instance.DBSaveAndChangeScene(GameManager.currentCharacterSlot, "1. CharacterSelection");
    }

    public void ShowActionConfirmPanel()
    {
        actionConfirmPanel.SetActive(true);
        AudioManager.instance.Play("Attention");
    }

    public void HideActionConfirmPanel()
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

    /// <summary>
    /// Shown after an item is crafted or bought, so the crystal count on the stats panel is
    /// refreshed too.
    /// </summary>
    public void ShowLootPanel(string _itemName, Sprite _itemIcon)
    {
        lootPanel.SetActive(true);
        lootNameText.text = _itemName;
        lootImage.sprite = _itemIcon;
        StatsUI.instance.UpdateUI();
    }

    public void HideLootPanel()
    {
        lootPanel.SetActive(false);
        AudioManager.instance.Play("Click1");
    }

    /// <summary>
    /// Also the info panel's back button (Crafting.Back), so the info panel closes.
    /// </summary>
    public void ShowCraftingPanel()
    {
        craftingPanel.SetActive(true);
        craftInfoPanel.SetActive(false);
        AudioManager.instance.Play("Click1");
    }

    public void HideCraftingPanel()
    {
        craftingPanel.SetActive(false);
        craftInfoPanel.SetActive(false);
        AudioManager.instance.Play("Click1");
    }

    /// <summary>
    /// Opened by a craft slot, which plays its own click.
    /// </summary>
    public void ShowCraftInfoPanel()
    {
        craftInfoPanel.SetActive(true);
    }

    public void ShowSettingsPanel()
    {
        settingsPanel.SetActive(true);
        AudioManager.instance.Play("Click1");
    }

    public void HideSettingsPanel()
    {
        settingsPanel.SetActive(false);
        AudioManager.instance.Play("Click1");
    }

    public void ShowReportBugPanel()
    {
        reportBugPanel.SetActive(true);
        AudioManager.instance.Play("Click1");
    }

    public void HideReportBugPanel()
    {
        reportBugPanel.SetActive(false);
        AudioManager.instance.Play("Click1");
    }

    public void ShowMapPanel()
    {
        mapPanel.SetActive(true);
        AudioManager.instance.Play("Click1");
    }

    public void HideMapPanel()
    {
        mapPanel.SetActive(false);
        AudioManager.instance.Play("Click1");
    }

    /// <summary>
    /// Settings toggles. The choice is kept in PlayerPrefs "music" and "sfx" (1 on, 0 off), which
    /// UserAuthentication reads at launch.
    /// </summary>
    public void ToggleMusic()
    {
        AudioManager.backgroundMusicIsOn = !AudioManager.backgroundMusicIsOn;
        PlayerPrefs.SetInt("music", AudioManager.backgroundMusicIsOn ? 1 : 0);

        if (AudioManager.backgroundMusicIsOn)
        {
            AudioManager.instance.Play("Menu");
        }
        else
        {
            AudioManager.instance.StopBackgroundMusic();
        }
    }

    public void ToggleSoundEffects()
    {
        AudioManager.soundEffectsIsOn = !AudioManager.soundEffectsIsOn;
        PlayerPrefs.SetInt("sfx", AudioManager.soundEffectsIsOn ? 1 : 0);
        AudioManager.instance.Play("Click1");
    }
}
