// Stands in for the game's HTTP server (the *.php endpoints): accounts and characters in memory, on loopback.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

namespace GameServer
{
    public class Server
    {
        // The character row, in order; [54] is computed when answering.
        static readonly string[] Fields =
        {
            "CharacterID", "CharacterName", "FirebaseUID", "CharacterOwnerSlot",
            "Hair_S", "Eyebrows_S", "Eyes_S", "Mouth_S",
            "HairColor_I", "EyebrowColor_I", "EyeColor_I", "SkinColor_I",
            "Level", "Experience", "MaxHealth", "Defence", "Strength", "Dexterity", "Wisdom",
            "StatPoints", "SkillPoints", "Progress", "LootboxCount", "CrystalCount",
            "EquippedWeaponID", "EquippedArmorID", "EquippedPotionID",
            "Ability1String", "Ability2String", "Ability3String", "Ability4String",
            "Ability1Rank", "Ability2Rank", "Ability3Rank", "Ability4Rank",
            "MapStars", "ItemIDs", "LearnedAbilitiesStrings", "AbilityRanks", "FightsLeft",
            "Fight1OpponentName", "Fight2OpponentName", "Fight3OpponentName",
            "Fight4OpponentName", "Fight5OpponentName", "Fight6OpponentName",
            "Fight1Outcome", "Fight2Outcome", "Fight3Outcome",
            "Fight4Outcome", "Fight5Outcome", "Fight6Outcome",
            "CurrentTimer", "Motto", "SecondsSinceSave", "TotalWins", "TotalLoses",
            "EquippedHelmetID", "EquippedCapeID"
        };

        // The opponent layout listed in BattleManager.
        static readonly string[] OpponentFields =
        {
            "CharacterID", "CharacterName", "Hair_S", "Eyebrows_S", "Eyes_S", "Mouth_S",
            "HairColor_I", "EyebrowColor_I", "EyeColor_I", "SkinColor_I",
            "Level", "MaxHealth", "Defence", "Strength", "Dexterity", "Wisdom",
            "EquippedWeaponID", "EquippedArmorID", "EquippedPotionID",
            "Ability1String", "Ability2String", "Ability3String", "Ability4String",
            "Ability1Rank", "Ability2Rank", "Ability3Rank", "Ability4Rank",
            "Motto", "EquippedHelmetID", "EquippedCapeID"
        };

        readonly string version;
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, Func<Dictionary<string, string>, string>> handlers;
        Thread thread;

        readonly HashSet<string> accounts = new HashSet<string>();
        readonly List<Dictionary<string, string>> characters = new List<Dictionary<string, string>>();
        readonly Dictionary<string, DateTime> savedAt = new Dictionary<string, DateTime>();
        int nextId = 1;

        public Server(string prefix, string version)
        {
            this.version = version;
            listener.Prefixes.Add(prefix);
            handlers = new Dictionary<string, Func<Dictionary<string, string>, string>>
            {
                ["Check"] = f => "0",
                ["VersionCheck"] = f => Get(f, "Version") == version ? "0" : "3: Wrong Version",
                ["DBConnect"] = f => accounts.Add(Get(f, "FirebaseUID")) ? "0" : "1",
                ["UserCharactersCheck"] = UserCharactersCheck,
                ["CreateCharacter"] = CreateCharacter,
                ["SaveCharacter"] = SaveCharacter,
                ["DeleteCharacter"] = DeleteCharacter,
                ["LoadSingleCharacter"] = f => Row(InSlot(f)) ?? "LSC1",
                ["GetOpponents"] = GetOpponents,
                ["UpdateMatchHistory"] = UpdateMatchHistory,
                ["LoadMatchHistory"] = LoadMatchHistory,
                ["LoadLeaderboards"] = LoadLeaderboards,
            };
        }

