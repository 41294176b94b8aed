// Stand-in for the Unity engine API (UnityEngine.EventSystems): UIBehaviour, the base of the UI widgets.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}
