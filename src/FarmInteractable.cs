/*
 * Turns a plot into a one-hour growth timer saved per instance. Opening it makes it the ActiveFarm
 * and shows the seed inventory. When an item is moved there, the farm shows its canvas and saves
 * an end time under FARM_KEY plus the instance's HandlerId. While that key exists, each
 * PlayerStats update refreshes the countdown. On expiry the DropBase becomes pickable, and after
 * pickup OnStateEnter deletes the key so the plot can grow again.
 */
using UnityEngine;

using GALMEZA.Reusable;

using GALMEZA.Game.Farm.UI;
using GALMEZA.Game.Interact;
using GALMEZA.Game.SaveLoadModule;
using GALMEZA.Patterns;
using System;
using System.Timers;

using GALMEZA.Game;
using GameItems;

public class FarmInteractable : InteractableBase
{
    public override IconPath IconName {
        get {
            return IconPath.Plant;
        }
    }

    public override bool CanInteract {
        get {
            // Not offered while the grown drop waits to be picked up.
            return gameObject.activeInHierarchy && !DropBase.IsPickupAble;
        }
    }

    public override float InteractTime {
        get {
            return 0.25f;
        }
    }

    public override void Use() {
        OpenInventory();
    }

    public DropBase _dropBase;
    public DropBase DropBase {
        get {
            // Reuses an existing DropBase, or adds one if none is found.
            if (_dropBase == null) {
                _dropBase = GetComponent<DropBase>();
            }

            if (_dropBase == null) {
                _dropBase = gameObject.AddComponent<DropBase>();
            }

            return _dropBase;
        }
    }

    public void OpenInventory() {
        FarmInteractable.ActiveFarm = this;
        var farmUIController = GameUIManager.Instance.SetActiveController<PlayerCanvasUIController>().SetActiveController<InventoryTabUIController>().SetActiveController<FarmUIController>();

        farmUIController.Initialize("Seeds");
        // True is passed only when no growth is saved for this plot.
        farmUIController.SpawnSlot(!IsGrowing);
    }
    public static FarmInteractable _activeFarm;

    /// <summary>
    /// Only the active farm listens to FarmUIController.OnItemMoved. Switching farms or setting
    /// null unsubscribes the previous one first. Setting the same farm again changes nothing, so
    /// the handler is not added twice.
    /// </summary>
    public static FarmInteractable ActiveFarm {
        get {
            return _activeFarm;
        } set {
            if (value == null || value != _activeFarm) {
                if (_activeFarm != null) {
                    FarmUIController.OnItemMoved -= _activeFarm.InitializeFarm;
                }
            }

            if (value != null && value != _activeFarm) {
                FarmUIController.OnItemMoved += value.InitializeFarm;
            }

            _activeFarm = value;
        }
    }

    /// <summary>
    /// Works on ActiveFarm rather than this; they match because only the active farm is subscribed.
    /// </summary>
    public void InitializeFarm() {
        Debug.Log("InitializeFarm");
        ActiveFarm.InitializePlant();
        ActiveFarm.SetTime();
    }

    public void OnEnable() {
        Base.SetLayer(gameObject, LayerEnum.GameInteractable);
    }

    // A plot on its own restores its saved growth here; in a state machine the machine calls Initialize.
    public void Start() {
        Initialize();
    }
    public override void Initialize() {
        base.Initialize();

        CheckSavedData();
    }
    public override void OnStateEnter() {
        // After harvesting, the drop is no longer pickable, so the saved growth timer is removed
        // and the plot can be replanted; the harvest mark is cleared so a new growth is kept.
        if (DropBase.DontDestroyOnUse && !DropBase.IsPickupAble) {
            GoogleAnalyticsService.SendEvent("Farm", "Pickuped");
            DropBase.DontDestroyOnUse = false;
            Delete();
        }
    }
    public void OnDisable() {
        PlayerStats.OnPlayerUpdate -= UpdateProgress;
    }

