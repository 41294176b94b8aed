/*
 * Offers the equip-item hint when the tutorial is done, the given scene is active, the hint is
 * incomplete, the player owns an equippable item and the inventory view is open. IsAvailable
 * short-circuits in that order, so the inventory table is read only after the earlier checks pass.
 */
using System.Collections.Generic;
using Game.DataBase;
using HelperSystem;
using GALMEZA.Game.UI;
using UnityEngine.SceneManagement;

namespace HelperSystem.Conditions
{
    public class ConditionPlayerHasItemToEquip : AbstractHelperCondition
    {
        private string _sceneName;
        /// <summary>
        /// Equippable item ids, loaded from HelperUtils on first use and reloaded for as long as
        /// the list stays empty.
        /// </summary>
        List<int> _itemsToEquipID = new List<int>();

        public ConditionPlayerHasItemToEquip(string sceneName)
        {
            _sceneName = sceneName;
            _messageType = HelperMessageType.HasItemToEquip;
        }

        public override bool IsAvailable()
            => HelperController.Instance.IsTutorialComplete() &&
                SceneManager.GetActiveScene().name == _sceneName &&
                !HelperController.Instance.IsComplete(GetHelperMessageID()) &&
                HasItem() &&
                IsInventoryInterface();

        /// <summary>
        /// Treats the first child controller of the player canvas as the inventory view.
        /// </summary>
        private bool IsInventoryInterface()
            => GameUIManager.Instance.GetController<PlayerCanvasUIController>(GameUIManager.ControllerNames.PlayerCanvasUIController).UIControllers[0].gameObject.activeInHierarchy;

        private bool HasItem()
        {
            var hasItem = false;
            if (_itemsToEquipID.IsNullOrEmpty())
                _itemsToEquipID = Utils.HelperUtils.GetCanEquipItemsID();

            var records = DataBaseManager.GameDataBase.GetCachedTableOrCreate<InventoryRecord>();
            if (!records.IsNullOrEmpty())
            {
                for (int i = 0; i < records.Count; i++)
                {
                    // A record counts only if its Id is equippable and its Count is above zero;
                    // the loop stops at the first such record.
                    hasItem = _itemsToEquipID.Contains(records[i].Id) && records[i].Count > 0;
                    if (hasItem)
                        break;
                }
            }
            return hasItem;
        }
    }
}
