using UnityEngine;

/// <summary>
/// A SingletonMonoBehaviour whose Instance is created on a new GameObject when none is found.
/// </summary>
public class AutoSingletonMonoBehaviour<T> : SingletonMonoBehaviour<T> where T : MonoBehaviour
{
    public new static T Instance
    {
        get
        {
            var instance = SingletonMonoBehaviour<T>.Instance;
            if (instance == null)
            {
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
                SingletonMonoBehaviour<T>.Instance = instance;
            }
            return instance;
        }
        set { SingletonMonoBehaviour<T>.Instance = value; }
    }
}
