using UnityEngine;

namespace GALMEZA.Patterns
{
    /// <summary>
    /// Scene-wide single instance of T: found in the loaded scenes (inactive objects too), or created on a new
    /// GameObject named after T when there is none.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null) _instance = FindObjectOfType<T>(true);
                    if (_instance == null) _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return _instance;
            }
        }
    }
}
