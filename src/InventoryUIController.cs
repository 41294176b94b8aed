/*
 * Builds the inventory grid from the database's inventory records, with one pooled slot per record
 * that has unequipped units. Records are filtered by the category in lastType, and a capacity slot
 * follows them. The static InventoryRecord holds the selected slot and announces each change
 * through OnSetActive. Selecting a slot inserts a full-width info row after that slot's row of
 * five. The grid is rebuilt from scratch on enable and whenever chests, the farm panel, equipment,
 * item use or drops report a change.
 */
using Game.DataBase;
using GALMEZA.Game.Chests;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InventoryUIController : UIController
{
    [SerializeField] private Transform _rootTransform;
    [SerializeField] private GameObject _slotPrefab;
    [SerializeField] private GameButtonGroup _buttonGroup;
    private List<SimpleUISlot> _inventorySlots = new List<SimpleUISlot>();

    /// <summary>
    /// Static, so the selection is shared and readable by other panels. Assigning it, even to null
    /// or to the same slot, raises OnSetActive.
    /// </summary>
    private static SimpleUISlot _inventoryRecord;
    public static SimpleUISlot InventoryRecord
    {
        get => _inventoryRecord;
        set
        {
            _inventoryRecord = value;
            OnSetActive?.Invoke(value);
        }

    }
    public static event Action<SimpleUISlot> OnSetActive;

    /// <summary>
    /// Category last shown; 0 means all categories.
    /// </summary>
    public int lastType = 0;
    public Sprite plusSprite;
    public GameObject infoSlot;
    public GameObject emptySlot;
    /// <summary>
    /// Padding and info objects of the open info row, kept so DespawnInfoSlot can return them.
    /// </summary>
    List<GameObject> spawnedInfoSlot = new List<GameObject> (5);

    public override GameUIManager.ControllerNames Name => GameUIManager.ControllerNames.InventoryUIController;

    public void OnEnable()
    {
        // Rebuilds before subscribing so the grid reflects changes made while disabled.
        CreateSlots(lastType);
        ChestController.OnChestUpdate += CreateSlots;
        GALMEZA.Game.Farm.UI.FarmUIController.OnItemMoved += CreateSlots;
        EquipSystem.OnArmourEquiped += UpdateOnUnequip;
        EquipSystem.OnWeaponEquiped += UpdateOnUnequip;
        ContextMenuUIController.OnUseFinished += UpdateOnUse;
        DataBaseManager.OnGetDrop += UpdateOnGetDrop;
    }

    public void OnDisable()
    {
        ChestController.OnChestUpdate -= CreateSlots;
        GALMEZA.Game.Farm.UI.FarmUIController.OnItemMoved -= CreateSlots;
        EquipSystem.OnArmourEquiped -= UpdateOnUnequip;
        EquipSystem.OnWeaponEquiped -= UpdateOnUnequip;
        ContextMenuUIController.OnUseFinished -= UpdateOnUse;
        DataBaseManager.OnGetDrop -= UpdateOnGetDrop;
    }

    public void UpdateOnGetDrop(List<InventoryRecord> list)
    {
        CreateSlots(lastType);
    }

    /// <summary>
    /// Rebuilds only when state is false.
    /// </summary>
    public void UpdateOnUnequip(Armour armour, bool state)
    {
        if (state == false)
            CreateSlots(lastType);
    }

    public void UpdateOnUnequip(Weapon weapon)
    {
        if (weapon == null)
            CreateSlots(lastType);
    }

    public void UpdateOnUse(InventoryRecord ir)
    {
        CreateSlots(lastType);
    }

    public void CreateSlots()
    {
        CreateSlots(lastType);
    }

    public void CreateSlots(ChestBase chest)
    {
        CreateSlots(lastType);
    }

    public void CreateSlots(int type)
    {
        // Clearing also sets the selection to null, so OnSetActive listeners see no selection
        // after a rebuild.
        ClearSlots();

        lastType = type;

        // The category is the id's millions part minus ten: type 2 keeps ids 12,000,000 to
        // 12,999,999, and type 0 keeps every record.
        var records = DataBaseManager.GameDataBase
           .GetRecords<InventoryRecord, InventoryRecord>(x => (x.Id / 1000000 == 10 + type) ||
            type == 0 );
        if (records == null)
        {
            Debug.LogWarning("There is No Inventroy Records. " );
            return;
        }
        // An empty non-zero category falls back to showing all. Type 0 never recurses, so this
        // ends after one step.
        if (records.Length == 0 && type != 0)
        {
            CreateSlots(0);
            return;
        }

        foreach (var rec in records )
        {
            if (rec == null)
                continue;

            // Only unequipped units are shown: count 5 with 2 equipped shows "3", and count 3 with
            // 3 equipped is hidden.
            if (rec.Count - rec.EquipedCount <= 0)
                continue;

            var go = AutoSingletonMonoBehaviour<SmartPool>.Instance
                     .Spawn(_slotPrefab, _rootTransform, Vector3.one);
            var uiSlot = go.GetComponent<SimpleUISlot>();
            _inventorySlots.Add(uiSlot);
            uiSlot.Clear();

            uiSlot.Init((rec.Count - rec.EquipedCount).ToString(), DataBaseManager.ToSprite(rec.Id),
                 Color.white, 0);
            uiSlot.SetCallback(rec, (obj) =>
            {
                InventoryRecord = uiSlot;

                CreateInfoSlot(uiSlot);
                
            });

            // Tier 0 gets no border; higher tiers index TirColors directly.
            int tier = UltimateDataService.ToItemTir(rec.Id);
            if (tier > 0)
            {
                uiSlot.Border(true, uiSlot.TirColors[tier]);
            }
        }

        // The button group gets only item slots, since the capacity slot is added after this.
        _buttonGroup.Init(_inventorySlots.Select(x=> x.GetComponent<GameButtonSpriteSwap>()).ToArray());

        var capacityObject = AutoSingletonMonoBehaviour<SmartPool>.Instance
                 .Spawn(_slotPrefab, _rootTransform, Vector3.one);
        var capacitySlot = capacityObject.GetComponent<SimpleUISlot>();
        _inventorySlots.Add(capacitySlot);
        capacitySlot.Clear();

        // The capacity slot is always last and shows used slots over INVENTORY_LIMIT with the plus
        // sprite; its click does nothing.
        capacitySlot.Init(string.Format("{0}/{1}", GALMEZA.Patterns.Singleton<DataBaseManager>.Instance.TotalInventorySlots(), DataBaseManager.INVENTORY_LIMIT), plusSprite,
             Color.white, 0);
        capacitySlot.SetCallback(null, (obj) =>
        {

        });
    }

    public SimpleUISlot GetSlot(Func<SimpleUISlot, bool> predicate)
    {
        return _inventorySlots.FirstOrDefault(predicate);
    }

    public void SetActiveSlot(InventoryRecord rec )
    {
        Debug.Log(rec.ToString());

        if (_inventorySlots != null)
        {

            // If no slot carries this record, slot is null, and SetActiveSlot then clears the
            // selection without opening an info row.
            var slot = _inventorySlots.FirstOrDefault(x => (x.OnClickData as InventoryRecord) == rec);

            SetActiveSlot(slot);
        }
    }
    public void SetActiveSlot(SimpleUISlot slot)
    {
        InventoryRecord = slot;
        CreateInfoSlot(slot);
    }

    public void ClearSlots()
    {
        InventoryRecord = null;

        AutoSingletonMonoBehaviour<SmartPool>.Instance.DespawnAll(_rootTransform);
        _inventorySlots.Clear();
        _buttonGroup.Drop();

        
    }
    public void DeleteRecord()
    {
        if (InventoryRecord == null)
            return;
        GALMEZA.Patterns.Singleton<DataBaseManager>.Instance.RemoveInventoryRecord(InventoryRecord.OnClickData as InventoryRecord);
        InventoryRecord = null;

        CreateSlots(lastType);
    }

    public void CreateInfoSlot(SimpleUISlot itemSlot)
    {
        DespawnInfoSlot();

        if (itemSlot == null)
            return;

        var indexOf = _inventorySlots.FindIndex(x=> x == itemSlot);

        // The info row goes after the end of the selected slot's row of five. Index 7 gives
        // (int)1.4 + 1 = 2, times 5 = 10, so the row starts at sibling 10; indices 0 to 4 give 5.
        indexOf = Mathf.CeilToInt(5 * ((int)(indexOf / 5f) + 1) );

        // Pads with empty slots until that sibling index exists, so a selection in a partly filled
        // last row still gets its info row below it.
        while (_rootTransform.childCount <= indexOf )
        {
            var e = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(emptySlot, _rootTransform, Vector3.one);
            e.transform.SetSiblingIndex(indexOf);
            spawnedInfoSlot.Add(e);
        }
       
        // Five objects fill one grid row: empties at positions 0, 1, 3 and 4, and the info panel
        // in the middle at 2.
        for (int i =0; i <5; i ++)
        {

            if (i == 2)
            {
                var go = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(infoSlot, _rootTransform, Vector3.one);
                go.transform.SetSiblingIndex(indexOf + i);

                var slot = go.GetComponent<DesciptedUISlot>();
                slot.Clear();

                var record = itemSlot.OnClickData as InventoryRecord;

                slot.Init(Localization.GetValueWithinCategory("Item.", DataBaseManager.ClearName(record.Name)), null,
                     default, 0);
                // Action buttons go under the info prefab's seventh child, so the prefab needs at
                // least seven children.
                GALMEZA.Patterns.Singleton<ContextMenuUIController>.Instance.SpawnActionSlots(record, go.transform.GetChild(6));
                // Clicking the info panel closes the whole info row.
                slot.SetCallback(null,
                    (obj) =>
                    {
                        DespawnInfoSlot();
                    });


                slot.SetDescription(Localization.GetValueWithinCategory("Description.", DataBaseManager.ClearName(record.Name)));

                spawnedInfoSlot.Add(go);
            }
            else
            {
                var go = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(emptySlot, _rootTransform, Vector3.one);
                go.transform.SetSiblingIndex(indexOf + i);
                spawnedInfoSlot.Add(go);
            }
        }
       
    }

    public void DespawnInfoSlot()
    {
        AutoSingletonMonoBehaviour<SmartPool>.Instance.DespawnAll(spawnedInfoSlot);
        spawnedInfoSlot.Clear();
    }
}
