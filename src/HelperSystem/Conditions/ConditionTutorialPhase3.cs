/*
 * Allows the third tutorial message when the active scene is the game scene or the cutscene scene,
 * the message is incomplete, and its helper event has been received.
 */
using UnityEngine.SceneManagement;

namespace HelperSystem.Conditions
{
    public class ConditionTutorialPhase3 : AbstractHelperCondition
    {
        const string GAME_SCENE_NAME = "GameScene";

        const string CUTSCENE_TEMP = "NewGameCutscene";

        public ConditionTutorialPhase3()
        {
            _messageType = HelperMessageType.TutorialPhase3;
        }

        public override bool IsAvailable()
        {
            // This compares the active scene's name, so the scene must be active, not merely
            // loaded.
            return  (SceneManager.GetActiveScene().name == GAME_SCENE_NAME  ||
                     SceneManager.GetActiveScene().name == CUTSCENE_TEMP) &&
                     !HelperController.Instance.IsComplete(GetHelperMessageID()) &&
                      HelperController.Instance.EventListener.IsRecieved(HelperEventType.TutorialPhase3);
        }
    }
}
