/*
 * Waits until balance data has loaded, then downloads a JSON bundle config and falls back to a
 * locally saved copy if that fails. It loads the asset bundle manifest and queues the base bundles
 * whenever the config version differs from the version stored in PlayerPrefs. Initialize runs
 * InitializeConfig and InitializeManifest, then raises OnBundleLoaderInitialized, whose handler
 * hooks the UI to AssetBundleManager events. OnBundlesDownloaded stores the version once every
 * base bundle is loaded. _initialize and _initManifest stop the coroutines from being started
 * twice. _downloadingErrors collects failed names, so LoadSceneAnync can offer a retry instead of
 * waiting forever.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AssetBundles;
using GALMEZA.Patterns;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BundlesLoader : SingletonMonoBehaviour<BundlesLoader>
{
    [SerializeField]
    private UpdateDataUIController _uiController;

    /// <summary>
    /// Null until a config arrives from the server or the saved copy; Connected, IsUpdateRequared
    /// and BundlesConfigVersion all test it.
    /// </summary>
    private BundlesConfig _bundlesConfig;
    #region .: Constans :.
    public const string SERVER_PATH = "http://bundles.example"; 
    public const string OS = "Android"; 
    public const string BUNDLE_INDIFICATOR = "com.example.app"; 
    public const string BUNDLES_FOLDER = "Bundles"; 
    public const string BUNDLES_VERSION = "11"; 
    private const string BUDNLES_CONFIG = "BundlesConfig.txt";
    public const string CONFIG_SAVE_NAME = "_config.txt";
    public const string DOWNLOADED_CONFIG_VERSION_KEY = "CONFIG_VERSION";
    public const string DirectorySeparatorChar = "/";
    /// <summary>
    /// Used both as the AssetBundleManager base URL and as the prefix of the config file URL.
    /// </summary>
    public const string FINAL_BUNDLES_PATH = "http://bundles.example/Android/com.example.app/Bundles/11/";
    #endregion

    /// <summary>
    /// Kept so LoadBlaanceLoaded reuses an unfinished Initialize; Initialize sets it back to null
    /// when it ends.
    /// </summary>
    IEnumerator _initialize;
    /// <summary>
    /// Non-null while a manifest load runs. InitializeManifest resets it on every exit, so a later
    /// caller can try again.
    /// </summary>
    public IEnumerator _initManifest;

    /// <summary>
    /// Names of downloads that failed, either the config file or the manifest bundle. A non-empty
    /// list ends the wait loop in LoadSceneAnync.
    /// </summary>
    List<string> _downloadingErrors = new List<string>();

    public int BundlesConfigVersion
    {
        get
        {
            if (_bundlesConfig == null)
                return 0;
                
            return _bundlesConfig.version;
        }
    }

    [ContextMenu("Create Test Config")]
    public void CreateConfig()
    {
        var serializedJson = System.Text.Encoding.Default.GetBytes(JsonUtility.ToJson(_bundlesConfig));

        // Same path that InitializeConfig saves to and reads back, so this file becomes the
        // offline fallback.
        string path = Application.persistentDataPath + DirectorySeparatorChar + BUDNLES_CONFIG;

        if (File.Exists(path))
            File.Delete(path);

        Debug.Log(path);

        var file = File.Create(path);
        file.Write(serializedJson, 0, serializedJson.Length);
        file.Dispose();
    }

    [ContextMenu("Null Config")]
    public void DisposeConfig()
    {
        _bundlesConfig = null;
    }

    /// <summary>
    /// Points AssetBundleManager at the bundle folder before any load and defers Initialize until
    /// balance data is loaded.
    /// </summary>
    void OnEnable()
    {
        AssetBundleManager.SetSourceAssetBundleURL(FINAL_BUNDLES_PATH);
        BalanceLoader.OnBalanceLoaded += LoadBlaanceLoaded;
        // AssetBundleManager events are hooked only after initialization finishes, through
        // ListenAssetBundleManager.
        OnBundleLoaderInitialized += ListenAssetBundleManager;
    }
    void OnDisable()
    {
        BalanceLoader.OnBalanceLoaded -= LoadBlaanceLoaded;
        AssetBundleManager.OnAssetBundleUpdate -= OnBundlesUpdate;
        AssetBundleManager.PercentsDownloadingAsset -= _uiController.UpdateProgress;
        AssetBundleManager.OnDownloadsDone -= OnBundlesDownloaded;
        OnBundleLoaderInitialized -= ListenAssetBundleManager;
    }

    void OnBundlesUpdate(bool state)
    {
        // The panel is shown when state is false and hidden when it is true, and only once config
        // and manifest exist.
        if (Connected)
            _uiController.SetActive(!state);
    }

    private void ListenAssetBundleManager(bool state)
    {
        // Removing before adding keeps one subscription per handler even when initialization
        // completes several times.
        AssetBundleManager.PercentsDownloadingAsset -= _uiController.UpdateProgress;
        AssetBundleManager.OnAssetBundleUpdate -= OnBundlesUpdate;
        AssetBundleManager.OnDownloadsDone -= OnBundlesDownloaded;
        AssetBundleManager.PercentsDownloadingAsset += _uiController.UpdateProgress;
        AssetBundleManager.OnAssetBundleUpdate += OnBundlesUpdate;
        AssetBundleManager.OnDownloadsDone += OnBundlesDownloaded;
    }

    void LoadBlaanceLoaded(bool state)
    {
        Debug.Log("[BundleLoader] Initialize");
        // Reuses an unfinished enumerator; once Initialize ends, _initialize is null and a fresh
        // one is made.
        if(_initialize == null)
            _initialize = Initialize();
        StartCoroutine(_initialize);
    }

    public bool Connected
    {
        get
        {
            // The manifest test uses Unity object truthiness, so a destroyed manifest counts as
            // missing.
            return _bundlesConfig != null && AssetBundleManager.AssetBundleManifestObject;
        }
    }

    public bool IsUpdateRequared
    {
        get
        {
            // GetInt returns 0 when no version is stored, so on a first run any config version
            // other than 0 needs an update.
            if (_bundlesConfig == null)
                return false;
            else return (_bundlesConfig.version != PlayerPrefs.GetInt(DOWNLOADED_CONFIG_VERSION_KEY));
        }
    }

    IEnumerator InitializeConfig()
    {
        SetActivePanel(true,"Waiting for config data.");

        // The error callback clears the config and the data callback parses it; a parse exception
        // also leaves it null.
        yield return GALMEZA.Patterns.Base.WWWLoad(FINAL_BUNDLES_PATH+BUDNLES_CONFIG,
        (float progress)=>{
            _uiController.UpdateProgress(progress);
        },(string error)=>{
            Debug.LogError("[BalanceLoader] -> LoadingConfigError: "+error);
            _bundlesConfig = null;
        },(string data)=>{
            try { _bundlesConfig = JsonUtility.FromJson<BundlesConfig>(data); }
            catch 
            { 
                _bundlesConfig = null; 

                if (string.IsNullOrEmpty(data))
                    Debug.LogError("[BundlesLoader] -> Data Lost!");
                else
                    Debug.LogError("[BundlesLoader] -> Data damaged! \n" + data);
            }
        });

        if(_bundlesConfig != null)
        {
            var configBinary = JsonUtility.ToJson(_bundlesConfig).Select(c =>(byte) c).ToArray();

            // Rewritten on each successful fetch, so the next offline start reads the newest
            // config.
            GALMEZA.Patterns.Base.SaveFile(configBinary,Application.persistentDataPath + DirectorySeparatorChar + BUDNLES_CONFIG,GALMEZA.Patterns.Base.SaveMode.Rewrite);

            _uiController.SetSizeText(_bundlesConfig.Size);
        }

        // Offline fallback: the copy saved by the last successful fetch.
        if(_bundlesConfig == null)
            _bundlesConfig = JsonUtility.FromJson<BundlesConfig>(GALMEZA.Patterns.Base.LoadFile(Application.persistentDataPath + DirectorySeparatorChar + BUDNLES_CONFIG));

        if(_bundlesConfig == null)
            _uiController.SetMessage("Cant Load Config.");
    }

    private IEnumerator Initialize()
    {
        _uiController.SetActive(true);
        _uiController.SetStateOffline(false);
        _uiController.SetTitle(Localization.GetTip("Checking internet connection."));
        _uiController.SetMessage(string.Empty);
        _downloadingErrors = new List<string>();
        yield return InitializeConfig();

        // Starts a manifest load only when none exists and none is running.
        if(_bundlesConfig != null && !AssetBundleManager.AssetBundleManifestObject && _initManifest == null) 
        {
            _initManifest = InitializeManifest();
            yield return _initManifest;
        }

        if(Connected && IsUpdateRequared)
        {
            for (int i = 0; i < _bundlesConfig.BaseBundles.Length; i++)
            {
                string curBundle = _bundlesConfig.BaseBundles[i];

                // A null bundle name is logged and skipped, so the remaining bundles are still
                // queued.
                if ( curBundle == null )
                {
                    Debug.LogError("[BalanceLoader] -> Incredable strange thing. Balance data.");
                    continue;
                }

                AssetBundleManager.LoadAssetBundle(curBundle, false);
            }
            // The version is kept once these downloads are done (OnBundlesDownloaded).
        }

        // The critical message shows only when no version was ever stored and no update could be
        // started, for example on a first run with no server; otherwise the panel hides.
        if(!PlayerPrefs.HasKey(DOWNLOADED_CONFIG_VERSION_KEY) && !(Connected && IsUpdateRequared))
        {
            _uiController.SetTitle("Critical update failed.");
            _uiController.SetMessage("You should connect to dowload content.");
            _uiController.SetActive(true);
        }
        else
            _uiController.SetActive(false);
        // Cleared before the event fires, so a handler can start a fresh Initialize.
        _initialize = null;
        // Passes whether config and manifest are ready; ListenAssetBundleManager ignores the flag
        // and subscribes either way.
        if (OnBundleLoaderInitialized != null)
            OnBundleLoaderInitialized(Connected);
    }

    public static event Action<bool> OnBundleLoaderInitialized;

    [System.Obsolete()]
    public void StartLoadBundle(string bundleName)
    {
        AssetBundleManager.LoadAssetBundle(bundleName, false);
    }

    void OnBundlesDownloaded()
    {
        // The version is stored only when every non-null base bundle is loaded. A partial set
        // leaves IsUpdateRequared true, so the next Initialize requests the bundles again.
        if (Connected && _bundlesConfig.BaseBundles.All(b => b == null || AssetBundleManager.GetLoadedAssetBundle(b, out _) != null))
            PlayerPrefs.SetInt(DOWNLOADED_CONFIG_VERSION_KEY, _bundlesConfig.version);
        _uiController.SetActive(false);
        _uiController.SetStateOffline(false);
    }

    /// <summary>
    /// SetActivePanel sets the title and SetActiveMessage sets the message; both also show or hide
    /// the panel.
    /// </summary>
    public void SetActivePanel(bool state, string extraData = "")
    {
        _uiController.SetActive(state);
        _uiController.SetTitle(extraData);
    }

    public void SetActiveMessage(bool state, string extraData = "")
    {
        _uiController.SetActive(state);
        _uiController.SetMessage(extraData);
    }

    /// <summary>
    /// Shows the panel and waits for a manifest until one arrives or an error is recorded. On error
    /// it hands off to the retry dialog; otherwise it loads the scene from the bundle, additive
    /// only when mode is Additive.
    /// </summary>
    public IEnumerator LoadSceneAnync(string bundle,string sceneName,LoadSceneMode mode,UnityAction cancelAction = null)
    {
        _uiController.SetActive(true);
        _uiController.SetStateOffline(false);

        if(!Connected)	
		{
            _uiController.SetTitle("Need Internet Connection.");
		}

        // Each pass either starts and awaits a manifest load or waits one frame for the running
        // one. An error added by InitializeManifest breaks the loop.
        while(AssetBundleManager.AssetBundleManifestObject == null && _downloadingErrors.Count == 0)
        {
            if(_initManifest == null)
            {
                Debug.LogWarning("Try to get manifest;");
                _initManifest = InitializeManifest();
                yield return _initManifest;
            }
            else yield return null;
        }

        _uiController.SetTitle("Loading Additive Data.");

        if(_downloadingErrors != null && _downloadingErrors.Count > 0)
        {
            yield return AskForRetryDownloadManifest(bundle,sceneName,mode,cancelAction);
            // A retry loads the scene again; this load ends here.
            _uiController.SetActive(false);
            yield break;
        }

        Debug.LogWarning(" AssetBundleManager.AssetBundleManifestObject " + (AssetBundleManager.AssetBundleManifestObject == null));

        float startTime = Time.realtimeSinceStartup;
        Debug.LogWarning("LoadSceneAnync " + bundle +" " + sceneName );
        // Unity stores asset bundle names in lower case, so the name is normalised before lookup.
        bundle = bundle.ToLower();
        AssetBundleLoadOperation request = AssetBundleManager.LoadLevelAsync(bundle,sceneName, mode == LoadSceneMode.Additive);
        // A null operation ends the load with the panel hidden.
        if (request == null)
        {
            _uiController.SetActive(false);
            yield break;
        }
        yield return request;

        float elapsedTime = Time.realtimeSinceStartup - startTime;
        Debug.LogWarning("Finished loading scene " + sceneName  + " in " + elapsedTime + " seconds" );
    }

    /// <summary>
    /// Creates the error dialog and waits until its instance exists. Retry clears the errors and
    /// starts LoadSceneAnync again; Cancel runs cancelAction and hides the dialog. The coroutine
    /// ends without waiting for the user's choice.
    /// </summary>
    IEnumerator AskForRetryDownloadManifest(string bundle,string sceneName,LoadSceneMode mode,UnityAction cancelAction)
    {
        ErrorDialog.CreateInstance(this);
        yield return new WaitUntil(() => ErrorDialog.HasInstance);
        ErrorDialog.Instance.SetError(string.Empty,"Cannot connect to destination host. Do you want to retry download?",
        ()=>
        {
            ErrorDialog.Instance.SetActive(false);
            _downloadingErrors.Clear();
            StartCoroutine(LoadSceneAnync(bundle,sceneName,mode,cancelAction));
        },
        ()=>
        {
            if(cancelAction != null)
                cancelAction.Invoke();
            
            ErrorDialog.Instance.SetActive(false);
        }
        );

        yield return null;
    }


    /// <summary>
    /// Tries the config again if it is missing. If that fails, it records the config name in
    /// _downloadingErrors and stops. Otherwise it loads the manifest bundle through Unity's cache,
    /// keyed by the config version.
    /// </summary>
    IEnumerator InitializeManifest()
    {
        if(_bundlesConfig == null)
        {
            _uiController.SetMessage("Cant reach the server. Check your internet connection.");
            yield return InitializeConfig();
        }

        if(_bundlesConfig == null)
        {
            SetActivePanel(true,"Cant Load Budnle.");
            _uiController.SetMessage("Cant reach the server. Check your internet connection.");
            if(!_downloadingErrors.Contains(BUDNLES_CONFIG))
                _downloadingErrors.Add(BUDNLES_CONFIG);
            _initManifest = null;
            yield break;
        }
        
        SetActivePanel(true,"Loading manifest.");

        string fullURL = AssetBundleManager.BaseDownloadingURL + _bundlesConfig.ManifestBundlesName;
        // A cached bundle is reused only for the same version number, so raising the config
        // version downloads a fresh manifest.
        WWW readCache =  WWW.LoadFromCacheOrDownload(fullURL,_bundlesConfig.version); //returns cache or http request

        Debug.Log("[BundlesLoader] -> InitializeManifest: " + Connected + _bundlesConfig.version + "  "  + fullURL);

        // Polls every frame until the download finishes or reports an error, passing progress to
        // the UI.
        while (readCache.isDone == false && string.IsNullOrEmpty(readCache.error))
        { 
            yield return null;
            _uiController.UpdateProgress(readCache.progress);
        }

        if(!string.IsNullOrEmpty(readCache.error))
        {
            Debug.LogError(" InitializeManifest Error " +readCache.error);

            if(!_downloadingErrors.Contains(_bundlesConfig.ManifestBundlesName))
                _downloadingErrors.Add(_bundlesConfig.ManifestBundlesName);

            _uiController.SetMessage(readCache.error);
            _uiController.UpdateProgress(0);
            readCache.Dispose();
            _initManifest = null;
            yield break;
        }

        // Unlike the error path, a missing bundle adds nothing to _downloadingErrors, so the wait
        // loop in LoadSceneAnync starts another attempt.
        AssetBundle assetbundle = readCache.assetBundle;
        if (assetbundle == null)
        {
            Debug.LogError("[BundlesLoader] -> AssetBundle Not Found!" + fullURL);
            readCache.Dispose();
            _initManifest = null;
            yield break;
        }

        // The manifest sits inside its bundle under this fixed asset name.
        AssetBundleRequest request = assetbundle.LoadAssetAsync("assetbundlemanifest", typeof(AssetBundleManifest));

        while (request.isDone == false)
            {yield return null;}

        if(!(request.asset is AssetBundleManifest))
            Debug.LogError("[BundlesLoader] -> :"+fullURL+": Manifest not foung in bunle " + assetbundle.name);

        // Set even when the asset is not a manifest; the cast then yields null and Connected stays
        // false.
        AssetBundleManager.AssetBundleManifestObject = request.asset as AssetBundleManifest;
        
        // Clears an earlier manifest failure, so later scene loads do not ask to retry.
        if(_downloadingErrors != null)
            _downloadingErrors.Remove(_bundlesConfig.ManifestBundlesName);

        SetActivePanel(false,"Loading manifest finished.");

        
        readCache.Dispose();//Assets are still in memory, even when dispose
        _initManifest = null;
    }
        /// <summary>
        /// Compares two arrays byte by byte and logs the first index that differs. Arrays of
        /// different lengths return false without logging.
        /// </summary>
        public bool IsEqual(byte[] a, byte[]b)
    {
        if (a.Length != b.Length)
            return false;
        for (int i = 0; i < a.Length; i++)
        {
            if (a[i] != b[i])
            {
                Debug.Log("IT ISNT OK " + i);
                return false;
            }
        }
        Debug.Log("ITS OK");
        return true;
        
    }

}
