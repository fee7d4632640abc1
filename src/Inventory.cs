/*
 * Keeps one character's item list and five equipped item slots on a component whose first instance
 * is published in the static instance field. ConvertAndLoadAllData is the loading path: it reads
 * the string row in GameManager.currentCharacterData by fixed index and parses numbers, digit
 * strings and dot-joined lists. It writes them into the Stats, Skills, PvPManager and PlayerStats
 * singletons, the statics of Loot and EquippedAbilities, and its own fields. Those singletons must
 * exist before it runs, and saving is handed to UserAuthentication with the current slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The character's items and equipment, on the kept PlayerStats object. Loads the chosen
/// character's server row into every holder of its data, and saves it back.
/// </summary>
public class Inventory : MonoBehaviour
{
    public static Inventory instance;

    [Header("Items")]
    public List<Item> items = new List<Item>();
    public int space = 20;

    [Header("Equipment")]
    public Item equippedWeapon;
    public Item equippedArmor;
    public Item equippedPotion;

    [Header("Cosmetics")]
    public Item equippedHelmet;
    public Item equippedCape;

    void Awake()
    {
        // A later Inventory only logs here, and instance keeps pointing at the first one.
        if (instance != null)
        {
            Debug.Log("More than one instance of Inventory found!");
            return;
        }

        instance = this;
    }

    public void SaveCharacterData()
    {
        UserAuthentication.instance.DBSaveCharacter(GameManager.currentCharacterSlot);
    }

    public void SetTotalMapStars()
    {
        // The total is reset before summing, so repeated calls do not pile up; stars {3, 2, 0}
        // give 5.
        Stats.instance.totalMapStars = 0;

        foreach (int stars in Stats.instance.mapStars)
        {
            Stats.instance.totalMapStars += stars;
        }
    }

    /// <summary>
    /// Reads GameManager.currentCharacterData into Stats, Loot, Inventory, Skills,
    /// EquippedAbilities, PvPManager and PlayerStats, undoing PlayerData's encodings. Items and
    /// abilities load by ID and name; "0" means none.
    /// </summary>
    public void ConvertAndLoadAllData()
    {
        string[] data = GameManager.currentCharacterData;

        // Stats
        Stats.instance.currentLevel = Convert.ToInt32(data[12]);
        Stats.instance.currentExperience = Convert.ToInt32(data[13]);
        Stats.instance.maxHealth = Convert.ToSingle(data[14]);
        Stats.instance.defence = Convert.ToInt32(data[15]);
        Stats.instance.strength = Convert.ToInt32(data[16]);
        Stats.instance.dexterity = Convert.ToInt32(data[17]);
        Stats.instance.wisdom = Convert.ToInt32(data[18]);
        Stats.instance.statPoints = Convert.ToInt32(data[19]);
        Stats.instance.skillPoints = Convert.ToInt32(data[20]);
        Stats.instance.progress = Convert.ToInt32(data[21]);

        // One digit per stage; a shorter string (a new character's "0") leaves the rest at 0.
        for (int i = 0; i < Stats.instance.mapStars.Length; i++)
        {
            if (i < data[35].Length)
            {
                // For example, "3210" with six stages gives {3, 2, 1, 0, 0, 0}. Digits past the
                // array's length are ignored, and char.GetNumericValue gives -1 for a character
                // that is not a digit.
                Stats.instance.mapStars[i] = (int)char.GetNumericValue(data[35][i]);
            }
            else
            {
                Stats.instance.mapStars[i] = 0;
            }
        }
        SetTotalMapStars();

        // Loot
        Loot.lootboxesCount = Convert.ToInt32(data[22]);
        Loot.dustCount = Convert.ToInt32(data[23]);

        // Items: "id." joined, or "0"
        items.Clear();
        // "3.7." splits to {"3", "7"}, while "0" splits to {"0"}, which LoadItem turns into null,
        // so that item is skipped and the list stays empty.
        foreach (string id in data[36].Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
        {
            Item item = LoadItem(id);
            if (item != null)
            {
                items.Add(item);
            }
        }

        equippedWeapon = LoadItem(data[24]);
        equippedArmor = LoadItem(data[25]);
        equippedPotion = LoadItem(data[26]);
        equippedHelmet = LoadItem(data[57]);
        equippedCape = LoadItem(data[58]);

        // Skills: "Name." joined, or "0"; ranks one digit per learned ability, or "0"
        Skills.instance.learnedAbilities.Clear();
        foreach (string abilityName in data[37].Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
        {
            Ability ability = LoadAbility(abilityName);
            if (ability != null)
            {
                Skills.instance.learnedAbilities.Add(ability);
            }
        }

        // "312" gives ranks [3, 1, 2], one per character in order, and only the exact string "0"
        // yields an empty list.
        Skills.instance.abilityRanks.Clear();
        if (data[38] != "0")
        {
            foreach (char rank in data[38])
            {
                Skills.instance.abilityRanks.Add((int)char.GetNumericValue(rank));
            }
        }

        // Equipped abilities
        EquippedAbilities.equippedAbility1 = LoadAbility(data[27]);
        EquippedAbilities.equippedAbility2 = LoadAbility(data[28]);
        EquippedAbilities.equippedAbility3 = LoadAbility(data[29]);
        EquippedAbilities.equippedAbility4 = LoadAbility(data[30]);
        EquippedAbilities.ability1rank = Convert.ToInt32(data[31]);
        EquippedAbilities.ability2rank = Convert.ToInt32(data[32]);
        EquippedAbilities.ability3rank = Convert.ToInt32(data[33]);
        EquippedAbilities.ability4rank = Convert.ToInt32(data[34]);
        // This takes the potion loaded above, so it has to come after equippedPotion is set.
        EquippedAbilities.equippedPotion = equippedPotion;

        // Arena
        PvPManager.instance.fightsLeft = Convert.ToInt32(data[39]);
        PvPManager.instance.fight1OpponentName = data[40];
        PvPManager.instance.fight2OpponentName = data[41];
        PvPManager.instance.fight3OpponentName = data[42];
        PvPManager.instance.fight4OpponentName = data[43];
        PvPManager.instance.fight5OpponentName = data[44];
        PvPManager.instance.fight6OpponentName = data[45];
        PvPManager.instance.fight1Outcome = data[46];
        PvPManager.instance.fight2Outcome = data[47];
        PvPManager.instance.fight3Outcome = data[48];
        PvPManager.instance.fight4Outcome = data[49];
        PvPManager.instance.fight5Outcome = data[50];
        PvPManager.instance.fight6Outcome = data[51];
        PvPManager.instance.currentTimer = Convert.ToInt32(data[52]);
        PvPManager.instance.totalSecondsBetweenSessions = Convert.ToDouble(data[54]);
        PvPManager.instance.totalWins = Convert.ToInt32(data[55]);
        PvPManager.instance.totalLoses = Convert.ToInt32(data[56]);

        // Adds the fights refilled while away and sets the timer.
        PvPManager.instance.SetFightsLeftInfo();

        // Fighting state
        PlayerStats.instance.motto = data[53];
        // PlayerStats is refreshed last, once the stats, equipment and abilities it may read are
        // all in place.
        PlayerStats.instance.RefreshStates();
    }

    Item LoadItem(string _id)
    {
        // Any text reading as zero, such as "00", gives null. Otherwise the asset at Items/<id> is
        // loaded, and Resources.Load returns null when nothing is at that path.
        if (Convert.ToInt32(_id) == 0)
        {
            return null;
        }

        return Resources.Load<Item>("Items/" + _id);
    }

    Ability LoadAbility(string _name)
    {
        // Only the exact string "0" means none here, because abilities are compared as text rather
        // than parsed as numbers.
        if (_name == "0")
        {
            return null;
        }

        return Resources.Load<Ability>("Abilities/" + _name);
    }
}
