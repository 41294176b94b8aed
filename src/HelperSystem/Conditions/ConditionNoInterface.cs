/*
 * Extends the basic helper condition so that a message is offered only while the game canvas is
 * active in the hierarchy and the player canvas is not.
 */
using GALMEZA.Game.UI;

namespace HelperSystem.Conditions
{
    public class ConditionNoInterface : ConditionBasic
    {
        public ConditionNoInterface(HelperMessageType message, string sceneName, HelperEventType eventType, bool checkTutorialForComplete = true) : base(message, sceneName, eventType, checkTutorialForComplete)
        {
        }

        public override bool IsAvailable()
        {
            // The base test runs first, and the null check on GameUIManager.Instance stops the
            // controller lookups when no UI manager exists.
            return base.IsAvailable()
                   && GameUIManager.Instance != null
                   && GameUIManager.Instance.GetController<GameCanvasUIController>(GameUIManager.ControllerNames.GameCanvasUIController).gameObject.activeInHierarchy
                   && !GameUIManager.Instance.GetController<PlayerCanvasUIController>(GameUIManager.ControllerNames.PlayerCanvasUIController).gameObject.activeInHierarchy;
        }
    }
}
