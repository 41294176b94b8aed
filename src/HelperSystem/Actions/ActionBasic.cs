/*
 * Helper action that shows its configured message through HelperController's UI, raises the helper
 * canvas to order 10 and reports completion at once, without waiting for the message to close.
 */
using System;
using HelperSystem.Data;

namespace HelperSystem.Actions
{
    public class ActionBasic : AbstractHelperAction
    {
        private const int DEFAULT_CANVAS_ORDER = 10;

        /// <summary>
        /// Passed to ShowMessage along with the message; the two-argument constructor leaves it
        /// true.
        /// </summary>
        private bool _activateOptionalBlock = true;

        public ActionBasic(Action<HelperMessageType> callback, HelperMessageType messageType)
        {
            OnCompleteAction = callback;
            _messageType = messageType;
        }

        public ActionBasic(Action<HelperMessageType> callback, HelperMessageType messageType, bool activateOptionalBlock) :
            this(callback, messageType)
        {
            _activateOptionalBlock = activateOptionalBlock;
        }

        public override void Execute()
        {
            AutoSingletonMonoBehaviour<HelperController>.Instance.UIController.ShowMessage(
                GetData(), 
                _activateOptionalBlock);

            AutoSingletonMonoBehaviour<HelperController>.Instance.UIController.SetCanvasOrder(DEFAULT_CANVAS_ORDER);
            RaiseOnCompleteAction();
        }
    }
}
