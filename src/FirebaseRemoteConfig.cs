/*
 * Reads remote settings through the static Firebase Remote Config API and keeps a local XML copy,
 * so the last fetched values survive offline starts. On Start, SetDefaults seeds the Firebase
 * defaults from the saved file, or from the built-in dictionary if there is no file. Fetch then
 * starts one fetch at a time. FetchComplete activates and saves a successful result, or reapplies
 * the defaults on failure. GetString reads Firebase when it has any keys and otherwise uses
 * _defaultsValues. PairArray and Pair are the XML form of the saved list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Firebase.RemoteConfig;
using GALMEZA.Patterns;
using UnityEngine;

#region .: Additive :.
    /// <summary>
    /// Root object of the saved XML file, wrapping the pair array; it starts empty rather than
    /// null.
    /// </summary>
    [System.Serializable]
    public class PairArray
    {
        public Pair[] pairs = new Pair[0];

        public PairArray()
        {

        }

        public PairArray(Pair[] pairs)
        {
            this.pairs = pairs;
        }
    }

    [System.Serializable]
    public class Pair
    {
        public string key;
        public string value;

        /// <summary>
        /// Both fields start as empty strings rather than null.
        /// </summary>
        public Pair()
        {
            key = string.Empty;
            value = string.Empty;
        }

        public Pair(string key, string value)
        {
            this.key = key;
            this.value = value;
        }
    }
#endregion

public class FirebaseRemoteConfig : Singleton<FirebaseRemoteConfig> 
{
    /// <summary>
    /// Non-null while a fetch runs; FetchComplete clears it, so at most one fetch is in flight.
    /// </summary>
    Task _fetch;

    public static bool IsInited
    {
        get
        {
            // Because _defaultsValues starts with two entries, this is true unless a saved file
            // replaced them with an empty list.
            return Firebase.RemoteConfig.FirebaseRemoteConfig.Keys.Any() || _defaultsValues.Any();
        }
    }

    /// <summary>
    /// Last pairs written to or read from the file; Unity serializes this public field.
    /// </summary>
    public Pair[] SettedPairs;

    public const string SAVE_PATH = "/RemoteConfig";

    void Start()
    {
        SetDefaults();
        
        Fetch();
    }

    private void Fetch()
    {
        if(_fetch != null)
            return;

            // TimeSpan.Zero allows no cached result, so each call asks the server. The
            // continuation runs on the synchronization context captured here, Unity's main thread
            // when called from Start.
            _fetch = Firebase.RemoteConfig.FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero);
            _fetch.ContinueWith(FetchComplete, TaskScheduler.FromCurrentSynchronizationContext());
    }

    public static string GetString(string key)
    {
        // Any Firebase key means fetched or default values are active. Otherwise the dictionary
        // answers, and its indexer throws KeyNotFoundException for an unknown key.
        if (Firebase.RemoteConfig.FirebaseRemoteConfig.Keys.Any())
            return Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(key).StringValue;

        return _defaultsValues[key] as string;
    }
    
    /// <summary>
    /// Make base values 
    /// </summary>
    private void SetDefaults()
    {
        // Saved values take priority over the built-in dictionary; LoadFromFile itself sets them
        // as the Firebase defaults.
        if(!LoadFromFile())
        {
            Debug.LogWarning("[Remote Config] Settings Defaults");
            Firebase.RemoteConfig.FirebaseRemoteConfig.SetDefaults(_defaultsValues);
        }

        Log();
    }

    private void FetchComplete(Task fetchTask)
    {
        if (fetchTask.IsCanceled)
            Debug.Log("[Remote Config] Fetch canceled.");
        else if (fetchTask.IsFaulted)
            Debug.Log("[Remote Config] Fetch encountered an error.");
        else if (fetchTask.IsCompleted)
            Debug.Log("Fetch completed successfully!");

        // The outcome comes from LastFetchStatus, not from the task state logged above.
        switch (Firebase.RemoteConfig.FirebaseRemoteConfig.Info.LastFetchStatus)
        {
            case LastFetchStatus.Success:
            // Activation makes the fetched values the ones GetValue returns; they are then saved
            // for offline starts.
            Firebase.RemoteConfig.FirebaseRemoteConfig.ActivateFetched();
            SaveToFile();
            Debug.Log("[Remote Config] Remote data loaded and ready.");
            Log();
            break;
            case LastFetchStatus.Failure:
            switch (Firebase.RemoteConfig.FirebaseRemoteConfig.Info.LastFetchFailureReason)
            {
                case FetchFailureReason.Error:
                Debug.Log("[Remote Config] Fetch failed for unknown reason");
                break;
                case FetchFailureReason.Throttled:
                Debug.Log("[Remote Config] Fetch throttled until " + Firebase.RemoteConfig.FirebaseRemoteConfig.Info.ThrottledEndTime);
                break;
            }

            // On failure the defaults are reapplied, taking the saved file first.
            SetDefaults();

            break;
            case LastFetchStatus.Pending:
            Debug.Log("[Remote Config] Latest Fetch call still pending.");
            break;
        }

        // Cleared last, so a later Fetch can start again.
        _fetch = null;
    }

    [ContextMenu("Log Keys")]
    void Log()
    {
        Debug.Log("[Remote Config] Keys " + Firebase.RemoteConfig.FirebaseRemoteConfig.Keys.Count());
        foreach(string key in Firebase.RemoteConfig.FirebaseRemoteConfig.Keys)
            Debug.Log( key + " " + Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(key).StringValue);

    }

    void SaveToFile()
    {
        Debug.Log("[RemoteConfig]  SaveToFile " );
        // Sized from the key count and filled in enumeration order.
        Pair[] pairs = new Pair[Firebase.RemoteConfig.FirebaseRemoteConfig.Keys.Count()];
        int counter = 0;
        foreach(string key in Firebase.RemoteConfig.FirebaseRemoteConfig.Keys)
        {
            pairs[counter] = new Pair(key,Firebase.RemoteConfig.FirebaseRemoteConfig.GetValue(key).StringValue);
            counter++;
        }

        // An empty key set leaves both the saved file and SettedPairs as they were.
        if(pairs.Length == 0)
             return;

        SettedPairs = pairs;
        Base.XmlSerial.WriteXml<PairArray>(Application.persistentDataPath + SAVE_PATH,new PairArray(pairs));
        Log();
    }


    private bool LoadFromFile()
    {
        Debug.Log("[RemoteConfig]  File.Exists " + File.Exists(Application.persistentDataPath + SAVE_PATH));

        if(!File.Exists(Application.persistentDataPath + SAVE_PATH))
                return false;

       // The saved pairs become both the fallback dictionary and the Firebase defaults;
       // Dictionary.Add throws if a key repeats.
       var fileData = Base.XmlSerial.ReadXml<PairArray>(Application.persistentDataPath + SAVE_PATH);
    
        SettedPairs = fileData.pairs;

        Dictionary<string, object> defaults =  new System.Collections.Generic.Dictionary<string, object>();
          foreach(Pair curPair in fileData.pairs)
              defaults.Add(curPair.key,curPair.value);

        // Replaces the built-in values, so the GetString fallback now returns the saved ones.
        _defaultsValues = defaults;
        Firebase.RemoteConfig.FirebaseRemoteConfig.SetDefaults(defaults);

        return true;
    }

    /// <summary>
    /// Built-in fallback used until a saved file exists.
    /// </summary>
    private static Dictionary<string, object> _defaultsValues = new Dictionary<string, object>()
    {
        { "production_ip", "http://203.0.113.10:8090" },
        { "statistics_ip", "http://203.0.113.11" }
    };
}
