/*
 * Allows the second tutorial message under the same rules as the first: the event has been
 * received, the game or cutscene scene is loaded, and the message is not yet complete.
 */
using HelperSystem;
using HelperSystem.Data;
using UnityEngine.SceneManagement;

namespace HelperSystem.Conditions
{
    public class ConditionTutorialPhase2 : AbstractHelperCondition
    {
        const string GAME_SCENE_NAME = "GameScene";

        public ConditionTutorialPhase2()
        {
            _messageType = HelperMessageType.TutorialPhase2;
        }

        public override bool IsAvailable()
        {
            // Loaded scenes are tested rather than the active one, so the check also holds for a
            // scene loaded additively.
            return HelperController.Instance.EventListener.IsRecieved(HelperEventType.TutorialPhase2) &&
                   (SceneManager.GetSceneByName(GAME_SCENE_NAME).isLoaded ||
                    SceneManager.GetSceneByName("NewGameCutscene").isLoaded) &&
                   !HelperController.Instance.IsComplete(GetHelperMessageID());
        }
    }
}
