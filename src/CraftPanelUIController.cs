using System.Linq;
using Game.DataBase;
using UnityEngine;

/// <summary>
/// The craft panel: the chosen recipe's resources and results, and the craft's state (a recipe
/// to start, a craft in progress, results to take). Craft starts the chosen recipe at the active
/// workbench, or by hand when there is none.
/// </summary>
public class CraftPanelUIController : UIController
{
    public enum CraftStates
    {
        None,
        Recipie,
        Progress,
        Take
    }

    public CraftProgressUIController craftProgressController;
    [SerializeField] private GameObject _recipePanel;
    [SerializeField] private GameObject _progressPanel;
    [SerializeField] private GameObject _takePanel;
    [SerializeField] private GameObject _slotPrefab;
    [SerializeField] private Transform _resourcesRoot;
    [SerializeField] private Transform _resultsRoot;

    private CraftPivot[] _pivots;

    public CraftStates State { get; private set; }

    private void OnEnable()
    {
        CraftManager.OnMultiplierChange += OnMultiplierChange;
    }

    private void OnDisable()
    {
        CraftManager.OnMultiplierChange -= OnMultiplierChange;
    }

    private void OnMultiplierChange(int multiplier)
    {
        if (_pivots != null && State == CraftStates.Recipie) SetCraftInfo(_pivots);
    }

    public void SetState(CraftStates state)
    {
        State = state;
        if (_recipePanel) _recipePanel.SetActive(state == CraftStates.Recipie);
        if (_progressPanel) _progressPanel.SetActive(state == CraftStates.Progress);
        if (_takePanel) _takePanel.SetActive(state == CraftStates.Take);
    }

    /// <summary>
    /// Shows the recipe of pivots: each resource as "have/need" for the current multiplier, and
    /// the results. With no craft shown it offers the recipe.
    /// </summary>
    public void SetCraftInfo(CraftPivot[] pivots)
    {
        _pivots = pivots;
        var pool = AutoSingletonMonoBehaviour<SmartPool>.Instance;
        pool.DespawnAll(_resourcesRoot);
        foreach (var record in GetRecords(pivots))
        {
            var inventory = DataBaseManager.GameDataBase.GetRecord<InventoryRecord, InventoryRecord>(x => x.Id == record.ResourceId);
            var need = record.ResourceCount * CraftManager.Instance.CurrentMultiplier;
            var have = inventory != null ? inventory.Count : 0;
            var slot = pool.Spawn(_slotPrefab, _resourcesRoot, Vector3.one).GetComponent<SimpleUISlot>();
            slot.Clear();
            slot.Init(have + "/" + need, DataBaseManager.ToSprite(record.ResourceId), have >= need ? Color.white : Color.red, 0);
        }
        SpawnResults(pivots, CraftManager.Instance.CurrentMultiplier);
        if (State == CraftStates.None) SetState(CraftStates.Recipie);
    }

    /// <summary>
    /// Shows the results of the running craft.
    /// </summary>
    public void SpawnResults(CraftPivot[] pivots)
    {
        var data = CraftManager.Instance.ActiveWorkbenchData;
        SpawnResults(pivots, data != null ? data.Multiplier : CraftManager.Instance.CurrentMultiplier);
    }

    private void SpawnResults(CraftPivot[] pivots, int multiplier)
    {
        var pool = AutoSingletonMonoBehaviour<SmartPool>.Instance;
        pool.DespawnAll(_resultsRoot);
        foreach (var pivot in pivots)
        {
            var slot = pool.Spawn(_slotPrefab, _resultsRoot, Vector3.one).GetComponent<SimpleUISlot>();
            slot.Clear();
            slot.Init((pivot.ResultCount * multiplier).ToString(), DataBaseManager.ToSprite(pivot.ResultId), Color.white, 0);
        }
    }

    /// <summary>
    /// The resources of the recipe that pivots belong to.
    /// </summary>
    public static CraftRecord[] GetRecords(CraftPivot[] pivots) =>
        DataBaseManager.BalanceDataBase.GetRecords<CraftRecord, CraftRecord>(x => x.CraftId == pivots[0].CraftId) ?? new CraftRecord[0];

    /// <summary>
    /// Starts the shown recipe when CraftManager allows it: the resources are taken and the craft
    /// runs on the active workbench, or by hand. Otherwise the reason is shown.
    /// </summary>
    public void Craft()
    {
        var manager = CraftManager.Instance;
        if (_pivots == null || _pivots.Length == 0)
        {
            ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.EmptyCraftRecepie);
            return;
        }
        var records = GetRecords(_pivots);
        switch (manager.CanCraft(_pivots, records))
        {
            case CraftManager.CanCraftResult.Yes:
                manager.DiscardResources(records);
                var data = new CraftManager.CraftingData(_pivots, manager.CurrentMultiplier, TimeManager.CurrentDateTime, records);
                if (manager.ActiveWorkbench) manager.ActiveWorkbench.WorkbenchData = data;
                manager.StartCraftCoroutine(data);
                break;
            case CraftManager.CanCraftResult.Resources:
                ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.CraftFail);
                break;
            case CraftManager.CanCraftResult.Workbench:
                SingletonMonoBehaviour<TipsController>.Instance.SetTip("Needs a workbench.");
                break;
            case CraftManager.CanCraftResult.PlayerLevel:
                SingletonMonoBehaviour<TipsController>.Instance.SetTip("Needs a higher level.");
                break;
        }
    }
}
