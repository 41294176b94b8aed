using UnityEngine;

/// <summary>
/// One instance of T per game. Instance is found in the loaded scenes (inactive objects too) the first time it is
/// asked for, so it works even before that object's Awake; it can be set, and is looked up again once destroyed.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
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
            }
            return _instance;
        }
        set { _instance = value; }
    }

    public static bool HasInstance => Instance != null;
}
