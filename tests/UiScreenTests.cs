/*
 * UiKit builds UI hierarchies in code. Obj and Add make named GameObjects under an optional
 * parent, and Indicator pairs each GameButtonIndicator with a hidden sibling badge that Badge
 * later finds by name. PlayerMenu builds the player canvas with inventory and craft tabs and a
 * recipe list wired to a CraftManager, and GameScreens puts that menu beside the game canvas, the
 * pause screen and two plain controllers under a GameUIManager. Shown lists the names of the
 * active direct controllers, so tests assert which screens are visible. The tests record every
 * OnChangeActive name and follow navigation across scenes, tab switching, and switching without
 * re-initialization.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GALMEZA.Game.SaveLoadModule;
using GALMEZA.Game.UI;
using GALMEZA.Reusable.SceneLoader;
using Game.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Names = GameUIManager.ControllerNames;
using static UiKit;
using static GameTest;

// Builds screens as a scene would: the game's components, serialized fields set.
static class UiKit
{
    /// <summary>
    /// With no parent the object stays at the scene root; SetParent with false keeps the new
    /// object's local transform values.
    /// </summary>
    public static GameObject Obj(string name, Component parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent) go.transform.SetParent(parent.transform, false);
        // Activation is set after parenting, so an object made with active false is never active
        // while being built.
        go.SetActive(active);
        return go;
    }
    public static T Add<T>(string name, Component parent = null, bool active = true) where T : Component => Obj(name, parent, active).AddComponent<T>();
    /// <summary>
    /// The badge is a sibling named after the indicator plus "Badge". It starts inactive and goes
    /// into the indicator's private _badge field.
    /// </summary>
    public static GameButtonIndicator Indicator(string name, Component parent) =>
        Set(Add<GameButtonIndicator>(name, parent), "_badge", Obj(name + "Badge", parent, false));
    /// <summary>
    /// Works only for indicators made by Indicator, since it relies on that sibling naming rule.
    /// </summary>
    public static bool Badge(GameButtonIndicator i) => i.transform.parent.Find(i.name + "Badge").gameObject.activeSelf;

    // The player menu: inventory tab and craft tab (recipe list from the balance data).
    public static PlayerCanvasUIController PlayerMenu(Component parent, bool active)
    {
        var menu = Add<PlayerCanvasUIController>("PlayerCanvas", parent, active);
        menu.TabName = Add<Text>("TabName", menu);
        // Both tabs start hidden, so the menu's own switching decides which one appears.
        var inventory = Add<InventoryTabUIController>("Inventory", menu, false);
        inventory.ButtonIndicator = Indicator("InventoryButton", menu);
        var craft = Add<CraftTabUIController>("Craft", menu, false);
        craft.ButtonIndicator = Indicator("CraftButton", menu);
        var recipes = Add<CraftRecepiesUIController>("Recipes", craft);
        Set(recipes, "_slotPrefab", Engine.Prefab("Slot", go => go.AddComponent<SimpleUISlot>()));
        Set(recipes, "_rootTransform", Obj("RecipeSlots", recipes).transform);
        Set(craft, "_uiControllers", new UIController[] { recipes });
        // The CraftManager object is inactive but still holds the recipe controller it is given.
        Add<CraftManager>("CraftManager", null, false).RecepiesUiController = recipes;
        // Array order here is the order Shown reports: inventory, then craft.
        menu.UIControllers = new UIController[] { inventory, craft };
        return menu;
    }

    public static GameUIManager GameScreens()
    {
        var manager = Add<GameUIManager>("GameUI");
        var canvas = Add<GameCanvasUIController>("GameCanvas", manager);
        var pause = Add<PauseUIController>("Pause", manager, false);
        // A bare UIController whose serialized ControllerName is set to the enum value and which
        // starts hidden.
        UIController Plain(Names name) => Set(Add<UIController>(name.ToString(), manager, false), "ControllerName", name);
        // The player menu starts inactive; only the game canvas is active when the screens are
        // built.
        manager.UIControllers = new UIController[] { canvas, pause, PlayerMenu(manager, false), Plain(Names.SettingsUIController), Plain(Names.SaveUIController) };
        return manager;
    }

    /// <summary>
    /// Only each child's own activeSelf counts, not its parents', and results follow UIControllers
    /// order.
    /// </summary>
    public static Names[] Shown(UIControllerParent parent) => parent.UIControllers.Where(c => c.gameObject.activeSelf).Select(c => c.Name).ToArray();
}

public class UiScreenTests : GameTest
{
    readonly List<Names> _changes = new List<Names>();

    public UiScreenTests()
    {
        // The static hook is replaced by each test instance, so _changes holds only this test's
        // switches.
        GameUIManager.OnChangeActive = n => _changes.Add(n);
    }

    [Fact]
    public void ScreensSwitchFromMenuThroughGameAndBack()
    {
        // Each registered builder runs when its scene loads, creating that scene's objects.
        SceneManager.Register("MenuScene", () => { Add<SceneLoader>("SceneLoader"); Add<MainMenuUIController>("MainMenu"); });
        SceneManager.Register("GameScene", () => { Add<SaveController>("SaveController"); GameScreens(); });
        SceneManager.Register("GlobalMap", () => Obj("MapRoot"));
        SceneManager.LoadScene("MenuScene");
        Engine.Frame();
        // Play starts the move to the game scene; RunUntil advances frames until the condition
        // holds, with 5 as its limit.
        UnityEngine.Object.FindObjectOfType<MainMenuUIController>().Play();
        Assert.True(Engine.RunUntil(() => GameUIManager.Instance != null && _changes.Count > 0, 5));
        var ui = GameUIManager.Instance;
        var canvas = ui.GetController<GameCanvasUIController>();
        var pause = ui.GetController<PauseUIController>();
        Assert.Equal(new[] { Names.GameCanvasUIController }, Shown(ui));
        // Invokes a button and then asserts that exactly the listed controllers, in order, are
        // visible.
        void Press(System.Action button, params Names[] shown) { button(); Assert.Equal(shown, Shown(ui)); }
        Press(canvas.OpenPause, Names.PauseUIController);
        Press(pause.OpenSettings, Names.SettingsUIController);
        Press(pause.Save, Names.SaveUIController);
        Press(pause.Play, Names.GameCanvasUIController);
        Press(canvas.OpenPlayerMenu, Names.PlayerCanvasUIController);
        Press(pause.Play, Names.GameCanvasUIController);
        // OpenMap loads the GlobalMap scene asynchronously and then hides every game screen.
        canvas.OpenMap();
        Assert.True(Engine.RunUntil(() => _changes.Last() == Names.GlobalMapUIController, 5));
        Assert.True(SceneManager.GetSceneByName("GlobalMap").isLoaded);
        Assert.Empty(Shown(ui));

        // Exit returns to the menu scene; one extra frame is run before the global save slot file
        // and the cleared GameUIManager.Instance are checked.
        pause.Exit();
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "MenuScene", 5));
        Engine.Frame();
        Assert.True(File.Exists(SaveController.SlotPath(SaveController.GlobalSaveId)));
        Assert.True(GameUIManager.Instance == null);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PlayerCanvasShowsOneTabAtATimeWithItsTitle()
    {
        // A standalone active menu with no GameUIManager above it.
        var menu = PlayerMenu(null, true);
        var inventory = menu.GetController<InventoryTabUIController>();
        var craft = menu.GetController<CraftTabUIController>();
        // Initialize leaves both tabs hidden.
        menu.Initialize();
        Assert.Empty(Shown(menu));
        // Badges are raised before switching, so the assertions below show that opening a tab
        // clears its badge.
        craft.ButtonIndicator.Indicate("!");
        inventory.ButtonIndicator.Indicate("!");

        menu.SetActive(craft.gameObject);
        // The craft tab reports Names.None as its controller name, which is what Shown returns for
        // it.
        Assert.Equal(new[] { Names.None }, Shown(menu));
        Assert.Equal("Craft", menu.TabName.text);
        Assert.False(Badge(craft.ButtonIndicator));
        // Opening the craft tab fills RecipeSlots with at least one active slot.
        Assert.True(GameObject.Find("RecipeSlots").transform.Cast<Transform>().Count(t => t.gameObject.activeSelf) > 0);

        menu.SetActive(inventory.gameObject);
        // The inventory tab's name is inventory_tab, and switching hides the craft tab.
        Assert.Equal(new[] { Names.inventory_tab }, Shown(menu));
        Assert.Equal("Inventory", menu.TabName.text);
        Assert.False(Badge(inventory.ButtonIndicator));
        Assert.Empty(Engine.Exceptions);
    }

    // The switching rule: the matching child shown, the others hidden, OnChangeActive raised; the shown
    // child is not re-initialized (the craft tab keeps the workbench CraftManager set just before).
    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void SwitchShowsOnlyTheMatchingChildWithoutInitializingIt(int how)
    {
        var ui = GameScreens();
        var menu = ui.GetController<PlayerCanvasUIController>();
        var craft = menu.GetController<CraftTabUIController>();
        // The craft tab is prepared first and its badge raised afterwards; if the badge is still
        // up at the end, the tab was not re-initialized by the switch.
        menu.SetActive(craft.gameObject);
        craft.ButtonIndicator.Indicate("!");

        // Three entry points: by enum name, by controller instance, and the generic chain, which
        // must return the same craft instance.
        if (how == 0) ui.SetActiveController(Names.PlayerCanvasUIController);
        else if (how == 1) ui.SetActiveController(menu);
        else Assert.Same(craft, ui.SetActiveController<PlayerCanvasUIController>().SetActiveController<CraftTabUIController>());

        Assert.Equal(new[] { Names.PlayerCanvasUIController }, Shown(ui));
        // Exactly one change event is raised, for the player canvas.
        Assert.Equal(Names.PlayerCanvasUIController, _changes.Single());
        Assert.True(craft.gameObject.activeSelf);
        Assert.True(Badge(craft.ButtonIndicator));
    }
}
