using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test gets its own game server on a free loopback port, its own PlayerPrefs file and a fresh
// engine; it drives the game through the host's commands and reads what they print.
public abstract class GameTest : IDisposable
{
    protected readonly string url = "http://127.0.0.1:" + FreePort() + "/";
    protected readonly GameServer.Server server;
    static readonly HttpClient http = new HttpClient();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
        server = new GameServer.Server(url, "v0.1");
        server.Start();
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
        Scenes.Register();
        EngineLoop.Reset();
        // A new run of the app: the ad SDK's one rewarded ad has no listeners yet.
        foreach (FieldInfo f in typeof(RewardBasedVideoAd).GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Where(f => f.FieldType.Name.StartsWith("EventHandler")))
        {
            f.SetValue(RewardBasedVideoAd.Instance, null);
        }
        BattleManager.isPvP = false;
        PauseMenu.gameIsPaused = false;
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        server.Stop();
        File.Delete(PlayerPrefs.path);
    }

    public static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // Runs host commands and returns everything printed meanwhile (Debug.Log lines included).
    protected string Run(params string[] commands)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try { foreach (string command in commands) { Commands.Execute(command, output); } }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    protected string Get(string member) => Commands.Get(member).Split(" = ", 2)[1];

    // A form POST to the game server, as the game sends it.
    protected string Post(string endpoint, Dictionary<string, string> fields)
    {
        fields["Access"] = "Access_password";
        fields.TryAdd("FirebaseUID", "Editor Testing");
        return http.PostAsync(url + endpoint + ".php", new FormUrlEncodedContent(fields)).Result.Content.ReadAsStringAsync().Result;
    }

    // Stores a character for the editor account, then sets the given fields of its row.
    protected void StoreCharacter(int slot, string name, Dictionary<string, string> fields = null)
    {
        Assert.Equal("0", Post("CreateCharacter", new Dictionary<string, string> {
            ["CharacterName"] = name, ["CharacterOwnerSlot"] = slot.ToString(), ["Hair_S"] = "Hair1", ["Eyebrows_S"] = "Eyebrows1",
            ["Eyes_S"] = "Eyes1", ["Mouth_S"] = "Mouth1", ["Level"] = "1", ["MaxHealth"] = "100", ["Defence"] = "1", ["Strength"] = "5",
            ["Dexterity"] = "5", ["Wisdom"] = "5", ["SkillPoints"] = "1", ["CrystalCount"] = "100", ["FightsLeft"] = "5",
            ["Ability1String"] = "0", ["Ability2String"] = "0", ["Ability3String"] = "0", ["Ability4String"] = "0",
            ["Ability1Rank"] = "1", ["Ability2Rank"] = "1", ["Ability3Rank"] = "1", ["Ability4Rank"] = "1" }));
        if (fields == null) { return; }
        string id = Post("LoadSingleCharacter", new Dictionary<string, string> { ["CharacterOwnerSlot"] = slot.ToString() }).Split('|')[0];
        fields["CharacterID"] = id;
        Assert.Equal("0", Post("SaveCharacter", fields));
    }

    protected string StartLogIn()
    {
        EngineLoop.Do(() => SceneManager.LoadScene(Scenes.LogIn));
        return Run("wait 2");
    }

    protected string ToCharacterSelection() => StartLogIn() + Run("call UserAuthentication.DBConnect", "wait 3");

    protected string ToHome(int slot) => ToCharacterSelection() + Run("call Canvas/Character Panel " + slot + " CharacterSlot.ChooseCharacter", "wait 4");
}
