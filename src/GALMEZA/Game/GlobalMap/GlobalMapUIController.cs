/*
 * Shows and hides the global map panel together with GlobalMapController, and returns the player
 * to the game scene. The controller follows GameUIManager.OnChangeActive and turns on only when
 * the requested name is its own, raising OnMapOpen each time it is shown. BackToGame loads
 * GameScene through a SceneLoader coroutine whose callback hides the map and reactivates the game
 * canvas.
 */
using System;
using System.Collections;
using GALMEZA.Reusable.SceneLoader;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GALMEZA.Game.GlobalMap
{
    public class GlobalMapUIController : UIController
    {
        public GameObject Panel;
        private IEnumerator _loading;

        public static event Action OnMapOpen;

        private void Start()
        {
            // Starting hidden also switches the map controller off.
            SetActive(false);
        }

        public virtual void OnEnable()
        {
            GameUIManager.OnChangeActive += SetActive;
        }

        public virtual void OnDisable()
        {
            GameUIManager.OnChangeActive -= SetActive;
        }

        public void BackToGame()
        {
            _loading = SceneLoader.Loading("GameScene",
                () =>
                {
                    // When the game scene loads, the map is hidden and the game canvas is
                    // brought back.
                    SingletonMonoBehaviour<GlobalMapController>.Instance.SetActive(false);
                    _loading = null;
                    GameUIManager.Instance.SetActiveController(GameUIManager.ControllerNames.GameCanvasUIController);
                });
            StartCoroutine(_loading);
        }

        public void ScaleValueChanged(Slider slider)
        {
            // The slider value goes straight into the map's Hieght.Percents.
            SingletonMonoBehaviour<GlobalMapController>.Instance.Hieght.Percents = slider.value;
        }

        public override void SetActive(GameUIManager.ControllerNames state)
        {
            SetActive(state == Name);
        }

        public override void SetActive(bool state)
        {
            // OnMapOpen is raised before the panel and map are switched on.
            if (state && OnMapOpen != null)
                OnMapOpen();
            
            Panel.SetActive(state);
            SingletonMonoBehaviour<GlobalMapController>.Instance.SetActive(state);
        }

        public override GameUIManager.ControllerNames Name
        {
            get { return GameUIManager.ControllerNames.GlobalMapUIController; }
        }
    }
}
