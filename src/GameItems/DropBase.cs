using System.Collections.Generic;
using System.Linq;
using Game.DataBase;
using GALMEZA.Game.Interact;
using GALMEZA.Patterns;
using UnityEngine;

namespace GameItems
{
    /// <summary>
    /// Loot lying in the world. GetDrop puts its items into the inventory: the given records, and each of the
    /// source's drops (given, or the balance SourceDrop rows of SourceName) by its chance. What does not fit stays
    /// here; once empty the drop is no longer pickable and goes away unless DontDestroyOnUse. Using it picks it up.
    /// </summary>
    public class DropBase : MonoBehaviour, IInteractable
    {
        public bool IsPickupAble = true;
        public float PickupTime;
        public bool DontDestroyOnUse;

        [SerializeField] private string _sourceName;
        private InventoryRecord[] _records;
        private SourceDrop[] _drops;
        private bool _rolled;

        public string SourceName => string.IsNullOrEmpty(_sourceName) ? DataBaseManager.ClearName(name) : _sourceName;

        public void Initialize(string sourceName, bool isPickupAble, InventoryRecord[] records, SourceDrop[] drops)
        {
            if (!string.IsNullOrEmpty(sourceName)) _sourceName = sourceName;
            IsPickupAble = isPickupAble;
            _records = records;
            _drops = drops;
            _rolled = false;
        }

        public void Use() => GetDrop(transform.position);

        public void GetDrop(Vector3 position)
        {
            var items = new List<InventoryRecord>();
            if (_records != null) items.AddRange(_records);
            if (!_rolled)
            {
                _rolled = true;
                var drops = _drops ?? DataBaseManager.BalanceDataBase.GetRecords<SourceDrop, SourceDrop>(x => x.SourceName == SourceName);
                if (drops != null)
                    foreach (var drop in drops.Where(x => Random.value <= x.Chance))
                        items.Add(new InventoryRecord { Id = drop.ItemId, Name = DataBaseManager.IdToName(drop.ItemId), Count = drop.Count });
            }
            Debug.Log("[DropBase] " + SourceName + " drops " + items.Count + " records at " + position);

            var left = items.Count > 0 ? Singleton<DataBaseManager>.Instance.AddInventoryRecords(items) : null;
            _records = left != null && left.Count > 0 ? left.ToArray() : null;
            if (_records != null) return;

            IsPickupAble = false;
            if (!DontDestroyOnUse) Destroy(gameObject);
        }
    }
}
