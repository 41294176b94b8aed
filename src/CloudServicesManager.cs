/*
 * Saves and loads byte arrays as Google Play snapshots named by key, and sends each asynchronous
 * load result to the caller that asked for it. LoadData queues (key, callback) pairs in request
 * order. OnGameSaveLoaded is subscribed only while the component is enabled, and it removes and
 * invokes one entry per result. Save results are only logged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's access to Google Play Saved Games: one snapshot per key. Each LoadData callback gets the result of its
/// own request once (matched by snapshot title, or the oldest request when the load failed).
/// </summary>
public class CloudServicesManager : AutoSingletonMonoBehaviour<CloudServicesManager>
{
    /// <summary>
    /// Pending loads, in request order. A key may appear more than once, and the earliest matching
    /// entry is answered first.
    /// </summary>
    private readonly List<KeyValuePair<string, Action<GP_SpanshotLoadResult>>> _callbacks = new List<KeyValuePair<string, Action<GP_SpanshotLoadResult>>>();

    void OnEnable()
    {
        GooglePlaySavedGamesManager.ActionGameSaveLoaded += OnGameSaveLoaded;
        GooglePlaySavedGamesManager.ActionGameSaveResult += OnGameSaveResult;
    }

    void OnDisable()
    {
        GooglePlaySavedGamesManager.ActionGameSaveLoaded -= OnGameSaveLoaded;
        GooglePlaySavedGamesManager.ActionGameSaveResult -= OnGameSaveResult;
    }

    public void SaveData(string key, byte[] data)
    {
        // The key is both the snapshot name and its description. Played time is milliseconds since
        // startup, so 12.5 s gives 12500.
        GooglePlaySavedGamesManager.Instance.CreateNewSnapshot(key, key, null, data, (long)(Time.realtimeSinceStartup * 1000));
    }

    public void LoadData(string key, Action<GP_SpanshotLoadResult> callback)
    {
        _callbacks.Add(new KeyValuePair<string, Action<GP_SpanshotLoadResult>>(key, callback));
        GooglePlaySavedGamesManager.Instance.LoadSpanshotByName(key);
    }

    public void ClearCallbacks()
    {
        _callbacks.Clear();
    }

    public void ShowSavedGamesUI()
    {
        GooglePlaySavedGamesManager.Instance.ShowSavedGamesUI("Saved Games", 10);
    }

    void OnGameSaveLoaded(GP_SpanshotLoadResult result)
    {
        Debug.Log("[CloudServicesManager] Load: " + result.Message);

        // A success is matched by snapshot title, and a failure goes to the oldest request. A
        // title with no pending entry gives -1, and an empty list fails the bounds check, so in
        // both cases the result is dropped.
        int index = result.isSuccess ? _callbacks.FindIndex(c => c.Key == result.Snapshot.meta.Title) : 0;
        if (index < 0 || index >= _callbacks.Count)
            return;

        var callback = _callbacks[index].Value;
        // The entry is removed before the callback runs, so the list no longer holds it if the
        // callback queues another load or clears the list.
        _callbacks.RemoveAt(index);
        if (callback != null)
            callback(result);
    }

    void OnGameSaveResult(GP_SpanshotLoadResult result)
    {
        Debug.Log("[CloudServicesManager] Save: " + result.Message);
    }
}
