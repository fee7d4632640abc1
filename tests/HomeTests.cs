/*
 * Drives the home scene through scripted UI commands and checks the resulting text, scene and
 * static state for crafting, store cosmetics, the arena, fight refills, rewarded ads, the stage
 * map, equipping, bug mail and settings. Each test first calls Home, which creates four rivals and
 * stores the hero in slot 1 with optional overriding fields, then moves to home. Those overrides
 * are how a test sets crystals, stars, fights or items before the scene loads. Pick, Show and
 * Saved are shared helpers: Pick walks the crafting panel, Show joins several reads with '|', and
 * Saved reads one stored field back from the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

public class HomeTests : GameTest
{
    /// <summary>
    /// Path prefix of the crafting info panel, joined to child names such as CraftButton.
    /// </summary>
    const string Info = "Canvas/CraftingPanel/CraftInfoPanel/";
    /// <summary>
    /// Leaves home for the character list through settings and chooses panel 1 again, so a test can
    /// check what survives reloading home; the waits let each scene change finish.
    /// </summary>
    static readonly string[] Back = { "click Canvas/SettingsButton", "click Canvas/SettingsPanel/CharactersButton", "wait 4", "call Canvas/Character Panel 1 CharacterSlot.ChooseCharacter", "wait 4" };

    // Four rivals of another account for the arena, then the editor's character in slot 1, then home.
    string Home(Dictionary<string, string> fields = null)
    {
        // The rivals belong to a different FirebaseUID and are level 4, so the arena has opponents
        // other than the hero.
        foreach (string name in new[] { "Ann", "Ben", "Cid", "Dot" }) { Rival(name, "4"); }
        // A null argument becomes an empty dictionary, so StoreCharacter always receives one.
        StoreCharacter(1, "Hero", fields ?? new Dictionary<string, string>());
        return ToHome(1);
    }

    /// <summary>
    /// Posts CreateCharacter straight to the server; every rival uses owner slot 1 of the same
    /// "Rival" account, with armor 11 and weapon 1 unless given.
    /// </summary>
    void Rival(string name, string level, string weapon = "1") => Post("CreateCharacter", new Dictionary<string, string> {
        ["FirebaseUID"] = "Rival", ["CharacterName"] = name, ["CharacterOwnerSlot"] = "1", ["Level"] = level, ["EquippedArmorID"] = "11", ["EquippedWeaponID"] = weapon });

    static FightOption[] Options() => new[] { PvPManager.instance.option1, PvPManager.instance.option2, PvPManager.instance.option3, PvPManager.instance.option4 };

    /// <summary>
    /// Prefixes each member with the type and reads it through Get, giving e.g. "Short Bow|Damage:
    /// 6", so one assertion compares several values in order.
    /// </summary>
    string Show(string type, params string[] members) => string.Join("|", members.Select(m => Get(type + "." + m)));

    /// <summary>
    /// Loads the slot 1 character and returns one field of the '|'-separated reply by index; below,
    /// field 23 is compared with crystals and field 39 with fights left.
    /// </summary>
    string Saved(int field) => Post("LoadSingleCharacter", new Dictionary<string, string> { ["CharacterOwnerSlot"] = "1" }).Split('|')[field];

    // Opens crafting on the type and tier, and clicks the slot.
    string Pick(string type, int tier, int slot) => Run(new[] { "click Canvas/CraftingButton", "wait 0.2", "click Canvas/CraftingPanel/" + type + "Button" }
        .Concat(Enumerable.Repeat("call Crafting.NextTier", tier - 1))
        .Concat(new[] { "click Canvas/CraftingPanel/CraftSlots/CraftSlot " + slot, "wait 0.1" }).ToArray());

    /// <summary>
    /// The hero starts with 100 crystals here, since crafting a 40-crystal bow leaves 60.
    /// </summary>
    [Fact]
    public void CraftingAnItemTakesItsPriceAndAddsIt()
    {
        Home();
        // Going back from tier 1 wraps round to tier 8; NextTier then returns to tier 1 before
        // Pick reopens the panel.
        Run("click Canvas/CraftingButton", "wait 0.2", "call Crafting.PreviousTier");
        Assert.Equal("Tier 8 - Weapons", Get("Crafting.tierText.text"));
        Run("call Crafting.NextTier");
        Pick("weapons", 1, 2);
        // "Needs 0" means this bow needs no map stars.
        Assert.Equal("Short Bow|Damage: 6|Fast|Price: 40|Needs 0", Show("Crafting", "itemName.text", "itemDmgDef.text", "itemSpeed.text", "itemValue.text", "mapStarReq.text"));
        Run("click " + Info + "CraftButton");
        Assert.Contains("with <color=blue>40 crystals</color>?", Get("HomeManager.confirmText.text"));
        Run("click Canvas/ActionConfirmPanel/AgreeButton", "wait 0.1");
        // After agreeing, 100 - 40 = 60 crystals remain, the bow is the only inventory item, and
        // the first slot icon is shown.
        Assert.Equal((60, "Short Bow", true), (Loot.dustCount, Inventory.instance.items.Single().name, InventoryUI.instance.slotIcons[0].enabled));
        Assert.Equal("Short Bow|60", Get("HomeManager.lootNameText.text") + "|" + Get("StatsUI.crystalsText.text"));
    }

    /// <summary>
    /// Each row sets stars, owned items and crystals, then picks a weapon: a lootbox-only item, one
    /// with a star requirement, a full inventory (item 1 repeated), and too few crystals.
    /// </summary>
    [Theory]
    [InlineData("300", "0", "100", 2, 4, "This item can only be obtained from Lootboxes.")]
    [InlineData("200", "0", "500", 2, 1, "You need at least 3 stars to craft this item.")]
    [InlineData("0", "1.1.1.1.1.1.1.1.1.1.1.1.1.1.1.1.1.1.1.1.", "100", 1, 1, "Inventory is full.")]
    [InlineData("0", "0", "39", 1, 1, "Not enough crystals.")]
    public void CraftingRefusals(string stars, string items, string crystals, int tier, int slot, string message)
    {
        Home(new() { ["MapStars"] = stars, ["ItemIDs"] = items, ["CrystalCount"] = crystals });
        Pick("weapons", tier, slot);
        Run("click " + Info + "CraftButton");
        Assert.Equal(message, Get("HomeManager.errorText.text"));
        // A refusal never spends crystals.
        Assert.Equal(crystals, Loot.dustCount.ToString());
    }

    /// <summary>
    /// The cosmetic is priced in dollars, not crystals; the first purchase fails and adds nothing.
    /// Only after MakeNextPurchasePaid does the same click add the item.
    /// </summary>
    [Fact]
    public void CosmeticsAreBoughtFromTheStore()
    {
        Home();
        Pick("cosmetics", 1, 1);
        Assert.Equal("Price: $0.99", Get("Crafting.itemValue.text"));
        Run("click " + Info + "CraftButton", "click Canvas/ActionConfirmPanel/AgreeButton");
        Assert.Equal(("Error. Purchase Failed.", 0), (Get("HomeManager.errorText.text"), Inventory.instance.items.Count));
        // The failed restore is read from the output of Run, not from a UI field.
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform", Run("click Canvas/SettingsButton", "click Canvas/SettingsPanel/RestorePurchasesButton"));
        UnityPurchasing.MakeNextPurchasePaid();
        Run("click " + Info + "CraftButton", "click Canvas/ActionConfirmPanel/AgreeButton");
        Assert.Equal(("Straw Hat", "Straw Hat"), (Inventory.instance.items.Single().name, Get("HomeManager.lootNameText.text")));
    }

    /// <summary>
    /// Rows: one fight with a weapon goes to battle; zero fights, or weapon ID 0, stays home and
    /// shows the message.
    /// </summary>
    [Theory]
    [InlineData("1", "1", null)]
    [InlineData("0", "1", "No more fights left.")]
    [InlineData("5", "0", "You need a weapon before you can fight in the arena.")]
    public void ArenaFightTakesOneAndGoesToBattle(string fights, string weapon, string message)
    {
        Home(new() { ["FightsLeft"] = fights, ["EquippedWeaponID"] = weapon });
        Run("click Canvas/Arena/FightOption 2/FightButton", "wait 3");
        Assert.Equal(message == null ? Scenes.Battle : Scenes.Home, SceneManager.GetActiveScene().name);
        // Field 39 is the stored fight count: 1 - 1 = 0 after a fight, otherwise the starting
        // value unchanged.
        Assert.Equal(message == null ? "0" : fights, Saved(39));
        if (message != null) { Assert.Equal(message, Get("HomeManager.errorText.text")); return; }
        // The battle is marked PvP, and enemy entry 1 is the name on the second card that was
        // clicked.
        Assert.Equal((true, PvPManager.instance.option2.charNameText.text), (BattleManager.isPvP, BattleManager.pvpEnemyStats[1]));
    }

    [Fact]
    public void ArenaTimerHistoryAndLeaderboards()
    {
        // Starting from 1000 seconds, after about 10 s the countdown shows 990 s, that is 16:30,
        // so only the "16:" prefix is checked.
        Home(new() { ["FightsLeft"] = "1", ["CurrentTimer"] = "1000" });
        Run("wait 10");
        Assert.StartsWith("Fights left: 1|Next in: 16:", Show("PvPManager", "fightsLeftText.text", "currentTimerText.text"));
        // The minus button takes 300 s off, about 990 - 300 = 690; the range allows for time
        // passing. FightsPlus raises 1 fight to 2.
        Run("click Canvas/Arena/TimerMinus5Button", "click Canvas/Arena/FightsPlusButton", "wait 0.1");
        Assert.InRange(PvPManager.instance.currentTimer, 680, 690);
        Assert.Equal(2, PvPManager.instance.fightsLeft);
        foreach (string outcome in new[] { "Defeat", "Victory" })
        {
            // A defeat, then a victory, against Ann: the newest entry is the victory, and the
            // totals are one win and one loss.
            Post("UpdateMatchHistory", new() { ["CharacterID"] = GameManager.currentCharacterData[0], ["CharacterName"] = "Hero", ["FightOutcome"] = outcome,
                ["OpponentCharacterID"] = "1", ["OpponentCharacterName"] = "Ann", ["OpponentFightOutcome"] = "x" });
        }
        Run("click Canvas/Arena/MatchHistoryButton", "click Canvas/Arena/LeaderboardsButton", "wait 0.5");
        // Boxes read green for the newest victory, red for the earlier defeat and brown for the
        // empty third; one win gives "Rookie" and the rank1 badge.
        Assert.Equal("Ann|Victory|Sprites/Arena/greenSprite|Sprites/Arena/redSprite|Sprites/Arena/brownSprite|1|1|Rookie|Sprites/Arena/rank1",
            Show("PvPManager", "fight1Text.text", "outcome1Text.text", "outcome1Box.sprite", "outcome2Box.sprite", "outcome3Box.sprite", "totalWinsText.text", "totalLosesText.text", "rankText.text", "badgeRenderer.sprite"));
        Assert.Equal("Hero|1 Wins", Show("PvPManager", "top1Name.text", "top1Wins.text"));
    }

    /// <summary>
    /// Rows give fights, timer, seconds away, then expected fights and timer. For example, 3 fights
    /// with 1000 s left and 3000 s away: after 1000 s there are 4, and the other 2000 s leave 3600
    /// - 2000 = 1600. No fights are added past 5, and 7 stays 7.
    /// </summary>
    [Theory]
    [InlineData(3, 1000, 0, 3, 1000)]
    [InlineData(3, 1000, 3000, 4, 1600)]
    [InlineData(2, 3600, 7200, 4, 3600)]
    [InlineData(1, 3600, 10800, 4, 3600)]
    [InlineData(4, 1000, 10000, 5, 1800)]
    [InlineData(0, 3600, 20000, 5, 0)]
    [InlineData(7, 1000, 50000, 7, 3600)]
    public void FightsRefillForTheTimeAway(int fights, int timer, int away, int expectedFights, int expectedTimer)
    {
        Home();
        PvPManager pvp = PvPManager.instance;
        // Sets the state and calls SetFightsLeftInfo in one EngineLoop.Do block, so nothing runs
        // between them.
        EngineLoop.Do(() =>
        {
            (pvp.fightsLeft, pvp.currentTimer, pvp.totalSecondsBetweenSessions, Timer.instance.currentTimerFloat) = (fights, timer, away, 3600);
            pvp.SetFightsLeftInfo();
        });
        Assert.Equal(expectedFights, pvp.fightsLeft);
        Assert.Equal(expectedTimer, (int)Timer.instance.currentTimerFloat);
    }

    /// <summary>
    /// Three ads fill the progress to 3/3, and the fourth click claims the fights. Progress must
    /// survive a reload through Back.
    /// </summary>
    [Fact]
    public void RewardedAdsGiveFiveFightsAndACooldown()
    {
        Home(new() { ["FightsLeft"] = "7" });
        Run("click Canvas/Arena/WatchAdButton", "wait 0.1");
        Assert.Equal("1/3", Get("PvPManager.adProgressText.text"));
        Run(Back);
        Assert.Equal("1/3", Get("PvPManager.adProgressText.text"));
        Run("click Canvas/Arena/WatchAdButton", "click Canvas/Arena/WatchAdButton", "wait 0.1");
        Assert.Equal("3/3|1|<color=green>Claim fights!</color>", Show("PvPManager", "adProgressText.text", "adProgress.fillAmount", "watchAdButtonText.text"));
        Run("click Canvas/Arena/WatchAdButton", "wait 0.1");
        // Claiming takes 7 fights to 10 and disables the button.
        Assert.Equal("10|False", Show("PvPManager", "fightsLeft", "watchAdButton.interactable"));
        Run(Back);
        // The range allows for the time Back takes; progress then resets to 0.
        Assert.InRange(PvPManager.instance.adCooldown, 10000, 10800);
        Assert.StartsWith("Fight bonus in", Get("PvPManager.watchAdButtonText.text"));
        Assert.Equal(0, PvPManager.instance.adsWatchedProgress);
    }

    /// <summary>
    /// A free port has nothing listening, so the opponents request fails. Exactly one error popup
    /// must appear, and no in-progress overlay may stay behind.
    /// </summary>
    [Fact]
    public void OpponentsWithNoAnswerShowTheErrorAndFreeTheScreen()
    {
        Home();
        EngineLoop.Do(() => UserAuthentication.instance.dbIp = "http://127.0.0.1:" + FreePort() + "/");
        Run("call UserAuthentication.DBGetOpponents 1", "wait 1");
        Assert.Equal((1, 0), (EngineLoop.Objects.Count(o => o.name == "ErrorOccured(Clone)"), EngineLoop.Objects.Count(o => o.name == "ActionInProgress(Clone)")));
    }

    /// <summary>
    /// With progress 1 and 210 stars, stages 1 and 2 are open and stage 3 is locked. Entering stage
    /// 2 costs 10 crystals (100 to 90) unless crystals or a weapon are lacking.
    /// </summary>
    [Theory]
    [InlineData("100", "1", Scenes.Gauntlet, 90, null)]
    [InlineData("9", "1", Scenes.Home, 9, "Not enough crystals.")]
    [InlineData("100", "0", Scenes.Home, 100, "You need a weapon before you can enter a stage.")]
    public void StageMapShowsProgressAndEntersAStage(string crystals, string weapon, string scene, int left, string message)
    {
        Home(new() { ["Progress"] = "1", ["MapStars"] = "210", ["CrystalCount"] = crystals, ["EquippedWeaponID"] = weapon });
        Run("click Canvas/MapButton", "wait 0.1");
        // Found in hierarchy order, so index 2 is the third stage.
        MapButton[] stages = GameObject.Find("Canvas/MapPanel").GetComponentsInChildren<MapButton>();
        Assert.Equal("True True False", string.Join(" ", stages.Select(s => s.GetComponent<UnityEngine.UI.Button>().interactable)));
        Assert.Equal("TTF TFF FFF", string.Join(" ", stages.Select(s => string.Concat(new[] { s.star1, s.star2, s.star3 }.Select(i => i.enabled ? 'T' : 'F')))));
        // A locked stage hides even its empty star background.
        Assert.False(stages[2].star1bg.enabled);
        Run("click Canvas/MapPanel/Stage 2", "wait 3");
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        Assert.Equal(left, Loot.dustCount);
        if (message != null) { Assert.Equal(message, Get("HomeManager.errorText.text")); return; }
        Assert.Equal((1, 1, 10, false), (GauntletManager.terrainIndex, GauntletManager.farBackgroundIndex, GauntletManager.currentLevelPrice, BattleManager.isPvP));
        // Stored field 23 holds the spent-down crystal count.
        Assert.Equal("90", Saved(23));
    }

    /// <summary>
    /// The stored character is deleted, so both the stage entry and the arena fight fail. Crystals
    /// stay 100, fights stay 2, and error SC1 is shown.
    /// </summary>
    [Fact]
    public void AFailedSaveGivesTheStageCrystalsAndTheFightBackAndShowsTheError()
    {
        Home(new() { ["FightsLeft"] = "2", ["EquippedWeaponID"] = "1" });
        Post("DeleteCharacter", new() { ["CharacterOwnerSlot"] = "1" });
        // The failed stage leaves the scene at home, so the arena button can still be clicked.
        Run("click Canvas/MapButton", "click Canvas/MapPanel/Stage 2", "wait 3", "click Canvas/Arena/FightOption 2/FightButton", "wait 3");
        Assert.Equal(Scenes.Home, SceneManager.GetActiveScene().name);
        Assert.Equal((100, 2), (Loot.dustCount, PvPManager.instance.fightsLeft));
        Assert.Equal("Error:SC1. Try again later.", Get("ErrorOccured.text.text"));
    }

    /// <summary>
    /// Items 1, 12, 14, 18 and 19 fill slots 1 to 5. Clicking the empty slot 6 first must change no
    /// stats.
    /// </summary>
    [Fact]
    public void AnInventorySlotEquipsItsItemAndTheNextSaveKeepsIt()
    {
        Home(new() { ["ItemIDs"] = "1.12.14.18.19." });
        Run("click Canvas/Inventory/Slot 6");    // empty
        Assert.Equal("0|1|100", Show("StatsUI", "attackText.text", "defenceText.text", "healthText.text"));
        for (int slot = 1; slot <= 5; slot++) { Run("click Canvas/Inventory/Slot " + slot); }
        Inventory inventory = Inventory.instance;
        // The item in slot 3 (ID 14) also becomes the potion in EquippedAbilities.
        Assert.Equal("1 12 14 18 19 14", string.Join(" ", new[] { inventory.equippedWeapon, inventory.equippedArmor, inventory.equippedPotion,
            inventory.equippedHelmet, inventory.equippedCape, EquippedAbilities.equippedPotion }.Select(i => i.ID)));
        Assert.Equal("10|13|110|Sprites/Items/WoodenSword", Show("StatsUI", "attackText.text", "defenceText.text", "healthText.text") + "|" + Get("ImportLooks.weapon.sprite"));
        // Health is raised to the new 110 total, and current health is filled to match.
        Assert.Equal((110f, 110f), (PlayerStats.instance.totalHealth, PlayerStats.instance.currentHealth));
        // Entering a stage saves the character, and fields 24, 25, 26, 57 and 58 then hold the
        // equipped IDs.
        Run("click Canvas/MapButton", "click Canvas/MapPanel/Stage 1", "wait 3");
        Assert.Equal(Scenes.Gauntlet, SceneManager.GetActiveScene().name);
        Assert.Equal("1|12|14|18|19", string.Join("|", new[] { 24, 25, 26, 57, 58 }.Select(Saved)));
    }

    [Fact]
    public void BugReportArrivesAsMail()
    {
        // A local mail server on a free port writes each mail into a fresh temporary folder, and
        // the game is pointed at it through MAIL_PORT.
        int port = FreePort();
        string dir = Path.Combine(Path.GetTempPath(), "mail-" + Guid.NewGuid());
        Environment.SetEnvironmentVariable("MAIL_PORT", port.ToString());
        // Wait blocks until the server is listening, before the game sends anything.
        MailServer.MailStandIn.Start(port, "/tmp/mailserver/localhost.crt", "/tmp/mailserver/localhost.key", dir).Wait();
        try
        {
            Home();
            Run("click Canvas/SettingsButton", "click Canvas/SettingsPanel/ReportBugButton", "type Canvas/ReportBugPanel/InputField The timer shows 1:5.", "click Canvas/ReportBugPanel/SendButton");
            // Single fails unless exactly one mail arrived.
            string mail = File.ReadAllText(Directory.GetFiles(dir).Single());
            Assert.Contains("Subject: Bug Report", mail);
            Assert.Contains("The timer shows 1:5.", mail);
            Assert.Equal("False|False", Show("HomeManager", "reportBugPanel.activeSelf", "settingsPanel.activeSelf"));
        }
        finally { MailServer.MailStandIn.Stop().Wait(); Directory.Delete(dir, true); }
    }

    [Fact]
    public void PrivacyPolicyAndLeavingToTheCharacterList()
    {
        Home();
        Run("click Canvas/SettingsButton", "click Canvas/SettingsPanel/PrivacyPolicyButton");
        Assert.Equal("True", Get("PrivacyPolicyTab.privacyPolicyPanel.activeSelf"));
        Run("click Canvas/PrivacyPolicyTab/PrivacyPolicyPanel/CloseButton");
        Assert.Equal("False", Get("PrivacyPolicyTab.privacyPolicyPanel.activeSelf"));
        Pick("potions", 1, 1);
        // Crafting a tier 1 potion before leaving, then the return to the character list, must
        // save the new state.
        Run("click " + Info + "CraftButton", "click Canvas/ActionConfirmPanel/AgreeButton", "click Canvas/SettingsPanel/CharactersButton", "wait 4");
        Assert.Equal(Scenes.CharacterSelection, SceneManager.GetActiveScene().name);
        // No PlayerStats or Timer instance may outlive the return to the character list.
        Assert.True(PlayerStats.instance == null && Timer.instance == null);
        // Crystals went from 100 to 80, and the item list holds ID 14.
        Assert.Equal("80|14.", Saved(23) + "|" + Saved(36));
    }
}