        public void Start()
        {
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        public void Stop()
        {
            listener.Stop();
            listener.Close();
            thread.Join();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; } // stopped

                string body;
                using (StreamReader reader = new StreamReader(context.Request.InputStream))
                {
                    body = reader.ReadToEnd();
                }
                Dictionary<string, string> form = new Dictionary<string, string>();
                var query = HttpUtility.ParseQueryString(body);
                foreach (string key in query.AllKeys)
                {
                    if (key != null) form[key] = query[key];
                }

                string name = context.Request.Url.AbsolutePath.Split('/').Last().Replace(".php", "");
                string answer = "";
                if (!handlers.ContainsKey(name))
                {
                    context.Response.StatusCode = 404;
                }
                else if (Get(form, "Access") == "Access_password")
                {
                    try { answer = handlers[name](form); }
                    catch (Exception e) { context.Response.StatusCode = 500; answer = e.Message; }
                }

                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        static string Get(Dictionary<string, string> form, string key)
        {
            return form.TryGetValue(key, out string value) ? value : null;
        }

        static int Number(Dictionary<string, string> c, string key)
        {
            return int.TryParse(c[key], out int n) ? n : 0;
        }

        Dictionary<string, string> ById(string id)
        {
            return characters.FirstOrDefault(c => c["CharacterID"] == id);
        }

        Dictionary<string, string> InSlot(Dictionary<string, string> f)
        {
            return characters.FirstOrDefault(c => c["FirebaseUID"] == Get(f, "FirebaseUID") && c["CharacterOwnerSlot"] == Get(f, "CharacterOwnerSlot"));
        }

        string Row(Dictionary<string, string> c)
        {
            if (c == null) return null;
            string seconds = ((int)(DateTime.UtcNow - savedAt[c["CharacterID"]]).TotalSeconds).ToString();
            return string.Join("|", Fields.Select(k => k == "SecondsSinceSave" ? seconds : c[k]));
        }

        string UserCharactersCheck(Dictionary<string, string> f)
        {
            string uid = Get(f, "FirebaseUID");
            string[] slots = new string[4];
            for (int i = 0; i < 4; i++)
            {
                slots[i] = Row(characters.FirstOrDefault(c => c["FirebaseUID"] == uid && c["CharacterOwnerSlot"] == (i + 1).ToString())) ?? "0";
            }
            return string.Join("%", slots);
        }

        string CreateCharacter(Dictionary<string, string> f)
        {
            if (characters.Any(c => c["CharacterName"] == Get(f, "CharacterName"))) return "1";

            Dictionary<string, string> character = new Dictionary<string, string>();
            foreach (string k in Fields) character[k] = Get(f, k) ?? "0";
            if (!f.ContainsKey("CurrentTimer")) character["CurrentTimer"] = "3600";
            if (!f.ContainsKey("Motto")) character["Motto"] = "Hello!";
            character["CharacterID"] = (nextId++).ToString();
            characters.Add(character);
            savedAt[character["CharacterID"]] = DateTime.UtcNow;
            return "0";
        }

        string SaveCharacter(Dictionary<string, string> f)
        {
            Dictionary<string, string> character = ById(Get(f, "CharacterID"));
            if (character == null) return "SC1";

            foreach (string k in Fields)
            {
                if (k != "CharacterID" && k != "FirebaseUID" && k != "SecondsSinceSave" && f.ContainsKey(k)) character[k] = f[k];
            }
            savedAt[character["CharacterID"]] = DateTime.UtcNow;
            return "0";
        }

        string DeleteCharacter(Dictionary<string, string> f)
        {
            Dictionary<string, string> character = InSlot(f);
            if (character != null) characters.Remove(character);
            return "0";
        }

        string GetOpponents(Dictionary<string, string> f)
        {
            int level = int.TryParse(Get(f, "Level"), out int n) ? n : 0;
            // Other accounts' armed characters nearest the level, as the arena only lets the armed
            // fight; with fewer than four they come round again, and a lone account meets its own.
            // Only when nobody is armed yet are the unarmed offered, so the home screen gets its four.
            List<Dictionary<string, string>> armed = characters.Where(c => Number(c, "EquippedWeaponID") != 0).ToList();
            if (armed.Count == 0) armed = characters;
            List<Dictionary<string, string>> others = armed.Where(c => c["FirebaseUID"] != Get(f, "FirebaseUID")).ToList();
            if (others.Count == 0) others = armed;
            others = others.OrderBy(c => Math.Abs(Number(c, "Level") - level)).ToList();
            return string.Join("%", Enumerable.Range(0, 4)
                .Select(i => others.Count == 0 ? "" : string.Join("|", OpponentFields.Select(k => others[i % others.Count][k]))));
        }

        static void PushFight(Dictionary<string, string> c, string opponentName, string outcome)
        {
            for (int i = 6; i > 1; i--)
            {
                c["Fight" + i + "OpponentName"] = c["Fight" + (i - 1) + "OpponentName"];
                c["Fight" + i + "Outcome"] = c["Fight" + (i - 1) + "Outcome"];
            }
            c["Fight1OpponentName"] = opponentName;
            c["Fight1Outcome"] = outcome;
            string total = outcome == "Victory" ? "TotalWins" : "TotalLoses";
            c[total] = (Number(c, total) + 1).ToString();
        }

        string UpdateMatchHistory(Dictionary<string, string> f)
        {
            Dictionary<string, string> character = ById(Get(f, "CharacterID"));
            Dictionary<string, string> opponent = ById(Get(f, "OpponentCharacterID"));
            if (character != null) PushFight(character, Get(f, "OpponentCharacterName"), Get(f, "FightOutcome"));
            if (opponent != null) PushFight(opponent, Get(f, "CharacterName"), Get(f, "OpponentFightOutcome"));
            return "0";
        }

        string LoadMatchHistory(Dictionary<string, string> f)
        {
            Dictionary<string, string> c = ById(Get(f, "CharacterID"));
            if (c == null) return "LMH1";

            List<string> parts = new List<string>();
            for (int i = 1; i <= 6; i++) parts.Add(c["Fight" + i + "OpponentName"]);
            for (int i = 1; i <= 6; i++) parts.Add(c["Fight" + i + "Outcome"]);
            parts = parts.Select(p => p == "" ? "0" : p).ToList();
            parts.Add(c["TotalWins"]);
            parts.Add(c["TotalLoses"]);
            return string.Join("|", parts);
        }

        string LoadLeaderboards(Dictionary<string, string> f)
        {
            List<string> parts = new List<string>();
            foreach (string key in new[] { "TotalWins", "CrystalCount" })
            {
                List<Dictionary<string, string>> top = characters.OrderByDescending(c => Number(c, key)).Take(6).ToList();
                for (int i = 0; i < 6; i++)
                {
                    parts.Add(i < top.Count ? top[i]["CharacterName"] : "-");
                    parts.Add(i < top.Count ? top[i][key] : "0");
                }
            }
            return string.Join("|", parts);
        }
    }
}
