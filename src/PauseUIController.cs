/*
 * Pause menu actions that switch GameUIManager controllers; Save and OpenSaves both open the save
 * controller.
 */
using GALMEZA.Game.SaveLoadModule;
using UnityEngine.SceneManagement;

public class PauseUIController : UIController
{
    public override GameUIManager.ControllerNames Name => GameUIManager.ControllerNames.PauseUIController;

    public void Exit()
    {
        // Saves everything under the global save id before loading the menu scene; Single mode
        // unloads the scenes currently loaded.
        SingletonMonoBehaviour<SaveController>.Instance.SaveAll(SaveController.GlobalSaveId);
        GALMEZA.Reusable.SceneLoader.SceneLoader.Instance.LoadSceneAsync("MenuScene", LoadSceneMode.Single);
    }
    public void OpenSettings()
    {
        GameUIManager.Instance.SetActiveController(GameUIManager.ControllerNames.SettingsUIController);
    }
    public void Save()
    {
        GameUIManager.Instance.SetActiveController(GameUIManager.ControllerNames.SaveUIController);
    }
    public void Play()
    {
        GameUIManager.Instance.SetActiveController(GameUIManager.ControllerNames.GameCanvasUIController);
    }

    public void OpenSaves()
    {
        GameUIManager.Instance.SetActiveController(GameUIManager.ControllerNames.SaveUIController);
    }
}
