/*
 * Runs the first tutorial step. Execute records the player's start position from the new-game
 * cutscene and starts WaitCoroutine on the helper controller. WaitCoroutine shows the message,
 * activates the game canvas, and waits until the player presses and then either moves far enough
 * or runs out a time limit. CompleteAction then raises the completion callback and hides the
 * message.
 */
using System.Collections;
using GALMEZA.Game.UI;
using UnityEngine;
using Cutscenes;
using Game;
using HelperSystem.Data;

namespace HelperSystem.Actions
{
    public class ActionTutorialPhase1 : AbstractHelperAction
    {
        const float WAIT_TIME = 3f;
        const int DEFAULT_CANVAS_ORDER = 10;

        const string ANALYTIC_CATEGORY = "tutor";

        const string ANALYTIC_ACTION_BEGIN = "onClick joystic ";

        const string ANALYTIC_ACTION_END = "onRelease joystic ";

        const string ANALYTIC_END_TIMER = "endTimerStep ";

        /// <summary>
        /// Compared with the squared distance from GetDeltaDistance, so 7 here means a move of
        /// about 2.65 units from the start position.
        /// </summary>
        private float _completeDistance = 7;

        private Vector3 _initialPos;
        private NewGameCutscene _cutscene;

        public ActionTutorialPhase1(System.Action<HelperMessageType> callback)
        {
            OnCompleteAction = callback;
            _messageType = HelperMessageType.TutorialPhase1;
        }

        public override void Execute()
        {
            _cutscene = Object.FindObjectOfType<NewGameCutscene>();

            // With no cutscene the start position stays at the origin and no distance is
            // measured, so the step ends on its timer.
            if (_cutscene != null)
                _initialPos = _cutscene.GetPlayerPosition();
            HelperController.Instance.UIController.SetCanvasOrder(DEFAULT_CANVAS_ORDER);
            HelperController.Instance.StartCoroutine(WaitCoroutine());
        }

        IEnumerator WaitCoroutine()
        {
            var data = GetData();
            HelperController.Instance.UIController.ShowMessage(data, false);
            GameUIManager.Instance.SetActiveController(GameUIManager.ControllerNames.GameCanvasUIController);
            yield return WaitForInput();
            CompleteAction();
        }

        IEnumerator WaitForInput()
        {
            // Polls once per frame until a mouse button or touch is down; the timer below does not
            // start before that.
            while (!HasInput())
                yield return null;

            SendOneTimeAnalyticEvent(0, ANALYTIC_CATEGORY, ANALYTIC_ACTION_BEGIN + GetHelperMessageID(), string.Empty);
            // Seven-second limit after the first press, counted down with scaled frame time.
            var waitTime = 7f;

            while (waitTime > 0)
            {
                waitTime -= Time.deltaTime;
                // Reaching the distance zeroes the timer, so the loop ends after this frame.
                if (GetDeltaDistance() >= _completeDistance) waitTime = 0;
                // The release event (index 1) is requested on every frame without a press, and the
                // timer keeps running regardless.
                if (!HasInput()) SendOneTimeAnalyticEvent(1, ANALYTIC_CATEGORY, ANALYTIC_ACTION_END + GetHelperMessageID(), string.Empty);
                yield return null;
            }
        }

        bool HasInput() => Input.GetMouseButton(0) || Input.touchCount > 0;

        float GetDeltaDistance() => _cutscene != null ? (_cutscene.GetPlayerPosition() - _initialPos).sqrMagnitude : 0;
        void CompleteAction()
        {
            RaiseOnCompleteAction();
            HelperController.Instance.UIController.HideMessage();
        }
    }
}
