/*
 * Each test starts game components through the engine helper and checks database behaviour.
 * Balance tables are loaded and cross-checked against the id lookups. Inventory rows are stacked,
 * held to their limit and saved with the slot, and the wallet's SOFT balance must survive a save
 * and a restart. StartGame creates the SaveController before the DataBaseManager and runs one
 * frame, so the game database is filled from the chosen slot before a test touches it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Game.DataBase;
using GALMEZA.Game.SaveLoadModule;
using GALMEZA.Patterns;
using UnityEngine;
using Xunit;

// Database: balance rows at start, the inventory kept with the save, its limit, the wallet.
public class DatabaseTests : GameTest
{
    /// <summary>
    /// Item ids from the balance data; the name lookups in the tests map them to Wood, Stone and
    /// Apple.
    /// </summary>
    const int Wood = 11000001, Stone = 11000002, Apple = 14000001;

    void Restart() { Application.Quit(); Engine.Reset(); Application.persistentDataPath = DataPath; }

    static DataBaseManager StartGame(int slot = 0)
    {
        // Set before the controller exists so that the slot is the one loaded when the frame runs.
        SaveController.GlobalSaveId = slot;
        new GameObject("SaveController").AddComponent<SaveController>();
        var db = new GameObject("DataBaseManager").AddComponent<DataBaseManager>();
        Engine.Frame();
        return db;
    }

    static InventoryRecord Rec(int id, int count) => new InventoryRecord { Id = id, Count = count };

    /// <summary>
    /// The live cached table, not a copy: changing a row's Count here changes what SaveAll writes,
    /// which the eaten-apple step relies on.
    /// </summary>
    static List<InventoryRecord> Inventory => DataBaseManager.GameDataBase.GetCachedTableOrCreate<InventoryRecord>();

    [Fact]
    public void BalanceRowsLoadOnACleanStart()
    {
        // Nullable, so an event that never fired fails the check as well as one reporting false.
        bool? loaded = null;
        Action<bool> onLoaded = ok => loaded = ok;
        BalanceLoader.OnBalanceLoaded += onLoaded;
        new GameObject("BalanceLoader").AddComponent<BalanceLoader>();
        Engine.Frame();
        BalanceLoader.OnBalanceLoaded -= onLoaded;
        Assert.True(loaded);
        var balance = DataBaseManager.BalanceDataBase;
        // A name carrying Unity's (Clone) suffix resolves to the same id as the bare name; an
        // unknown name gives 0.
        Assert.Equal(Wood, DataBaseManager.NameToId("Wood(Clone)"));
        Assert.Equal(0, DataBaseManager.NameToId("Unobtainium"));
        // Every typed row names an item of its own type.
        void Typed<T>(ItemTypes type) where T : UltimateData, new() =>
            Assert.All(balance.GetCachedTableOrCreate<T>(), x => Assert.Equal((x.Name, type), (DataBaseManager.IdToName(x.Id), DataBaseManager.IdToType(x.Id))));
        Typed<Food>(ItemTypes.Food);
        Typed<Weapon>(ItemTypes.Weapon);
        Typed<Armour>(ItemTypes.Armour);
        Typed<Supply>(ItemTypes.Supply);
        Typed<Chest>(ItemTypes.Building);
        // Every AttackType value must be used by at least one weapon row; both sides are sorted so
        // that only the set of values is compared.
        Assert.Equal(Enum.GetValues(typeof(GameItems.AttackType)).Cast<GameItems.AttackType>().OrderBy(x => x),
            balance.GetCachedTableOrCreate<Weapon>().Select(x => x.AttackType).Distinct().OrderBy(x => x));
        var recipes = balance.GetCachedTableOrCreate<CraftPivot>();
        // At least one recipe needs no workbench, and at least one needs both a workbench and a
        // player level above 1.
        Assert.Contains(recipes, x => x.WorkbenchType == 0);
        Assert.Contains(recipes, x => x.WorkbenchType != 0 && x.PlayerLevel > 1);
        // Every recipe must have at least one CraftRecord row with its CraftId.
        Assert.All(recipes, p => Assert.NotEmpty(balance.GetRecords<CraftRecord, CraftRecord>(r => r.CraftId == p.CraftId)));
        // What the bow, the pistol, taming, the farm and the armour slots take can be had: a drop or a recipe gives it.
        var sources = balance.GetCachedTableOrCreate<SourceDrop>().Select(x => x.ItemId).Concat(recipes.Select(x => x.ResultId));
        Assert.All(new[] { "Fiber", "Bullet", "AnimalFeed", "Seeds", "LeatherHelmet", "LeatherJacket" }, n => Assert.Contains(DataBaseManager.NameToId(n), sources));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void InventoryWrittenBeforeSaveAllIsThereAfterARestart()
    {
        var db = StartGame();
        // The returned list holds what did not fit; empty means every record was stored.
        Assert.Empty(db.AddInventoryRecords(new List<InventoryRecord> { Rec(Wood, 3), Rec(Apple, 2) }));
        // The second Wood record joins the existing stack, giving 3 + 4 = 7 in one row after the
        // restart.
        Assert.Empty(db.AddInventoryRecords(new List<InventoryRecord> { Rec(Wood, 4) }));
        Inventory.Single(x => x.Id == Apple).Count -= 1; // eaten in place
        SaveController.Instance.SaveAll(0);
        db.AddInventoryRecords(new List<InventoryRecord> { Rec(Stone, 1) }); // after the save: lost

        Restart();
        StartGame();
        // Rows keep their first-insertion order, Name is filled in from the id, Apple shows 2 − 1
        // = 1, and Stone is absent.
        Assert.Equal(new[] { (Wood, "Wood", 7), (Apple, "Apple", 1) }, Inventory.Select(x => (x.Id, x.Name, x.Count)));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AtTheLimitOnlyExistingStacksGrowAndTheRestIsGivenBack()
    {
        var db = StartGame();
        var got = new List<int>();
        Action<List<InventoryRecord>> onDrop = r => got.AddRange(r.Select(x => x.Id));
        DataBaseManager.OnGetDrop += onDrop;
        // Fills all but one slot with distinct ids counting up from 19000000, so exactly one new
        // stack can still be opened.
        db.AddInventoryRecords(Enumerable.Range(0, DataBaseManager.INVENTORY_LIMIT - 1).Select(i => Rec(19000000 + i, 1)).ToList());
        // Drop events from the filling step are discarded; only the next call's are checked.
        got.Clear();
        // Trace: Wood 2 opens the last free slot, Stone 5 needs another slot and is handed back
        // whole, Wood 1 joins the Wood stack (2 + 1 = 3), and 4 more go onto the existing 19000000
        // stack (1 + 4 = 5).
        var extra = db.AddInventoryRecords(new List<InventoryRecord> { Rec(Wood, 2), Rec(Stone, 5), Rec(Wood, 1), Rec(19000000, 4) });
        DataBaseManager.OnGetDrop -= onDrop;
        Assert.Equal(new[] { (Stone, 5) }, extra.Select(x => (x.Id, x.Count)));
        // OnGetDrop reports each stored record in call order and leaves out the returned Stone.
        Assert.Equal(new[] { Wood, Wood, 19000000 }, got);
        Assert.Equal(DataBaseManager.INVENTORY_LIMIT, db.TotalInventorySlots());
        Assert.Equal(3, Inventory.Single(x => x.Id == Wood).Count);
        Assert.Equal(5, Inventory.Single(x => x.Id == 19000000).Count);
    }

    [Fact]
    public void WalletSpendsSoftAndKeepsItWithTheSave()
    {
        StartGame(3);
        // The wallet reads its SOFT balance from a string key in the current slot, here slot 3.
        SaveController.WriteKey("WALLETSOFT", "100", 3); // as a previous game saved it
        Wallet.Load();
        Assert.Equal(100, Wallet.GetCurrency("SOFT"));
        // The game-over pay button asks one SOFT per two seconds left: 150 is more than there is.
        var over = new GameObject("GameOver").AddComponent<GameOverManager>();
        var dieTime = TimeManager.CurrentDateTime.AddSeconds(301);
        // dieTime is private, so it is set by reflection to 301 seconds after the game clock's
        // current time.
        typeof(GameOverManager).GetField("dieTime", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(over, dieTime);
        new GameObject("GameOverUI").AddComponent<GameOverUIConroller>().RespawnNow();
        // With too little SOFT the respawn neither charges the wallet nor moves the death time.
        Assert.Equal((100, dieTime), (Wallet.GetCurrency("SOFT"), over.DieTime));
        Wallet.Spend("SOFT", 30);
        Assert.Equal(70, Wallet.GetCurrency("SOFT"));
        // Saved to slot 3, the slot that StartGame(3) selects again after the restart.
        SaveController.Instance.SaveAll(3);

        Restart();
        StartGame(3);
        Wallet.Load();
        Assert.Equal(70, Wallet.GetCurrency("SOFT"));
        SaveController.GlobalSaveId = 0; // the next read of the wallet reloads it
    }
}
