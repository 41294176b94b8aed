/*
 * Inventory tab parent controller registered as inventory_tab; its default tab is the equip system
 * controller, and each enable clears the button indicator.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryTabUIController : UIControllerParent
{
    public InventoryUIController _InventoryUiController;
    public GameButtonIndicator ButtonIndicator;

    public void SetDefaultInventoryTabs()
    {
        Debug.Log("[InventoryTabUIController] -> SetDefaultInventoryTabs");
        SetActiveController<EquipSystemUIController>();
    }

    public override GameUIManager.ControllerNames Name
    {
        get { return GameUIManager.ControllerNames.inventory_tab; }
    }

    public void OnEnable()
    {
        ButtonIndicator.Indicate(null);
    }
}
