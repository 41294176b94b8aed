/*
 * Runs one timed craft at a time, either the global craft or the craft stored on the active
 * workbench, and keeps each one in the save system. CanCraft checks level, workbench and
 * resources, DiscardResources takes or refunds ingredients, and StartCraftCoroutine launches
 * Craft, which polls Progress each frame until the craft reaches the Take state. TakeCrafted,
 * CancelCraft and AccelerateCraft then act on the shared _activeWorkbenchData, while _crafting
 * marks whether the timer coroutine is still running. Save and load write each craft as XML under
 * its own key.
 */
using GALMEZA.Game.SaveLoadModule;
using GALMEZA.Game.UI;
using GALMEZA.Patterns;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using System.Xml.Serialization;

using Game.DataBase;
using UnityEngine.UI;

/// <summary>
/// Controller class which controll all mechanics periods of craft
/// </summary>
public class CraftManager : Singleton<CraftManager>
{
    [SerializeField]
    public Game.UI.CraftRecepiesUIController RecepiesUiController;
    [SerializeField]
    public CraftPanelUIController PanelUiController;

    #region ACTIVE_WORKBENCH

    /// <summary>
    /// Null means crafts belong to the global slot held in _craftingData.
    /// </summary>
    private GameWorkbench _activeWorkbench;

    public GameWorkbench ActiveWorkbench
    {
        get
        {
            return _activeWorkbench;
        }
        // Setting a workbench resumes its saved craft; clearing it resumes the global craft if one
        // was started, else stops the cleared workbench's craft here (it stays on the workbench);
        // recipe slots are rebuilt either way.
        set
        {
            _activeWorkbench = value;
            if (_activeWorkbench)
            {
                if (_activeWorkbench.WorkbenchData != null) PanelUiController.SetCraftInfo(_activeWorkbench.WorkbenchData.CraftingPivots);
                // A workbench with no saved craft passes null, which stops any running timer and
                // makes Craft exit at once.
                StartCraftCoroutine(_activeWorkbench.WorkbenchData);
            }
            else if(_craftingData != null && _craftingData.IsInited)
            {
                PanelUiController.SetCraftInfo(_craftingData.CraftingPivots);
                StartCraftCoroutine(_craftingData);
            }
            else if (_activeWorkbenchData != null) StartCraftCoroutine(null);
            RecepiesUiController.CreateSlots();
        }
    }

    /// <summary>
    /// Handler for GameWorkbench.OnSetActive; it also opens the craft tab of the player canvas.
    /// </summary>
    public void SetActiveWorkbench(GameWorkbench workbench)
    {
        ActiveWorkbench = workbench;
        GameUIManager.Instance.SetActiveController<PlayerCanvasUIController>().SetActiveController<CraftTabUIController>();
    }

    #endregion

    /// <summary>
    /// Serialized to XML for saves. The empty constructor exists for deserialization and leaves
    /// IsInited false, which the full constructor sets to true.
    /// </summary>
    [Serializable]
    public class CraftingData
    {
        public DateTime StartTime;
        public DateTime EndTime;

        public CraftPivot[] CraftingPivots;

        public CraftRecord[] Records;

        public int Multiplier;
        
        public bool IsInited = false;

        public CraftingData(CraftPivot[] pivots, int _multiplier, DateTime currenTime, CraftRecord[] records)
        {
            CraftingPivots = pivots;
            Multiplier = _multiplier;
            Records = records;

            StartTime = currenTime;
            // Duration uses only the first pivot's Time, scaled by the multiplier: Time 30 at
            // multiplier 3 ends 90 seconds after currenTime. pivots must therefore hold at least
            // one entry.
            EndTime = currenTime.AddSeconds(pivots[0].Time * _multiplier);
            IsInited = true;
        }

        public CraftingData()
        {

        }

        public TimeSpan DeltaTime
        {
            get
            {
                return EndTime - StartTime;
            }
        }

        /// <summary>
        /// Time still remaining against TimeManager's clock; it turns negative once EndTime has
        /// passed.
        /// </summary>
        public TimeSpan CurrentDeltaTime
        {
            get
            {
                return EndTime - TimeManager.CurrentDateTime;
            }
        }

