/*
 * Base class for helper actions. A subclass sets _messageType and OnCompleteAction, implements
 * Execute, reads its configuration through GetData and reports completion with
 * RaiseOnCompleteAction, which passes the message type back to the callback.
 */
using HelperSystem.Data;
using System;
using System.Collections.Generic;

namespace HelperSystem
{
    public abstract class AbstractHelperAction : IHelperUnit
    {
        protected Action<HelperMessageType> OnCompleteAction;

        protected HelperMessageType _messageType;

        public abstract void Execute();

        private List<int> _showedEvents = new List<int>();

        protected HelperMessageData GetData()
        {
            // Looks up the configuration for this action's message type in the auto-created
            // HelperController.
            return AutoSingletonMonoBehaviour<HelperController>.Instance.GetConfiguration(GetHelperMessageID());
        }

        public HelperMessageType GetHelperMessageID()
        {
            return _messageType;
        }

        protected void RaiseOnCompleteAction()
        {
            if (OnCompleteAction != null)
            {
                OnCompleteAction(GetHelperMessageID());
            }
        }

        protected void SendOneTimeAnalyticEvent(int internalID, string category, string action, string label)
        {
            // Each internal id is recorded once; repeated calls with the same id add nothing.
            if (!_showedEvents.Contains(internalID))
            {
                _showedEvents.Add(internalID);
            }
        }
    }
}
