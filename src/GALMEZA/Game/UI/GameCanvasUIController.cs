/*
 * Main in-game HUD controller. Its public methods switch GameUIManager to the pause, player menu
 * or global map controllers; the map switch is passed as a callback to a coroutine that loads the
 * "GlobalMap" scene. Initialize sets up the player controls and listens for indicator activations
 * from then until the object is destroyed.
 */
using GALMEZA.Game.Chests;
using GALMEZA.Game.SaveLoadModule;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GALMEZA.Game.UI
{
    public class GameCanvasUIController : UIController
    {
        public GameObject Hud;
        public PlayerControllsUIController UserControlls;
        public GameButtonIndicator PlayerMenuIndicator;


        public override GameUIManager.ControllerNames Name => GameUIManager.ControllerNames.GameCanvasUIController;

        public void OpenPause()
        {
            GameUIManager.Instance.SetActiveController(GameUIManager.ControllerNames.PauseUIController);
        }
        public void OpenMap()
        {
            StartCoroutine(GALMEZA.Reusable.SceneLoader.SceneLoader.Loading("GlobalMap", () =>
            {
                GameUIManager.Instance.SetActiveController(GameUIManager.ControllerNames.GlobalMapUIController);
            }));
        }

        public override void Initialize()
        {
            base.Initialize();

            UserControlls.Initialize();

            GameButtonIndicator.OnSetActive += SetActiveIndicator;
        }

        private void OnDestroy()
        {
            GameButtonIndicator.OnSetActive -= SetActiveIndicator;
        }

        /// <summary>
        /// When any indicator other than the player menu's own fires, the player menu indicator is
        /// marked with "!". The check also skips an unassigned or destroyed reference.
        /// </summary>
        private void SetActiveIndicator(GameButtonIndicator.IndicatorNames names)
        {
            if (PlayerMenuIndicator && names != PlayerMenuIndicator.Name)
                PlayerMenuIndicator.Indicate("!");
        }
        public void OpenPlayerMenu()
        {
            GameUIManager.Instance.SetActiveController(GameUIManager.ControllerNames.PlayerCanvasUIController);
        }
    }
}
