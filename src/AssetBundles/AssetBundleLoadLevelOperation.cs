/*
 * Polls AssetBundleManager until the named bundle is loaded, then starts the scene load once and
 * reports done when that load finishes or an error stops it. Update and IsDone read and write the
 * same two fields, m_Request and m_DownloadingError.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace AssetBundles
{
    /// <summary>
    /// Waits for the scene's bundle (and its dependencies) to be loaded, then loads the scene.
    /// </summary>
    public class AssetBundleLoadLevelOperation : AssetBundleLoadOperation
    {
        protected string m_AssetBundleName;
        protected string m_LevelName;
        protected bool m_IsAdditive;
        protected string m_DownloadingError;
        protected AsyncOperation m_Request;

        public AssetBundleLoadLevelOperation(string assetbundleName, string levelName, bool isAdditive)
        {
            m_AssetBundleName = assetbundleName;
            m_LevelName = levelName;
            m_IsAdditive = isAdditive;
        }

        public override bool Update()
        {
            // Once the scene request exists, Update has nothing left to do and IsDone tracks the
            // request.
            if (m_Request != null)
                return false;

            // A null bundle with a null error means the bundle is still loading.
            AssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(m_AssetBundleName, out m_DownloadingError);
            // Still loading gives true; an error gives false, and IsDone then logs it and reports
            // done.
            if (bundle == null)
                return m_DownloadingError == null;

            m_Request = SceneManager.LoadSceneAsync(m_LevelName, m_IsAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
            // Storing an error here lets IsDone end the operation instead of waiting on a request
            // that never came.
            if (m_Request == null)
                m_DownloadingError = "Scene " + m_LevelName + " couldn't be loaded from " + m_AssetBundleName;
            return false;
        }

        public override bool IsDone()
        {
            // Each call made while the error stands logs it again.
            if (m_Request == null && m_DownloadingError != null)
            {
                Debug.LogError(m_DownloadingError);
                return true;
            }

            return m_Request != null && m_Request.isDone;
        }
    }
}
