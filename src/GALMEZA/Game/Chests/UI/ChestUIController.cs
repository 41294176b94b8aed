/*
 * Shows the records of ChestController's active chest as pooled slots and tracks which one is
 * selected. Slots are rebuilt whenever OnChestUpdate fires while this view is enabled, and every
 * rebuild drops the selection. The static OnSetActive event carries each selection change out. The
 * move buttons use that selection and the inventory selection read from InventoryUIController.
 */
using System;
using Game.DataBase;
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Game.Chests.UI
{
    /// <summary>
    /// The open chest's view beside the inventory: its records as slots, and the buttons that move
    /// the selected inventory item into the chest or the selected chest item out of it.
    /// </summary>
    public class ChestUIController : UIController
    {
        public Button ToChestButton;
        public Button ToInventoryButton;
        [SerializeField] private Transform _rootTransform;
        [SerializeField] private GameObject _slotPrefab;

        private ChestRecord _activeRecord;

        /// <summary>
        /// Raised with the chest record selected, or null when the selection is dropped.
        /// </summary>
        public static event Action<ChestRecord> OnSetActive;

        private void OnEnable()
        {
            ChestController.OnChestUpdate += CreateSlots;
            // Rebuilding right after subscribing shows the current chest even if updates fired
            // while this view was disabled.
            CreateSlots(ChestController.Instance.ActiveChest);
        }

        private void OnDisable()
        {
            ChestController.OnChestUpdate -= CreateSlots;
        }

        public void CreateSlots(ChestBase chest)
        {
            var pool = AutoSingletonMonoBehaviour<SmartPool>.Instance;
            // Old slots go back to the pool and the selection is cleared before the chest is
            // checked. No stale record stays selected, even when no chest is open.
            pool.DespawnAll(_rootTransform);
            SetActiveRecord(null);
            if (!chest) return;
            // Only records whose HandlerId matches this chest's save and whose Count is positive
            // get a slot, so empty stacks are hidden.
            var records = DataBaseManager.GameDataBase.GetRecords<ChestRecord, ChestRecord>(x => x.HandlerId == chest.InstanceSave.HandlerId && x.Count > 0);
            if (records == null) return;
            foreach (var record in records)
            {
                var slot = pool.Spawn(_slotPrefab, _rootTransform, Vector3.one).GetComponent<SimpleUISlot>();
                slot.Clear();
                slot.Init(record.Count.ToString(), DataBaseManager.ToSprite(record.Id), Color.white, 0);
                // The slot returns the record it was given, so a click selects exactly that
                // record.
                slot.SetCallback(record, (obj) => SetActiveRecord((ChestRecord)obj));
            }
        }

        private void SetActiveRecord(ChestRecord record)
        {
            _activeRecord = record;
            OnSetActive?.Invoke(record);
        }

        /// <summary>
        /// The selected inventory slot's OnClickData. It is null when no slot is selected or the
        /// data is not an InventoryRecord.
        /// </summary>
        private static InventoryRecord SelectedInventoryRecord =>
            InventoryUIController.InventoryRecord ? InventoryUIController.InventoryRecord.OnClickData as InventoryRecord : null;

        /// <summary>
        /// Each button is interactable only when its source side has a selection.
        /// </summary>
        public void UpdateButtons()
        {
            if (ToChestButton) ToChestButton.interactable = SelectedInventoryRecord != null;
            if (ToInventoryButton) ToInventoryButton.interactable = _activeRecord != null;
        }

        public void MoveToChest()
        {
            ChestController.Instance.MoveToChest(SelectedInventoryRecord);
        }

        public void MoveToInventory()
        {
            if (_activeRecord != null) ChestController.Instance.MoveToInventory(_activeRecord);
        }
    }
}
