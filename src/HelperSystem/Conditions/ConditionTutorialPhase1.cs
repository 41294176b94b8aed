/*
 * Allows the first tutorial message once its helper event has been received, while either the game
 * scene or the new-game cutscene scene is loaded, and until the message is complete.
 */
using HelperSystem;
using HelperSystem.Data;
using UnityEngine.SceneManagement;

namespace HelperSystem.Conditions
{
    public class ConditionTutorialPhase1 : AbstractHelperCondition
    {
        const string GAME_SCENE_NAME = "GameScene";

        const string CUTSCENE_TEMP = "NewGameCutscene";

        public ConditionTutorialPhase1()
        {
            _messageType = HelperMessageType.TutorialPhase1;
        }

        public override bool IsAvailable()
        {
            // Uses GetSceneByName(...).isLoaded, so the scene only needs to be loaded, not active.
            return HelperController.Instance.EventListener.IsRecieved(HelperEventType.TutorialPhase1) &&
                   (SceneManager.GetSceneByName(GAME_SCENE_NAME).isLoaded ||
                    SceneManager.GetSceneByName(CUTSCENE_TEMP).isLoaded) &&
                   !HelperController.Instance.IsComplete(GetHelperMessageID());
        }
    }
}
