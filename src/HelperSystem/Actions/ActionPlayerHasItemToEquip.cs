/*
 * Moves the helper's highlight background and gesture marker onto an inventory slot that holds an
 * item the player can equip. Execute runs the base setup, then starts a coroutine on the helper
 * controller that waits briefly before it searches the inventory UI and repositions both markers.
 */
using System.Collections;
using System.Collections.Generic;
using Game.DataBase;
using GameUI.Helper;
using HelperSystem;
using HelperSystem.Data;
using HelperSystem.Utils;
using UnityEngine;

namespace HelperSystem.Actions
{
    public class ActionPlayerHasItemToEquip : ActionBasic
    {
        /// <summary>
        /// Slot found by the last SetupHighlight call; it stays null when nothing matched.
        /// </summary>
        private SimpleUISlot _inventorySlot;
        public ActionPlayerHasItemToEquip(System.Action<HelperMessageType> callback, HelperMessageType messageType) : base(callback, messageType)
        {
        }

        public override void Execute()
        {
            base.Execute();
            HelperController.Instance.StartCoroutine(SetupCoroutine());
        }

        private IEnumerator SetupCoroutine()
        {
            // Real-time wait of 0.1 s, so it still elapses when Time.timeScale is zero.
            yield return new WaitForSecondsRealtime(0.1f);
            SetupHighlight();
        }

        private void SetupHighlight()
        {
            var UiController = HelperController.Instance.UIController;
            var itemsToEquipID = HelperUtils.GetCanEquipItemsID();
            var inventoryController = GameUIManager.Instance.GetControllerRecursive<InventoryUIController>();
            if (!inventoryController) return;
            // Picks the slot whose click data is an InventoryRecord whose Id is in the equippable
            // list.
            _inventorySlot = inventoryController.GetSlot((s) 
                => itemsToEquipID.Contains((s.OnClickData as InventoryRecord).Id));
            // When the inventory controller or a matching slot is missing, the highlight and
            // gesture keep their previous positions.
            if (_inventorySlot == null) return;
            UiController.HighlightBG.position = _inventorySlot.transform.position;
            UiController.GestureRoot.position = _inventorySlot.transform.position;
        }
    }
}
