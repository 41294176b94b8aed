using Game;
using GALMEZA.Patterns;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Cutscenes
{
    public class CutscenesController : Singleton<CutscenesController>
    {
        private AbstractCutscene _currentCutscene;

        private void OnEnable()
        {
            PlayerStats.OnPlayerStart += OnPlayerStartHandler;
        }

        private void OnDisable()
        {
            PlayerStats.OnPlayerStart -= OnPlayerStartHandler;
        }

        /// <summary>
        /// Only new games load the tutorial scene, added on top of the current one.
        /// Other games load the helper scene alone (the tutorial loads it itself), for its hints.
        /// </summary>
        private void OnPlayerStartHandler()
        {
            if (GlobalGameManager.IsNewGame) SceneManager.LoadScene ("NewGameCutscene", LoadSceneMode.Additive);
            else SceneManager.LoadScene("HelperInterface", LoadSceneMode.Additive);
        }
    }
}
