using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GALMEZA.Patterns;
using UnityEngine;

namespace GALMEZA.Game.SaveLoadModule
{
    /// <summary>
    /// Keeps the game's save slots. Keys are written per save id in memory (WriteKey/GetKey/HasKey/DeleteKey)
    /// and go to disk on SaveAll: the keys to "SaveSlot{id}", the placed location objects to "Location{id}",
    /// both under LoadPath (the persistent data folder). LoadAll reads a slot back from disk and raises OnLoad;
    /// the controller does that for the current slot at its Start when the slot has been saved before.
    /// </summary>
    public class SaveController : SingletonMonoBehaviour<SaveController>
    {
        public const string SLOT_FILE = "SaveSlot";
        public const string LOCATION_FILE = "Location";

        public static event Action<int> OnSave;
        public static event Action<int> OnLoad;
        public static event Action<int> OnSaveIdChange;

        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
        // Slots read or written in this session, by file path.
        private static readonly Dictionary<string, Dictionary<string, string>> Slots = new Dictionary<string, Dictionary<string, string>>();
        private static int _globalSaveId;

        private readonly Dictionary<int, BuildObject> _objects = new Dictionary<int, BuildObject>();

        public class LocationObject
        {
            public int HandlerId { get; set; }
            public string Name { get; set; }
            public string Position { get; set; }
            public string Rotation { get; set; }
        }

        public static int GlobalSaveId
        {
            get { return _globalSaveId; }
            set
            {
                if (_globalSaveId == value) return;
                _globalSaveId = value;
                if (OnSaveIdChange != null) OnSaveIdChange(value);
            }
        }

        public static string LoadPath => Application.persistentDataPath + "/";

        public static string SlotPath(int id) => LoadPath + SLOT_FILE + id;

        public static string LocationPath(int id) => LoadPath + LOCATION_FILE + id;

        public static bool HasSave(int id) => File.Exists(SlotPath(id));

        private void Awake()
        {
            Slots.Clear();
        }

        private void Start()
        {
            if (HasSave(GlobalSaveId)) LoadAll(GlobalSaveId);
        }

        private void OnDestroy()
        {
            Slots.Clear();
        }

        /// <summary>
        /// Registers a placed object of the location under its save id.
        /// </summary>
        public void AddObject(BuildObject buildObject, int id)
        {
            _objects[id] = buildObject;
        }

        /// <summary>
        /// Lets everything write its keys (OnSave), then writes the slot's keys and the location's objects to disk.
        /// </summary>
        public void SaveAll(int id)
        {
            Debug.Log("[SaveController] SaveAll " + id);
            if (OnSave != null) OnSave(id);

            Base.XmlSerial.WriteXml(SlotPath(id), new PairArray(Slot(id).Select(x => new Pair(x.Key, x.Value)).ToArray()));

            var objects = _objects.Where(x => x.Value != null).Select(x => new LocationObject
            {
                HandlerId = x.Key,
                Name = x.Value.name,
                Position = x.Value.transform.position.ToString("F3"),
                Rotation = x.Value.transform.eulerAngles.ToString("F3")
            }).ToList();
            Base.XmlSerial.WriteXml(LocationPath(id), objects);
        }

        /// <summary>
        /// Makes id the current slot, reads its keys from disk and lets everything load from them (OnLoad).
        /// </summary>
        public void LoadAll(int id)
        {
            Debug.Log("[SaveController] LoadAll " + id);
            GlobalSaveId = id;
            Slots.Remove(SlotPath(id));
            if (OnLoad != null) OnLoad(id);
        }

        public static void WriteKey<T>(string key, T value, int id)
        {
            Slot(id)[key] = ToText(value);
        }

        public static void WriteKey<T>(Dictionary<string, T> values, int id)
        {
            foreach (var pair in values) WriteKey(pair.Key, pair.Value, id);
        }

        /// <summary>
        /// The key's value in slot id; default(T) when the key is absent or does not read as T.
        /// </summary>
        public static T GetKey<T>(string key, int id)
        {
            string text;
            if (!Slot(id).TryGetValue(key, out text) || text == null) return default(T);
            var type = typeof(T);
            try
            {
                if (type == typeof(string)) return (T)(object)text;
                if (type == typeof(DateTime)) return (T)(object)DateTime.Parse(text, Invariant, DateTimeStyles.RoundtripKind);
                if (type.IsEnum) return (T)Enum.Parse(type, text);
                return (T)Convert.ChangeType(text, type, Invariant);
            }
            catch (Exception e)
            {
                Debug.LogWarning("[SaveController] " + key + " is not " + type.Name + ": " + e.Message);
                return default(T);
            }
        }

        public static bool HasKey(string key, int id) => Slot(id).ContainsKey(key);

        public static void DeleteKey(string key, int id)
        {
            Slot(id).Remove(key);
        }

        private static string ToText(object value)
        {
            if (value is DateTime) return ((DateTime)value).ToString("o", Invariant);
            var formattable = value as IFormattable;
            return formattable != null ? formattable.ToString(null, Invariant) : value?.ToString();
        }

        private static Dictionary<string, string> Slot(int id)
        {
            var path = SlotPath(id);
            Dictionary<string, string> slot;
            if (Slots.TryGetValue(path, out slot)) return slot;
            var pairs = Base.XmlSerial.ReadXml<PairArray>(path);
            slot = pairs == null ? new Dictionary<string, string>() : pairs.pairs.ToDictionary(x => x.key, x => x.value);
            Slots[path] = slot;
            return slot;
        }
    }
}
