using System.Linq;
using Game.DataBase;
using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// The recipe list of the craft tab: the hand recipes and those of the active workbench, one
    /// slot per recipe; choosing one shows it on the craft panel.
    /// </summary>
    public class CraftRecepiesUIController : UIController
    {
        [SerializeField] private GameObject _slotPrefab;
        [SerializeField] private Transform _rootTransform;

        public void CreateSlots()
        {
            var manager = CraftManager.Instance;
            var pool = AutoSingletonMonoBehaviour<SmartPool>.Instance;
            pool.DespawnAll(_rootTransform);
            int workbench = manager.ActiveWorkbench ? (byte)manager.ActiveWorkbench.WbStates[0].Type : 0;
            var recipes = manager.GetAllRecepies()
                .Where(x => x.WorkbenchType == 0 || x.WorkbenchType == workbench)
                .GroupBy(x => x.CraftId);
            foreach (var recipe in recipes)
            {
                var pivots = recipe.ToArray();
                var slot = pool.Spawn(_slotPrefab, _rootTransform, Vector3.one).GetComponent<SimpleUISlot>();
                slot.Clear();
                slot.Init(pivots[0].ResultCount > 1 ? pivots[0].ResultCount.ToString() : string.Empty,
                    DataBaseManager.ToSprite(pivots[0].ResultId), Color.white, 0);
                slot.SetCallback(pivots, (obj) => manager.PanelUiController.SetCraftInfo((CraftPivot[])obj));
            }
        }
    }
}
