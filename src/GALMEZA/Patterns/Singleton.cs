namespace GALMEZA.Patterns
{
    /// <summary>
    /// Scene-wide single instance of T: found in the loaded scenes (inactive objects too), or created on a new
    /// GameObject named after T when there is none.
    /// </summary>
    public class Singleton<T> : AutoSingletonMonoBehaviour<T> where T : UnityEngine.MonoBehaviour
    {
    }
}
