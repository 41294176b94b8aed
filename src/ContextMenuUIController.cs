using System;
using Game.DataBase;
using GALMEZA.Patterns;
using UnityEngine;

/// <summary>
/// The actions of the item selected in the inventory: eat a food, equip a weapon or armour, take
/// a supply, build a building. Each action is announced to the system that carries it out (PlayerStats, EquipSystem;
/// a building's piece is handed to the BuildController), then OnUseFinished lets the inventory rebuild.
/// </summary>
public class ContextMenuUIController : Singleton<ContextMenuUIController>
{
    public static event Action<InventoryRecord> OnEat;
    public static event Action<InventoryRecord> OnCallEquip;
    public static event Action<InventoryRecord> OnTakeSupply;
    public static event Action<InventoryRecord> OnUseFinished;

    [SerializeField] private GameObject _actionSlotPrefab;

    /// <summary>
    /// Replaces the action buttons under root with the ones the record's item type allows.
    /// </summary>
    public void SpawnActionSlots(InventoryRecord record, Transform root)
    {
        AutoSingletonMonoBehaviour<SmartPool>.Instance.DespawnAll(root);
        switch (DataBaseManager.IdToType(record.Id))
        {
            case ItemTypes.Food:
                SpawnActionSlot("Eat", record, root, Eat);
                break;
            case ItemTypes.Weapon:
            case ItemTypes.Armour:
                SpawnActionSlot("Equip", record, root, Equip);
                break;
            case ItemTypes.Supply:
                SpawnActionSlot("Take", record, root, TakeSupply);
                break;
            case ItemTypes.Building:
                SpawnActionSlot("Build", record, root, Build);
                break;
        }
    }

    private void SpawnActionSlot(string action, InventoryRecord record, Transform root, Action<InventoryRecord> use)
    {
        var slot = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(_actionSlotPrefab, root, Vector3.one).GetComponent<SimpleUISlot>();
        slot.Clear();
        slot.Init(Localization.GetValueWithinCategory("Action.", action), null, Color.white, 0);
        slot.SetCallback(record, (obj) => use((InventoryRecord)obj));
    }

    public void Eat(InventoryRecord record)
    {
        OnEat?.Invoke(record);
        OnUseFinished?.Invoke(record);
    }

    public void Equip(InventoryRecord record)
    {
        OnCallEquip?.Invoke(record);
        OnUseFinished?.Invoke(record);
    }

    public void TakeSupply(InventoryRecord record)
    {
        OnTakeSupply?.Invoke(record);
        OnUseFinished?.Invoke(record);
    }

    /// <summary>
    /// Makes the item's piece (Resources BuildPrimitives/, as a grid loads its pieces) and hands it to the
    /// BuildController; placing it uses up the item.
    /// </summary>
    public void Build(InventoryRecord record)
    {
        var piece = Instantiate(Resources.Load("BuildPrimitives/" + DataBaseManager.GetResourcesPath(record.Name))) as GameObject;
        Singleton<BuildController>.Instance.ActiveBuildObject = piece.GetComponent<BuildObject>();
        OnUseFinished?.Invoke(record);
    }
}
