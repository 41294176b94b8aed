/*
 * Shared helpers: which half of the screen a position lies in, and which item ids can be equipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.DataBase;

using UnityEngine;

namespace HelperSystem.Utils {
    public static class HelperUtils {
        /// <summary>
        /// Read once when the class is first used.
        /// </summary>
        private static readonly int HALF_SCREEN_WIDTH = Screen.width / 2;

        private static List<int> _itemsCanEquip = new List<int>()
        {
            (int)ItemTypes.Armour,
            (int)ItemTypes.Weapon
        };

        /// <summary>
        /// Returns -1 right of center and 1 otherwise; with width 1080, x 600 gives -1 and x 540
        /// gives 1.
        /// </summary>
        public static int GetSide(Vector3 viewPosition) {
            return viewPosition.x > HALF_SCREEN_WIDTH ? -1 : 1;
        }

        public static List<int> GetCanEquipItemsID() {
            return DataBaseManager.BalanceDataBase.GetRecords<UltimateData, UltimateData>(x => _itemsCanEquip.Contains(UltimateDataService.ToItemType(x.Id))).Select(x => x.Id).ToList();
        }
    }
}
