// Stand-in for Firebase Remote Config: fetches DB_IP from the GAME_SERVER_URL setting (the game server stand-in).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus
    {
        Success,
        Failure,
        Pending
    }

    public enum FetchFailureReason
    {
        Invalid,
        Throttled,
        Error
    }

    public class ConfigInfo
    {
        public LastFetchStatus LastFetchStatus { get; set; } = LastFetchStatus.Pending;
        public FetchFailureReason LastFetchFailureReason { get; set; }
        public DateTime FetchTime { get; set; }
        public DateTime ThrottledEndTime { get; set; }
    }

    public class ConfigValue
    {
        public string StringValue { get; }

        public ConfigValue(string value)
        {
            StringValue = value;
        }
    }

    public class FirebaseRemoteConfig
    {
        public static ConfigInfo Info { get; } = new ConfigInfo();

        private static IDictionary<string, object> defaults = new Dictionary<string, object>();
        private static Dictionary<string, string> fetched;
        private static Dictionary<string, string> activated = new Dictionary<string, string>();

        public static void SetDefaults(IDictionary<string, object> values)
        {
            defaults = values;
        }

        /// <summary>
        /// cacheExpiration is ignored and no request is made, unlike Firebase, which may serve
        /// cached values or report a throttled or failed fetch. Here every fetch succeeds at once.
        /// </summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            fetched = new Dictionary<string, string> { { "DB_IP", string.IsNullOrEmpty(url) ? "http://127.0.0.1:8080/" : url } };
            Info.LastFetchStatus = LastFetchStatus.Success;
            Info.FetchTime = DateTime.Now;
            return Task.CompletedTask;
        }

        public static bool ActivateFetched()
        {
            if (fetched == null) return false;
            activated = fetched;
            fetched = null;
            return true;
        }

        public static ConfigValue GetValue(string key)
        {
            if (activated.TryGetValue(key, out string value)) return new ConfigValue(value);
            if (defaults.TryGetValue(key, out object defaultValue)) return new ConfigValue(Convert.ToString(defaultValue));
            return new ConfigValue("");
        }
    }
}
