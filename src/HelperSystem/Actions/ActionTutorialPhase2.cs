/*
 * Runs the second tutorial step: it shows the helper message, waits for a first screen press, and
 * then keeps the step open until enough touch-pad movement has built up. Execute sets the helper
 * canvas order and starts WaitCoroutine on the helper controller. That coroutine runs WaitForInput
 * and then CompleteAction.
 */
using System.Collections;
using GALMEZA.Game.UI;
using UnityEngine;
using CnControls;

namespace HelperSystem.Actions
{
    public class ActionTutorialPhase2 : AbstractHelperAction
    {
        const float WAIT_TIME = 3f;
        const int DEFAULT_CANVAS_ORDER = 10;

        const string ANALYTIC_CATEGORY = "tutor";

        const string ANALYTIC_ACTION_BEGIN = "onClick touchPad ";

        const string ANALYTIC_ACTION_END = "onRelease touchPad ";

        const string ANALYTIC_END_TIMER = "endTimerStep ";

        public ActionTutorialPhase2(System.Action<HelperMessageType> callback)
        {
            OnCompleteAction = callback;
            _messageType = HelperMessageType.TutorialPhase2;
        }

        public override void Execute()
        {
            HelperController.Instance.UIController.SetCanvasOrder(DEFAULT_CANVAS_ORDER);
            HelperController.Instance.StartCoroutine(WaitCoroutine());
        }

        IEnumerator WaitCoroutine()
        {
            var data = GetData();
            HelperController.Instance.UIController.ShowMessage(data, false);
            yield return WaitForInput();
            CompleteAction();
        }

        IEnumerator WaitForInput()
        {
            while (!HasInput())
                yield return null;

            SendOneTimeAnalyticEvent(0, ANALYTIC_CATEGORY, ANALYTIC_ACTION_BEGIN + GetHelperMessageID(), string.Empty);

            // Adds the absolute X and Y axis values times frame time; for example, holding both
            // axes at 1 adds 2 per second, so 10 is reached after about 5 seconds.
            var total = 0f;
            while (total < 10)
            {
                total += Mathf.Abs(CnInputManager.GetAxis("Screen Touch X")) * Time.deltaTime;
                total += Mathf.Abs(CnInputManager.GetAxis("Screen Touch Y")) * Time.deltaTime;
                yield return null;
            }
        }

        bool HasInput() => Input.GetMouseButton(0) || Input.touchCount > 0;

        void CompleteAction()
        {
            // The end event (index 2) is requested before the completion callback fires and the
            // message is hidden.
            SendOneTimeAnalyticEvent(2, ANALYTIC_CATEGORY, ANALYTIC_END_TIMER + GetHelperMessageID(), string.Empty);
            RaiseOnCompleteAction();
            HelperController.Instance.UIController.HideMessage();
        }
    }
}
