/*
 * Offers the underwater hint once the tutorial is complete, the given scene is active, the hint is
 * incomplete and the player's swimming component reports Enabled.
 */
using UnityEngine.SceneManagement;

namespace HelperSystem.Conditions
{
    public class ConditionPlayerUnderwater : AbstractHelperCondition
    {
        private string _sceneName;

        public ConditionPlayerUnderwater(string sceneName)
        {
            _sceneName = sceneName;
            _messageType = HelperMessageType.PlayerUnderwater;
        }

        public override bool IsAvailable()
            => HelperController.Instance.IsTutorialComplete() &&
               SceneManager.GetActiveScene().name == _sceneName &&
               !HelperController.Instance.IsComplete(GetHelperMessageID()) &&
               CharacterMove.Instance._swiming.Enabled;
    }
}
