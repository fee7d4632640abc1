using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// "3. Home": the character, crafting, the cosmetics shop, the arena, the map and the settings; the
// objects kept across scenes (PlayerStats with Stats, Inventory and Skills; Timer) are made here once.
public static partial class Scenes
{
    static void BuildHome()
    {
        Skills skills = Skills.instance;
        if (PlayerStats.instance == null)
        {
            GameObject kept = SceneKit.Make("PlayerStats");
            kept.AddComponent<PlayerStats>();
            kept.AddComponent<Stats>();
            kept.AddComponent<Inventory>();
            skills = kept.AddComponent<Skills>();
            SceneKit.Make("Timer").AddComponent<Timer>();
        }
        if (AdManager.instance == null) { SceneKit.Make("AdManager").AddComponent<AdManager>(); }
        SceneKit.Make("IAPManager").AddComponent<IAPManager>();
        mono_gmail mail = SceneKit.Make("mono_gmail").AddComponent<mono_gmail>();
        mail.smtpHost = "localhost";
        mail.smtpPort = int.Parse(Environment.GetEnvironmentVariable("MAIL_PORT") ?? "2525");
        MakeTransition();

        GameObject canvas = SceneKit.Make("Canvas");
        HomeManager home = SceneKit.Make("HomeManager").AddComponent<HomeManager>();
        home.stagePrices = new[] { 5, 10, 15 };
        home.actionConfirmPanel = Panel("ActionConfirmPanel", canvas);
        home.confirmText = SceneKit.Label("ConfirmText", home.actionConfirmPanel);
        home.agreeConfirmButton = SceneKit.Button("AgreeButton", home.actionConfirmPanel, null);
        SceneKit.Button("CancelButton", home.actionConfirmPanel, () => home.HideActionConfirmPanel());
        home.errorPanel = Panel("ErrorPanel", canvas);
        home.errorText = SceneKit.Label("ErrorText", home.errorPanel);
        SceneKit.Button("OkButton", home.errorPanel, () => home.HideErrorPanel());
        home.lootPanel = Panel("LootPanel", canvas);
        home.lootNameText = SceneKit.Label("LootNameText", home.lootPanel);
        home.lootImage = SceneKit.Add<Image>("LootImage", home.lootPanel);
        SceneKit.Button("OkButton", home.lootPanel, () => home.HideLootPanel());

        // The character: the dummy with its motto bubble, stats, inventory (a slot's click equips its item) and
        // equipped abilities.
        ImportLooks looks = SceneKit.Fill(SceneKit.Make("Dummy").AddComponent<ImportLooks>());
        looks.bodyParts = new[] { SceneKit.Add<SpriteRenderer>("Head", looks.gameObject), SceneKit.Add<SpriteRenderer>("Body", looks.gameObject) };
        LoadSprites(looks, "Sprites/Clothing/", "default");
        Animator motto = SceneKit.Make("MottoChatBox", looks.gameObject).AddComponent<Animator>();
        motto.gameObject.AddComponent<MottoChatBox>();
        motto.AddEvent("MottoChatBox", 5f, "MottoChatBoxDisappear");
        motto.Play("MottoChatBox");
        SceneKit.Fill(SceneKit.Make("Stats", canvas).AddComponent<StatsUI>());
        InventoryUI inventory = SceneKit.Make("Inventory", canvas).AddComponent<InventoryUI>();
        inventory.slotIcons = Enumerable.Range(1, 20).Select(i => SceneKit.Add<Image>("Icon", SceneKit.Button("Slot " + i, inventory.gameObject, () => inventory.EquipItem(i)).gameObject)).ToArray();
        GameObject abilities = SceneKit.Make("Abilities", canvas);
        Image[] icons = new Image[4];
        Text[] ranks = new Text[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject ability = SceneKit.Make("Ability " + (i + 1), abilities);
            icons[i] = SceneKit.Add<Image>("Icon", ability);
            ranks[i] = SceneKit.Label("Rank", ability);
        }
        (skills.ability1Icon, skills.ability2Icon, skills.ability3Icon, skills.ability4Icon) = (icons[0], icons[1], icons[2], icons[3]);
        (skills.ability1RankText, skills.ability2RankText, skills.ability3RankText, skills.ability4RankText) = (ranks[0], ranks[1], ranks[2], ranks[3]);

        // Crafting: its script wakes when the panel first opens, with the slots showing.
        SceneKit.Button("CraftingButton", canvas, () => home.ShowCraftingPanel());
        home.craftingPanel = Panel("CraftingPanel", canvas);
        Crafting crafting = home.craftingPanel.AddComponent<Crafting>();
        crafting.parent = SceneKit.Make("CraftSlots", home.craftingPanel).transform;
        for (int i = 1; i <= 8; i++)
        {
            CraftSlot slot = SceneKit.Make("CraftSlot " + i, crafting.parent.gameObject).AddComponent<CraftSlot>();
            slot.itemIndex = i;
            slot.slotFrame = slot.gameObject.AddComponent<Image>();
            slot.icon = SceneKit.Add<Image>("Icon", slot.gameObject);
            slot.gameObject.AddComponent<Button>().onClick.AddListener(() => slot.OnClickItem());
        }
        Item[] items = Enumerable.Range(1, 20).Select(i => Resources.Load<Item>("Items/" + i)).ToArray();
        crafting.allWeapons = items.Where(i => i.itemType == "Weapon").ToArray();
        crafting.allArmors = items.Where(i => i.itemType == "Armor").ToArray();
        crafting.allPotions = items.Where(i => i.itemType == "Potion").ToArray();
        crafting.allCosmetics = items.Where(i => i.isCosmetic).ToArray();
        crafting.tierText = SceneKit.Label("TierText", home.craftingPanel);
        foreach (string type in new[] { "weapons", "armors", "potions", "cosmetics" })
        {
            SceneKit.Button(type + "Button", home.craftingPanel, () => crafting.ShowCraftingOptions(type));
        }
        SceneKit.Button("PreviousTierButton", home.craftingPanel, () => crafting.PreviousTier());
        SceneKit.Button("NextTierButton", home.craftingPanel, () => crafting.NextTier());
        SceneKit.Button("CloseButton", home.craftingPanel, () => home.HideCraftingPanel());
        home.craftInfoPanel = Panel("CraftInfoPanel", home.craftingPanel);
        GameObject info = home.craftInfoPanel;
        crafting.itemImage = SceneKit.Add<Image>("ItemImage", info);
        crafting.itemName = SceneKit.Label("ItemName", info);
        crafting.itemDmgDef = SceneKit.Label("ItemDmgDef", info);
        crafting.itemSpeed = SceneKit.Label("ItemSpeed", info);
        crafting.itemMod1 = SceneKit.Label("ItemMod1", info);
        crafting.itemMod2 = SceneKit.Label("ItemMod2", info);
        crafting.itemValue = SceneKit.Label("ItemValue", info);
        crafting.mapStarReq = SceneKit.Label("MapStarReq", info);
        SceneKit.Button("CraftButton", info, () => crafting.AttemptCraft());
        SceneKit.Button("BackButton", info, () => crafting.Back());

        // The arena: fights left and timer, the ad bonus, four opponents, match history and leaderboards.
        PvPManager pvp = SceneKit.Make("Arena", canvas).AddComponent<PvPManager>();
        pvp.watchAdButton = SceneKit.Button("WatchAdButton", pvp.gameObject, () => pvp.ShowRewardedAd());
        pvp.watchAdButtonText = SceneKit.Label("Text", pvp.watchAdButton.gameObject);
        SceneKit.Fill(pvp);
        LoadSprites(pvp, "Sprites/Arena/", "");
        FightOption[] options = new FightOption[4];
        for (int i = 1; i <= 4; i++)
        {
            int index = i;
            FightOption option = SceneKit.Fill(SceneKit.Make("FightOption " + i, pvp.gameObject).AddComponent<FightOption>());
            option.optionIndex = i;
            option.bodyParts = new[] { SceneKit.Add<SpriteRenderer>("Head", option.gameObject), SceneKit.Add<SpriteRenderer>("Body", option.gameObject) };
            SceneKit.Button("FightButton", option.gameObject, () => pvp.StartPvP(index));
            options[i - 1] = option;
        }
        (pvp.option1, pvp.option2, pvp.option3, pvp.option4) = (options[0], options[1], options[2], options[3]);
        SceneKit.Button("MatchHistoryButton", pvp.gameObject, () => UserAuthentication.instance.DBRefreshMatchHistory());
        SceneKit.Button("LeaderboardsButton", pvp.gameObject, () => UserAuthentication.instance.DBUpdateLeaderboards());
        SceneKit.Button("TimerMinus5Button", pvp.gameObject, () => pvp.TimerDecrementBy5());
        SceneKit.Button("TimerMinus1Button", pvp.gameObject, () => pvp.TimerDecrementBy1());
        SceneKit.Button("FightsPlusButton", pvp.gameObject, () => pvp.FightsLeftIncrement());
        SceneKit.Button("FightsMinusButton", pvp.gameObject, () => pvp.FightsLeftDecrement());

        // The map: one button per stage, 0-based.
        SceneKit.Button("MapButton", canvas, () => home.ShowMapPanel());
        home.mapPanel = Panel("MapPanel", canvas);
        for (int i = 0; i < 3; i++)
        {
            int stage = i;
            GameObject button = SceneKit.Button("Stage " + (i + 1), home.mapPanel, () => home.EnterStage(stage)).gameObject;
            SceneKit.Fill(button.AddComponent<MapButton>()).mapIndex = i;
        }
        SceneKit.Button("CloseButton", home.mapPanel, () => home.HideMapPanel());

        // Settings: sound, the bug report, the privacy policy, purchases and the way back.
        SceneKit.Button("SettingsButton", canvas, () => home.ShowSettingsPanel());
        home.settingsPanel = Panel("SettingsPanel", canvas);
        home.reportBugPanel = Panel("ReportBugPanel", canvas);
        ReportBug report = home.reportBugPanel.AddComponent<ReportBug>();
        report.inputfield = SceneKit.Add<InputField>("InputField", home.reportBugPanel);
        SceneKit.Button("SendButton", home.reportBugPanel, () => report.SendEmailAndClose());
        SceneKit.Button("CancelButton", home.reportBugPanel, () => home.HideReportBugPanel());
        PrivacyPolicyTab privacy = SceneKit.Make("PrivacyPolicyTab", canvas).AddComponent<PrivacyPolicyTab>();
        privacy.privacyPolicyPanel = Panel("PrivacyPolicyPanel", privacy.gameObject);
        SceneKit.Button("CloseButton", privacy.privacyPolicyPanel, () => privacy.HidePrivacyPolicyTab());
        GameObject settings = home.settingsPanel;
        SceneKit.Button("MusicButton", settings, () => home.ToggleMusic());
        SceneKit.Button("SoundButton", settings, () => home.ToggleSoundEffects());
        SceneKit.Button("ReportBugButton", settings, () => home.ShowReportBugPanel());
        SceneKit.Button("PrivacyPolicyButton", settings, () => privacy.ShowPrivacyPolicyTab());
        SceneKit.Button("RestorePurchasesButton", settings, () => IAPManager.instance.RestorePurchases());
        SceneKit.Button("CharactersButton", settings, () => home.BackToCharacterSelection());
        SceneKit.Button("CloseButton", settings, () => home.HideSettingsPanel());

        static GameObject Panel(string name, GameObject parent)
        {
            GameObject panel = SceneKit.Make(name, parent);
            panel.SetActive(false);
            return panel;
        }

        // Art the scene file would point at: each empty Sprite field named with the prefix gets the placeholder under the folder.
        static void LoadSprites(Component component, string folder, string prefix)
        {
            foreach (FieldInfo field in component.GetType().GetFields().Where(f => f.FieldType == typeof(Sprite) && f.Name.StartsWith(prefix) && f.GetValue(component) == null))
            {
                field.SetValue(component, Resources.Load<Sprite>(folder + field.Name));
            }
        }
    }
}
