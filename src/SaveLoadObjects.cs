/*
 * Builds serializable snapshots of the player's state, copied from static fields and manager
 * singletons at the moment each object is constructed. PlayerAppearanceData copies the character
 * slot, five appearance strings and four color values. PlayerData copies stats, currency counts,
 * inventory, learned and equipped abilities, equipment, PvP fight history and motto, and also
 * flattens several lists into strings. Empty slots and missing names are written as fixed markers
 * such as 0, "0" or a default motto. Both constructors read the live managers, so they can only
 * run after those instances exist.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using System.Collections.Generic;



[System.Serializable]
public class PlayerAppearanceData
{
    public int characterSlot;

    public string[] appearanceFeatures;
    public int[] appearanceColors;


    public PlayerAppearanceData()
    {

        characterSlot = GameManager.currentCharacterSlot;

        // Index layout is fixed: 0 name, 1 hair, 2 eyebrows, 3 eyes, 4 mouth; the position in the
        // array is the only record of which value is which.
        appearanceFeatures = new string[5];

        appearanceFeatures[0] = CurrentPlayerAppearance.playerName;
        appearanceFeatures[1] = CurrentPlayerAppearance.playerHair;
        appearanceFeatures[2] = CurrentPlayerAppearance.playerEyebrows;
        appearanceFeatures[3] = CurrentPlayerAppearance.playerEyes;
        appearanceFeatures[4] = CurrentPlayerAppearance.playerMouth;

        // Colors follow the same rule: 0 hair, 1 eyebrows, 2 eyes, 3 skin.
        appearanceColors = new int[4];

        appearanceColors[0] = CurrentPlayerAppearance.playerHairColor;
        appearanceColors[1] = CurrentPlayerAppearance.playerEyebrowColor;
        appearanceColors[2] = CurrentPlayerAppearance.playerEyeColor;
        appearanceColors[3] = CurrentPlayerAppearance.playerSkinColor;

    }
}







[System.Serializable]
public class PlayerData
{
    /// <summary>
    /// Kept out of serialization; the constructor uses these two fields only as short references to
    /// the Inventory and Skills singletons.
    /// </summary>
    [System.NonSerialized]
    private Inventory inventory;
    [System.NonSerialized]
    private Skills skills;



    /// <summary>
    /// Initialized inline, so the lists already exist when the constructor body adds to them.
    /// </summary>
    public List<int> itemIDs = new List<int>();
    public List<string> learnedAbilitiesStrings = new List<string>();
    public List<int> abilityRanks = new List<int>();

    public int currentLevel;
    public int currentExperience;

    public float maxHealth;
    public int defence;
    public int strength;
    public int dexterity;
    public int wisdom;

    public int statPoints;
    public int skillPoints;

    public int progress;
    public int lootboxCount;
    public int crystalCount;

    public int equippedWeaponID;
    public int equippedArmorID;
    public int equippedPotionID;

    public string ability1String;
    public string ability2String;
    public string ability3String;
    public string ability4String;
    public int ability1Rank;
    public int ability2Rank;
    public int ability3Rank;
    public int ability4Rank;

    public int[] mapStars;
    public string mapStarsString;

    public string itemIDsString;
    public string learnedAbilitiesStringsString;
    public string abilityRanksString;

    public int fightsLeft;
    public int currentTimer;
    public string fight1OpponentName;
    public string fight2OpponentName;
    public string fight3OpponentName;
    public string fight4OpponentName;
    public string fight5OpponentName;
    public string fight6OpponentName;
    public string fight1Outcome;
    public string fight2Outcome;
    public string fight3Outcome;
    public string fight4Outcome;
    public string fight5Outcome;
    public string fight6Outcome;

    public string motto;

    public int equippedHelmetID;
    public int equippedCapeID;


    public PlayerData()
    {

        // Every singleton read in this constructor must already exist; a null Stats, Inventory,
        // Skills, PvPManager or PlayerStats instance makes it throw NullReferenceException.
        inventory = Inventory.instance;
        skills = Skills.instance;

        currentLevel = Stats.instance.currentLevel;
        currentExperience = Stats.instance.currentExperience;
        maxHealth = Stats.instance.maxHealth;
        defence = Stats.instance.defence;
        strength = Stats.instance.strength;
        dexterity = Stats.instance.dexterity;
        wisdom = Stats.instance.wisdom;

        statPoints = Stats.instance.statPoints;
        skillPoints = Stats.instance.skillPoints;

        progress = Stats.instance.progress;
        lootboxCount = Loot.lootboxesCount;
        crystalCount = Loot.dustCount;

        // Stores the same array object that Stats holds, not a copy, so later changes made through
        // Stats.instance.mapStars also show up here.
        mapStars = Stats.instance.mapStars;
        // Digits are appended with no separator, starting from null: {3, 1, 2} gives "312", and an
        // empty array leaves the string null.
        foreach (int i in Stats.instance.mapStars) { mapStarsString += i; }




        //Inventory
        foreach (Item item in inventory.items)
        {
            itemIDs.Add(item.ID);
        }
        foreach (int i in itemIDs)
        {
            // Each ID is followed by a dot, so IDs 4 and 17 give "4.17.", and the trailing dot is
            // kept.
            itemIDsString += i + ".";
        }
        // An empty inventory never touches the string, leaving it null, so "0" is stored in its
        // place.
        if (itemIDsString == null) { itemIDsString = "0"; }





        //Equipped items (only stored as integers)
        if (Inventory.instance.equippedWeapon != null)
        {
            // When a slot is null its ID is written as 0; the other equipped slots below follow
            // the same rule.
            equippedWeaponID = Inventory.instance.equippedWeapon.ID;
        }
        else { equippedWeaponID = 0; }


        if (Inventory.instance.equippedArmor != null)
        {
            equippedArmorID = Inventory.instance.equippedArmor.ID;
        }
        else { equippedArmorID = 0; }


        if (Inventory.instance.equippedPotion != null)
        {
            equippedPotionID = Inventory.instance.equippedPotion.ID;
        }
        else { equippedPotionID = 0; }




        foreach (Ability ability in skills.learnedAbilities)
        {
            // The dot is added inside the list itself, so abilities named A and B join into
            // "A.B.".
            learnedAbilitiesStrings.Add(ability.name + ".");
        }

        foreach (string s in learnedAbilitiesStrings)
        {
            learnedAbilitiesStringsString += s;
        }
        if (learnedAbilitiesStringsString == null) { learnedAbilitiesStringsString = "0"; }


        foreach (int a in skills.abilityRanks)
        {
            abilityRanks.Add(a);
        }

        foreach (int i in abilityRanks)
        {
            // Ranks are joined with no separator, so ranks 1, 2 and 3 give "123"; an empty list
            // falls back to "0" on the next line.
            abilityRanksString += i;
        }
        if (abilityRanksString == null) { abilityRanksString = "0"; }





        //Equipped ability ID
        if (EquippedAbilities.equippedAbility1 != null)
        {
            // An empty ability slot is saved as the name "0" with rank 1, not rank 0.
            ability1String = EquippedAbilities.equippedAbility1.name;
            ability1Rank = EquippedAbilities.ability1rank;
        }
        else { ability1String = "0"; ability1Rank = 1; }

        if (EquippedAbilities.equippedAbility2 != null)
        {
            ability2String = EquippedAbilities.equippedAbility2.name;
            ability2Rank = EquippedAbilities.ability2rank;
        }
        else { ability2String = "0"; ability2Rank = 1; }

        if (EquippedAbilities.equippedAbility3 != null)
        {
            ability3String = EquippedAbilities.equippedAbility3.name;
            ability3Rank = EquippedAbilities.ability3rank;
        }
        else { ability3String = "0"; ability3Rank = 1; }

        if (EquippedAbilities.equippedAbility4 != null)
        {
            ability4String = EquippedAbilities.equippedAbility4.name;
            ability4Rank = EquippedAbilities.ability4rank;
        }
        else { ability4String = "0"; ability4Rank = 1; }




        // The fight count and timer are copied as they are; each of the twelve name and outcome
        // strings below is written as "0" when PvPManager holds null.
        fightsLeft = PvPManager.instance.fightsLeft;
        currentTimer = PvPManager.instance.currentTimer;
        if (PvPManager.instance.fight1OpponentName != null)
        {
            fight1OpponentName = PvPManager.instance.fight1OpponentName;
        }
        else { fight1OpponentName = "0"; }

        if (PvPManager.instance.fight2OpponentName != null)
        {
            fight2OpponentName = PvPManager.instance.fight2OpponentName;
        }
        else { fight2OpponentName = "0"; }

        if (PvPManager.instance.fight3OpponentName != null)
        {
            fight3OpponentName = PvPManager.instance.fight3OpponentName;
        }
        else { fight3OpponentName = "0"; }

        if (PvPManager.instance.fight4OpponentName != null)
        {
            fight4OpponentName = PvPManager.instance.fight4OpponentName;
        }
        else { fight4OpponentName = "0"; }

        if (PvPManager.instance.fight5OpponentName != null)
        {
            fight5OpponentName = PvPManager.instance.fight5OpponentName;
        }
        else { fight5OpponentName = "0"; }

        if (PvPManager.instance.fight6OpponentName != null)
        {
            fight6OpponentName = PvPManager.instance.fight6OpponentName;
        }
        else { fight6OpponentName = "0"; }

        if (PvPManager.instance.fight1Outcome != null)
        {
            fight1Outcome = PvPManager.instance.fight1Outcome;
        }
        else { fight1Outcome = "0"; }

        if (PvPManager.instance.fight2Outcome != null)
        {
            fight2Outcome = PvPManager.instance.fight2Outcome;
        }
        else { fight2Outcome = "0"; }

        if (PvPManager.instance.fight3Outcome != null)
        {
            fight3Outcome = PvPManager.instance.fight3Outcome;
        }
        else { fight3Outcome = "0"; }

        if (PvPManager.instance.fight4Outcome != null)
        {
            fight4Outcome = PvPManager.instance.fight4Outcome;
        }
        else { fight4Outcome = "0"; }

        if (PvPManager.instance.fight5Outcome != null)
        {
            fight5Outcome = PvPManager.instance.fight5Outcome;
        }
        else { fight5Outcome = "0"; }

        if (PvPManager.instance.fight6Outcome != null)
        {
            fight6Outcome = PvPManager.instance.fight6Outcome;
        }
        else { fight6Outcome = "0"; }



        // A null motto is saved as "Hello!" instead.
        if (PlayerStats.instance.motto != null)
        {
            motto = PlayerStats.instance.motto;
        }
        else { motto = "Hello!"; }



        // Helmet and cape use the same rule as the other equipped items, where a null slot becomes
        // 0.
        if (Inventory.instance.equippedHelmet != null)
        {
            equippedHelmetID = Inventory.instance.equippedHelmet.ID;
        }
        else { equippedHelmetID = 0; }

        if (Inventory.instance.equippedCape != null)
        {
            equippedCapeID = Inventory.instance.equippedCape.ID;
        }
        else { equippedCapeID = 0; }
    }
}
