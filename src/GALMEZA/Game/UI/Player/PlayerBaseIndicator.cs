/*
 * Base for a player stat bar: subclasses subscribe UpdateBar to one PlayerStats event, and
 * OnPlayerStart asks PlayerStats to refresh its UI. OpenInventory opens the inventory tab of the
 * player menu and selects the first food record with units left.
 */
using Game.DataBase;
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.Game.UI.Player
{
    public class PlayerBaseIndicator : MonoBehaviour
    {
        [SerializeField] private Image _fillImage;
        [SerializeField] private GraphicTint _graphicTint;
        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset, picking up the
        /// Image and GraphicTint from the same GameObject.
        /// </summary>
        private void Reset()
        {
            _fillImage = GetComponent<Image>();
            _graphicTint = GetComponent<GraphicTint>();
        }

        public void OnPlayerStart()
        {
            PlayerStats.Instance.UpdateUI();
        }

        public void UpdateBar(float precents, bool isLow)
        {
            // The tint plays only while the stat is low and falling: fill 0.30 then 0.25 tints,
            // while 0.30 then 0.35 does not.
            if (isLow)
            {
                if (precents < _fillImage.fillAmount)
                {
                    if (_graphicTint)
                        _graphicTint.Call();
                }
            }

            _fillImage.fillAmount = precents;
        }

        public void CallInfo()
        {
        }
        /// <summary>
        /// Picks the first record whose item type is Food and whose count is above zero, or null if
        /// none.
        /// </summary>
        public virtual InventoryRecord FindEatable() =>
             DataBaseManager.GameDataBase
            .GetRecord<InventoryRecord, InventoryRecord>(x => UltimateDataService.ToItemType(x.Id) == (int)ItemTypes.Food && x.Count > 0);

        public void OpenInventory()
        {

            var inv = GameUIManager.Instance.SetActiveController<PlayerCanvasUIController>().SetActiveController<InventoryTabUIController>()._InventoryUiController;
            var record = FindEatable();
            if (record != null)
            {
                inv.SetActiveSlot(record);

            }    
            else
            {
                Debug.Log("Not Found.");
            }
        }

        
    }
}
