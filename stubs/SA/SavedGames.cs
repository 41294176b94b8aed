// Stand-in for Stan's Assets Android Native: Google Play Saved Games (GooglePlaySavedGamesManager, snapshots and
// their results). A snapshot is a real file named after it in the folder of env var SA_SAVED_GAMES_DIR, or
// <Application.persistentDataPath>/CloudSaves. Calls need a signed-in GooglePlayConnection; each result is
// raised one frame after the call.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using SA.Common.Pattern;
using UnityEngine;

public class GooglePlayResult
{
    public bool IsSucceeded { get; protected set; }
    public bool isSuccess => IsSucceeded;
    public string Message { get; protected set; }
    public GooglePlayResult(bool success, string message) { IsSucceeded = success; Message = message; }
}

public class GP_SnapshotMeta
{
    public string Title = string.Empty;
}

public class GP_Snapshot
{
    public GP_SnapshotMeta meta = new GP_SnapshotMeta();
    public byte[] bytes = new byte[0];
}

public class GP_SpanshotLoadResult : GooglePlayResult
{
    public GP_Snapshot Snapshot { get; private set; }
    public GP_SpanshotLoadResult(bool success, string message, GP_Snapshot snapshot = null) : base(success, message) { Snapshot = snapshot; }
}

public class GooglePlaySavedGamesManager : Singleton<GooglePlaySavedGamesManager>
{
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded = delegate { };
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult = delegate { };

    public static string Folder
    {
        get
        {
            var dir = Environment.GetEnvironmentVariable("SA_SAVED_GAMES_DIR");
            return string.IsNullOrEmpty(dir) ? Path.Combine(Application.persistentDataPath, "CloudSaves") : dir;
        }
    }

    static bool Connected => GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED;
    static string PathOf(string name) => Path.Combine(Folder, name);

    void Later(Action raise) { StartCoroutine(RaiseNextFrame(raise)); }
    static IEnumerator RaiseNextFrame(Action raise) { yield return null; raise(); }

    /// <summary>
    /// description, coverImage and PlayedTime are ignored here, and the meta keeps only Title,
    /// whereas Google Play stores description, cover image and played time in the snapshot's
    /// metadata.
    /// </summary>
    public void CreateNewSnapshot(string name, string description, Texture2D coverImage, byte[] spanshotData, long PlayedTime)
    {
        GP_SpanshotLoadResult result;
        if (!Connected) result = new GP_SpanshotLoadResult(false, "Not connected to Google Play");
        else
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllBytes(PathOf(name), spanshotData ?? new byte[0]);
            result = new GP_SpanshotLoadResult(true, "Snapshot saved", Read(name));
        }
        Later(() => ActionGameSaveResult(result));
    }

    public void LoadSpanshotByName(string name)
    {
        GP_SpanshotLoadResult result;
        if (!Connected) result = new GP_SpanshotLoadResult(false, "Not connected to Google Play");
        else if (!File.Exists(PathOf(name))) result = new GP_SpanshotLoadResult(false, "Snapshot not found: " + name);
        else result = new GP_SpanshotLoadResult(true, "Snapshot loaded", Read(name));
        Later(() => ActionGameSaveLoaded(result));
    }

    /// <summary>The native picker: logs the saved games that it would list.</summary>
    public void ShowSavedGamesUI(string title, int maxNumberOfSavedGamesToShow, bool allowAddButton = true, bool allowDelete = true)
    {
        // allowAddButton and allowDelete are ignored and nothing can be picked, while the real
        // call opens Google Play's saved-games screen.
        var names = Directory.Exists(Folder) ? Directory.GetFiles(Folder).Select(Path.GetFileName).Take(maxNumberOfSavedGamesToShow) : Enumerable.Empty<string>();
        Debug.Log("[SavedGamesUI] " + title + ": " + string.Join(", ", names));
    }

    static GP_Snapshot Read(string name)
    {
        return new GP_Snapshot
        {
            bytes = File.ReadAllBytes(PathOf(name)),
            meta = new GP_SnapshotMeta { Title = name }
        };
    }
}
