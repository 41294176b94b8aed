/*
 * Shows a helper message and completes once the player presses the use control, using the same
 * subscribe, wait and unsubscribe flow as the third tutorial step. Execute clears the static flag,
 * and WaitCoroutine hooks OnUseCallback to PlayerControllsUIController.OnUse. After the flag is
 * set, WaitCoroutine raises completion and hides the message.
 */
using System.Collections;
using UnityEngine;
using GALMEZA.Game.UI;

namespace HelperSystem.Actions
{
    public class ActionTutorialPhase4 : AbstractHelperAction
    {
        const int DEFAULT_CANVAS_ORDER = 10;

        /// <summary>
        /// Reset in Execute so a repeat run waits for a new press.
        /// </summary>
        public static bool _isUseClicked;

        public ActionTutorialPhase4(System.Action<HelperMessageType> callback)
        {
            OnCompleteAction = callback;
            _messageType = HelperMessageType.TutorialPhase3;
        }

        public override void Execute()
        {
            _isUseClicked = false;
            HelperController.Instance.UIController.SetCanvasOrder(DEFAULT_CANVAS_ORDER);
            HelperController.Instance.StartCoroutine(WaitCoroutine());
        }

        IEnumerator WaitCoroutine()
        {
            PlayerControllsUIController.OnUse += OnUseCallback;
            var data = GetData();
            HelperController.Instance.UIController.ShowMessage(data, false);
            yield return new WaitUntil(() => _isUseClicked);
            RaiseOnCompleteAction();
            HelperController.Instance.UIController.HideMessage();
        }

        void OnUseCallback()
        {
            // Unsubscribing before setting the flag means one press completes the step and later
            // presses no longer reach this instance.
            PlayerControllsUIController.OnUse -= OnUseCallback;
            _isUseClicked = true;
        }

    }
}
