/*
 * Drives the game world through the same calls a player action reaches, then asserts on inventory
 * records, grid cells and UI text. Helpers create objects (Obj, Add), seed the inventory table
 * (Give, Inv) and assemble only the scene parts a test needs (Pieces, Builder, House, Scene, Farm,
 * MapScene). Restart quits and resets the engine but restores the data path, so a test that calls
 * SaveAll before it and rebuilds after it checks what loading brings back. Every test also fails
 * when the engine recorded any exception, even if its asserts passed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Core.QuestSystem;
using Game.DataBase;
using Game.UI;
using GameUI.Quest;
using GALMEZA.Game.Chests;
using GALMEZA.Game.Chests.UI;
using GALMEZA.Game.Farm.UI;
using GALMEZA.Game.GlobalMap;
using GALMEZA.Game.Interact;
using GALMEZA.Game.SaveLoadModule;
using GALMEZA.Reusable.Scriptable;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using S = CraftPanelUIController.CraftStates;

// World: one test a job, from its handler, in scenes joined as the game scene joins them; then the rules.
public class WorldTests : GameTest, IDisposable
{
    /// <summary>
    /// Item ids shared by the tests; Give names a record through DataBaseManager.IdToName and Inv
    /// finds it by the same id.
    /// </summary>
    const int Wood = 11000001, Stone = 11000002, Fiber = 11000003, Axe = 12100001, Apple = 14000001, Seeds = 17000001, ChestItem = 18000001, FoundationItem = 18000002;

    /// <summary>
    /// The exceptions are copied with ToList before Dispose runs, so the list checked is the one
    /// this test produced; any exception from game code fails the test even when every assert
    /// passed.
    /// </summary>
    void IDisposable.Dispose() { var thrown = Engine.Exceptions.ToList(); Dispose(); Assert.Empty(thrown); }
    /// <summary>
    /// The active flag is applied after parenting. Components added to an inactive object do not
    /// get Awake until it is activated, which lets closed menu tabs, and the player in the wreck
    /// test, be wired up first.
    /// </summary>
    static GameObject Obj(string name, Component parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // Unity's bool conversion on the component: a null parent leaves the object at the scene
        // root, and false keeps the local transform.
        if (parent) go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }
    /// <summary>
    /// Inherits Obj's activation rule, so Add with active false defers the new component's Awake.
    /// </summary>
    static T Add<T>(string name, Component parent = null, bool active = true) where T : Component => Obj(name, parent, active).AddComponent<T>();
    /// <summary>
    /// The cached inventory table, created on first use; tests add to and read it directly instead
    /// of going through the UI.
    /// </summary>
    static List<InventoryRecord> Inventory => DataBaseManager.GameDataBase.GetCachedTableOrCreate<InventoryRecord>();
    /// <summary>
    /// Returns null when no record holds the id, which tests use to check an item fully left the
    /// inventory, such as wood moved into a chest or a deleted apple.
    /// </summary>
    static InventoryRecord Inv(int id) => Inventory.FirstOrDefault(x => x.Id == id);
    /// <summary>
    /// Always appends a new record and never merges with an existing one. The view shows Count
    /// minus EquipedCount: 2 axes with 1 worn read as "1".
    /// </summary>
    static void Give(int id, int count, int worn = 0) => Inventory.Add(new InventoryRecord { Id = id, Name = DataBaseManager.IdToName(id), Count = count, EquipedCount = worn });
    /// <summary>
    /// The CraftManager singleton, which exists only after Scene or the CanCraft theory has added
    /// one.
    /// </summary>
    static CraftManager Craft => CraftManager.Instance;
    /// <summary>
    /// The farm and tree tests advance time this way, followed by one PlayerStats update, instead
    /// of calling Engine.Run alone.
    /// </summary>
    static void Tick(float seconds) { Engine.Run(seconds, 60); PlayerStats.PlayerUpdate(); }
    /// <summary>
    /// Quit comes before Reset, and the data path is set again afterwards so the save written
    /// before the restart is the one read back.
    /// </summary>
    void Restart() { Application.Quit(); Engine.Reset(); Application.persistentDataPath = DataPath; }

    // Building pieces under Resources/BuildPrimitives, each with a west and an east join face.
    static CarcassDot Dot(BuildType t, float x, float y) => new CarcassDot { BuildType = t, MatrixLocalDelta = new Vector3(x, y, 0), LocalPosition = new Vector3(x, y, 0) };
    /// <summary>
    /// Registers Foundation and Wall prefabs under BuildPrimitives. Both share one carcass whose
    /// dots, a foundation at (-1, 0) and a wall at (0, 1), only the foundation's BuildData carries.
    /// </summary>
    static void Pieces(int wallHeight = 1)
    {
        var carcass = ScriptableObject.CreateInstance<CarcassAsset>();
        carcass.Dots = new[] { Dot(BuildType.Foundation, -1, 0), Dot(BuildType.Wall, 0, 1) };
        foreach (var type in new[] { BuildType.Foundation, BuildType.Wall })
            Resources.Register("BuildPrimitives/" + type, Engine.Prefab(type.ToString(), go =>
            {
                var box = go.AddComponent<BoxCollider>();
                go.AddComponent<EnvironmentObject>();
                // Four stage renderers. After 50 damage the build test expects only the second one
                // enabled.
                Set(go.AddComponent<MeshChange>(), "renderers", Enumerable.Range(0, 4).Select(i => (Renderer)Add<MeshRenderer>("Stage", go.transform)).ToArray());
                // Foundations get BuildData, which can hold the carcass; walls get a plain
                // BuildObject.
                var b = type == BuildType.Foundation ? go.AddComponent<BuildData>() : go.AddComponent<BuildObject>();
                if (b is BuildData d) d.CarcassAsset = carcass;
                b.BuildType = type;
                // The height counts grid cells: with 2 the wall fills two neighbouring cells along
                // the grid's third index, as the save test reads (2, 1, 3).
                if (type == BuildType.Wall) b.Size = new Vector3(0, wallHeight, 0);
                // Set returns the component it was given, so the two field assignments can nest.
                Set(Set(b, "_colliders", new List<Collider> { box }), "_activateBehaviours", new MonoBehaviour[0]);
                // A child W at x -0.5 and E at +0.5 mark each piece's join faces. After A and B
                // join, A's W and B's E are expected hidden while A's E stays shown.
                b.combineDeactivate = new[] { -0.5f, 0.5f }.Select(x => new Extensions.GameObjectVector3Pair { first = Obj(x < 0 ? "W" : "E", go.transform), second = new Vector3(x, 0, 0) }).ToArray();
            }));
    }
    // The player aims from (x, 0, z) along +z with the piece in hand, and accepts.
    static BuildObject Place(BuildType type, float x, float z = -3)
    {
        // The camera's transform is the aim; at its default rotation it looks along +z.
        Camera.main.transform.position = new Vector3(x, 0, z);
        // A fresh instance becomes the active piece. The frame lets the controller position it
        // from the aim before AcceptPlaceItem commits it.
        var piece = BuildController.Instance.ActiveBuildObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("BuildPrimitives/" + type)).GetComponent<BuildObject>();
        Engine.Frame();
        BuildController.Instance.AcceptPlaceItem();
        return piece;
    }
    /// <summary>
    /// The matrix manager, a build controller whose carcass has four dots of the enum's zero value,
    /// and a camera that Camera.main can find.
    /// </summary>
    static void Builder()
    {
        Add<MatrixManager>("MatrixManager");
        var around = ScriptableObject.CreateInstance<CarcassAsset>();
        around.Dots = new[] { Dot(0, 1, 0), Dot(0, -1, 0), Dot(0, 0, 1), Dot(0, -1, 1) };
        Add<BuildController>("BuildController").CarcassData = around;
        // Camera.main looks up this tag, and Place reads it.
        Add<Camera>("Cam").tag = "MainCamera";
    }
    // Root foundation A, foundation B snapped west of it (the grid grows backwards), wall W on B.
    static (BuildObject a, BuildObject b, BuildObject w) House(int wallHeight = 1)
    {
        // The prefabs must be registered before pieces are loaded, so Pieces runs before Builder.
        Pieces(wallHeight);
        Add<SaveController>("SaveController");
        Builder();
        // A, aimed from z -8.3, lands at the origin (the save test reads Foundation(0, 0, 0)). B,
        // aimed from z -3, hits A and snaps west to x -1. The wall, aimed at x -1, sits on B one
        // unit up.
        return (Place(BuildType.Foundation, 0, -8.3f), Place(BuildType.Foundation, 0), Place(BuildType.Wall, -1)); // the ray starts at the near plane
    }
    /// <summary>
    /// Single throws unless exactly one grid exists, so every use also asserts that all pieces
    /// joined one grid.
    /// </summary>
    static BuildObject[][][] Grid => MatrixManager.Instance.MatrixList.Single().Elements;
    /// <summary>
    /// Reads only the first row and column, so it assumes the grid is rectangular.
    /// </summary>
    static object Sizes(BuildObject[][][] e) => (e.Length, e[0].Length, e[0][0].Length);

    // The player menu: the inventory tab (items, chest view, farm view) and the craft tab.
    class Ui
    {
        /// <summary>
        /// Filled in by Scene; each field is a controller the tests read or drive directly.
        /// </summary>
        public PlayerCanvasUIController Menu; public InventoryUIController Items; public ChestUIController Chest; public FarmUIController Farm;
        public CraftTabUIController CraftTab; public CraftRecepiesUIController Recipes; public CraftPanelUIController Panel; public Text Tip;
        /// <summary>
        /// Keeps only exact SimpleUISlot instances whose grandparent is the controller, meaning
        /// slots under its own "Slots" root. This leaves out the info panel and the action slots
        /// nested inside it.
        /// </summary>
        public SimpleUISlot[] Slots(Component c) => c.GetComponentsInChildren<SimpleUISlot>().Where(x => x.GetType() == typeof(SimpleUISlot) && x.transform.parent.parent == c.transform).ToArray();
        /// <summary>
        /// Single throws when the item has no slot or more than one.
        /// </summary>
        public SimpleUISlot Item(int id) => Slots(Items).Single(x => (x.OnClickData as InventoryRecord)?.Id == id);
        /// <summary>
        /// The last entry is the used/limit counter, so "5 1 2 4/30" means three item counts and 4
        /// of 30 used.
        /// </summary>
        public string Texts => string.Join(" ", Slots(Items).Select(x => x.CountText.text));
        public void Click(int id) => Item(id).Button.onClick.Invoke();
        /// <summary>
        /// The player canvas has to be made the active controller before one of its tabs can be
        /// shown.
        /// </summary>
        public void Open(Component tab) { GameUIManager.Instance.SetActiveController(GameUIManager.ControllerNames.PlayerCanvasUIController); Menu.SetActive(tab.gameObject); }
        /// <summary>
        /// Selecting the recipe slot loads it into the panel, and Panel.Craft then starts it.
        /// Single fails if the recipe is not offered in the current tab.
        /// </summary>
        public void Start(int recipe) { Slots(Recipes).Single(x => ((CraftPivot[])x.OnClickData)[0].CraftId == recipe).Button.onClick.Invoke(); Panel.Craft(); }
    }
    /// <summary>
    /// Adds a "Slots" RectTransform under the controller as its root field and sets the slot
    /// prefab. The panel calls this twice with its own root field names. It returns the controller.
    /// </summary>
    static T Slots<T>(T c, GameObject slot, string root = "_rootTransform") where T : Component => Set(Set(c, root, Add<RectTransform>("Slots", c)), "_slotPrefab", slot);
    /// <summary>
    /// The badge text that the level-up test reads.
    /// </summary>
    static GameButtonIndicator Badge(Component parent) { var b = Add<GameButtonIndicator>("Badge", parent); return Set(b, "_text", Add<Text>("Text", b)); }
    /// <summary>
    /// Builds GameUI &gt; PlayerCanvas &gt; InventoryTab (Items, ChestView, FarmView) and CraftTab
    /// (Recipes, Panel &gt; Progress). Each UIControllers array links a parent to its children. The
    /// canvas, chest, farm and craft views start inactive until Open or a Use shows them.
    /// </summary>
    static Ui Scene()
    {
        Add<SaveController>("SaveController");
        Add<PlayerLevelManager>("PlayerLevel");
        // One slot prefab with count text, border and button serves inventory, chest, farm, recipe
        // and context-menu slots.
        var slot = Engine.Prefab("Slot", go =>
        {
            var s = go.AddComponent<SimpleUISlot>();
            (s.CountText, s.BorderImage, s.Button) = (Add<Text>("Count", go.transform), Add<Image>("Border", go.transform), go.AddComponent<Button>());
        });
        // Item actions such as "Build" and "Eat" are made from this slot, inside the info panel's
        // child 6.
        Set(Add<ContextMenuUIController>("ContextMenu"), "_actionSlotPrefab", slot);
        var u = new Ui { Tip = Add<Text>("Tip") };
        // The inventory-full test reads its message from u.Tip.
        Set(Add<TipsController>("Tips"), "_tipText", u.Tip);
        var root = Add<GameUIManager>("GameUI");
        u.Menu = Add<PlayerCanvasUIController>("PlayerCanvas", root, false);
        var inv = Add<InventoryTabUIController>("InventoryTab", u.Menu);
        inv.ButtonIndicator = Badge(inv);
        u.Items = Set(Slots(Add<InventoryUIController>("Items", inv), slot), "_buttonGroup", inv.gameObject.AddComponent<GameButtonGroup>());
        u.Items.emptySlot = Engine.Prefab("Empty");
        // Seven children: the first holds the count text, which shows the item name, and the
        // second the description.
        u.Items.infoSlot = Engine.Prefab("Info", go =>
        {
            var c = Enumerable.Range(0, 7).Select(i => Obj("c" + i, go.transform)).ToArray(); // child 6: the actions
            var s = go.AddComponent<DesciptedUISlot>();
            (s.CountText, s.DescriptionText) = (c[0].AddComponent<Text>(), c[1].AddComponent<Text>());
        });
        // Chest and farm views start hidden and appear beside the items when a chest or farm is
        // used.
        u.Chest = Slots(Add<ChestUIController>("ChestView", inv, false), slot);
        (u.Chest.ToChestButton, u.Chest.ToInventoryButton) = (Add<Button>("ToChest", u.Chest), Add<Button>("ToInventory", u.Chest));
        u.Farm = Slots(Add<FarmUIController>("FarmView", inv, false), slot);
        (u.Farm.ActionButton, u.Farm.titleText) = (Add<Button>("Place", u.Farm), Add<Text>("Title", u.Farm));
        inv.UIControllers = new UIController[] { u.Chest, u.Farm };
        Set(Add<ChestController>("ChestController"), "_uiController", u.Chest);
        u.CraftTab = Add<CraftTabUIController>("CraftTab", u.Menu, false);
        u.CraftTab.ButtonIndicator = Badge(u.CraftTab);
        u.Recipes = Slots(Add<CraftRecepiesUIController>("Recipes", u.CraftTab), slot);
        u.Panel = Slots(Slots(Add<CraftPanelUIController>("Panel", u.CraftTab), slot, "_resourcesRoot"), slot, "_resultsRoot");
        u.Panel.craftProgressController = Add<CraftProgressUIController>("Progress", u.Panel);
        Set(u.CraftTab, "_uiControllers", new UIController[] { u.Recipes, u.Panel });
        // Gets both the recipe list and the panel so crafting can refresh them.
        var craft = Add<CraftManager>("CraftManager");
        (craft.RecepiesUiController, craft.PanelUiController) = (u.Recipes, u.Panel);
        u.Menu.UIControllers = new UIController[] { inv, u.CraftTab };
        root.UIControllers = new UIController[] { u.Menu };
        // One frame so every component added above gets Awake and Start before the test acts.
        Engine.Frame();
        return u;
    }
    /// <summary>
    /// Every read makes a new prefab, so each farm or tree gets its own timer text and fill image.
    /// </summary>
    static GameObject TimeCanvas => Engine.Prefab("Time", go => Set(Set(go.AddComponent<SimpleWorldCanvas>(), "_text", Add<Text>("T", go.transform)), "_fill", Add<Image>("F", go.transform)));
    /// <summary>
    /// The first Image under the object, which the tests expect to be the timer's fill.
    /// </summary>
    static float Fill(Component c) => c.GetComponentInChildren<Image>().fillAmount;
    /// <summary>
    /// The drop is named "Farm" and starts unpickable. Only a finished growth makes it pickable.
    /// </summary>
    static FarmInteractable Farm()
    {
        var farm = Add<FarmInteractable>("Farm");
        farm.worldTimeCanvas = TimeCanvas;
        Set(farm.DropBase, "_sourceName", "Farm").IsPickupAble = false;
        return farm;
    }

    // ================= jobs =================
    [Fact]
    public void Build_PiecesJoinGrowAndHideJoins_DestroyedSupportDropsWall()
    {
        // A and B in a row with the wall on B.
        var (a, b, w) = House();
        // Two cells along the first index, one along the second, and two along the third where the
        // wall sits.
        Assert.Equal((2, 1, 2), Sizes(Grid));
        // B, placed west of A at a negative offset, took index 0 and pushed A to index 1.
        Assert.Equal(new[] { b, a, w }, new[] { Grid[0][0][0], Grid[1][0][0], Grid[0][0][1] });
        // The faces where A and B touch are hidden; A's outer east face stays.
        Assert.Equal(new[] { false, false, true }, new[] { a.transform.Find("W"), b.transform.Find("E"), a.transform.Find("E") }.Select(x => x.gameObject.activeSelf));
        // 50 of 100 health selects the second damage stage.
        b.GetComponent<EnvironmentObject>().GetDamage(50, 0);
        Assert.Equal(new[] { false, true, false, false }, b.GetComponentsInChildren<MeshRenderer>().Select(r => r.enabled));
        b.GetComponent<EnvironmentObject>().GetDamage(50, 0);
        Assert.Same(w, Grid[0][0][1]); // A still holds the wall up
        a.GetComponent<EnvironmentObject>().GetDamage(100, 0);
        Assert.Equal(-3, w.transform.position.y); // nothing below: the wall drops a floor
        Assert.Empty(Grid.FindPositions(w));
    }

    [Fact]
    public void Build_SavedGridComesBackInSameCellsPlaced_TallPieceOnce_TakesNewPieces()
    {
        // A two-high wall, saved to slot 0 and then cleared by the restart.
        House(2);
        SaveController.Instance.SaveAll(0);
        Restart();
        // The prefabs and builder must exist before the next frame loads the saved grid.
        Pieces(2);
        Add<SaveController>("SaveController");
        Builder();
        Engine.Frame();
        var cells = new[] { Grid[0][0][0], Grid[1][0][0], Grid[0][0][1] };
        // The third size is 3 because the loaded wall again covers two cells.
        Assert.Equal((2, 1, 3), Sizes(Grid));
        // ClearName strips the instance suffix, and the loaded positions match those placed before
        // saving.
        Assert.Equal("Foundation(-1.00, 0.00, 0.00) Foundation(0.00, 0.00, 0.00) Wall(-1.00, 1.00, 0.00)", string.Join(" ", cells.Select(x => DataBaseManager.ClearName(x.name) + x.transform.position)));
        Assert.Same(cells[2], Grid[0][0][2]); // the tall wall is made once
        Assert.Single(UnityEngine.Object.FindObjectsOfType<BuildObject>(), x => x.BuildType == BuildType.Wall);
        Assert.False(cells[1].transform.Find("W").gameObject.activeSelf);
        var c = Place(BuildType.Foundation, -1); // aimed at a loaded foundation: joins its grid west of it
        Assert.Equal((true, (3, 1, 3)), (c.IsPlaced, Sizes(Grid)));
        Assert.Same(c, Grid[0][0][0]);
    }

    [Fact]
    public void BuildingItem_BuildActionMakesItsPiece_AcceptPlacesItAndUsesTheItem()
    {
        // Builds the menu and the builder together so an item's action can reach BuildController.
        var u = Scene();
        Pieces();
        Builder();
        Camera.main.transform.SetParent(Add<BoxCollider>("Player").transform); // the player who aims is looked through
        // Two foundation items, so placing one should leave 1.
        Give(FoundationItem, 2);
        u.Open(u.Items.transform.parent);
        u.Click(FoundationItem);
        // The action slots live under the info panel's child 6.
        var build = u.Items.GetComponentInChildren<DesciptedUISlot>().transform.GetChild(6).GetComponentInChildren<SimpleUISlot>();
        Assert.Equal("Build", build.CountText.text);
        build.Button.onClick.Invoke();
        Engine.Frame();
        var piece = BuildController.Instance.ActiveBuildObject;
        // From a camera at the origin the held piece appears 8.3 ahead, which is why House aims
        // its first foundation from z -8.3.
        Assert.Equal(("Foundation(Clone)", 8.3f), (piece.name, piece.transform.position.z));
        BuildController.Instance.AcceptPlaceItem();
        Assert.Equal((true, 1), (piece.IsPlaced, Inv(FoundationItem).Count));
    }

    [Fact]
    public void Workbench_CraftComesBackAfterLoad()
    {
        // A level 1 wood bench, the kind recipe 3 needs.
        GameWorkbench Bench() { var b = Add<GameWorkbench>("Bench"); b.WbStates = new[] { new WorkbenchState(1, Workbench.Wood) }; return b; }
        var bench = Bench();
        var u = Scene();
        Give(Wood, 1); Give(Fiber, 1);
        bench.Use();
        u.Start(3);
        // The craft is saved while running and the bench is made again before the scene, so using
        // it after loading finds its craft.
        SaveController.Instance.SaveAll(0);
        Restart();
        bench = Bench();
        u = Scene();
        bench.Use();
        Assert.Equal(S.Progress, u.Panel.State);
        // 3.2 s is long enough for recipe 3; the other bench tests wait the same time.
        Engine.Run(3.2f);
        Craft.TakeCrafted();
        Assert.Equal(5, Inv(15000001).Count); // arrows
    }

    [Fact]
    public void Craft_TakesResources_RunsItsTime_ResumesAfterLoad_TakeGivesResults_LevelUpBadge()
    {
        var u = Scene();
        Give(Wood, 3); Give(Stone, 2);
        u.Open(u.CraftTab); // the menu's craft tab: by hand
        // Without a bench only the hand recipes are offered.
        Assert.Equal(6, u.Slots(u.Recipes).Length); // hand recipes 1, 2, 5, 7, 11, 12
        u.Start(1);
        // Resources are taken when the craft starts, not when it is taken.
        Assert.Equal((0, 0, S.Progress), (Inv(Wood).Count, Inv(Stone).Count, u.Panel.State));
        SaveController.Instance.SaveAll(0);
        Restart();
        u = Scene();
        u.Open(u.CraftTab);
        // After loading, 4 s is not enough and a further 1.2 s is, so the craft resumes across the
        // restart.
        Engine.Run(4);
        Assert.Equal(S.Progress, u.Panel.State);
        Engine.Run(1.2f);
        Assert.Equal(S.Take, u.Panel.State);
        Craft.TakeCrafted();
        // Taking gives one axe and returns the panel to recipe choice.
        Assert.Equal((1, S.Recipie), (Inv(Axe).Count, u.Panel.State));
        // Raising experience to level 2's threshold makes new recipes available, and the badge
        // counts them.
        PlayerLevelManager.Instance.Experience = PlayerLevelManager.ExpToLevel(2);
        Assert.Equal("2", u.CraftTab.ButtonIndicator.GetComponentInChildren<Text>(true).text); // recipes 4 and 6
    }

    [Fact]
    public void Workbench_Use_OpensCraftTabWithItsRecipesAndItsOwnCraft()
    {
        var u = Scene();
        Give(Wood, 5); Give(Fiber, 5);
        var benches = new[] { Add<GameWorkbench>("Bench"), Add<GameWorkbench>("Bench") };
        foreach (var b in benches) b.WbStates = new[] { new WorkbenchState(1, Workbench.Wood) };
        benches[0].Use();
        Assert.True(u.CraftTab.gameObject.activeInHierarchy);
        // The bench adds its recipes to the six hand ones.
        Assert.Equal(8, u.Slots(u.Recipes).Length); // and the wood bench's 3, 4
        u.Start(3);
        // The second bench has no craft of its own, so its panel shows nothing.
        benches[1].Use();
        Assert.Equal(S.None, u.Panel.State);
        benches[0].Use();
        Assert.Equal(S.Progress, u.Panel.State);
        Engine.Run(3.2f);
        Craft.TakeCrafted();
        Assert.Equal(5, Inv(15000001).Count); // arrows
        // Once the result is taken, the bench no longer holds craft data.
        Assert.Null(benches[0].WorkbenchData);
    }

    [Fact]
    public void Workbench_CraftLeftForTheMenusTab_IsTakenOnceAtItsBench()
    {
        var u = Scene();
        Give(Wood, 1); Give(Fiber, 1);
        var bench = Add<GameWorkbench>("Bench");
        bench.WbStates = new[] { new WorkbenchState(1, Workbench.Wood) };
        bench.Use();
        u.Start(3);
        u.Open(u.CraftTab); // the menu's tab clears the bench
        Engine.Run(3.2f);
        Craft.TakeCrafted();
        // Using the bench again and taking a second time must not repeat the result.
        bench.Use();
        Craft.TakeCrafted();
        Assert.Equal(5, Inv(15000001).Count); // arrows
    }

    [Fact]
    public void Inventory_ShowsFreeCountsTiersAndUsedLimit_SelectShowsInfoAndActions_DeleteRemoves()
    {
        var u = Scene();
        // Wood, 2 axes with 1 worn, one worn item, and 2 apples.
        Give(Wood, 5); Give(Axe, 2, 1); Give(13000001, 1, 1); Give(Apple, 2);
        u.Open(u.Items.transform.parent);
        Assert.Equal("5 1 2 4/30", u.Texts); // the worn helmet has no slot but takes one
        // The axe's border is shown in its tier's color.
        Assert.Equal((true, u.Item(Axe).TirColors[1]), (u.Item(Axe).BorderImage.enabled, u.Item(Axe).BorderImage.color));
        // Feed 2 leaves only the axe's slot; the counter still reads 4 of 30.
        u.Items.CreateSlots(2);
        Assert.Equal("1 4/30", u.Texts);
        u.Items.CreateSlots(6); // no feed: everything
        Assert.Equal("5 1 2 4/30", u.Texts);
        u.Click(Apple);
        // The clicked slot is stored statically as the selection.
        Assert.Same(u.Item(Apple), InventoryUIController.InventoryRecord);
        var info = u.Items.GetComponentInChildren<DesciptedUISlot>();
        // The info panel is inserted among the slots at sibling index 7.
        Assert.Equal((7, "Apple"), (info.transform.GetSiblingIndex(), info.CountText.text));
        Assert.Equal("Eat", info.transform.GetChild(6).GetComponentInChildren<SimpleUISlot>().CountText.text);
        u.Items.DeleteRecord();
        // The apple record is gone, and the counter falls from 4 to 3.
        Assert.Equal((null, "5 1 3/30"), (Inv(Apple), u.Texts));
    }

    [Fact]
    public void Chest_Use_OpensBesideInventory_ItemsMoveInMergingAndBack()
    {
        var u = Scene();
        var chest = Add<ChestBase>("Chest");
        Give(Wood, 5);
        // Chest contents are rows keyed by the chest's save handler id: 2 wood here.
        DataBaseManager.GameDataBase.GetCachedTableOrCreate<ChestRecord>().Add(new ChestRecord { HandlerId = chest.InstanceSave.HandlerId, Id = Wood, Count = 2 });
        chest.Use();
        Assert.True(u.Chest.gameObject.activeInHierarchy && u.Items.gameObject.activeInHierarchy);
        // Nothing is selected yet, so moving to the chest is disabled.
        Assert.False(u.Chest.ToChestButton.interactable);
        u.Click(Wood);
        Assert.True(u.Chest.ToChestButton.interactable);
        // The 5 selected wood merge with the chest's 2, and the inventory record is removed.
        u.Chest.MoveToChest();
        var slot = u.Slots(u.Chest).Single();
        Assert.Equal((null, "7"), (Inv(Wood), slot.CountText.text));
        // Selecting the chest slot lets MoveToInventory bring all 7 back.
        slot.Button.onClick.Invoke();
        u.Chest.MoveToInventory();
        Assert.Equal(7, Inv(Wood).Count);
        Assert.Empty(u.Slots(u.Chest));
    }

    [Fact]
    public void Farm_SeedsStartAnHoursGrowthWithTimer_ThenDropIsPickable()
    {
        var u = Scene();
        Give(Seeds, 2);
        var farm = Farm();
        farm.Use();
        // Until seeds are chosen the farm prompts for them and cannot be planted.
        Assert.Equal(("Place Seeds here.", false), (u.Farm.titleText.text, u.Farm.ActionButton.interactable));
        u.Click(Seeds);
        Assert.True(u.Farm.ActionButton.interactable);
        u.Farm.InitializeFarm();
        // Planting uses one of the two seeds.
        Assert.Equal((1, true), (Inv(Seeds).Count, farm.IsGrowing));
        // 1800 s is half the hour, so the timer still shows hours "00:" and the fill is about 0.5.
        Tick(1800);
        Assert.StartsWith("00:", farm.GetComponentInChildren<Text>().text);
        Assert.InRange(Fill(farm), 0.49f, 0.51f);
        Assert.False(farm.DropBase.IsPickupAble);
        // 1800 + 1801 s passes the hour, and the drop becomes pickable.
        Tick(1801);
        Assert.True(farm.DropBase.IsPickupAble);
        farm.DropBase.GetDrop(farm.transform.position);
        // The harvest adds 3 apples.
        Assert.Equal(3, Inv(Apple).Count);
    }

    [Fact]
    public void Farm_ReplantedAfterHarvest_KeepsGrowingWhenOfferedAgain()
    {
        var u = Scene();
        Give(Seeds, 2);
        var farm = Farm();
        void Plant() { farm.Use(); u.Click(Seeds); u.Farm.InitializeFarm(); }
        Plant();
        Tick(3601);
        farm.DropBase.GetDrop(farm.transform.position);
        farm.OnStateEnter(); // the garden offers the harvested plot: its timer goes
        Plant();
        farm.OnStateEnter(); // and again while the new seeds grow
        // The new seeds are still growing after the second offer.
        Assert.True(farm.IsGrowing);
    }

    [Fact]
    public void Farm_GrowingWhenSaved_ShowsItsTimerAfterLoad()
    {
        var u = Scene();
        Give(Seeds, 1);
        // Plants one seed, then saves mid-growth.
        Farm().Use(); u.Click(Seeds); u.Farm.InitializeFarm();
        SaveController.Instance.SaveAll(0);
        Restart();
        Scene();
        var farm = Farm();
        // One minute after loading, the timer has not restarted from a full hour.
        Tick(60);
        Assert.StartsWith("00:58:", farm.GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void XmasTree_Use_Starts24HoursAndPlaysSound_ThenDropAppears()
    {
        Add<SaveController>("SaveController");
        var tree = Add<XMassInteractable>("XMassTree");
        tree.worldTimeCanvas = TimeCanvas;
        tree.MaterialLerp = new Material(Shader.Find("Standard"));
        var bells = ScriptableObject.CreateInstance<SimpleAudioEvent>();
        // A 5-second mono clip at 44100 Hz gives the sound something to play.
        bells.clips = new[] { AudioClip.Create("Bells", 44100 * 5, 1, 44100, false) };
        tree._AudioEvent = bells;
        tree.DropBase.IsPickupAble = false;
        // One frame starts the tree before Use.
        Engine.Frame();
        tree.Use();
        Assert.Equal((true, true), (tree.Source.isPlaying, tree.IsGrowing));
        // 43200 s is half of 24 hours, so the fill is about 0.5.
        Tick(43200);
        Assert.InRange(Fill(tree), 0.49f, 0.51f);
        // Past the full day the growth stops and the drop becomes pickable.
        Tick(43201);
        Assert.Equal((false, true), (tree.IsGrowing, tree.DropBase.IsPickupAble));
    }

    [Fact]
    public void XmasTree_GrowingWhenSaved_ShowsItsTimerAfterLoad()
    {
        XMassInteractable Tree()
        {
            Add<SaveController>("SaveController");
            var t = Obj("XMassTree").AddComponent<InstanceSave>().gameObject.AddComponent<XMassInteractable>(); // its save found, not set
            (t.worldTimeCanvas, t.MaterialLerp, t.DropBase.IsPickupAble) = (TimeCanvas, new Material(Shader.Find("Standard")), false);
            Engine.Frame();
            return t;
        }
        Tree().Use();
        SaveController.Instance.SaveAll(0);
        Restart();
        // Built the same way after the restart, so its save is found again.
        var tree = Tree();
        Tick(60);
        // One minute into a loaded day, the timer shows 23 hours left.
        Assert.StartsWith("23:", tree.GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void Interaction_AimedMachineShowsIcon_PicksLastActiveState_HeldUseCallsIt()
    {
        Add<Camera>("Cam").tag = "MainCamera";
        // From (0, 1, -2) the camera looks along +z straight at the machine's collider at (0, 1,
        // 0).
        Camera.main.transform.position = new Vector3(0, 1, -2);
        // Icon materials are named after their IconPath, and the asserts compare those names.
        foreach (var p in new[] { IconPath.TakeIcon, IconPath.Plant })
            Resources.Register("Icons/" + p, new Material(Shader.Find("Standard")) { name = p.ToString() });
        Add<InteractionController>("Interaction").iconPrefab = Engine.Prefab("Icon", go => { go.AddComponent<MeshRenderer>(); go.AddComponent<InteractionIcon>(); });
        Add<InteractionTrigger>("Trigger");
        var machine = Add<InteractableStateMachine>("Machine");
        machine.transform.position = Vector3.up;
        machine.gameObject.AddComponent<BoxCollider>();
        var farm = Add<FarmInteractable>("Farm", machine);
        farm.DropBase.IsPickupAble = false;
        var chest = Add<ChestBase>("Chest", machine);
        // A placed chest is an active state the machine can pick.
        chest.PlaceChest();
        // The chest is listed last, so as the last active state it gives the icon and receives the
        // use.
        machine.allInteractable = new InteractableBase[] { farm, chest };
        ChestBase opened = null;
        Action<ChestBase> onOpen = c => opened = c;
        ChestBase.OnChestOpen += onOpen;
        // Two frames let the trigger and controller settle on the aimed machine.
        Engine.Frame(); Engine.Frame();
        Renderer Icon() => machine.Icon.GetComponent<Renderer>();
        Assert.Equal((machine, "TakeIcon"), (InteractionController.Instance.Target, Icon().sharedMaterial.name));
        InteractionTrigger.Instance.Use();
        Engine.Run(0.5f);
        // Half a second of holding fills the icon's _Value to about half.
        Assert.InRange(Icon().material.GetFloat("_Value"), 0.4f, 0.6f);
        Assert.Null(opened);
        Engine.Run(0.6f);
        ChestBase.OnChestOpen -= onOpen;
        // The chest opens only after the hold completes, by 1.1 s in total.
        Assert.Same(chest, opened);
        // Once the chest cannot interact, the farm is the last active state and its Plant icon
        // shows.
        Set(chest, "_canInteract", false);
        Engine.Frame();
        Assert.Equal("Plant", Icon().sharedMaterial.name);
    }

    // The GlobalMap scene with its wrecks (each an island with a pointer and its title) and their events, loaded
    // beside the game as the map's opening loads it.
    static WreckManager MapScene(params string[] wrecks)
    {
        // The factory runs when the scene loads, adding the map, its camera, info panel, and one
        // island per wreck name.
        SceneManager.Register("GlobalMap", () =>
        {
            var map = Add<GlobalMapController>("GlobalMap");
            map.camera = Add<Camera>("MapCamera");
            (map.CameraTransform, map.infoPanel) = (map.camera.transform, Add<InfoPanelUIController>("InfoPanel"));
            var manager = Add<WreckManager>("Wrecks");
            // Each wreck is a ShipWreckGenerator plus IslandInfo, with a pointer image, a title
            // text, its own collider object and no island data.
            manager.Awalible = wrecks.Select(name =>
            {
                var island = Add<ShipWreckGenerator>(name).gameObject.AddComponent<IslandInfo>();
                island.pointer = Add<PointerUIController>("Pointer", island);
                island.pointer.pointerImage = island.pointer.gameObject.AddComponent<Image>();
                Set(island.pointer, "_title", Add<Text>("Title", island.pointer));
                (island.collider, island.IslandDatas) = (Obj(name + "Collider"), new IslandInfo.IslandData[0]);
                return island.GetComponent<ShipWreckGenerator>();
            }).ToArray();
            // The default events: the first-wreck event and the offline one.
            manager.AllEvents = new GameTimeEvent[] { manager.gameObject.AddComponent<FirstWreckEvent>(), manager.gameObject.AddComponent<OfflineWreckEvent>() };
        });
        SceneManager.LoadScene("GlobalMap", LoadSceneMode.Additive);
        // One frame finishes the additive load so the manager can be found.
        Engine.Frame();
        return Object.FindObjectOfType<WreckManager>();
    }

    [Fact]
    public void Wrecks_ShownWhileTheirEventRuns_LeaveWhenItEnds_CompletedQuestsListed()
    {
        Add<SaveController>("SaveController");
        var wrecks = MapScene("Wreck");
        var (map, island) = (GlobalMapController.Instance, wrecks.Awalible[0].GetComponent<IslandInfo>());
        var title = island.pointer.GetComponentInChildren<Text>(true);
        wrecks.Initialize(); // on the player's start
        Engine.Frame();
        Assert.True(island.pointer.gameObject.activeSelf);
        // The first wreck's countdown shows under an hour.
        Assert.StartsWith("00:59:", title.text);
        Engine.Run(3601, 60);
        // The checks run when the map opens, not on each frame.
        map.SetActive(true); // opening the map runs the checks
        Assert.False(island.pointer.gameObject.activeSelf);
        Assert.Empty(wrecks.Active);
        // Only quest 2 is marked completed, so the collection returns just that one.
        var tracker = new QuestTracker { Quests = { new QuestUnit { Id = 1 }, new QuestUnit { Id = 2 } }, CompletedQuests = { 2 } };
        Assert.Equal(new[] { 2 }, new CompletedQuestCollection(tracker).GetCollection().Select(q => q.Id));
    }

    [Fact]
    public void Wrecks_MapFirstOpenedAfterThePlayersStart_StartsItsEventAndHidesTheIdleWreck()
    {
        Add<SaveController>("SaveController");
        // Created inactive so the movement, camera and stats fields are set before their Awake
        // runs.
        var player = Obj("Player", null, false);
        var move = player.AddComponent<CharacterMove>();
        (move.enabled, move._swiming) = (false, new Swiming());
        move._firstPersonCamera = new FirstPersonCamera { _cameraTransform = Add<Camera>("Head", player.transform).transform };
        player.AddComponent<PlayerStats>().staminaManager = player.AddComponent<PlayerStaminaManager>();
        player.SetActive(true);
        // Half a second of play passes before the map scene is first loaded.
        Engine.Run(0.5f);
        var wrecks = MapScene("NorthWreck", "EastWreck");
        // The first map opening starts the event under this key.
        Assert.True(wrecks.Active.ContainsKey("FIRST_WRECK"));
        // Only one of the two wrecks gets its pointer.
        Assert.Single(wrecks.Awalible, w => w.info.pointer.gameObject.activeSelf);
    }

    [Fact]
    public void Wrecks_TwoEventsAtOnce_EachShowsItsOwnWreck()
    {
        Add<SaveController>("SaveController");
        var wrecks = MapScene("Wreck", "Wreck2");
        // The offline event is swapped for a regular wreck event, so two events start together.
        wrecks.AllEvents = new GameTimeEvent[] { wrecks.AllEvents[0], wrecks.gameObject.AddComponent<RegularWreckEvent>() };
        UnityEngine.Random.InitState(1); // both picks fall on one wreck when any may be taken
        wrecks.Initialize();
        // Both events run, and each shows a different wreck's pointer.
        Assert.Equal(2, wrecks.Active.Count);
        Assert.All(wrecks.Awalible, w => Assert.True(w.info.pointer.gameObject.activeSelf));
    }

    // ================= rules =================
    [Theory]
    [InlineData(BuildType.Foundation, 0, false), InlineData(BuildType.Foundation, 1, true)]
    [InlineData(BuildType.Floor, 2, false), InlineData(BuildType.Floor, 3, true)]
    [InlineData(BuildType.Wall, 0, false), InlineData(BuildType.Wall, 1, true), InlineData(BuildType.Stairs, 0, true)]
    public void Stability_ByPieceType_CountsSupportAroundOrBelow(BuildType type, int around, bool stable)
    {
        // A 3x3x2 grid gets the first `around` of the four corner cells filled in its bottom
        // layer, then the centre is checked at height 0 for a foundation and 1 otherwise.
        // Thresholds: foundation and wall need 1, floor needs 3, and stairs need none.
        var m = new Matrix<BuildObject>();
        m.Elements = m.CreateMatrix(3, 3, 2);
        foreach (var (x, z) in new[] { (0, 0), (2, 0), (0, 2), (2, 2) }.Take(around)) m.Elements[x][z][0] = Add<BuildObject>("P");
        Assert.Equal(stable, MatrixManager.Instance.IsStable(m, type, new Vector3(1, type == BuildType.Foundation ? 0 : 1, 1)));
    }

    [Fact]
    public void Grid_GrowsOnNegativeOffsetShiftingOldCells_RefusesTakenCellAndNoOffset()
    {
        // Starts from a one-cell grid holding only the root.
        var root = Add<BuildData>("Root");
        BuildObject p = Add<BuildObject>("P"), q = Add<BuildObject>("Q");
        var m = new Matrix<BuildObject>(1, root, Quaternion.identity);
        m.ExpandMatrixWithElement(0, 0, -2, p, root);
        // An offset of -2 grows the middle size from 1 to 3, moving the root from index 0 to 2,
        // putting p at 0 and leaving 1 empty.
        Assert.Equal((1, 3, 1), Sizes(m.Elements));
        Assert.Equal(new[] { p, null, root }, m.Elements[0].Select(c => c[0]));
        m.ExpandMatrixWithElement(0, 0, -1, q, root); // inside: no growth
        Assert.Equal(new[] { p, q, root }, m.Elements[0].Select(c => c[0]));
        // Index 0 is already p, so the same offset throws.
        Assert.Equal("Try to change existing", Assert.Throws<Exception>(() => m.ExpandMatrixWithElement(0, 0, -2, q, root)).Message);
        Assert.Equal("No delta", Assert.Throws<Exception>(() => m.ExpandMatrixWithElement(0, 0, 0, q, root)).Message);
    }

    [Fact]
    public void Grid_TallPieceRefusesACellTakenAboveItsBottom()
    {
        // p sits two cells above the root, and the tall piece would need cells 1 and 2.
        var root = Add<BuildData>("Root");
        BuildObject p = Add<BuildObject>("P"), tall = Add<BuildObject>("Tall");
        tall.Size = new Vector3(0, 2, 0);
        var m = new Matrix<BuildObject>(1, root, Quaternion.identity);
        m.ExpandMatrixWithElement(0, 2, 0, p, root);
        Assert.Equal("Try to change existing", Assert.Throws<Exception>(() => m.ExpandMatrixWithElement(0, 1, 0, tall, root)).Message);
        // The refused tall piece left nothing behind, not even in its free bottom cell.
        Assert.Equal(new[] { root, null, p }, m.Elements[0][0]);
    }

    [Fact]
    public void Grid_DeletedRootLeavesTheGrid_RootsBesideEachOtherStay()
    {
        // Builder provides the MatrixManager whose instance is used below.
        Builder();
        var f = Enumerable.Range(0, 4).Select(i => Add<BuildData>("F" + i)).ToArray();
        foreach (var r in f) r.BuildType = BuildType.Foundation;
        var m = new Matrix<BuildObject>();
        m.Elements = m.CreateMatrix(4, 1, 4);
        (m.Elements[3][0][3], m.Elements[0][0][0], m.Elements[1][0][0], m.Elements[2][0][0]) = (f[0], f[1], f[2], f[3]);
        MatrixManager.Instance.DeleteElementWithDependencies(f[0], m); // unsupported, high up
        Assert.Empty(m.Elements.FindPositions(f[0]));
        MatrixManager.Instance.DeleteElementWithDependencies(f[3], m); // the end of a row
        // Deleting F3 empties index 2, and F0's index 3 was already empty.
        Assert.Equal(new BuildObject[] { f[1], f[2], null, null }, m.Elements.Select(x => x[0][0]));
    }

    [Theory]
    [InlineData(5, 1, CraftManager.CanCraftResult.PlayerLevel)] // needs level 3
    [InlineData(3, 1, CraftManager.CanCraftResult.Workbench)] // needs a wood bench
    [InlineData(1, 2, CraftManager.CanCraftResult.Resources)] // 3 wood and 2 stone, twice
    [InlineData(1, 1, CraftManager.CanCraftResult.Yes)]
    public void CanCraft_AnswersLevelWorkbenchResourcesTimesMultiplierOrYes(int craftId, int multiplier, CraftManager.CanCraftResult answer)
    {
        // Stock for every case: 5 wood, 4 stone, 5 fiber.
        Add<PlayerLevelManager>("PlayerLevel");
        Give(Wood, 5); Give(Stone, 4); Give(Fiber, 5);
        // The argument is a change from a multiplier of 1, so multiplier 2 needs 6 wood and 4
        // stone, more wood than the 5 held.
        Add<CraftManager>("CraftManager").ChangeMultiplier(multiplier - 1);
        var pivots = DataBaseManager.BalanceDataBase.GetRecords<CraftPivot, CraftPivot>(x => x.CraftId == craftId);
        // Pivots are the balance rows for the recipe, and GetRecords turns them into the resources
        // to check.
        Assert.Equal(answer, Craft.CanCraft(pivots, CraftPanelUIController.GetRecords(pivots)));
    }

    [Fact]
    public void Craft_AccelerateSpendsSoftPerSecond_CancelRefunds()
    {
        var u = Scene();
        Give(Wood, 20);
        // Writes the soft-currency key and reloads the wallet so it sees the new amount.
        void Soft(int coins) { SaveController.WriteKey("WALLETSOFT", coins, 0); Wallet.Load(); }
        Soft(4);
        u.Open(u.CraftTab);
        u.Start(2); // a chest: 10 wood, 10 s
        Craft.AccelerateCraft(); // 4 coins buy 4 s
        Assert.Equal(0, Wallet.GetCurrency("SOFT"));
        // The craft's time is now near 10 − 4 = 6 s; the range allows for rounding and frame time.
        Assert.InRange(Craft.ActiveWorkbenchData.CurrentDeltaTime.TotalSeconds, 5.5, 6.01);
        Craft.CancelCraft();
        // Cancelling returns the 10 wood and goes back to recipe choice.
        Assert.Equal((20, S.Recipie), (Inv(Wood).Count, u.Panel.State));
        Soft(100);
        // Restarts the recipe still selected in the panel.
        u.Panel.Craft();
        Craft.AccelerateCraft(); // enough coins: the rest of the time, and done
        Engine.Frame();
        Assert.Equal(S.Take, u.Panel.State);
        // Finishing the roughly 10 s left cost about one coin per second: 100 became 90 to 91.
        Assert.InRange(Wallet.GetCurrency("SOFT"), 90, 91);
    }

    [Fact]
    public void CraftCancel_RefundsWhatTheCraftTook_AfterTheMultiplierChanged()
    {
        var u = Scene();
        Give(Wood, 20);
        u.Open(u.CraftTab);
        Craft.ChangeMultiplier(1);
        // Multiplier 1 + 1 = 2, so two chests take all 20 wood.
        u.Start(2); // two chests: 20 wood
        Craft.ChangeMultiplier(-1);
        // The refund follows what the craft took, 20, not the current multiplier's 10.
        Craft.CancelCraft();
        Assert.Equal(20, Inv(Wood).Count);
    }

    [Fact]
    public void InventoryLimit_FullShowsLimit_TakeKeepsWhatDidNotFitWithTip()
    {
        var u = Scene();
        Give(Wood, 11);
        // These 29 ids plus wood make 30 records, the limit.
        for (int i = 0; i < 29; i++) Give(19000000 + i, 1);
        u.Open(u.CraftTab);
        // The chest takes 10 wood, leaving 1, so wood keeps its record and no slot frees up.
        u.Start(2);
        Engine.Run(10.1f);
        Craft.TakeCrafted();
        // The result is kept: no chest record, the panel still offers Take, and the tip explains
        // why.
        Assert.Equal((null, S.Take, "Inventory is full!"), (Inv(ChestItem), u.Panel.State, u.Tip.text));
        u.Open(u.Items.transform.parent);
        Assert.EndsWith("30/30", u.Texts);
        // Removing one record frees a slot, so the second take fits the chest.
        DataBaseManager.Instance.RemoveInventoryRecord(Inv(19000000));
        Craft.TakeCrafted();
        Assert.Equal(1, Inv(ChestItem).Count);
    }

    [Fact]
    public void ChestMerge_GoesIntoTheOpenChestsOwnRecord()
    {
        Scene();
        var chests = new[] { Add<ChestBase>("ChestA"), Add<ChestBase>("ChestB") };
        var table = DataBaseManager.GameDataBase.GetCachedTableOrCreate<ChestRecord>();
        // Chest A holds 2 wood and chest B 1, in that table order.
        for (int i = 0; i < 2; i++) table.Add(new ChestRecord { HandlerId = chests[i].InstanceSave.HandlerId, Id = Wood, Count = 2 - i });
        Give(Wood, 5);
        chests[1].Use();
        ChestController.Instance.MoveToChest(Inv(Wood));
        // B's own row grows from 1 to 6, and A's 2 is untouched.
        Assert.Equal(new[] { 2, 6 }, table.Select(x => x.Count));
    }
}
