/*
 * Helper message kinds with explicit values 0 to 10, so adding or reordering members keeps each
 * existing member's number.
 */
namespace HelperSystem
{
    public enum HelperMessageType
    {
        TutorialPhase1 = 0,
        TutorialPhase2 = 1,
        TutorialPhase3 = 2,
        HasItemToEquip = 3,
        PlayerUnderwater = 4,
        WorkbenchEatPlaced = 5,
        WorkbenchSmithyPlaced = 6,
        WorkbenchWoodPlaced = 7,
        InventoryOpenEat = 8,
        InventoryOpenWeapons = 9,
        InventoryOpenConstructions = 10
    }
}
