using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The home screen's stats. Attack and defence are worked out from Stats and the equipped items
/// the way Enemy.Start does it for an enemy.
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
        Item armor = Inventory.instance.equippedArmor;

        int meleePower = Stats.instance.strength * 2;
        int rangePower = Stats.instance.dexterity * 2;
        int magicPower = Stats.instance.wisdom * 2;
        int totalDefence = Stats.instance.defence;

        if (armor != null)
        {
            totalDefence = totalDefence + armor.armorValue;
            meleePower = meleePower + armor.meleePowerMod;
            rangePower = rangePower + armor.rangePowerMod;
            magicPower = magicPower + armor.magicPowerMod;
        }

        int attack = 0;
        if (weapon != null)
        {
            meleePower = meleePower + weapon.meleePowerMod;
            rangePower = rangePower + weapon.rangePowerMod;
            magicPower = magicPower + weapon.magicPowerMod;

            if (weapon.itemSubtype == "Range")
            {
                attack = weapon.attackDamage + rangePower / 4;
            }
            else if (weapon.itemSubtype == "Magic")
            {
                attack = weapon.attackDamage + magicPower / 8;
            }
            else
            {
                attack = weapon.attackDamage + meleePower / 4;
            }
        }

        attackText.text = attack.ToString();
        defenceText.text = totalDefence.ToString();
    }

    /// <summary>
    /// Health is max health plus the equipped items' health modifiers.
    /// </summary>
    public void UpdateUI()
    {
        float health = Stats.instance.maxHealth;
        if (Inventory.instance.equippedWeapon != null)
        {
            health = health + Inventory.instance.equippedWeapon.healthMod;
        }
        if (Inventory.instance.equippedArmor != null)
        {
            health = health + Inventory.instance.equippedArmor.healthMod;
        }

        levelText.text = "Lvl " + Stats.instance.currentLevel;
        experienceText.text = "XP " + Stats.instance.currentExperience;
        statPointsText.text = Stats.instance.statPoints.ToString();
        skillPointsText.text = Stats.instance.skillPoints.ToString();
        healthText.text = health.ToString();
        strengthText.text = Stats.instance.strength.ToString();
        dexterityText.text = Stats.instance.dexterity.ToString();
        wisdomText.text = Stats.instance.wisdom.ToString();
        crystalsText.text = Loot.dustCount.ToString();
        lootboxesText.text = Loot.lootboxesCount.ToString();
    }
}
