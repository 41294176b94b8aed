/*
 * Decides whether a helper message may be shown by combining four tests: the scene name, tutorial
 * completion, the message's own completion, and whether a given helper event has been received.
 */
using UnityEngine.SceneManagement;

namespace HelperSystem.Conditions
{
    public class ConditionBasic : AbstractHelperCondition
    {
        private string _sceneName;

        private HelperEventType _eventType;
        
        private bool _checkTutorialForComplete;

        public ConditionBasic(HelperMessageType message, string sceneName, HelperEventType eventType,
            bool checkTutorialForComplete = true)
        {
            _messageType = message;
            _sceneName = sceneName;
            _checkTutorialForComplete = checkTutorialForComplete;
            _eventType = eventType;
        }
 
        public override bool IsAvailable()
        {
            // With the tutorial check disabled the flag starts true, so tutorial progress is
            // ignored.
            var completeTutorial = !_checkTutorialForComplete;
            if (_checkTutorialForComplete)
                completeTutorial = HelperController.Instance.IsTutorialComplete();
            
            // All four tests must pass; the scene test uses only the active scene's name.
            return SceneManager.GetActiveScene().name == _sceneName &&
                   completeTutorial &&
                   !HelperController.Instance.IsComplete(GetHelperMessageID()) &&
                   HelperController.Instance.EventListener.IsRecieved(_eventType);
        }
    }
}
