/*
 * Tracks which items the player has equipped, one per equip slot, with each balance-database item
 * definition mapped to its inventory record. Equip requests come from the context menu and from
 * save loading. Each request resolves the record id to a type, looks up the definition and clears
 * whatever holds the same slot through UnequipItem. It then stores the new pair and raises static
 * events for the UI and other listeners. Weapons also spawn a pooled model under the spawn spot
 * and set the animator's attack state, and a worn-out weapon costs one count and is unequipped
 * once none are left.
 */
using Game.DataBase;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GALMEZA.Game.SaveLoadModule;

public class EquipSystem : SingletonMonoBehaviour<EquipSystem>
{
    public Transform rightHand;
    public Transform leftHand;
    public Animator _Animator;
    public Transform WeaponSpawSpot;
    [Tooltip("Экипированное оружие")]
    [SerializeField]
    public GameObject _weaponEquiped;    
    public static event Action<Weapon> OnWeaponEquiped;
    public static event Action<Armour, bool> OnArmourEquiped;
    public static event Action<Supply, bool> OnSupplyEquiped;
    /// <summary>
    /// Raised with a null record when a slot is emptied, so listeners must treat a null record as a
    /// cleared slot.
    /// </summary>
    public static event Action<IEquipable, InventoryRecord> OnEquipedRecord;
    public static event Action<Weapon, InventoryRecord> OnWeaponDurabilityChanged;

    /// <summary>
    /// Every equip path calls UnequipItem for the item's slot before Add, which removes an earlier
    /// entry for that slot, including the same definition, so Add does not meet an existing key.
    /// </summary>
    public Dictionary<IEquipable, InventoryRecord> EquipedItems = new Dictionary<IEquipable, InventoryRecord>();
    /// <summary>
    /// Name prefixes stripped by EquipWeapon when it builds a weapon's resource path; the first
    /// prefix contained in the name wins.
    /// </summary>
    public string[] tirs = new string[] { "Makeshift", "Skilful"};
    /// <summary>
    /// Each subscription is undone in OnDisable, so re-enabling does not register the handlers
    /// twice.
    /// </summary>
    private void OnEnable()
    {
        ContextMenuUIController.OnCallEquip += Equip;
        ContextMenuUIController.OnTakeSupply += TakeSupply;

        SaveController.OnLoad += Load;
    }
    private void OnDisable()
    {
        ContextMenuUIController.OnCallEquip -= Equip;
        ContextMenuUIController.OnTakeSupply -= TakeSupply;

        SaveController.OnLoad -= Load;
    }

    public void Save(int slot)
    {
    }

    public void Load(int slot)
    {
        // Every record with EquipedCount above zero was equipped when saved, so each one is
        // re-equipped with IsSave true; this keeps the stored counts from being incremented a
        // second time.
        var records = DataBaseManager.GameDataBase.GetRecords<InventoryRecord, InventoryRecord>(x => x.EquipedCount > 0);
        if(records == null) return;

        foreach (var record in records)
        {
            Equip(record, true);
        }
    }

    /// <summary>
    /// Replays every current pair to OnEquipedRecord, so a UI that subscribes late can rebuild its
    /// slots.
    /// </summary>
    public void UpdateUIController()
    {
        foreach (var item in EquipedItems)
        {
            OnEquipedRecord?.Invoke(item.Key, item.Value);
        }
    }


    /// <summary>
    /// The single-argument overloads match the context-menu event signatures and treat the call as
    /// a new player action (IsSave false).
    /// </summary>
    public void Equip(InventoryRecord record)
    {
        Equip(record, false);
    }

    public void TakeSupply(InventoryRecord record)
    {
        TakeSupply(record, false);
    }

