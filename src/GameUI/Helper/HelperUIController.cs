using System.Collections;
using GameUI.Gestures;
using HelperSystem.Data;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.Helper
{
    /// <summary>
    /// The helper's message box: types the message's text out, places the box, and shows the highlight and gesture
    /// the message asks for. With the optional block on, a tap on the block closes the message.
    /// </summary>
    public class HelperUIController : MonoBehaviour
    {
        public RectTransform HighlightBG;
        public RectTransform GestureRoot;

        [SerializeField] Canvas _canvas;
        [SerializeField] RectTransform _messageRoot;
        [SerializeField] Text _messageText;
        [SerializeField] Button _optionalBlock;
        [SerializeField] GestureManager _gestureManager;
        [Tooltip("Anchors of the message box, indexed by HelperUIPositionType")]
        [SerializeField] Transform[] _positions = new Transform[0];

        IEnumerator _typing;

        public bool IsShown => _messageRoot.gameObject.activeSelf;

        void Awake()
        {
            if (_optionalBlock) _optionalBlock.onClick.AddListener(HideMessage);
        }

        public void ShowMessage(HelperMessageData data, bool optionalBlock)
        {
            _messageRoot.gameObject.SetActive(true);
            var position = (int)data.PositionID;
            if (position < _positions.Length) _messageRoot.position = _positions[position].position;
            if (_optionalBlock) _optionalBlock.gameObject.SetActive(optionalBlock);

            HighlightBG.gameObject.SetActive(data.IsHighlightActive);
            if (data.IsHighlightActive)
            {
                HighlightBG.anchoredPosition = data.HighlightOffset;
                HighlightBG.localScale = new Vector3(data.HighlightScale.x, data.HighlightScale.y, 1);
            }

            GestureRoot.gameObject.SetActive(data.IsGestureActive);
            if (data.IsGestureActive)
            {
                GestureRoot.anchoredPosition = data.GestureOffset;
                if (_gestureManager) _gestureManager.Show(data.Gesture);
            }

            // The localized text when the file has the key, else the hint written in the data.
            var text = Localization.GetValueWithinCategory(string.Empty, data.LocalizationKey);
            if (string.IsNullOrEmpty(data.LocalizationKey) || text == data.LocalizationKey) text = data.Hint;
            if (_typing != null) StopCoroutine(_typing);
            _typing = Typing(text ?? string.Empty, data.TypingSpeed);
            StartCoroutine(_typing);
        }

        public void HideMessage()
        {
            if (_typing != null) StopCoroutine(_typing);
            _typing = null;
            _messageText.text = string.Empty;
            _messageRoot.gameObject.SetActive(false);
            HighlightBG.gameObject.SetActive(false);
            GestureRoot.gameObject.SetActive(false);
            if (_optionalBlock) _optionalBlock.gameObject.SetActive(false);
        }

        public void SetCanvasOrder(int order)
        {
            _canvas.sortingOrder = order;
        }

        /// <summary>
        /// Reveals one character every TypingSpeed seconds of real time; 0 or less shows the whole text at once.
        /// </summary>
        IEnumerator Typing(string text, float delay)
        {
            for (float time = 0; delay > 0 && time / delay < text.Length; time += Time.unscaledDeltaTime)
            {
                _messageText.text = text.Substring(0, (int)(time / delay));
                yield return null;
            }
            _messageText.text = text;
            _typing = null;
        }
    }
}
