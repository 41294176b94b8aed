using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Game.DataBase;
using GALMEZA.Game.SaveLoadModule;
using GALMEZA.Patterns;
using SQLite4Unity3d;
using UnityEngine;

/// <summary>
/// Holds the two SQLite databases: the balance (items, recipes, chests, islands, animals), built at
/// start from Resources "Balance" (SQL), and the game database of the current save (inventory,
/// chests, buildings), the file gameDataBaseName under Application.persistentDataPath.
/// </summary>
public class DataBaseManager : Singleton<DataBaseManager>
{
    public const int INVENTORY_LIMIT = 30;

    /// <summary>
    /// One file per save id, named as the cloud save key so a fetched snapshot lands in its place.
    /// </summary>
    public static string gameDataBaseName => "GameUltimate" + SaveController.GlobalSaveId;

    /// <summary>
    /// Raised with the records that AddInventoryRecords stored.
    /// </summary>
    public static event Action<List<InventoryRecord>> OnGetDrop;

    private static LocalDataBase _gameDataBase;
    private static LocalDataBase _balanceDataBase;

    /// <summary>
    /// Opened on first use, and again when the save id or the data path changes; closed when the
    /// application quits. What is not saved by then is lost, as with the other save data.
    /// </summary>
    public static LocalDataBase GameDataBase
    {
        get
        {
            string path = Path.Combine(Application.persistentDataPath, gameDataBaseName);
            if (_gameDataBase == null || _gameDataBase.Path != path)
            {
                CloseGameDataBase();
                Directory.CreateDirectory(Application.persistentDataPath);
                _gameDataBase = new LocalDataBase(path);
                SaveController.OnSave += SaveGameDataBase;
                Application.quitting -= CloseGameDataBase;
                Application.quitting += CloseGameDataBase;
            }
            return _gameDataBase;
        }
    }

    private static void CloseGameDataBase()
    {
        if (_gameDataBase == null) return;
        SaveController.OnSave -= SaveGameDataBase;
        _gameDataBase.Close();
        _gameDataBase = null;
    }

    /// <summary>
    /// Writes the database of the current save and data path; one still open for another is closed unwritten.
    /// </summary>
    private static void SaveGameDataBase(int saveId) => GameDataBase.Save();

    public static LocalDataBase BalanceDataBase
    {
        get
        {
            if (_balanceDataBase == null) LoadBalance();
            return _balanceDataBase;
        }
    }

    /// <summary>
    /// Builds the balance database in memory from the SQL text asset "Balance", statement by
    /// statement. False when the asset is missing.
    /// </summary>
    public static bool LoadBalance()
    {
        _balanceDataBase = new LocalDataBase(":memory:");
        var asset = Resources.Load<TextAsset>("Balance");
        if (asset == null)
        {
            Debug.LogError("[DataBaseManager] Balance data not found.");
            return false;
        }
        _balanceDataBase.ExecuteScript(asset.text);
        Debug.Log("[DataBaseManager] Balance loaded.");
        return true;
    }

    #region Items

    public static ItemTypes IdToType(int id) => (ItemTypes)UltimateDataService.ToItemType(id);

    public static string IdToName(int id)
    {
        var data = BalanceDataBase.GetRecord<UltimateData, UltimateData>(x => x.Id == id);
        return data == null ? null : data.Name;
    }

    /// <summary>
    /// 0 when no item has that name; a clone's name ("Name(Clone)") finds its item.
    /// </summary>
    public static int NameToId(string name)
    {
        name = ClearName(name);
        var data = BalanceDataBase.GetRecord<UltimateData, UltimateData>(x => x.Name == name);
        return data == null ? 0 : data.Id;
    }

    /// <summary>
    /// The name without an instance suffix such as "(Clone)": the key of icons, prefabs and texts.
    /// </summary>
    public static string ClearName(string name) => name.Split('(')[0].Trim();

    public static string GetResourcesPath(string objectName) => ClearName(objectName);

    public static Sprite ToSprite(string name) => Resources.Load<Sprite>("Icons/" + ClearName(name));

    public static Sprite ToSprite(int id)
    {
        string name = IdToName(id);
        return name == null ? null : ToSprite(name);
    }

    #endregion

    #region Inventory

    /// <summary>
    /// Slots in use: records holding at least one item.
    /// </summary>
    public int TotalInventorySlots() => GameDataBase.GetCachedTableOrCreate<InventoryRecord>().Count(x => x.Count > 0);

    /// <summary>
    /// Stacks each record onto the one with its Id, or takes a free slot while fewer than
    /// INVENTORY_LIMIT are used. Returns the records that did not fit.
    /// </summary>
    public List<InventoryRecord> AddInventoryRecords(List<InventoryRecord> records)
    {
        var inventory = GameDataBase.GetCachedTableOrCreate<InventoryRecord>();
        var added = new List<InventoryRecord>();
        var extra = new List<InventoryRecord>();
        foreach (var record in records)
        {
            var stack = inventory.FirstOrDefault(x => x.Id == record.Id);
            if ((stack != null && stack.Count > 0) || TotalInventorySlots() < INVENTORY_LIMIT)
            {
                if (string.IsNullOrEmpty(record.Name)) record.Name = IdToName(record.Id);
                GameDataBase.AddRecord(record, (InventoryRecord x) => x.Id == record.Id, (a, b) => a + b);
                added.Add(record);
            }
            else
            {
                extra.Add(record);
            }
        }
        if (added.Count > 0) OnGetDrop?.Invoke(added);
        return extra;
    }