    /// <summary>
    /// Accepts only Supply records; any other type is logged and returns before counts change.
    /// Unlike Equip, it sets EquipedCount to the whole stack Count instead of adding one, and it
    /// does not seed durability.
    /// </summary>
    public void TakeSupply(InventoryRecord record, bool IsSave = false)
    {
        if (record == null)
        {
            Debug.LogWarning("Cant Equip null");
            return;
        }

        IEquipable equipable = null;
        ItemTypes type = DataBaseManager.IdToType(record.Id);

        Debug.Log("Equip System: Equip " + type + record.Id);
        if (type == ItemTypes.Supply)
        {
            var item = DataBaseManager.BalanceDataBase.GetRecord<Supply, UltimateData>(x => x.Id == record.Id);
            equipable = item;
            UnequipItem(item.EquipReference);
            EquipedItems.Add(item, record);

            if (item != null)
            {
                Debug.Log("Equip System: Equip Supply " + item);
                if (OnSupplyEquiped != null)
                {
                    Debug.Log("OnArmourEquiped");
                    OnSupplyEquiped(item, true);
                }
            }
        }
        else
        {
            Debug.LogError("Equip System: Unpredicted Type");
            return;
        }


        if (!IsSave)
        {
            Debug.LogError("Equip System: EquipedCount++");
            record.EquipedCount = record.Count;
        }


        // Items with slot None have no UI slot, so listeners are not notified for them.
        if (equipable.EquipReference == GameItems.EquipReference.None)
        {
            Debug.LogError("Equip System: No Equip reference");
            return;
        }
        OnEquipedRecord?.Invoke(equipable, record);
    }

    /// <summary>
    /// Resolves the type from the record id and loads the matching definition. It replaces the
    /// slot's occupant, stores the pair and raises the type-specific event. For player actions it
    /// then bumps EquipedCount, seeds durability and finally notifies OnEquipedRecord listeners.
    /// </summary>
    public void Equip(InventoryRecord record, bool IsSave = false)
    {
        if (record == null)
        {
            Debug.LogWarning("Cant Equip null");
            return;
        }

        IEquipable equipable = null;
        ItemTypes type = DataBaseManager.IdToType(record.Id);

        Debug.Log("Equip System: Equip " + type + record.Id);
        switch (type)
        {
            case ItemTypes.Armour:
                var armour = DataBaseManager.BalanceDataBase.GetRecord<Armour, UltimateData>(x => x.Id == record.Id);
                equipable = armour;
                UnequipItem(armour.EquipReference);
                EquipedItems.Add(armour, record);

                Debug.Log("Equip System: armour " + armour);
                if (armour != null && OnArmourEquiped != null)
                {
                    Debug.Log("OnArmourEquiped");
                    OnArmourEquiped(armour, true);
                }
                break;
            case ItemTypes.Weapon:
                var weapon = DataBaseManager.BalanceDataBase.GetRecord<Weapon, UltimateData>(x => x.Id == record.Id);
                equipable = weapon;
                UnequipItem(weapon.EquipReference);
                EquipedItems.Add(weapon, record);

                if (weapon != null)
                {
                    Debug.Log("Equip System: Equip Weapon " + weapon);
                    if (_weaponEquiped)
                    {
                        SmartPool.Instance.Despawn(_weaponEquiped);
                    }
                    // EquipWeapon spawns the new model and updates the animator and listeners.
                    EquipWeapon(weapon);
                }
                break;
            case ItemTypes.Supply:
                var supply = DataBaseManager.BalanceDataBase.GetRecord<Supply, UltimateData>(x => x.Id == record.Id);
                equipable = supply;
                UnequipItem(supply.EquipReference);
                EquipedItems.Add(supply, record);

                if (supply != null)
                {
                    Debug.Log("Equip System: Equip Supply " + supply);
                    if (OnSupplyEquiped != null)
                    {
                        Debug.Log("OnArmourEquiped");
                        OnSupplyEquiped(supply, true);
                    }
                }
                break;
            default:
                Debug.LogError("Equip System: Unpredicted Type");
                break;
        }


        if (!IsSave)
        {
            Debug.LogError("Equip System: EquipedCount++");
            // Each player equip adds one, and UnequipItem subtracts one. Loads skip this step
            // because the saved count already includes the equip.
            record.EquipedCount++;
        }


        if (equipable.EquipReference == GameItems.EquipReference.None)
        {
            Debug.LogError("Equip System: No Equip reference");
            return;
        }

     
        // Zero is treated as unset, so the record starts at the definition's maximum; for example,
        // a definition with Durability 50 gives the record 50.
        if (record.Durability == 0)
        {
            record.Durability = equipable.Durability;
        }

        OnEquipedRecord?.Invoke(equipable, record);
    }

