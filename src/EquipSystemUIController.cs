/*
 * Shows the equipped items in a fixed set of UI slots, one per EquipReference, driven by
 * EquipSystem.OnEquipedRecord. A record paints its slot with the item sprite, a count label when
 * more than one is equipped and a durability fill colored from a gradient. A null record restores
 * the slot's default sprite in the disabled color. Clicking a slot asks EquipSystem to unequip
 * that reference, and on enable the controller asks EquipSystem to replay the current equipment.
 */
using Game.DataBase;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EquipSystemUIController : UIController
{
    /// <summary>
    /// Links one equip slot reference to its UI slot and to the sprite shown while the slot is
    /// empty.
    /// </summary>
    [Serializable]
    public class PairSimpleUISlotEquipReference
    {
        public GameItems.EquipReference Reference; //EquipReference
        public SimpleUISlot Slot; //Slot
        public Sprite DefaultSprite;
    }

    [SerializeField]
    private PairSimpleUISlotEquipReference[] _wearSlots;

    [SerializeField]
    private Gradient DurabilityGradient;

    [SerializeField]
    private Color DisabledColor = Color.black / 2;

    /// <summary>
    /// Editor helper that rebuilds the array with one entry per enum value, discarding any slot and
    /// sprite assignments already made.
    /// </summary>
    [ContextMenu("InitPairs")]
    public void InitPairs()
    {
        var result = new List<PairSimpleUISlotEquipReference>();
        foreach (var item in Enum.GetValues(typeof(GameItems.EquipReference)))
        {
            result.Add(new PairSimpleUISlotEquipReference()
            {
                Reference = (GameItems.EquipReference)item
            });
        }
        _wearSlots = result.ToArray();
    }

    [ContextMenu("InitDefaultSprites")]
    public void InitDefaultSprites()
    {
        // Captures each assigned slot's current sprite as its empty-state sprite.
        foreach (var item in _wearSlots)
        {
            if (item.Slot)
            {
                item.DefaultSprite = item.Slot.SlotImage.sprite;
            }
        }
    }

    public void Awake()
    {
        Init();
    }
    public void Init()
    {

        foreach (var pair in _wearSlots)
        {
            if (pair == null) continue;
            if (!pair.Slot) continue;
            // The foreach variable is fresh for each iteration, so each callback unequips its own
            // slot's reference.
            pair.Slot.SetCallback(pair.Reference, (o) => RemoveInterface(pair.Reference));
            pair.Slot.Init(string.Empty, pair.DefaultSprite, DisabledColor, 0);
            pair.Slot.SetFill(0, Color.clear);
        }
    }

    private void OnEnable()
    {
        EquipSystem.OnEquipedRecord += IndicateInterface;
        // EquipSystem may not exist yet; when it does, the replay fills the slots at once.
        if (EquipSystem.Instance)
        {
            EquipSystem.Instance.UpdateUIController();
        }
    }

    private void OnDisable()
    {
        EquipSystem.OnEquipedRecord -= IndicateInterface;
    }
    public void IndicateInterface(IEquipable equipable, InventoryRecord record)
    {
        Debug.LogError("[EquipUI] -> IndicateInterface " + equipable.EquipReference);
        var show = _wearSlots.FirstOrDefault(x => x.Reference == equipable.EquipReference);


        if (show == null || !show.Slot)
        {
            Debug.LogError("Cant Show On Interface. Reference Slot Not Found. " + equipable.EquipReference);
            return;
        }

        if (record != null)
        {
            // The count label appears only when more than one is equipped.
            show.Slot.Init(record.EquipedCount > 1 ? record.EquipedCount.ToString() : string.Empty, DataBaseManager.ToSprite(record.Name), Color.white, 0);
            // For example, durability 30 of a maximum of 60 gives 0.5, and the gradient's midpoint
            // color.
            var fillAmount = ((float)record.Durability / (float)equipable.Durability);
            // NaN arises only for 0/0, when both durabilities are zero; the fill is then left as
            // it was.
            if (!float.IsNaN(fillAmount))
            {
                show.Slot.SetFill(fillAmount, DurabilityGradient.Evaluate(fillAmount));
            }
        }
        else
        {
            show.Slot.Init(string.Empty, show.DefaultSprite, DisabledColor, 0);
        }
    }

    public void RemoveInterface(GameItems.EquipReference equipReference)
    {

        // Clearing goes through EquipSystem, whose null-record event then resets this slot.
        EquipSystem.Instance.UnequipItem(equipReference);
    }

    /// <summary>
    /// Fills each slot by its record's durability over the maximum of the item equipped there.
    /// </summary>
    public void RefreshDurability()
    {
        foreach (var item in _wearSlots)
        {
            if (!item.Slot) continue;
            var toFind = EquipSystem.Instance.EquipedItems.FirstOrDefault(x => x.Key.EquipReference == item.Reference);
            // An empty slot yields a default pair whose Value is null, so only the fill color is
            // cleared.
            var record = toFind.Value;
            if (record != null)
            {
                var equiped = toFind.Key;


                var fillAmount = ((float)record.Durability / (float)equiped.Durability);
                item.Slot.SetFill(fillAmount, DurabilityGradient.Evaluate(fillAmount));
            }
            else
            {
                item.Slot.FillColor = Color.clear;
            }
        }
    }
}