        /// <summary>
        /// Elapsed share of the total: with 90 seconds total and 30 left, (90 - 30) / 90 gives
        /// about 0.67; past EndTime the value exceeds 1.
        /// </summary>
        public float Progress { get { return (float)((DeltaTime - CurrentDeltaTime).TotalSeconds / DeltaTime.TotalSeconds); } }

        public override string ToString()
        {
            return string.Format("StartTime: {0} ; EndTime: {1}; IsInited:{2} ; CraftingPivots.Lenght: {3}", StartTime, EndTime, IsInited, CraftingPivots.Length);
        }
    }

    /// <summary>
    /// Clears the craft tab's badge and resets the panel before any craft is shown.
    /// </summary>
    public void Start()
    {
        GameUIManager.Instance.GetController<PlayerCanvasUIController>().GetController<CraftTabUIController>().ButtonIndicator.Indicate(null);
        PanelUiController.SetState(CraftPanelUIController.CraftStates.None);
    }

    #region CURENT_WORKING_ITEM
    /// <summary>
    /// Enumerator of the running Craft timer; it is non-null only while the timer is counting,
    /// because Craft clears it on reaching the Take state.
    /// </summary>
    private IEnumerator _crafting;

    /// <summary>
    /// The global craft, saved under SAVE_DATA_KEY alone.
    /// </summary>
    private CraftingData _craftingData;

    /// <summary>
    /// The craft being shown and timed. It is the same object as _craftingData or the active
    /// workbench's WorkbenchData, so changes to it, such as a shortened EndTime, reach the stored
    /// craft too.
    /// </summary>
    private CraftingData _activeWorkbenchData;

    /// <summary>
    /// Workbench crafts append the bench's HandlerId to this key.
    /// </summary>
    public const string SAVE_DATA_KEY = "CACHED_CRAFT_DATA";

    #endregion

    public void OnEnable()
    {

        PlayerLevelManager.OnPlayerLevelUp += UpdateGameUI;
        SaveController.OnSave += this.OnSaveHandler;
        SaveController.OnLoad += this.OnLoadHandler;
        GameWorkbench.OnSetActive += SetActiveWorkbench;
    }

    public void OnDisable()
    {
        PlayerLevelManager.OnPlayerLevelUp -= UpdateGameUI;
        SaveController.OnSave -= this.OnSaveHandler;
        SaveController.OnLoad -= this.OnLoadHandler;
        GameWorkbench.OnSetActive -= SetActiveWorkbench;
    }

    /// <summary>
    /// The badge shows how many recipes this level unlocks: 12 available at level 5 against 9 at
    /// level 4 shows 3 and rebuilds the slots; no gain clears the badge.
    /// </summary>
    public void UpdateGameUI(int level)
    {
        int deltaAvalible = GetAvalibleRecepiesByLevel(level).Count - GetAvalibleRecepiesByLevel(level - 1).Count;

        GameUIManager.Instance.GetController<PlayerCanvasUIController>().GetController<CraftTabUIController>().ButtonIndicator.Indicate(deltaAvalible > 0 ? deltaAvalible.ToString() : null);
        if (deltaAvalible > 0) RecepiesUiController.CreateSlots();
    }

    #region DATABASE_STUFF

    public List<CraftPivot> GetAllRecepies()
    {
        return DataBaseManager.BalanceDataBase.GetCachedTableOrCreate<CraftPivot>().ToList();
    }

    public List<CraftPivot> GetAvalibleRecepies(int wbType = 0)
    {
        return DataBaseManager.BalanceDataBase.GetRecords<CraftPivot, CraftPivot>(x => x.WorkbenchType == wbType).ToList();
    }

    public List<CraftPivot> GetAvalibleRecepiesByLevel(int playerLevel = 100)
    {
        return DataBaseManager.BalanceDataBase.GetRecords<CraftPivot, CraftPivot>(x => x.PlayerLevel <= playerLevel).ToList();
    }

    #endregion

    #region CRAFT_MANIPULATIONS

