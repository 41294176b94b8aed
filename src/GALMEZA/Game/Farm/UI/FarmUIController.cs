/*
 * Runs a one-slot panel that places the selected inventory item onto a farm or tame. The selection
 * is read from the static InventoryUIController.InventoryRecord. UpdateButtons enables
 * ActionButton only when that record's id matches currentItemName and neither the active farm is
 * growing nor the current tame is tamed. InitializeFarm takes one unit from the record, shows it
 * through SpawnSlot and raises OnItemMoved so the inventory grid rebuilds.
 */
using Game.DataBase;
using GALMEZA.Game.Chests;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Game.Farm.UI
{
    public class FarmUIController : UIController
    {
        public Button ActionButton;
        public Text titleText;
        [SerializeField] private Transform _rootTransform;
        [SerializeField] private GameObject _slotPrefab;
        [SerializeField] List<SimpleUISlot> inventorySlots = new List<SimpleUISlot>();
        private static ChestRecord _activeRecord = null;
        public string currentItemName = "Seeds";

        public static event Action OnItemMoved;

        /// <summary>
        /// Refreshes once on enable, then again each time the inventory selection changes.
        /// </summary>
        private void OnEnable()
        {
            UpdateButtons();
            InventoryUIController.OnSetActive += UpdateButtons;
        }

        private void OnDisable()
        {
            InventoryUIController.OnSetActive -= UpdateButtons;
        }

        public override void OnActivate(bool state)
        {
            // Clearing these statics on close means a later open does not test a farm or tame left
            // over from before.
            if (state == false)
            {
                FarmInteractable.ActiveFarm = null;
                SmartAITame.CurrentTame = null;
            }
        }

        /// <summary>
        /// This overload matches OnSetActive's signature, and the subscription in OnEnable binds to
        /// it.
        /// </summary>
        public void UpdateButtons(SimpleUISlot slot) => UpdateButtons();
        public void UpdateButtons()
        {
            var inventory = InventoryUIController.InventoryRecord ? InventoryUIController.InventoryRecord.OnClickData as InventoryRecord : null;
            if (inventory == null)
            {
                Debug.Log("[Farm UI Controller]");
            }
            // With currentItemName "Seeds", only a selected record whose Id equals
            // NameToId("Seeds") counts; no selection gives false.
            bool canPlace = inventory != null && inventory.Id == DataBaseManager.NameToId(currentItemName);

            ActionButton.interactable = canPlace && CheckFarm() && CheckAnimal();
        }

        public void Initialize(string itemName = "Seeds")
        {
            currentItemName = itemName;

            titleText.text = string.Format("Place {0} here.", itemName);
        }

        public bool CheckFarm()
        {
            return FarmInteractable.ActiveFarm == null || !FarmInteractable.ActiveFarm.IsGrowing;
        }

        public bool CheckAnimal()
        {
            return SmartAITame.CurrentTame == null || !SmartAITame.CurrentTame.IsTamed;
        }

        /// <summary>
        /// Replaces any shown slot with one pooled slot for currentItemName. With def it has no
        /// label and is tinted Color.black/2, which is black at 0.5 alpha; otherwise it is labelled
        /// "1" in white.
        /// </summary>
        public void SpawnSlot(bool def = false)
        {
            Debug.LogWarning("CreateSlots chestBase. ");

            ClearSlots();

            var go = AutoSingletonMonoBehaviour<SmartPool>.Instance
                     .Spawn(_slotPrefab, _rootTransform, Vector3.one);
            var uiSlot = go.GetComponent<SimpleUISlot>();
            inventorySlots.Add(uiSlot);
            uiSlot.Clear();

            if (def)
            {
                uiSlot.Init(string.Empty, DataBaseManager.ToSprite(currentItemName), Color.black / 2, 0);
            }
            else
            {
                uiSlot.Init("1", DataBaseManager.ToSprite(currentItemName),
                     Color.white, 0);
            }
            UpdateButtons();
        }

        public void InitializeFarm()
        {
            var rec = InventoryUIController.InventoryRecord.OnClickData as InventoryRecord;
            if (rec == null)
            {
                Debug.LogError("Cant Add Null Record.");
                return;
            }
            // The count drops before OnItemMoved fires, so the rebuilt inventory shows the reduced
            // amount.
            rec.Count--;
            SpawnSlot();

            OnItemMoved?.Invoke();
        }

        public void ClearSlots()
        {
            // Only the first entry goes back to the pool; SpawnSlot clears before each add, so it
            // keeps one slot at a time.
            if (inventorySlots.Count > 0)
                AutoSingletonMonoBehaviour<SmartPool>.Instance.Despawn(inventorySlots.First().gameObject);
            inventorySlots.Clear();
        }
    }
}
