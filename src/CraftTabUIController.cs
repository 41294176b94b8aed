/*
 * Resets the craft tab on initialization: it clears the button indicator, drops CraftManager's
 * active workbench, then initializes each child UI controller in array order.
 */
using GALMEZA.Patterns;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CraftTabUIController : UIController
{
    [SerializeField] private UIController[] _uiControllers;
    public GameButtonIndicator ButtonIndicator;

    public override void Initialize()
    {
        ButtonIndicator.Indicate(null);
        CraftManager.Instance.ActiveWorkbench = null;
        foreach (var controller in _uiControllers)
        {
            controller.Initialize();
        }
    }
}