    public static event Action<int> OnMultiplierChange;

    public int CurrentMultiplier { get { return _multiplier; } }

    int _multiplier = 1;

    /// <summary>
    /// Clamps at 1 and raises OnMultiplierChange even when the value did not change: at 2, a delta
    /// of -5 gives -3, which is stored as 1.
    /// </summary>
    public int ChangeMultiplier(int delta)
    {
        _multiplier += delta;
        if (_multiplier < 1)
        {
            _multiplier = 1;
        }

        if (OnMultiplierChange != null) OnMultiplierChange(_multiplier);
        return _multiplier;
    }

    /// <summary>
    /// Works only while the timer runs; once Craft reaches the Take state, _crafting is null and
    /// the craft can only be taken.
    /// </summary>
    public void CancelCraft()
    {
        if (_crafting == null)
        {
            Debug.LogError("Craft Not Started");
            return;
        }

        StopCoroutine(_crafting);
        if (ActiveWorkbenchData != null)
        {
            // The refund uses the multiplier stored in the craft data, the one the resources were
            // taken with.
            DiscardResources(ActiveWorkbenchData.Records, true, ActiveWorkbenchData.Multiplier);
            if (_activeWorkbench)
            {
                // Clearing the stored craft and its save key keeps the refunded craft from
                // returning on the next load.
                _activeWorkbench.WorkbenchData = null;
                DeleteData(SAVE_DATA_KEY + ActiveWorkbench.InstanceSave.HandlerId);
            }
            else
            {
                _craftingData = null;
                DeleteData(SAVE_DATA_KEY);
            }
                
        }
        _activeWorkbenchData = null;
        _crafting = null;
        
        PanelUiController.SetState(CraftPanelUIController.CraftStates.Recipie);
    }

    public enum CanCraftResult
    {
        Yes,
        Resources,
        Workbench,
        PlayerLevel
    }

    /// <summary>
    /// Checks run in the order level, workbench, resources, and the first failure is returned. Only
    /// the first pivot's level and workbench type are read.
    /// </summary>
    public CanCraftResult CanCraft(CraftPivot[] pivots, CraftRecord[] craftRecords)
    {
        if (pivots[0].PlayerLevel > SingletonMonoBehaviour<PlayerLevelManager>.Instance.CurrentLevel) return CanCraftResult.PlayerLevel;
        
        // Type 0 needs no workbench; any other type must match the first state type of the active
        // workbench.
        if(pivots[0].WorkbenchType != 0)
        {
            if (!ActiveWorkbench || pivots[0].WorkbenchType != (byte)ActiveWorkbench.WbStates[0].Type)
			return CanCraftResult.Workbench;            
        }
        
        foreach (var craftRecord in craftRecords)
        {
            var invenoryRecord = DataBaseManager.GameDataBase.GetRecord<InventoryRecord, InventoryRecord>(rec => rec.Id == craftRecord.ResourceId);

            // A missing inventory record counts as lacking. With ResourceCount 4 at the current
            // multiplier 3, at least 12 must be held.
            if (invenoryRecord == null || invenoryRecord.Count < craftRecord.ResourceCount * _multiplier)
                return CanCraftResult.Resources;
        }
        return CanCraftResult.Yes;
    }

    /// <summary>
    /// Ingredients with no inventory record are skipped. ResourceCount 4 with multiplier 0 and
    /// _multiplier 3 removes 12, or adds 12 back when isAdd is set.
    /// </summary>
    public void DiscardResources(CraftRecord[] craftRecords, bool isAdd = false, int multiplier = 0)
    {
        foreach (var craftRecord in craftRecords)
        {
            var invenoryRecord = DataBaseManager.GameDataBase.GetRecord<InventoryRecord, InventoryRecord>(rec => rec.Id == craftRecord.ResourceId);
            // isAdd flips the sign, turning the deduction into a refund of the same amount; a
            // multiplier of 0 means the current one.
            if (invenoryRecord != null) invenoryRecord.Count -= craftRecord.ResourceCount * (multiplier > 0 ? multiplier : _multiplier) * (isAdd ? -1 : 1);
        }
    }

