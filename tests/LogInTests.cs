/*
 * Runs the log-in and character-selection scenes against the game server. It covers startup
 * status, Google and Firebase device sign-in, editor mode, refusals for a wrong version or no
 * answer, and listing, deleting, creating and choosing characters. It also covers recovery when
 * the server stops answering. Failure cases aim GAME_SERVER_URL or dbIp at a free local port, or
 * start a second server reporting another version, before the scene connects.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LogInTests : GameTest
{
    /// <summary>
    /// Both status lines must read online, and start must be enabled, before anyone signs in.
    /// </summary>
    [Fact]
    public void StartUpAsksTheServerAndIsReady()
    {
        StartLogIn();
        Assert.Equal("Auth Online", Get("StatusPanel.loginStatusText.text"));
        Assert.Equal("Game Online", Get("StatusPanel.gameStatusText.text"));
        Assert.Equal("Ready", Get("UserAuthentication.statusText.text"));
        Assert.Equal("True", Get("UserAuthentication.startButton.interactable"));
    }

    [Fact]
    public void StartUpWithTheServerStoppedShowsGameOffline()
    {
        // Set before StartLogIn, so the scene starts against a port where nothing answers.
        System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + FreePort() + "/");
        StartLogIn();
        Assert.Equal("Game Offline", Get("StatusPanel.gameStatusText.text"));
    }
}

public class SignInAndCharacterTests : GameTest
{
    /// <summary>
    /// Signing out first reports no user. After SetDevice and log in, the Firebase email is shown,
    /// and signing out brings back the "Log In" text.
    /// </summary>
    [Fact]
    public void DeviceSignInGoesThroughGoogleAndFirebase()
    {
        StartLogIn();
        Assert.Contains("Not Signed In", Run("call UserAuthentication.GoogleSignOut", "get UserAuthentication.statusText.text"));
        Assert.Contains("No Firebase User Signed In", Run("call UserAuthentication.ShowFirebaseUserEmail", "get UserAuthentication.statusText.text"));
        Run("call UserAuthentication.SetDevice", "click Canvas/LogInButton", "wait 1");
        Assert.Equal("Logged In", Get("UserAuthentication.statusText.text"));
        Assert.Equal("Start", Get("UserAuthentication.startButtonText.text"));
        Assert.Equal("True", Get("UserAuthentication.logOutButton.interactable"));
        Run("call UserAuthentication.ShowFirebaseUserEmail");
        Assert.Equal("Firebase User Email: player@example.com", Get("UserAuthentication.statusText.text"));
        Run("call UserAuthentication.GoogleSignOut");
        Assert.Equal(("Logged Out", "Log In"), (Get("UserAuthentication.statusText.text"), Get("UserAuthentication.startButtonText.text")));
    }

    /// <summary>
    /// Bram belongs to the editor account. Device and then Editor turns editor mode back on;
    /// switching to Device again and connecting creates a new account whose panel 1 is empty.
    /// </summary>
    [Fact]
    public void TheDeviceButtonConnectsAsTheSignedInAccountAndTheEditorButtonTurnsEditorModeBackOn()
    {
        StoreCharacter(1, "Bram");    // the editor account's
        StartLogIn();
        Run("click Canvas/DeviceButton", "click Canvas/EditorButton");
        Assert.Equal(("Editor mode is on.", "True"), (Get("UserAuthentication.statusText.text"), Get("UserAuthentication.isEditor")));
        // The first log-in click signs in; the second, after the wait, connects and loads the
        // character list.
        string output = Run("click Canvas/DeviceButton", "click Canvas/LogInButton", "wait 1", "click Canvas/LogInButton", "wait 3");
        Assert.Contains("New account successfully added to database.", output);
        Assert.Equal("1. CharacterSelection", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("Canvas/Character Panel 1/noCharacterPanel"));
    }

    [Fact]
    public void ConnectingMovesToTheCharacterList()
    {
        string output = ToCharacterSelection();
        Assert.Contains("New account successfully added to database.", output);
        Assert.Equal("1. CharacterSelection", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// A second server on a free port reports v0.2. In the null row it is built but never started,
    /// so nothing answers. Either way the scene stays at log-in.
    /// </summary>
    [Theory]
    [InlineData("v0.2", "You are using an older version. Please update the game.")]
    [InlineData(null, "Could not establish connection.")]
    public void ConnectingRefusesAWrongVersionOrNoAnswer(string serverVersion, string status)
    {
        string other = "http://127.0.0.1:" + FreePort() + "/";
        GameServer.Server wrong = new GameServer.Server(other, serverVersion ?? "v0.1");
        if (serverVersion != null) { wrong.Start(); }
        System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", other);
        StartLogIn();
        Run("call UserAuthentication.DBConnect", "wait 2");
        // Stopped after the wait and before the assertions, so the reply has arrived.
        if (serverVersion != null) { wrong.Stop(); }
        Assert.Equal(status, Get("UserAuthentication.statusText.text"));
        Assert.Equal("0. LogIn", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Slots 2 and 3 hold characters and slot 1 is empty. Deleting slot 2 must leave slot 3
    /// untouched.
    /// </summary>
    [Fact]
    public void TheListShowsStoredCharactersAndDeletingOneRefreshesIt()
    {
        StoreCharacter(2, "Bram");
        StoreCharacter(3, "Cleo");
        ToCharacterSelection();
        Assert.Equal(("Bram", "Lvl 1"), ReadSlot(2));
        Assert.Equal("Cleo", ReadSlot(3).name);
        Assert.Null(GameObject.Find("Canvas/Character Panel 1/characterPanel"));
        Assert.NotNull(GameObject.Find("Canvas/Character Panel 1/noCharacterPanel"));
        // The "screen" dump gives one line per object path with its text.
        Assert.Contains("Character Panel 2/characterPanel/charNameText text=\"Bram\"", Run("screen"));
        Run("click Canvas/Character Panel 2/characterPanel/DeleteButton", "wait 1");
        // The empty slot shows its create button and nothing of the deleted character.
        Assert.All(Run("screen").Split('\n').Where(l => l.StartsWith("Canvas/Character Panel 2/")),
            l => Assert.StartsWith("Canvas/Character Panel 2/noCharacterPanel", l));
        Assert.Equal("Cleo", ReadSlot(3).name);
    }

    [Fact]
    public void CreatingACharacterStoresItAndATakenNameIsRefused()
    {
        StoreCharacter(1, "Taken");
        ToCharacterSelection();
        // Panel 2 is empty here, since "Taken" fills slot 1.
        Run("click Canvas/Character Panel 2/noCharacterPanel/CreateButton", "wait 2", "type Canvas/CharacterCreate/inputField Taken", "click Canvas/CreateButton", "wait 1");
        // A taken name is shown in red and clears the field.
        Assert.Equal(("Name already exists", ""), (Get("CharacterCreate.errorText.text"), Get("CharacterCreate.inputField.text")));
        Assert.Equal(Color.red, CharacterCreate.instance.errorText.color);
        Run("type Canvas/CharacterCreate/inputField Dara", "click Canvas/CreateButton", "wait 3");
        Assert.Equal("1. CharacterSelection", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // The new character fills slot 2, the panel whose create button was used.
        Assert.Equal("Dara", ReadSlot(2).name);
    }

    [Fact]
    public void ChoosingACharacterLoadsItAtHome()
    {
        // List fields end with a dot, as in "5." and "Bomb.", and ranks line up with the learned
        // abilities by position.
        StoreCharacter(3, "Esme", new Dictionary<string, string> { ["Level"] = "4", ["CrystalCount"] = "42", ["ItemIDs"] = "5.", ["EquippedWeaponID"] = "5",
            ["LearnedAbilitiesStrings"] = "Bomb.", ["AbilityRanks"] = "2", ["Ability1String"] = "Bomb", ["Ability1Rank"] = "2" });
        ToHome(3);
        Assert.Equal("3. Home", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal((3, "Esme"), (GameManager.currentCharacterSlot, DummyLooks.playerName));
        Assert.Equal("Esme", GameManager.currentCharacterData[1]);
        Assert.Equal((4, 42), (Stats.instance.currentLevel, Loot.dustCount));
        Assert.Equal(5, Assert.Single(Inventory.instance.items).ID);
        Assert.Equal(("Bomb", 2), (Skills.instance.learnedAbilities[0].name, Skills.instance.abilityRanks[0]));
        Assert.Equal(("Bomb", 2), (EquippedAbilities.equippedAbility1.name, EquippedAbilities.ability1rank));
        Assert.Equal("Lvl 4|42|Rank 2", Get("StatsUI.levelText.text") + "|" + Get("StatsUI.crystalsText.text") + "|" + Get("Skills.ability1RankText.text"));
    }

    /// <summary>
    /// Connects first, then aims dbIp at a port with nothing listening. The list refresh fails, the
    /// transition reopens, two error popups are counted, and no in-progress overlay remains.
    /// </summary>
    [Fact]
    public void WhenTheServerStopsAnsweringTheListShowsTheErrorAndFreesTheScreen()
    {
        StartLogIn();
        Run("call UserAuthentication.DBConnect", "wait 0.5");
        EngineLoop.Do(() => UserAuthentication.instance.dbIp = "http://127.0.0.1:" + FreePort() + "/");
        Run("wait 3", "call UserAuthentication.DBRefreshUserCharacters", "wait 1");
        Assert.Equal("OpenTransition", Transition.anim.state);
        Assert.Equal((2, 0), (EngineLoop.Objects.Count(o => o.name == "ErrorOccured(Clone)"), EngineLoop.Objects.Count(o => o.name == "ActionInProgress(Clone)")));
    }

    /// <summary>
    /// Returns the name and level texts of one character panel.
    /// </summary>
    static (string name, string level) ReadSlot(int slot)
    {
        CharacterSlot panel = GameObject.Find("Canvas/Character Panel " + slot).GetComponent<CharacterSlot>();
        return (panel.charNameText.text, panel.charLevelText.text);
    }
}
