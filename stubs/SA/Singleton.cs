// Stand-in for Stan's Assets (SA.Common.Pattern): the MonoBehaviour singleton that the SDK's managers derive from.
using UnityEngine;

namespace SA.Common.Pattern
{
    /// <summary>Finds the live instance or creates one on its own GameObject kept across scene loads.</summary>
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        var go = new GameObject(typeof(T).Name);
                        DontDestroyOnLoad(go);
                        _instance = go.AddComponent<T>();
                    }
                }
                return _instance;
            }
        }

        public static bool HasInstance => _instance != null;
    }
}