    /// <summary>
    /// Finds the first pair whose item uses equipReference and decrements that record's count. It
    /// removes the pair and sends listeners a null record, then raises the type-specific unequip
    /// event.
    /// </summary>
    public void UnequipItem(GameItems.EquipReference equipReference)
    {
        Debug.Log("Equip System: UnequipItem " + equipReference);
        var removed = EquipedItems.FirstOrDefault(x => x.Key.EquipReference == equipReference);

        // FirstOrDefault yields a pair with null key and value when the slot is empty, so
        // comparing against default detects that case.
        if (!removed.Equals(default(KeyValuePair<IEquipable, InventoryRecord>)))
        {
            removed.Value._equipedCount--;
            EquipedItems.Remove(removed.Key);
            OnEquipedRecord?.Invoke(removed.Key, null);


            var weapon = (removed.Key as Weapon);
            var armour = (removed.Key as Armour);
            var supply = (removed.Key as Supply);

            if (armour != null)
            {
                OnArmourEquiped(armour, false);
            }

            if (supply != null)
            {
                OnSupplyEquiped?.Invoke(supply, false);
                // TakeSupply set the count to the whole stack, so a single decrement would not
                // clear it.
                removed.Value._equipedCount = 0;
            }

            if (weapon != null)
            {
                // Passing null despawns the held model and resets the attack state.
                EquipWeapon(null);
            }
        }
        else
        {
            Debug.LogError("Equip System: Default KeyValue ");
        }
    }

    /// <summary>
    /// Despawns any held model. With null it resets AttackState to 0 and raises
    /// OnWeaponEquiped(null). Otherwise it loads the prefab from Resources under Items/ and spawns
    /// it from SmartPool, parented to WeaponSpawSpot with unit scale.
    /// </summary>
    public void EquipWeapon(Weapon weapon)
    {
        if (_weaponEquiped)
        {
            SmartPool.Instance.Despawn(_weaponEquiped);
        }

        if (weapon == null)
        {
            
            _Animator.SetFloat("AttackState", 0);
            OnWeaponEquiped(null);
            return;
        }

        var itemsPath = string.Empty;

        foreach (var item in tirs)
        {
            if (weapon.Name.Contains(item))
            {
                // Substring drops the first prefix-length characters, for example "MakeshiftAxe"
                // becomes "Axe", giving "Items/Axe".
                itemsPath = weapon.Name.Substring(item.Length);
                break;
            }
        }
        // A name with no tier prefix is used whole.
        if(string.IsNullOrEmpty(itemsPath))
        {
            itemsPath = weapon.Name;
        }
        itemsPath = "Items/" + itemsPath;


        _weaponEquiped = SmartPool.Instance.Spawn(Resources.Load(itemsPath) as GameObject, WeaponSpawSpot.transform.position,
            WeaponSpawSpot.transform.rotation,
            WeaponSpawSpot,
            Vector3.one);

        if (_weaponEquiped.GetComponent<GameItems.DropBase>())
        {
            // The held model must not be collected as a ground pickup.
            _weaponEquiped.GetComponent<GameItems.DropBase>().IsPickupAble = false;
        }
        if (!_weaponEquiped)
        {
            return;
        }
        // The AttackType enum value is passed to the animator as a float.
        _Animator.SetFloat("AttackState", (int)weapon.AttackType);

        if (OnWeaponEquiped != null)
        {
            Debug.Log("OnWeaponEquiped");
            OnWeaponEquiped(weapon);
        }
    }
    /// <summary>
    /// Wears the weapon by one use; a null weapon changes nothing. A durability at or below zero is
    /// first reset to the maximum, so the next item of a stack starts full. Example: max 10 and
    /// durability 1 drops to 0, and Count goes from 3 to 2 while the weapon stays equipped; the
    /// next call resets to 10, then 9.
    /// </summary>
    public void DisdurableWeapon(InventoryRecord record, Weapon equipedWeapon = null)
    {
        if (equipedWeapon == null)
        {
            return;
        }

        if (record.Durability <= 0)
        {
            record.Durability = equipedWeapon.Durability;
        }
        record.Durability--;

        if (record.Durability <= 0)
        {
            record.Count--;
            if (record.Count <= 0)
            {
                // The slot empties only when the last item of the stack is used up.
                UnequipItem(equipedWeapon.EquipReference);
            }
        }
        
        // Listeners get the new values on every call, including the one that unequips.
        OnWeaponDurabilityChanged?.Invoke(equipedWeapon, record);
    }
    public void DisdurableArmour(InventoryRecord record)
    {
    }
}
