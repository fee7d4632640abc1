using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The home screen's stats. Powers, defence and health are PlayerStats' totals, which
/// PlayerStats.RefreshStates works out from Stats and the equipped items.
/// </summary>
public class StatsUI : MonoBehaviour
{
    public static StatsUI instance;

    [Header("Attack and Defence")]
    public Text attackText;
    public Text defenceText;

    [Header("Stats")]
    public Text levelText;
    public Text experienceText;
    public Text statPointsText;
    public Text skillPointsText;
    public Text healthText;
    public Text strengthText;
    public Text dexterityText;
    public Text wisdomText;

    [Header("Loot")]
    public Text crystalsText;
    public Text lootboxesText;

    void Awake()
    {
        if (instance != null)
        {
            Debug.Log("More than one instance of StatsUI found!");
        }
        instance = this;
    }

    /// <summary>
    /// Attack is one hit of the equipped weapon: its damage plus a quarter of the melee or range
    /// power, or an eighth of the magic power, as the auto attacks deal it. No weapon shows 0.
    /// </summary>
    public void UpdateAttackDefence()
    {
        Item weapon = Inventory.instance.equippedWeapon;
        PlayerStats player = PlayerStats.instance;

        int attack = 0;
        if (weapon != null)
        {
            if (weapon.itemSubtype == "Range")
            {
                attack = weapon.attackDamage + player.rangeAttackPower / 4;
            }
            else if (weapon.itemSubtype == "Magic")
            {
                attack = weapon.attackDamage + player.magicAttackPower / 8;
            }
            else
            {
                attack = weapon.attackDamage + player.meleeAttackPower / 4;
            }
        }

        attackText.text = attack.ToString();
        defenceText.text = player.totalDefence.ToString();
    }

    public void UpdateUI()
    {
        levelText.text = "Lvl " + Stats.instance.currentLevel;
        experienceText.text = "XP " + Stats.instance.currentExperience;
        statPointsText.text = Stats.instance.statPoints.ToString();
        skillPointsText.text = Stats.instance.skillPoints.ToString();
        healthText.text = PlayerStats.instance.totalHealth.ToString();
        strengthText.text = Stats.instance.strength.ToString();
        dexterityText.text = Stats.instance.dexterity.ToString();
        wisdomText.text = Stats.instance.wisdom.ToString();
        crystalsText.text = Loot.dustCount.ToString();
        lootboxesText.text = Loot.lootboxesCount.ToString();
    }
}