    #endregion

    /// <summary>
    /// A craft that is already running is stopped without any refund, and the panel is reset before
    /// the new one starts.
    /// </summary>
    public void StartCraftCoroutine(CraftingData data)
    {
        Debug.Log("[Craft Manager] -> StartCraftCoroutine: " + data);
        if (_crafting != null)
        {
            StopCoroutine(_crafting);
            _crafting = null;
            PanelUiController.SetState(CraftPanelUIController.CraftStates.None);
            Debug.LogError("Stoped  Already Started Craft");
        }

        _activeWorkbenchData = data;
        // A craft started by hand is the global craft, the one saved with the slot.
        if (!_activeWorkbench) _craftingData = data;

        _crafting = Craft(_activeWorkbenchData);
        StartCoroutine(_crafting);
    }

    /// <summary>
    /// The loop reads _activeWorkbenchData rather than data; the two are the same object when
    /// started by StartCraftCoroutine or AccelerateCraft.
    /// </summary>
    public IEnumerator Craft(CraftingData data = null)
    {
        if (data == null) yield break;

        Debug.Log("[Craft Manager] -> CraftProgress: " + data.IsInited);
        PanelUiController.SpawnResults(data.CraftingPivots);
        PanelUiController.SetState(CraftPanelUIController.CraftStates.Progress);

        while (_activeWorkbenchData.Progress < 1)
        {
            // Passes the remaining seconds and the full duration, which is the first pivot's Time
            // times the multiplier.
            PanelUiController.craftProgressController.UpdateCraftProgress(_activeWorkbenchData.CurrentDeltaTime.TotalSeconds,
            _activeWorkbenchData.CraftingPivots.First().Time * _activeWorkbenchData.Multiplier);
            yield return null;
        }

        PanelUiController.SetState(CraftPanelUIController.CraftStates.Take);
        _crafting = null;
    }

    #region ACTIONS

    public static event Action OnTakeItem;

    public void TakeCrafted()
    {
        if (_activeWorkbenchData == null)
        {
            Debug.LogError("Try to take null item;");
            return;
        }

        CraftPivot[] pivots = _activeWorkbenchData.CraftingPivots;

        // One output per pivot, scaled by the multiplier: ResultCount 2 at multiplier 3 yields 6.
        InventoryRecord[] inventoryRecord = new InventoryRecord[pivots.Length];

        for (int i = 0; i < inventoryRecord.Length; i++)
        {
            inventoryRecord[i] = new InventoryRecord
            {
				Count = pivots[i].ResultCount * _activeWorkbenchData.Multiplier,
                Id = pivots[i].ResultId,
                Name = DataBaseManager.IdToName(pivots[i].ResultId),
            };
        }

        // Analytics are sent before the inventory add, so each attempt, including a retry after a
        // full inventory, sends them again.
        foreach (var anItem in inventoryRecord)
			GoogleAnalyticsService.SendEvent("Craft", "Finished", anItem.Name, 0);

        // The returned list holds the records that did not fit into the inventory.
        var extraRecords = Singleton<DataBaseManager>.Instance.AddInventoryRecords(inventoryRecord.ToList());

        //If No Extra records return loot and reset data
        if (extraRecords.Count == 0)
        {
            if (_activeWorkbench)
            {
                _activeWorkbench.WorkbenchData = null;
                DeleteData(SAVE_DATA_KEY + ActiveWorkbench.InstanceSave.HandlerId);
            }
            else
            {
                _craftingData = null;
                DeleteData(SAVE_DATA_KEY);
            }
            _activeWorkbenchData = null;

            if (OnTakeItem != null) OnTakeItem();

            PanelUiController.SetState(CraftPanelUIController.CraftStates.Recipie);
        }
        else //Inventory Is Full
        {
            SingletonMonoBehaviour<TipsController>.Instance.SetTip("Inventory is full!", false);
            // Only pivots whose results did not fit remain. The panel stays in Take, so the next
            // TakeCrafted retries them, and the save key is kept.
            _activeWorkbenchData.CraftingPivots = _activeWorkbenchData.CraftingPivots
                .Where(x => extraRecords.FirstOrDefault(z => z.Id == x.ResultId) != null).ToArray();
            PanelUiController.SpawnResults(_activeWorkbenchData.CraftingPivots);
        }
    }

