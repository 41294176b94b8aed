// Stand-in for Firebase Remote Config (Firebase.RemoteConfig, the static pre-v7 API). Fetched values come from
// a local file named by the env var FIREBASE_REMOTE_CONFIG_FILE (or the host's FirebaseRemoteConfig.FetchFile):
// one `key=value` a line, `#` starts a comment. A missing file is a failed fetch (FetchFailureReason.Error).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus { Success, Failure, Pending }
    public enum FetchFailureReason { Invalid, Throttled, Error }

    public class ConfigInfo
    {
        public LastFetchStatus LastFetchStatus { get; internal set; } = LastFetchStatus.Success;
        public FetchFailureReason LastFetchFailureReason { get; internal set; } = FetchFailureReason.Invalid;
        /// <summary>
        /// This stub never throttles and never sets Throttled or ThrottledEndTime, unlike Firebase,
        /// whose fetches can be throttled.
        /// </summary>
        public DateTime ThrottledEndTime { get; internal set; }
    }

    public struct ConfigValue
    {
        readonly string _value;
        internal ConfigValue(string value) { _value = value ?? string.Empty; }
        public string StringValue { get { return _value ?? string.Empty; } }
    }

    public static class FirebaseRemoteConfig
    {
        /// <summary>HOST: the file a fetch reads; defaults to env var FIREBASE_REMOTE_CONFIG_FILE.</summary>
        public static string FetchFile = Environment.GetEnvironmentVariable("FIREBASE_REMOTE_CONFIG_FILE");

        static readonly object Gate = new object();
        static Dictionary<string, string> _defaults = new Dictionary<string, string>();
        static Dictionary<string, string> _active = new Dictionary<string, string>();
        static Dictionary<string, string> _fetched;

        public static ConfigInfo Info { get; private set; } = new ConfigInfo();

        /// <summary>HOST: forgets defaults, fetched and active values.</summary>
        public static void Reset()
        {
            lock (Gate) { _defaults = new Dictionary<string, string>(); _active = new Dictionary<string, string>(); _fetched = null; Info = new ConfigInfo(); }
        }

        public static IEnumerable<string> Keys
        {
            get { lock (Gate) return _active.Keys.Union(_defaults.Keys).ToList(); }
        }

        public static ConfigValue GetValue(string key)
        {
            lock (Gate)
            {
                string v;
                if (_active.TryGetValue(key, out v) || _defaults.TryGetValue(key, out v)) return new ConfigValue(v);
                return new ConfigValue(string.Empty);
            }
        }

        public static void SetDefaults(IDictionary<string, object> defaults)
        {
            lock (Gate) _defaults = defaults.ToDictionary(p => p.Key, p => p.Value == null ? string.Empty : Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// cacheExpiration is ignored and every call reads the file again, whereas Firebase serves
        /// cached values until the expiration has passed.
        /// </summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            Info.LastFetchStatus = LastFetchStatus.Pending;
            string path = FetchFile;
            return Task.Run(() =>
            {
                if (string.IsNullOrEmpty(path) || !File.Exists(path))
                {
                    lock (Gate) { Info.LastFetchStatus = LastFetchStatus.Failure; Info.LastFetchFailureReason = FetchFailureReason.Error; }
                    throw new InvalidOperationException("Remote config fetch failed: no config file.");
                }
                var values = new Dictionary<string, string>();
                foreach (var raw in File.ReadAllLines(path))
                {
                    var line = raw.Trim();
                    int eq = line.IndexOf('=');
                    if (line.Length == 0 || line.StartsWith("#") || eq <= 0) continue;
                    values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
                lock (Gate) { _fetched = values; Info.LastFetchStatus = LastFetchStatus.Success; }
            });
        }

        /// <summary>Makes the last fetched values active; false when nothing new was fetched.</summary>
        public static bool ActivateFetched()
        {
            lock (Gate)
            {
                if (_fetched == null) return false;
                _active = _fetched; _fetched = null;
                return true;
            }
        }
    }
}
