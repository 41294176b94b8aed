/*
 * Runs the third tutorial step, which shows the helper message and completes once the player
 * presses the use control. Execute clears the static flag and starts WaitCoroutine. That coroutine
 * subscribes OnUseCallback to PlayerControllsUIController.OnUse and polls the flag with WaitUntil.
 * The callback unsubscribes itself and sets the flag.
 */
using System.Collections;
using UnityEngine;
using GALMEZA.Game.UI;

namespace HelperSystem.Actions
{
    public class ActionTutorialPhase3 : AbstractHelperAction
    {
        const float WAIT_TIME = 3f;
        const int DEFAULT_CANVAS_ORDER = 10;

        /// <summary>
        /// Public and static, so it is shared by every instance and can be set from outside this
        /// class.
        /// </summary>
        public static bool _isUseClicked;

        public ActionTutorialPhase3(System.Action<HelperMessageType> callback)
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
            PlayerControllsUIController.OnUse -= OnUseCallback;
            _isUseClicked = true;
        }

    }
}
