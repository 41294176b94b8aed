/*
 * Parent controller for the player menu tabs; it switches which child UIController is visible.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PlayerCanvasUIController : UIControllerParent
{
    [Space(10)]
    public Text TabName;

    public GameObject TabNamePanel;
    public override T SetActiveController<T>()
    {
        Debug.Log(typeof(T).Name);
        return base.SetActiveController<T>();
    }

    public void SetActive(GameObject go)
    {
        // Shows only the child whose GameObject is go and initializes it; a go that matches no
        // child hides them all. The tab title becomes go's name.
        for (int i = 0; i < UIControllers.Length; i++)
        {
            var reasult = UIControllers[i].gameObject == go;
            UIControllers[i].gameObject.SetActive(reasult);
            if (reasult)
            {
                UIControllers[i].Initialize();
                
            }
        }

        if (TabName)
        {
            TabName.text = go.name;
        }
    }

    public override void Initialize()
    {
        // Each child is initialized and then hidden, so the canvas opens with no tab shown until
        // one is chosen.
        foreach(var item in UIControllers)
        {
            item.Initialize();
            item.SetActive(false);
        }    
        Debug.Log(" SetActive(GameUIManager.ControllerNames.None);");
    }

    public void OpenHud()
    {
        // Inventory tabs are reset before returning to the HUD.
        GetController<InventoryTabUIController>().SetDefaultInventoryTabs();
        GameUIManager.Instance.SetActiveController(GameUIManager.ControllerNames.GameCanvasUIController);
    }

    public override GameUIManager.ControllerNames Name => GameUIManager.ControllerNames.PlayerCanvasUIController;
}
