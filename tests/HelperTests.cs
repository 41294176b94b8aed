/*
 * Builds the game's scenes from code and plays the new-game tutorial and later hints through the
 * engine loop, checking what the helper shows on screen. Scenes registers three scene builders.
 * Loading GameScene brings in the helper interface and, on a new game, the cutscene scene, which
 * reads the player already built in GameScene. ToWalkStep and Continue are the two starting
 * points: a fresh game played up to the walk hint, or a loaded game with the tutorial marked done
 * or not. Shown reads the helper's message text, so each step is judged by hint text, timing and
 * completion flags.
 */
using System;
using System.Linq;
using System.Reflection;
using CnControls;
using Cutscenes;
using Game.DataBase;
using GALMEZA.Game.Interact;
using GALMEZA.Game.UI;
using GameItems;
using GameUI.Helper;
using HelperSystem;
using HelperSystem.Conditions;
using HelperSystem.Data;
using RootMotion.FinalIK;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using M = HelperSystem.HelperMessageType;
using E = HelperSystem.HelperEventType;
using N = GameUIManager.ControllerNames;

// The new-game cutscene, the tutorial helper and its hints, joined as the scenes join them.
public class HelperTests : GameTest
{
    /// <summary>
    /// Makes a named object at local height y and depth z under an optional parent; passing on as
    /// false creates it inactive.
    /// </summary>
    internal static GameObject Obj(string n, Transform p = null, bool on = true, float y = 0, float z = 0)
    {
        var go = new GameObject(n);
        if (p) go.transform.SetParent(p, false);
        go.transform.localPosition = new Vector3(0, y, z);
        go.SetActive(on);
        return go;
    }
    internal static T Add<T>(string n, Transform p = null, bool on = true) where T : Component => Obj(n, p, on).AddComponent<T>();

    /// <summary>
    /// Filled while the scenes are built and read by the tests afterwards.
    /// </summary>
    static Text _text;
    static Button _block;
    static PlayerControllsUIController _controls;
    static HelperController Helper => HelperController.Instance;
    /// <summary>
    /// The text counts as shown only while its parent message box is active; null means no hint is
    /// on screen, which is how tests detect that a hint closed.
    /// </summary>
    static string Shown => _text && _text.transform.parent.gameObject.activeSelf ? _text.text : null;
    /// <summary>
    /// Returns the condition after the run, so false means it was not reached within max seconds.
    /// </summary>
    static bool Run(Func<bool> done, float max = 30) { Engine.RunUntil(done, max); return done(); }

    /// <summary>
    /// Gives an object the components and fields that the movement, aiming, IK and stats code use;
    /// it builds both the GameScene player and the player prefab.
    /// </summary>
    static void Player(GameObject go)
    {
        go.AddComponent<CharacterController>().center = Vector3.up;
        var t = go.transform;
        var target = Obj("LookTarget", t, true, 1.6f).transform;
        var ik = go.AddComponent<HandsIKManager>();
        Set(Set(Set(ik, "_animator", go.AddComponent<Animator>()), "_leftHand", Add<LimbIK>("L", t)), "_rightHand", Add<LimbIK>("R", t));
        Set(ik, "aimIk", new[] { new PairAimIkAttackType { Ik = Add<AimIK>("Aim", t) } });
        var move = go.AddComponent<CharacterMove>();
        move._targetManager = new TargetManager { _targetRoot = target };
        move._firstPersonCamera = Set(new FirstPersonCamera { _cameraTransform = Obj("Head", t, true, 1.6f).transform }, "_target", Obj("Aim", target, true, 0, 10).transform);
        move.moving = Set(new Moving(), "_lookRoot", target);
        // Water level at y −0.5; moving the player to y −5 later puts it well below, which
        // triggers the underwater hint.
        move._swiming = new Swiming { WaterLevel = Vector3.down * 0.5f };
        (move.flying, move._jumping, move.aimIk) = (new Flying(), new Jumping(), ik);
        Set(Set(move, "_sliding", new Sliding()), "_bodyLookIK", go.AddComponent<LookAtIK>());
        go.AddComponent<PlayerStats>().staminaManager = go.AddComponent<PlayerStaminaManager>();
    }

