using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace AssetBundles
{
    /// <summary>
    /// The game's copy of Unity's AssetBundleManager sample. A bundle is fetched from BaseDownloadingURL in two requests:
    /// first its size file (bundle name + SIZE_FILE_EXTENSION, the byte count as text, under 10 bytes), then the bundle
    /// itself into a buffer of that size (BufferingDownloadHandler). The manifest is loaded by the caller and set through
    /// AssetBundleManifestObject. Downloads and operations run on a hidden GameObject kept across scenes.
    /// </summary>
    public class AssetBundleManager : MonoBehaviour
    {
        public const string SIZE_FILE_EXTENSION = ".size";

        static AssetBundleManager m_Instance;
        static AssetBundleManifest m_AssetBundleManifest;
        static Dictionary<string, AssetBundle> m_LoadedAssetBundles = new Dictionary<string, AssetBundle>();
        static Dictionary<string, BufferingDownloadHandler> m_Downloading = new Dictionary<string, BufferingDownloadHandler>();
        static Dictionary<string, string> m_DownloadingErrors = new Dictionary<string, string>();
        static List<AssetBundleLoadOperation> m_InProgressOperations = new List<AssetBundleLoadOperation>();
        static bool m_Updating;

        public static event Action<float> PercentsDownloadingAsset;
        public static event Action<bool> OnAssetBundleUpdate;
        public static event Action OnDownloadsDone;

        /// <summary>Per bundle fetched: set true by its download handler when the bundle's content (not its size file) comes.</summary>
        public static Dictionary<string, bool> IsFirstDownload = new Dictionary<string, bool>();

        public static string BaseDownloadingURL { get; set; }

        public static AssetBundleManifest AssetBundleManifestObject
        {
            get { return m_AssetBundleManifest; }
            set { m_AssetBundleManifest = value; }
        }

        /// <summary>The object that runs the downloads and the operations, made when first needed.</summary>
        static AssetBundleManager Host()
        {
            if (m_Instance == null)
            {
                var go = new GameObject("AssetBundleManager", typeof(AssetBundleManager));
                DontDestroyOnLoad(go);
                m_Instance = go.GetComponent<AssetBundleManager>();
            }
            return m_Instance;
        }

        /// <summary>The path already names the platform folder, so none is appended.</summary>
        public static void SetSourceAssetBundleURL(string absolutePath)
        {
            if (!absolutePath.EndsWith("/"))
                absolutePath += "/";

            BaseDownloadingURL = absolutePath;
        }

        /// <summary>The bundle once it and all its dependencies are loaded; null while downloading or on error.</summary>
        public static AssetBundle GetLoadedAssetBundle(string assetBundleName, out string error)
        {
            if (m_DownloadingErrors.TryGetValue(assetBundleName, out error))
                return null;

            AssetBundle bundle;
            if (!m_LoadedAssetBundles.TryGetValue(assetBundleName, out bundle))
                return null;

            foreach (string dependency in m_AssetBundleManifest.GetAllDependencies(assetBundleName))
            {
                if (m_DownloadingErrors.TryGetValue(dependency, out error) || !m_LoadedAssetBundles.ContainsKey(dependency))
                    return null;
            }

            return bundle;
        }

        public static void LoadAssetBundle(string assetBundleName, bool isLoadingAssetBundleManifest)
        {
            if (!isLoadingAssetBundleManifest && m_AssetBundleManifest == null)
            {
                Debug.LogError("Please initialize AssetBundleManifest by setting AssetBundleManager.AssetBundleManifestObject");
                return;
            }

            if (!LoadAssetBundleInternal(assetBundleName) && !isLoadingAssetBundleManifest)
            {
                foreach (string dependency in m_AssetBundleManifest.GetAllDependencies(assetBundleName))
                    LoadAssetBundleInternal(dependency);
            }
        }

        /// <summary>Starts the download unless the bundle is loaded or coming; true if it was already processed.</summary>
        static bool LoadAssetBundleInternal(string assetBundleName)
        {
            if (m_LoadedAssetBundles.ContainsKey(assetBundleName) || m_Downloading.ContainsKey(assetBundleName))
                return true;

            m_DownloadingErrors.Remove(assetBundleName);
            m_Downloading.Add(assetBundleName, null);
            Host().StartCoroutine(Download(assetBundleName));
            return false;
        }

        static IEnumerator Download(string assetBundleName)
        {
            IsFirstDownload[assetBundleName] = false;
            string url = BaseDownloadingURL + assetBundleName;
            string error;
            var sizeHandler = new BufferingDownloadHandler { DownloadKey = assetBundleName };

            using (var sizeRequest = new UnityWebRequest(url + SIZE_FILE_EXTENSION, UnityWebRequest.kHttpVerbGET, sizeHandler, null))
            {
                yield return sizeRequest.SendWebRequest();
                error = sizeRequest.error ?? (sizeHandler.FileSizeReceived ? null : "No file size received.");
            }

            if (error == null)
            {
                var handler = new BufferingDownloadHandler { DownloadKey = assetBundleName, FileSize = sizeHandler.FileSize, DownloadBuffer = new byte[sizeHandler.FileSize] };
                m_Downloading[assetBundleName] = handler;
                SetUpdating(true);

                using (var request = new UnityWebRequest(url, UnityWebRequest.kHttpVerbGET, handler, null))
                {
                    yield return request.SendWebRequest();
                    error = request.error ?? (handler.DownloadedAssetBundle == null ? "Not a valid asset bundle." : null);
                }

                if (error == null)
                    m_LoadedAssetBundles[assetBundleName] = handler.DownloadedAssetBundle;
                ReportProgress();
            }

            if (error != null)
                m_DownloadingErrors[assetBundleName] = string.Format("Failed downloading bundle {0} from {1}: {2}", assetBundleName, url, error);

            m_Downloading.Remove(assetBundleName);
            if (m_Downloading.Count > 0)
                yield break;

            SetUpdating(false);
            if (OnDownloadsDone != null)
                OnDownloadsDone();
        }

        /// <summary>OnAssetBundleUpdate(false) when a bundle itself starts downloading, (true) when no download is left.</summary>
        static void SetUpdating(bool updating)
        {
            if (m_Updating == updating)
                return;

            m_Updating = updating;
            if (OnAssetBundleUpdate != null)
                OnAssetBundleUpdate(!updating);
        }

        /// <summary>The received part of the bundles being downloaded, 0..1.</summary>
        static void ReportProgress()
        {
            var handlers = m_Downloading.Values.Where(h => h != null).ToList();
            int size = handlers.Sum(h => h.FileSize);
            if (size > 0 && PercentsDownloadingAsset != null)
                PercentsDownloadingAsset((float)handlers.Sum(h => h.TotalDownloadedBytes) / size);
        }

        /// <summary>Loads the bundle and then the scene; null without a manifest.</summary>
        public static AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive)
        {
            if (m_AssetBundleManifest == null)
            {
                Debug.LogError("Please initialize AssetBundleManifest by setting AssetBundleManager.AssetBundleManifestObject");
                return null;
            }

            LoadAssetBundle(assetBundleName, false);
            var operation = new AssetBundleLoadLevelOperation(assetBundleName, levelName, isAdditive);
            m_InProgressOperations.Add(operation);
            Host();
            return operation;
        }

        void Update()
        {
            ReportProgress();

            for (int i = 0; i < m_InProgressOperations.Count;)
            {
                if (!m_InProgressOperations[i].Update())
                    m_InProgressOperations.RemoveAt(i);
                else
                    i++;
            }
        }
    }
}
