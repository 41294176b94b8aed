using UnityEngine;

namespace GameUI.Gestures
{
    /// <summary>
    /// Shows one of its gesture animations (child objects indexed by GestureType) and hides the others.
    /// </summary>
    public class GestureManager : MonoBehaviour
    {
        public enum GestureType
        {
            Tap = 0,
            Swipe = 1,
            Drag = 2
        }

        [SerializeField] GameObject[] _gestures = new GameObject[0];

        public void Show(GestureType gesture)
        {
            for (int i = 0; i < _gestures.Length; i++)
                _gestures[i].SetActive(i == (int)gesture);
        }
    }
}
