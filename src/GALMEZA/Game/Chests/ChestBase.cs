/*
 * Makes a scene object an interactable chest. Use broadcasts the static OnChestOpen event with the
 * chest itself, leaving the opening to listeners. Interaction stays off until PlaceChest or
 * Initialize sets _canInteract. Initialize reads the capacity from the balance database using an
 * id derived from the object's name. The InstanceSave component is required and is found or added
 * on first access.
 */
using System;
using System.Collections.Generic;
using Game;
using Game.DataBase;
using GameItems;
using GALMEZA.Game;
using GALMEZA.Game.Interact;
using GALMEZA.Game.SaveLoadModule;
using GALMEZA.Patterns;
using UnityEngine;
using Random = UnityEngine.Random;

namespace GALMEZA.Game.Chests
{
    [RequireComponent(typeof(InstanceSave))]
    public class ChestBase : InteractableBase
    {
        private bool isOpen = false;

        public static event System.Action<ChestBase> OnChestOpen;

        public List<ChestRecord> itemsListChest = new List<ChestRecord>();
        public int capacity = 4;

        public InteractionIcon _icon;

        [SerializeField] private InstanceSave _instanceSave;
        [SerializeField] private bool _canInteract;

        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }

        private void ChestRefresh(ChestBase chest)
        {
            // Copies the list reference, so both chests then share one list.
            itemsListChest = chest.itemsListChest;
        }

        public override void Use()
        {
            OnChestOpen?.Invoke(this);
        }

        // Interactable Overrides.
        public override bool CanInteract => _canInteract;
        /// <summary>
        /// Interaction takes a fixed time of 1.
        /// </summary>
        public override float InteractTime => 1;
        public override IconPath IconName => IconPath.TakeIcon;
        public override InteractionIcon Icon { get => _icon; set => _icon = value; }
        [SerializeField]
        public InstanceSave InstanceSave
        {
            get
            {
                // The component is looked up on this object first and added only if it is still
                // missing.
                if (_instanceSave == null)
                {
                    _instanceSave = GetComponent<InstanceSave>();
                } 
                if (_instanceSave == null) 
                {
                    _instanceSave = gameObject.AddComponent<InstanceSave>();
                }
                return _instanceSave;
            }
        }
        public void PlaceChest(string chestInfo = null)
        {
            if (chestInfo != null)
            {
                // A string that is not a number leaves the handler id at 0, as TryParse does on
                // failure.
                int.TryParse(chestInfo, out InstanceSave._handlerId);
            }
            _canInteract = true;
        }

        [ContextMenu("Initialize Chest")]
        public void Initialize()
        {
            int id = DataBaseManager.NameToId(gameObject.name);
            // Reads the capacity from the balance record whose Id matches the name-derived id.
            capacity = DataBaseManager.BalanceDataBase.GetRecord<global::Game.DataBase.Chest, UltimateData>(x => x.Id == id).Capasity;
            _canInteract = true;
            Base.SetLayer (gameObject, LayerEnum.GameInteractable);
        }

        // Validators.
        private static bool CheckChestIdExist(int chestId)
        {
            // True when the game database holds a chest record with this handler id.
            return !(DataBaseManager.GameDataBase.GetRecord<ChestRecord, ChestRecord>(x => x.HandlerId == chestId) == null);
        }
    }
}
