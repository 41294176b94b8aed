/*
 * Moves items between the player's inventory and the currently open chest and keeps the chest UI
 * in step. When ChestBase.OnChestOpen fires, the chest is stored as ActiveChest, the player
 * canvas, inventory tab and chest UI are activated in that order, and OnChestUpdate is raised.
 * MoveToChest and MoveToInventory turn a record of one kind into the other, remove the source
 * record, add the new one (merging it into a matching record), and raise OnChestUpdate. The class
 * listens to its own event and to visibility changes of the inventory and chest UIs, and it
 * refreshes the chest buttons only while a chest is active.
 */
using System;
using Game.DataBase;
using GALMEZA.Game;
using GALMEZA.Patterns;
using UnityEngine;

namespace GALMEZA.Game.Chests
{
    public class ChestController : SingletonMonoBehaviour<ChestController>
    {
        [SerializeField] private UI.ChestUIController _uiController;
        public ChestBase ActiveChest;

        #region UI
        public static event Action<ChestBase> OnChestUpdate;


        private void OnEnable()
        {
            ChestBase.OnChestOpen += OpenUI;
            InventoryUIController.OnSetActive += UpdateButtons;
            global::GALMEZA.Game.Chests.UI.ChestUIController.OnSetActive += UpdateButtons;
            OnChestUpdate += UpdateButtons;
        }

        private void OnDisable()
        {
            ChestBase.OnChestOpen -= OpenUI;
            InventoryUIController.OnSetActive -= UpdateButtons;
            global::GALMEZA.Game.Chests.UI.ChestUIController.OnSetActive -= UpdateButtons;
            OnChestUpdate -= UpdateButtons;
        }

        /// <summary>
        /// The three overloads match the signatures of the events subscribed in OnEnable; the
        /// argument is ignored, and the buttons refresh only while ActiveChest is set.
        /// </summary>
        public void UpdateButtons(ChestRecord slot)
        {
            if (ActiveChest)
                _uiController.UpdateButtons();
        }

        public void UpdateButtons(ChestBase slot)
        {
            if (ActiveChest)
                _uiController.UpdateButtons();
        }

        public void UpdateButtons(SimpleUISlot slot)
        {
            if (ActiveChest)
                _uiController.UpdateButtons();
        }

        #endregion

        public void OpenUI(ChestBase chestBase)
        {
            // ActiveChest is assigned before the null check, so passing null clears the active
            // chest without touching the UI.
            ActiveChest = chestBase;
            if (chestBase == null) return;
            GameUIManager.Instance
                .SetActiveController<PlayerCanvasUIController>()
                .SetActiveController<InventoryTabUIController>()
                .SetActiveController<UI.ChestUIController>(); 
            OnChestUpdate?.Invoke(chestBase);
        }

        public void MoveToChest(InventoryRecord inventoryRecord)
        {
            if (ActiveChest == null)
            {
                Debug.LogError("ActiveChest == null");
                return;
            }
            if (inventoryRecord == null)
            {
                Debug.LogError("inventoryRecord == null");
                return;
            }
                
            // The new chest record takes this chest's HandlerId, so the merge below matches only
            // records already in the same chest.
            var _recordToAdd = ChestRecord.FromInventoryRecord(inventoryRecord, ActiveChest.InstanceSave.HandlerId);
            DataBaseManager.Instance.RemoveInventoryRecord(inventoryRecord);
            // A record of the same item in this chest is merged with + instead of added as a
            // duplicate entry.
            DataBaseManager.GameDataBase.AddRecord
            (
                _recordToAdd,
                (ChestRecord rec) => rec.Id == _recordToAdd.Id && rec.HandlerId == _recordToAdd.HandlerId,
                (existing, added) => existing + added
            );
            Debug.Log("MoveToChest");
            OnChestUpdate?.Invoke(ActiveChest);
        }

        public void MoveToInventory(ChestRecord chestRecord)
        {
            var _recordToAdd = chestRecord.Copy();
            // Unlike MoveToChest there is no null check here, and inventory records merge on Id
            // alone with no handler.
            DataBaseManager.GameDataBase.RemoveRecord(chestRecord);
            DataBaseManager.GameDataBase.AddRecord
            (
                _recordToAdd,
                (InventoryRecord rec) => rec.Id == _recordToAdd.Id,
                (existing, added) => existing + added
            );
            Debug.Log("MoveToInventory");
            OnChestUpdate?.Invoke(ActiveChest);
        }
    }
}