    public void SetTime() {
        // Writing GrowTime also saves it, which makes IsGrowing true.
        GrowTime = TimeManager.CurrentDateTime.AddHours(1);
    }

    public GameObject worldTimeCanvas;

    [SerializeField]
    private SimpleWorldCanvas _canvas;

    public void CheckSavedData() {
        // The InstanceSave getter finds or adds the component, so this restores any plot whose
        // save key still exists.
        if (InstanceSave && IsGrowing) {
            InitializePlant();
        }
    }

    public void InitializePlant() {
        if (_canvas == null) {
            GameObject spawnedObject = SmartPool.Instance.Spawn(worldTimeCanvas, transform.position, Quaternion.identity);
            spawnedObject.transform.SetParent(transform);
            _canvas = spawnedObject.GetComponent<SimpleWorldCanvas>();
            _canvas.Init(Camera.main);
        }

        // Subscribed once however often it is called (Start and the garden may both restore it).
        PlayerStats.OnPlayerUpdate -= UpdateProgress;
        PlayerStats.OnPlayerUpdate += UpdateProgress;
        GoogleAnalyticsService.SendEvent("Farm", "Initialize");

        _canvas.gameObject.SetActive(true);
    }

    public void UpdateProgress() {
        // Example: with 15 minutes left, the text is 00:15:00 (cut at the first '.') and the fill
        // is 1 - 900/3600 = 0.75.
        var timeSpan = GrowTime - TimeManager.CurrentDateTime;

        if (timeSpan.TotalSeconds > 0) {
            var stringTimeSpan = timeSpan.ToString().Split(new char[] { '.' })[0];

            _canvas.SetText(stringTimeSpan);
            _canvas.SetFill(1f - (float)timeSpan.TotalSeconds / (3600f));

        } else {
            // On expiry, updates stop and the drop is made pickable and kept after use.
            // CanInteract stays false until pickup.
            PlayerStats.OnPlayerUpdate -= UpdateProgress;
            DropBase.Initialize(string.Empty, true, null, (Game.DataBase.SourceDrop[])null);
            DropBase.DontDestroyOnUse = true;
            DropBase.IsPickupAble = true;
        }
    }

    public const string FARM_KEY = "FARMING_TIME";

    public DateTime _growTime;

    public DateTime GrowTime {
        get {
            // default(DateTime) marks the cache as unloaded, so the saved string is parsed once.
            // It reads the _instanceSave field directly, so the InstanceSave property must have
            // filled it first, as IsGrowing does.
            if (_growTime == default(DateTime)) {
                _growTime = DateTime.Parse(SaveController.GetKey<string>(FARM_KEY + _instanceSave.HandlerId, SaveController.GlobalSaveId));
            }

            return _growTime;
        }

        // Updates the cache and the save together.
        set {
            _growTime = value;
            SaveController.WriteKey(FARM_KEY + InstanceSave.HandlerId, value.ToString(), SaveController.GlobalSaveId);
        }
    }

    public bool IsGrowing {
        get {
            return SaveController.HasKey(FARM_KEY + InstanceSave.HandlerId, SaveController.GlobalSaveId);
        }
    }

    void Delete() {
        // Hides the canvas if one exists and removes the key; the cached _growTime stays until the
        // next SetTime.
        if (_canvas) {
            _canvas.gameObject.SetActive(false);
        }

        SaveController.DeleteKey(FARM_KEY + InstanceSave.HandlerId, SaveController.GlobalSaveId);
    }

#region 'Autosetup'
    [SerializeField]
    private InstanceSave _instanceSave;
    /// <summary>
    /// Finds or adds the component; its HandlerId keeps each plot's key distinct.
    /// </summary>
    public InstanceSave InstanceSave {
        get {
            if (_instanceSave == null) {
                _instanceSave = GetComponent<InstanceSave>();
            }

            if (_instanceSave == null) {
                _instanceSave = gameObject.AddComponent<InstanceSave>();
            }

            return _instanceSave;
        }
    }


#endregion

}