    static void Scenes()
    {
        // The spawn point is given this prefab, and the cutscene test expects a different
        // CharacterMove instance once the player respawns.
        var prefab = Engine.Prefab("Player", Player);
        var slot = Engine.Prefab("Slot", go =>
        {
            var x = go.AddComponent<SimpleUISlot>();
            (x.SlotImage, x.CountText, x.Fill, x.BorderImage) = (Add<Image>("I", go.transform), Add<Text>("C", go.transform), Add<Image>("F", go.transform), Add<Image>("B", go.transform));
            x.Button = go.AddComponent<Button>();
            go.AddComponent<GameButtonSpriteSwap>();
        });
        SceneManager.Register("GameScene", () =>
        {
            // The ground box is centred at y −0.5 with height 1, so its top is at y 0.
            Obj("Ground", null, true, -0.5f).AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);
            var ui = Add<GameUIManager>("GameUI");
            var canvas = Add<GameCanvasUIController>("GameCanvas", ui.transform);
            canvas.Hud = Obj("Hud", canvas.transform);
            _controls = canvas.UserControlls = Add<PlayerControllsUIController>("Controls", canvas.transform);
            // Each named panel exists so that the controls controller has every object it toggles;
            // the joystick's active state is checked at the chest.
            foreach (var p in new[] { "AttackPanel", "UseButton", "BuildPanel", "TouchPad" }) Set(_controls, p, Obj(p, _controls.transform));
            _controls.AutoAttackToggle = Add<Toggle>("Auto", _controls.transform);
            _controls.Joystick = Add<SimpleJoystick>("Joystick", _controls.transform);
            var menu = Add<PlayerCanvasUIController>("PlayerCanvas", ui.transform, false);
            var tab = Add<InventoryTabUIController>("Inventory", menu.transform);
            tab.ButtonIndicator = tab.gameObject.AddComponent<GameButtonIndicator>();
            var items = Add<InventoryUIController>("Items", tab.transform);
            Set(Set(Set(items, "_rootTransform", Obj("Slots", items.transform).transform), "_slotPrefab", slot), "_buttonGroup", items.gameObject.AddComponent<GameButtonGroup>());
            (tab.UIControllers, menu.UIControllers, ui.UIControllers) = (new UIController[] { items }, new UIController[] { tab }, new UIController[] { canvas, menu });
            Add<CutscenesController>("Cutscenes");
            Add<InteractionController>("Interaction");
            Add<InteractionTrigger>("Trigger");
            Set(Add<PlayerSpawn>("Spawn"), "_playerPrefab", prefab);
            Add<UserControl>("UserControl");
            // The player placed directly in the scene, separate from the prefab; the cutscene
            // scene picks it up through CharacterMove.Instance.
            Player(Obj("Player"));
        });
        SceneManager.Register("HelperInterface", () =>
        {
            var helper = Add<HelperController>("Helper");
            var ui = helper.UIController = Add<HelperUIController>("HelperUI", helper.transform);
            var box = Add<RectTransform>("Message", ui.transform, false);
            Set(Set(Set(ui, "_canvas", ui.gameObject.AddComponent<Canvas>()), "_messageRoot", box), "_messageText", _text = Add<Text>("Text", box.transform));
            ui.HighlightBG = Add<RectTransform>("Highlight", ui.transform, false);
            ui.GestureRoot = Add<RectTransform>("Gesture", ui.transform, false);
            Set(ui, "_optionalBlock", _block = Add<Button>("Block", ui.transform, false));
            // Each message's hint text is its own enum name, so tests compare Shown with names
            // such as TutorialPhase2.
            Set(helper, "_configuration", Enum.GetValues(typeof(M)).Cast<M>().Select(m => new HelperMessageData { MessageID = m, Hint = m.ToString() }).ToList());
        });
        SceneManager.Register("NewGameCutscene", () =>
        {
            Add<LocationManager_v2>("Location");
            var c = Add<NewGameCutscene>("Cutscene");
            // Reads the GameScene player, so this scene has to be built after GameScene.
            var player = c.characterMove = CharacterMove.Instance;
            (c.character, c.head, c.Animator) = (player.gameObject, player._firstPersonCamera._cameraTransform.gameObject, player._animator);
            c.characterRoot = Obj("Root", null, true, 0.1f).transform;
            var actor = Add<Player_Scr>("Actor", c.transform);
            actor.anim = player._animator;
            // The chest spot is 4 units ahead on z, where the walk check expects the player to
            // stop.
            Set(Set(Set(c, "_cutscenePlayer", actor), "_chestPlayerPos", Obj("ChestSpot", null, true, 0, 4).transform), "_lookTarget", Obj("Look").transform);
            var chest = Add<DropBase>("Chest");
            // Three of item 14000001 in the chest; the final cutscene check expects a count of 3
            // after two Use presses.
            chest.Initialize(null, false, new[] { new InventoryRecord { Id = 14000001, Count = 3 } }, new SourceDrop[0]);
            Set(Set(Set(c, "_fakeChestWithLoot", chest), "_fakeCanvas", Obj("Fake", c.transform, false)), "_background", Add<Image>("Background", c.transform));
        });
    }

    // A new game up to the walk step, the look step done by swiping.
    static CharacterMove ToWalkStep()
    {
        Scenes();
        SceneManager.LoadScene("GameScene");
        // On a new game, loading GameScene also loads the cutscene scene and shows the look hint
        // first, within 5 seconds.
        Assert.True(Run(() => Shown == "TutorialPhase2", 5));
        Assert.True(SceneManager.GetSceneByName("NewGameCutscene").isLoaded);
        // A held mouse button plus a horizontal touch axis acts as the swipe.
        Input.SetMouseButton(0, true);
        CnInputManager.SetAxis("Screen Touch X", 1);
        // The look hint must stay up through 9.5 seconds of swiping; Run returning false means it
        // did not change in that time.
        Assert.False(Run(() => Shown != "TutorialPhase2", 9.5f));
        // Within one more second the walk hint replaces it and the look step counts as complete.
        Assert.True(Run(() => Shown == "TutorialPhase1", 1) && Helper.IsComplete(M.TutorialPhase2));
        CnInputManager.SetAxis("Screen Touch X", 0);
        return CharacterMove.Instance;
    }

    [Fact]
    public void NewGameCutsceneTeachesEachStepThenRespawnsThePlayer()
    {
        var first = ToWalkStep();
        // Pushing forward walks the player toward the chest.
        CnInputManager.SetAxis("Vertical", 1);
        Assert.True(Run(() => !_controls.Joystick.gameObject.activeSelf));  // at the chest the joystick hides
        Engine.Run(1);  // and a hidden joystick moves nothing
        CnInputManager.SetAxis("Vertical", 0);
        // The player stopped at the chest spot (squared distance under 0.1, about 0.32 units) and
        // the walk step is complete.
        Assert.True((first.transform.position - new Vector3(0, 0, 4)).sqrMagnitude < 0.1f && Helper.IsComplete(M.TutorialPhase1));
        Assert.True(Run(() => Shown == "TutorialPhase3"));
        // Three idle seconds leave the use step open; the Use press below ends it.
        Engine.Run(3);
        Assert.False(Helper.IsComplete(M.TutorialPhase3));
        _controls.Use();
        // Ending the cutscene clears the new-game flag within 10 seconds.
        Assert.True(Run(() => !GlobalGameManager.IsNewGame, 10));
        Engine.Frame();
        Assert.Null(Shown);
        // After the last step the whole tutorial counts as done and phase 4's event has been
        // received.
        Assert.True(Helper.IsTutorialComplete() && NewGameCutscene.IsDone && Helper.EventListener.IsRecieved(E.TutorialPhase4));
        // The first player has been destroyed, so Unity's == null is true, and a respawned one is
        // current.
        Assert.True(first == null && CharacterMove.Instance != null);
        _controls.Use(); // the chest gave its loot once; the stats in play are the new player's
        Assert.Equal((3, CharacterMove.Instance.GetComponent<PlayerStats>()), (DataBaseManager.GameDataBase.GetRecord<InventoryRecord>(x => x.Id == 14000001).Count, PlayerStats.Instance));
    }

    [Fact]
    public void WalkStepEndsAfterSevenSecondsAndDoesNotShowAgain()
    {
        var player = ToWalkStep();
        var start = Time.time;
        // Without walking, the walk hint closes by itself 6.8 to 7.3 seconds after this point.
        Assert.True(Run(() => Shown == null, 10) && Helper.IsComplete(M.TutorialPhase1));
        Assert.InRange(Time.time - start, 6.8f, 7.3f);
        // Reporting the event again after completion must not bring the hint back.
        Helper.EventListener.ReportEvent(E.TutorialPhase1);
        Engine.Run(1);
        Assert.Null(Shown);
        // z below 1 confirms the player never walked, so the timer and not arrival ended the step.
        Assert.True(player.transform.position.z < 1);
    }

    [Fact]
    public void WalkStepWithoutTheCutsceneEndsOnItsTimer()
    {
        // A loaded game with the tutorial not done and no cutscene; the walk hint appears after
        // its event is reported.
        Continue(false);
        Helper.EventListener.ReportEvent(E.TutorialPhase1);
        Assert.True(Run(() => Shown == "TutorialPhase1", 2));
        Input.SetMouseButton(0, true);
        // The step must still complete within 10 seconds without the cutscene.
        Assert.True(Run(() => Helper.IsComplete(M.TutorialPhase1), 10));
    }

    static void Continue(bool tutorialDone = true)
    {
        Scenes();
        // Not a new game, so GameScene loads without the cutscene scene.
        GlobalGameManager.IsNewGame = false;
        // The Where makes the loop empty when tutorialDone is false; otherwise phases 1 to 3 are
        // marked complete through PlayerPrefs keys.
        foreach (var m in new[] { M.TutorialPhase1, M.TutorialPhase2, M.TutorialPhase3 }.Where(_ => tutorialDone))
            PlayerPrefs.SetInt("HELPER_COMPLETE_" + m, 1);
        SceneManager.LoadScene("GameScene");
        Engine.Run(1);
    }

    [Fact]
    public void LoadedGameLoadsTheHelperWithoutTheTutorial()
    {
        Continue(false);
        // The helper interface still loads for a loaded game, yet five seconds pass with no hint.
        Assert.True(SceneManager.GetSceneByName("HelperInterface").isLoaded && Helper.UIController);
        Assert.False(SceneManager.GetSceneByName("NewGameCutscene").isLoaded);
        Engine.Run(5);
        Assert.Null(Shown);
    }

    [Fact]
    public void HintsHighlightTheItemToEquipThenShowUnderwater()
    {
        // Rows are added before the scene loads, so the inventory slots are built with them.
        var inventory = DataBaseManager.GameDataBase.GetCachedTableOrCreate<InventoryRecord>();
        inventory.Add(new InventoryRecord { Id = 11000001, Count = 5 });
        inventory.Add(new InventoryRecord { Id = 12000003, Count = 1 });
        Continue();
        Assert.False(SceneManager.GetSceneByName("NewGameCutscene").isLoaded);
        Assert.Null(Shown);
        GameUIManager.Instance.SetActiveController(N.PlayerCanvasUIController);
        var menu = GameUIManager.Instance.GetController<PlayerCanvasUIController>();
        menu.SetActive(menu.UIControllers[0].gameObject);
        var slots = GameObject.Find("Slots").transform;
        // Slots are spread 100 units apart so that the highlight's position matches exactly one
        // slot.
        for (int i = 0; i < slots.childCount; i++) slots.GetChild(i).localPosition = Vector3.right * 100 * i;
        Engine.Run(0.5f);
        Assert.Equal("HasItemToEquip", Shown);
        // The highlight sits on the second slot.
        Assert.Equal(slots.GetChild(1).position, Helper.UIController.HighlightBG.position);
        // The block button dismisses the hint; returning to the game canvas shows nothing new.
        _block.onClick.Invoke();
        GameUIManager.Instance.SetActiveController(N.GameCanvasUIController);
        Engine.Run(1);
        Assert.Null(Shown);
        // y −5 is below the −0.5 water level set on the player.
        CharacterMove.Instance.transform.position = Vector3.down * 5;
        Assert.True(Run(() => Shown == "PlayerUnderwater", 2));
        _block.onClick.Invoke();
        Engine.Run(1);
        Assert.Null(Shown);
    }

    [Fact]
    public void UseStepRunAgainWaitsForANewPress()
    {
        Continue();
        var done = 0;
        // The action's callback counts completions.
        var step = new HelperSystem.Actions.ActionTutorialPhase4(_ => done++);
        step.Execute();
        _controls.Use();
        Assert.True(Run(() => done == 1, 2));
        // Run again: the press that ended the first run is not reused, so nothing completes within
        // a second until Use is pressed again.
        step.Execute();
        Assert.False(Run(() => done == 2, 1));
        _controls.Use();
        Assert.True(Run(() => done == 2, 2));
    }

    [Theory]
    [InlineData(true, true, true, false, "GameScene", true)]
    [InlineData(false, true, true, false, "GameScene", false)]
    [InlineData(true, false, true, false, "GameScene", false)]
    [InlineData(true, false, false, false, "GameScene", true)]
    [InlineData(true, true, true, true, "GameScene", false)]
    [InlineData(true, true, true, false, "GlobalMap", false)]
    public void NoInterfaceHintChecks(bool reported, bool tutorialDone, bool checkTutorial, bool menu, string scene, bool expected)
    {
        Continue(tutorialDone);
        if (reported) Helper.EventListener.ReportEvent(E.TutorialPhase4);
        if (menu) GameUIManager.Instance.SetActiveController(N.PlayerCanvasUIController);
        // Across these rows the result is true when the event came, no menu is open, the named
        // scene is the one in play, and the tutorial is done or not checked.
        Assert.Equal(expected, new ConditionNoInterface(M.WorkbenchWoodPlaced, scene, E.TutorialPhase4, checkTutorial).IsAvailable());
    }

    [Fact]
    public void TutorialStepsNeedTheirEventAndPhase3TheActiveScene()
    {
        Continue(false);
        SceneManager.Register("GlobalMap", () => { });
        // GlobalMap is loaded next to GameScene and then made the active scene.
        SceneManager.LoadScene("GlobalMap", LoadSceneMode.Additive);
        Engine.Frame();
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("GlobalMap"));
        Helper.EventListener.ReportEvent(E.TutorialPhase1);
        Helper.EventListener.ReportEvent(E.TutorialPhase3);
        // Phase 1 is available once its event came; phase 2's event never came.
        Assert.True(new ConditionTutorialPhase1().IsAvailable());
        Assert.False(new ConditionTutorialPhase2().IsAvailable());
        // Phase 3's event came, but it stays unavailable while GlobalMap is active and becomes
        // available once GameScene is active.
        Assert.False(new ConditionTutorialPhase3().IsAvailable());
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("GameScene"));
        Assert.True(new ConditionTutorialPhase3().IsAvailable());
        // CleanTutorial makes both available phases unavailable again.
        Helper.CleanTutorial();
        Assert.False(new ConditionTutorialPhase1().IsAvailable() || new ConditionTutorialPhase3().IsAvailable());
    }
}