    /// <summary>
    /// Buys time with SOFT currency at one unit per remaining second. The balance is checked before
    /// the timer, so a zero balance shows the shop error even when no craft is running.
    /// </summary>
    public void AccelerateCraft()
    {
        int soft = Wallet.GetCurrency("SOFT");
        if (soft == 0)
        {
            ShopManager.SetSoftError();
            return;
        }
        if (_crafting == null)
        {
            Debug.LogError(" (_crafting == null) ");
            return;
        }
        StopCoroutine(_crafting);
        _crafting = null;
        Debug.Log("TOTAL SEC: " + _activeWorkbenchData.CurrentDeltaTime.TotalSeconds);
        // With 100 seconds left and 40 SOFT, all 40 are spent and 60 seconds remain. With 25.7
        // seconds left, 25 are spent and EndTime moves back the full 25.7, finishing the craft.
        if (_activeWorkbenchData.CurrentDeltaTime.TotalSeconds > soft)
        {
            GoogleAnalyticsService.SendEvent("Craft", "Acceleration: ", soft, 0);
            _activeWorkbenchData.EndTime = _activeWorkbenchData.EndTime.AddSeconds(-soft);
            Wallet.Spend("SOFT", soft);
        }
        else
        {
            GoogleAnalyticsService.SendEvent("Craft", "Acceleration: ", (int)_activeWorkbenchData.CurrentDeltaTime.TotalSeconds, 0);
            Wallet.Spend("SOFT", Mathf.Abs((int)_activeWorkbenchData.CurrentDeltaTime.TotalSeconds));
            _activeWorkbenchData.EndTime = _activeWorkbenchData.EndTime.AddSeconds(-_activeWorkbenchData.CurrentDeltaTime.TotalSeconds);
        }

        // The timer was stopped above, so it is started again to pick up the new EndTime.
        _crafting = Craft(_activeWorkbenchData);
        StartCoroutine(_crafting);
    }

    #endregion

    public CraftingData ActiveWorkbenchData { get { return _activeWorkbenchData; } }

    #region Save/Load
    /// <summary>
    /// The global craft is written under its key, each workbench's craft under its key with the bench's HandlerId.
    /// </summary>
    void OnSaveHandler(int id)
    {
        SaveData(SAVE_DATA_KEY, _craftingData);
        // The true argument includes inactive workbenches. A null craft writes nothing, so an
        // ended craft's key is removed only through DeleteData.
        foreach (var workbench in FindObjectsOfType<GameWorkbench>(true))
            SaveData(SAVE_DATA_KEY + workbench.InstanceSave.HandlerId, workbench.WorkbenchData);
    }

    void SaveData(string key, CraftingData data)
    {
        if (data == null) return;
        // Stored as XML in the global save slot, not in the slot id passed to the handler.
        SaveController.WriteKey(key, data.GetXML(), SaveController.GlobalSaveId);
    }

    void DeleteData(string key)
    {
        Debug.Log("[CraftManager] -> DeleteData." + key);
        SaveController.DeleteKey(key, SaveController.GlobalSaveId);
    }

    void OnLoadHandler(int id)
    {
        // Only the global craft is read here; each workbench's OnSetHandler is called, and no
        // timer is started.
        _craftingData = LoadData(SAVE_DATA_KEY);
        foreach (var workbench in FindObjectsOfType<GameWorkbench>(true))
            workbench.OnSetHandler();
    }

    public CraftingData LoadData(string key)
    {
        string data = SaveController.GetKey<string>(key, SaveController.GlobalSaveId);
        // A missing or empty key yields null, meaning no saved craft.
        if (string.IsNullOrEmpty(data)) { Debug.Log("[CraftManager] Data not found."); return null; }
        Debug.LogError("[CraftManager] LoadData. " + data);
        return data.GetObjectFromXML<CraftingData>();
    }
    #endregion
}
