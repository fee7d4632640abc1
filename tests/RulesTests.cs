using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The rules the jobs rest on: the player's damage, spending crystals, and loading a saved character.
public class RulesTests : GameTest
{
    static void MakeKeptObjects()
    {
        GameObject kept = new GameObject("PlayerStats");
        kept.AddComponent<PlayerStats>();
        kept.AddComponent<Stats>();
        kept.AddComponent<Inventory>();
        kept.AddComponent<Skills>();
        new GameObject("Timer").AddComponent<Timer>();
        SceneKit.Fill(new GameObject("PvPManager").AddComponent<PvPManager>());
    }

    [Theory]
    [InlineData(50f, false, false, 65f)]   // 50 * 50 / (50 + 20) = 35
    [InlineData(50f, true, false, 50f)]    // true damage skips defence
    [InlineData(0.5f, false, false, 99f)]  // at least 1
    [InlineData(50f, false, true, 100f)]   // immune
    [InlineData(500f, true, false, 0f)]    // death
    public void PlayerDamageFollowsTheDefenceRule(float amount, bool trueDamage, bool immune, float health)
    {
        EngineLoop.Do(() =>
        {
            MakeKeptObjects();
            Stats.instance.maxHealth = 100;
            Stats.instance.defence = 20;
            PlayerStats.instance.RefreshStates();
            PlayerStats.instance.isImmune = immune;
            PlayerStats.instance.TakeDamage(amount, trueDamage);
        });
        Assert.Equal(health, PlayerStats.instance.currentHealth);
        Assert.Equal(health > 0, PlayerStats.instance.isAlive);
    }

    [Fact]
    public void RemoveDustTakesOnlyWhatThereIs()
    {
        Loot.dustCount = 30;
        Assert.False(Loot.RemoveDust(31));
        Assert.Equal(30, Loot.dustCount);
        Assert.True(Loot.RemoveDust(30));
        Assert.Equal(0, Loot.dustCount);
    }

    [Fact]
    public void ALoadedCharacterReadsBackWhatWasSaved()
    {
        StoreCharacter(1, "Kay");
        EngineLoop.Do(() =>
        {
            MakeKeptObjects();
            Stats.instance.mapStars = new[] { 3, 1, 0 };
            Loot.dustCount = 77;
            Loot.lootboxesCount = 2;
            Inventory.instance.items.Add(Resources.Load<Item>("Items/1"));
            Inventory.instance.items.Add(Resources.Load<Item>("Items/14"));
            Inventory.instance.equippedWeapon = Resources.Load<Item>("Items/1");
            Inventory.instance.equippedPotion = Resources.Load<Item>("Items/14");
            Inventory.instance.equippedCape = Resources.Load<Item>("Items/20");
            Skills.instance.learnedAbilities.Add(Resources.Load<Ability>("Abilities/Fireball"));
            Skills.instance.abilityRanks.Add(3);
            EquippedAbilities.equippedAbility1 = EquippedAbilities.equippedAbility3 = EquippedAbilities.equippedAbility4 = null;
            EquippedAbilities.equippedAbility2 = Resources.Load<Ability>("Abilities/Fireball");
            EquippedAbilities.ability2rank = 3;
        });
        PlayerData data = new PlayerData();
        Post("SaveCharacter", new Dictionary<string, string> {
            ["CharacterID"] = "1", ["MapStars"] = data.mapStarsString, ["ItemIDs"] = data.itemIDsString, ["CrystalCount"] = data.crystalCount.ToString(),
            ["LootboxCount"] = data.lootboxCount.ToString(), ["EquippedWeaponID"] = data.equippedWeaponID.ToString(),
            ["EquippedPotionID"] = data.equippedPotionID.ToString(), ["EquippedCapeID"] = data.equippedCapeID.ToString(),
            ["LearnedAbilitiesStrings"] = data.learnedAbilitiesStringsString, ["AbilityRanks"] = data.abilityRanksString,
            ["Ability1String"] = data.ability1String, ["Ability2String"] = data.ability2String, ["Ability2Rank"] = data.ability2Rank.ToString() });
        EngineLoop.Reset();

        GameManager.currentCharacterData = Post("LoadSingleCharacter", new Dictionary<string, string> { ["CharacterOwnerSlot"] = "1" }).Split('|');
        EngineLoop.Do(() => { MakeKeptObjects(); Inventory.instance.ConvertAndLoadAllData(); });

        Assert.Equal(new[] { 3, 1, 0 }, Stats.instance.mapStars);
        Assert.Equal(4, Stats.instance.totalMapStars);
        Assert.Equal((77, 2), (Loot.dustCount, Loot.lootboxesCount));
        Assert.Equal(new[] { 1, 14 }, Inventory.instance.items.ConvertAll(i => i.ID));
        Assert.Equal((1, 14, 20), (Inventory.instance.equippedWeapon.ID, Inventory.instance.equippedPotion.ID, Inventory.instance.equippedCape.ID));
        Assert.Null(Inventory.instance.equippedArmor);
        Assert.Equal("Fireball", Assert.Single(Skills.instance.learnedAbilities).name);
        Assert.Equal(new List<int> { 3 }, Skills.instance.abilityRanks);
        Assert.Null(EquippedAbilities.equippedAbility1);
        Assert.Equal(("Fireball", 3), (EquippedAbilities.equippedAbility2.name, EquippedAbilities.ability2rank));
    }
}
