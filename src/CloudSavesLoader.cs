/*
 * Keeps local save files and a cloud copy in step for the current save slot. CloudSavesLoader maps
 * cloud keys to local file paths and rebuilds that map on enable and whenever SaveController
 * reports a new save id. Save uploads each mapped file that exists locally. Load runs when Google
 * services report a successful connection and asks the cloud for each file missing on disk,
 * showing the loader UI until WriteData receives a result and writes it back.
 * CloudLoaderUIController lets the player cancel by dropping the pending cloud callbacks and
 * hiding itself.
 */
using System.Collections.Generic;
using System.IO;
using GALMEZA.Game.SaveLoadModule;
using UnityEngine;

public class CloudLoaderUIController : UIController
{
    public void CancelFetching()
    {
        CloudServicesManager.Instance.ClearCallbacks();
        SetActive(false);
    }
}
public class CloudSavesLoader : AutoSingletonMonoBehaviour<CloudSavesLoader>
{
    [SerializeField] private UIController uiController;

    public Dictionary<string, string> saveFiles;

    #region Methods

    /// <summary>
    /// The signature matches the OnSaveIdChange handler so this method can be subscribed to it,
    /// while the map is rebuilt from SaveController.GlobalSaveId.
    /// </summary>
    private void Initialize(int saveId = 0)
    {
        Debug.Log("[CloudSavesLoader] -> Initialize");
        // Keys carry the save id, for example "SaveSlot2" when GlobalSaveId is 2; each key is also
        // its file's name in the save folder (the database's through gameDataBaseName).
        saveFiles = new Dictionary<string, string>
        {
            {
                "SaveSlot" + SaveController.GlobalSaveId,
                SaveController.LoadPath+ "SaveSlot" + SaveController.GlobalSaveId
            },
            {
                "Location" + SaveController.GlobalSaveId,
                SaveController.LoadPath + "Location" + SaveController.GlobalSaveId
            },
            {
                "GameUltimate" + SaveController.GlobalSaveId,
                string.Format("{0}/{1}", Application.persistentDataPath, DataBaseManager.gameDataBaseName)
            }
        };
    }

    public void Start()
    {
        if (uiController)
            uiController.SetActive(false);
    }

    public void OnEnable()
    {
        // The map is built before subscribing, so Load and Save find entries even if the save id
        // never changes.
        Initialize(0);
        GoogleServicesManager.OnConnectionSucseed += Load;
        SaveController.OnSaveIdChange += Initialize;
    }

    public void OnDisable()
    {
        SaveController.OnSaveIdChange -= Initialize;
        GoogleServicesManager.OnConnectionSucseed -= Load;
    }

    /// <summary>
    /// Uploads each mapped file present on disk under its key; absent files are skipped, so nothing
    /// is sent for a slot that was never saved.
    /// </summary>
    public void Save(int id)
    {
        foreach (KeyValuePair<string, string> item in saveFiles)
        {
            if (File.Exists(item.Value))
                CloudServicesManager.Instance.SaveData(item.Key, File.ReadAllBytes(item.Value));
        }
    }

    public void Load()
    {
        Debug.Log("[CloudSavesLoader] -> Load");
        foreach (KeyValuePair<string, string> item in saveFiles)
        {
            Debug.Log("[CloudSavesLoader] -> Exists" + item.Value + File.Exists(item.Value));
            // Only files missing locally are requested, so an existing local file is never
            // overwritten from the cloud here.
            if (!File.Exists(item.Value))
            {
                if (uiController)
                    uiController.SetActive(true);
                CloudServicesManager.Instance.LoadData(item.Key, WriteData);
            }
        }

        // This runs as soon as the requests are issued; the loop does not wait for WriteData.
        Wallet.Load();
    }

    private void WriteData(GP_SpanshotLoadResult result)
    {
        // The target path is built from the snapshot title, which matches the key only when the
        // key equals the local file name. A slot that saved games don't hold is skipped.
        if (result.isSuccess)
            File.WriteAllBytes(Application.persistentDataPath + "/" + result.Snapshot.meta.Title, result.Snapshot.bytes);
        Debug.Log("[ServerSavesLoader] Fetching data complete.");
        if (uiController)
            uiController.SetActive(false);
    }

    #endregion
}