    public void RemoveInventoryRecord(InventoryRecord record) => GameDataBase.RemoveRecord(record);

    #endregion

    /// <summary>
    /// One SQLite database with its tables cached as lists. The lists are the truth: records are
    /// changed in place, and the game database writes its cached tables back on SaveController.OnSave.
    /// </summary>
    public class LocalDataBase
    {
        private readonly SQLiteConnection _connection;
        private readonly Dictionary<Type, IList> _tables = new Dictionary<Type, IList>();
        private readonly Dictionary<Type, Action> _writers = new Dictionary<Type, Action>();

        public string Path { get; private set; }

        public LocalDataBase(string path)
        {
            Path = path;
            _connection = new SQLiteConnection(path);
        }

        public void Close() => _connection.Close();

        public void ExecuteScript(string sql)
        {
            var lines = sql.Split('\n').Where(x => !x.TrimStart().StartsWith("--"));
            foreach (var statement in string.Join("\n", lines).Split(';'))
            {
                if (!string.IsNullOrWhiteSpace(statement)) _connection.Execute(statement);
            }
        }

        /// <summary>
        /// The cached rows of table T, read once (the table is created if missing).
        /// </summary>
        public List<T> GetCachedTableOrCreate<T>() where T : new()
        {
            if (_tables.TryGetValue(typeof(T), out IList cached)) return (List<T>)cached;
            _connection.CreateTable<T>();
            var table = Read<T>();
            _tables[typeof(T)] = table;
            _writers[typeof(T)] = () => Write(table);
            return table;
        }

        public T GetRecord<T, U>(Func<U, bool> predicate) where T : U, new() =>
            GetCachedTableOrCreate<T>().FirstOrDefault(x => predicate(x));

        public T GetRecord<T>(Func<T, bool> predicate) where T : new() => GetRecord<T, T>(predicate);

        public T[] GetRecords<T, U>(Func<U, bool> predicate) where T : U, new() =>
            GetCachedTableOrCreate<T>().Where(x => predicate(x)).ToArray();

        /// <summary>
        /// Adds the record, or when one matches, puts merge(match, record) into that one (the
        /// matching object stays the one in the table).
        /// </summary>
        public void AddRecord<T>(T record, Func<T, bool> match, Func<T, T, T> merge) where T : class, new()
        {
            var table = GetCachedTableOrCreate<T>();
            var existing = table.FirstOrDefault(match);
            if (existing == null)
            {
                table.Add(record);
                return;
            }
            var merged = merge(existing, record);
            foreach (var property in typeof(T).GetProperties().Where(x => x.CanRead && x.CanWrite))
                property.SetValue(existing, property.GetValue(merged));
        }

        public void RemoveRecord<T>(T record) where T : class, new() => GetCachedTableOrCreate<T>().Remove(record);

        /// <summary>
        /// Replaces the whole table with these rows and writes it at once.
        /// </summary>
        public void Rewrite<T>(IEnumerable<T> records) where T : new()
        {
            var table = GetCachedTableOrCreate<T>();
            var rows = records.ToList();
            table.Clear();
            table.AddRange(rows);
            Write(table);
        }

        public void Save()
        {
            foreach (var write in _writers.Values) write();
            Debug.Log("[DataBaseManager] Saved " + Path);
        }

        private void Write<T>(List<T> table) where T : new()
        {
            _connection.RunInTransaction(() =>
            {
                _connection.DeleteAll<T>();
                _connection.InsertAll(table);
            });
        }

        private List<T> Read<T>() where T : new()
        {
            var map = _connection.GetMapping<T>();
            string from = " from \"" + map.TableName + "\" order by rowid";
            if (!typeof(T).IsValueType) return _connection.Query<T>("select *" + from);
            // sqlite-net sets columns through delegates that cannot bind to a struct's setters, so
            // struct rows are filled column by column.
            var rows = new List<object>();
            foreach (var column in map.Columns)
            {
                var cells = _connection.Query<Cell>("select \"" + column.Name + "\" as Value" + from);
                for (int i = 0; i < cells.Count; i++)
                {
                    if (rows.Count <= i) rows.Add(new T());
                    if (cells[i].Value != null) column.SetValue(rows[i], Parse(cells[i].Value, column.ColumnType));
                }
            }
            return rows.Cast<T>().ToList();
        }

        private static object Parse(string value, Type type)
        {
            if (type.IsEnum) return Enum.ToObject(type, long.Parse(value, CultureInfo.InvariantCulture));
            if (type == typeof(bool)) return value != "0";
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        private class Cell
        {
            public string Value { get; set; }
        }
    }
}
