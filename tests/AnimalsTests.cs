/*
 * Exercises the game's animal AI, taming and feeding, the boat and the global map in scenes built
 * in code. Helpers create objects inactive or disabled so a test can fill the fields a component
 * reads before it wakes, and switch them on afterwards. Set fills a named member and returns the
 * same object, which is why its calls nest. Each test advances game time with Engine.Frame, Run or
 * RunUntil and then asserts on what the game code left behind. Random.InitState(1) before a group
 * activates fixes how many boars it spawns.
 */
using System;
using System.Linq;
using System.Reflection;
using CnControls;
using GALMEZA.Game.AI;
using GALMEZA.Game.Events;
using GALMEZA.Game.Farm.UI;
using GALMEZA.Game.GlobalMap;
using GALMEZA.Game.Interact;
using GALMEZA.Game.SaveLoadModule;
using Game.DataBase;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// Animals, taming and feeding, the boat, the global map and its game event.
public class AnimalsTests : GameTest
{
    /// <summary>
    /// Creates a named object that holds one component and returns the component. With a parent,
    /// the object is attached with worldPositionStays false, so its zero local placement puts it at
    /// the parent's position.
    /// </summary>
    static T Add<T>(string name, Component parent = null) where T : Component
    {
        var go = new GameObject(name);
        if (parent) go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Starts inactive, so components added to it stay unwoken until the test has filled their
    /// fields and calls SetActive(true).
    /// </summary>
    static GameObject Off(string name) { var go = new GameObject(name); go.SetActive(false); return go; }

    // The player as a target; its stats tick needs the whole rig, so it is off.
    static PlayerStats Player(Vector3 at)
    {
        var s = Add<CapsuleCollider>("Player").gameObject.AddComponent<PlayerStats>();
        (s.transform.position, s.enabled) = (at, false);
        return s;
    }

    static GameObject Prefab(string kind) => Engine.Prefab(kind, p =>
    {
        new GameObject("Model").transform.SetParent(p.transform);
        p.AddComponent<CapsuleCollider>();
        p.AddComponent<SmartAI>()._Behaviour = p.AddComponent<SmartAIBehaviour>();
    });

    /// <summary>
    /// Registered under the path TameCanvas so game code can load it from Resources. H is added
    /// before F, so the hunger image (F, in _hunger) is the second Image child, which the taming
    /// test reads at index 1.
    /// </summary>
    static void TameCanvas() => Resources.Register("TameCanvas", Engine.Prefab("TameCanvas", g =>
        Set(Set(g.AddComponent<SmartAITameUIController>(), "_health", Add<Image>("H", g.transform)), "_hunger", Add<Image>("F", g.transform))));

    /// <summary>
    /// The group sits at (30, 0, 30) and spawns only boars. Callers keep its object inactive until
    /// the seed and any fields are set.
    /// </summary>
    static SmartAIGroup Boars(GameObject go)
    {
        go.transform.position = new Vector3(30, 0, 30);
        var group = go.AddComponent<SmartAIGroup>();
        group.possibleCreeps = new[] { Prefab("Boar") };
        return group;
    }

    static SmartAI Lone(string kind, float x) => Object.Instantiate(Prefab(kind), new Vector3(x, 0, 0), Quaternion.identity).GetComponent<SmartAI>();
    static States StateOf(SmartAI ai) => ai._Behaviour.StateMachine.GetCurrentState();

    /// <summary>
    /// The player stands 6 units east of the group. The test follows one group through spawning,
    /// targeting, attacking, a wound, the death of every member and the respawn.
    /// </summary>
    [Fact]
    public void GroupSpawnsHuntsDiesAndRespawns()
    {
        var (player, go) = (Player(new Vector3(36, 0, 30)), Off("Boars"));
        var group = Boars(go);
        UnityEngine.Random.InitState(1);
        go.SetActive(true);
        Engine.Run(0.2f);
        // The first spawned member leads. Every member, the leader included, reports the leader's
        // transform as Leader.
        var leader = group.Ai[0];
        Assert.True(group.Ai.Count > 1);
        Assert.All(group.Ai, a => Assert.Equal((100, leader.transform), (a.Data.MaxHealth, a.Leader)));
        Engine.Run(4.5f);
        Assert.All(group.Ai, a => Assert.Same(player, a.TargetObject));
        Assert.True(Engine.RunUntil(() => StateOf(leader) == States.Attack, 10));
        Engine.Run(3);
        Assert.InRange(player.Health.CurrentValue, 300, 390);

        var speed = leader.NavAgent.speed;
        // A 25-point hit must cut the agent's speed to three quarters, checked to three decimals;
        // for example, 4 becomes 3.
        leader.GetDamage(25, 0, player.transform);
        Assert.Equal(speed * 0.75f, leader.NavAgent.speed, 3);
        var members = group.Ai.ToList();
        foreach (var a in members) a.GetDamage(1000, 0, player.transform);
        Engine.Frame();
        Assert.All(members, a => Assert.Equal(States.Die, StateOf(a)));
        // After 11 s the dead have left group.Ai and their objects are off. The local members list
        // still holds them, so the respawn can be counted against it.
        Engine.Run(11, 0.25f);
        Assert.True(group.Ai.Count == 0 && members.All(a => !a.gameObject.activeSelf));
        // One more SpawnTime restores the old size. The check is on the count, not on which
        // objects came back.
        Engine.Run(leader.Data.SpawnTime, 0.25f);
        Assert.Equal(members.Count, group.Ai.Count); // one back a pass, the first after SpawnTime
        var back = group.Ai[0];
        Engine.Run(2.5f);
        Assert.True(back.IsHitable && back.TargetObject == player);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// The seed gives two boars. A delayed respawn called directly must add a third boar and must
    /// not reset the wounded one's 50 health; the upper bound of 51 allows one point of drift.
    /// </summary>
    [Fact]
    public void DelayedRespawnAddsAMemberAndLeavesTheOthersAsTheyAre()
    {
        var go = Off("Boars");
        var group = Boars(go);
        UnityEngine.Random.InitState(1); // two boars
        go.SetActive(true);
        Engine.Run(0.5f);
        var hurt = group.Ai[1];
        hurt.Health.CurrentValue = 50;
        group.UpdateDelayRespawn(1, 0);
        Assert.Equal(3, group.Ai.Count);
        Assert.InRange(hurt.Health.CurrentValue, 50, 51);
    }

    [Fact]
    public void FollowerGivenItsLeaderTakesTheLeadersTarget()
    {
        // The follower, 7 units from the player, gets its leader only after the first frame has
        // woken both. It must then pick up the target its leader finds.
        var (player, leader, follower) = (Player(new Vector3(5, 0, 0)), Lone("Boar", 0), Lone("Boar", -2));
        Engine.Frame();
        follower.Leader = leader.transform;
        Engine.Run(4.5f);
        Assert.Same(player, leader.TargetObject);
        Assert.Same(player, follower.TargetObject);
    }

    [Fact]
    public void SpeedEasesAgainAfterTheAnimalIsSwitchedOffMidEase()
    {
        var (player, boar) = (Player(new Vector3(30, 0, 0)), Lone("Boar", 0));
        Engine.Frame();
        boar.TargetObject = player; // pursued at the run speed
        Engine.Run(0.2f);
        // The boar is switched off and on again 0.2 s into its speed change. Three seconds later
        // its agent must still reach RunSpeed, compared to one decimal.
        boar.gameObject.SetActive(false);
        boar.gameObject.SetActive(true);
        Engine.Run(3);
        Assert.Equal(boar.Data.RunSpeed, boar.NavAgent.speed, 1);
    }

    [Fact]
    public void WeakAnimalIsTamedWithFeedFollowsHungersAndIsFed()
    {
        // The game UI down to the panel that takes the feed, and the tame canvas prefab.
        var root = Off("GameUI");
        var manager = root.AddComponent<GameUIManager>();
        var canvas = Add<PlayerCanvasUIController>("Menu", manager);
        var tab = Add<InventoryTabUIController>("Tab", canvas);
        var farm = Add<FarmUIController>("Farm", tab);
        (tab.ButtonIndicator, farm.ActionButton, farm.titleText) = (Add<GameButtonIndicator>("I", tab), Add<Button>("Place", farm), Add<Text>("T", farm));
        Set(Set(farm, "_rootTransform", farm.transform), "_slotPrefab", Engine.Prefab("Slot", g => g.AddComponent<SimpleUISlot>()));
        (manager.UIControllers, canvas.UIControllers, tab.UIControllers) = (new UIController[] { canvas }, new UIController[] { tab }, new UIController[] { farm });
        TameCanvas();
        root.SetActive(true);

        var (player, boar) = (Player(Vector3.zero).gameObject.AddComponent<PlayerAttack>(), Lone("Boar", 5));
        var tame = boar.SmartAiTame;
        Engine.Run(0.5f);
        // Boars have 100 max health, so 95 damage leaves 5 %. That is under the 10 % taming line
        // in TamingConditions, so Use opens the farm panel to take the feed.
        boar.GetDamage(95, 0, player.transform);
        tame.Use();
        Assert.True(farm.gameObject.activeInHierarchy);
        var (feed, slot) = (new InventoryRecord { Id = 16000001, Name = "AnimalFeed", Count = 2 }, Add<SimpleUISlot>("FeedSlot"));
        // The slot holding two feeds becomes the current inventory record, after which the place
        // button must be interactable.
        slot.SetCallback(feed, null);
        InventoryUIController.InventoryRecord = slot;
        Assert.True(farm.ActionButton.interactable);
        // Placing uses one of the two feeds, tames the boar and brings its health back to full.
        farm.InitializeFarm();
        Assert.True(feed.Count == 1 && tame.IsTamed && boar.Health.Percents == 1);

        // The player moves 20 units away. The tamed boar must walk after it and settle 2 to 4
        // units short.
        player.transform.position = new Vector3(-20, 0, 0);
        Engine.Run(10);
        Assert.Equal(States.Tame, StateOf(boar));
        Assert.InRange(Vector3.Distance(boar.transform.position, player.transform.position), 2, 4);
        // 150 s of game time lowers hunger from full to between 70 and 80. The hunger bar on the
        // boar's canvas must show the same fraction.
        Engine.Run(150, 0.5f);
        var hunger = tame.Hunger.CurrentValue;
        Assert.InRange(hunger, 70, 80);
        Assert.Equal(tame.Hunger.Percents, boar.GetComponentInChildren<SmartAITameUIController>().GetComponentsInChildren<Image>()[1].fillAmount, 2);
        // A tamed boar under 80 % hunger takes the feed, which adds 20 to its hunger.
        tame.Use();
        Assert.Equal(hunger + 20, tame.Hunger.CurrentValue, 2);
        Assert.Empty(Engine.Exceptions);
        (SmartAITame.CurrentTame, InventoryUIController.InventoryRecord) = (null, null); // statics outlive the scene
    }

    [Fact]
    public void TameableAnimalDoesNotEvade_StaysWithinUseReach()
    {
        // StatePriority shows a boar at 15 health evading. A boar the player leaves at 5 % is
        // tameable instead, so it must neither evade nor wander more than 3 units from the player.
        var (player, boar) = (Player(new Vector3(5, 0, 0)), Lone("Boar", 0));
        Engine.Run(0.5f);
        boar.GetDamage(95, 0, player.transform);
        Engine.Run(6);
        Assert.True(boar.SmartAiTame.TameEnabled && StateOf(boar) != States.Evade);
        Assert.InRange(Vector3.Distance(boar.transform.position, player.transform.position), 0, 3);
    }

    // A game scene as the slot finds it: the slot, the player and the boars (their save id set on the group).
    static SmartAIGroup SavedGame()
    {
        Add<SaveController>("SaveController");
        Player(Vector3.zero).gameObject.AddComponent<PlayerAttack>();
        TameCanvas();
        var go = Off("Boars");
        var group = Boars(go);
        // _instanceSave is filled before activation, so the group has its save id when it wakes.
        Set(group, "_instanceSave", go.AddComponent<InstanceSave>());
        go.SetActive(true);
        Engine.Run(0.5f);
        return group;
    }

    [Fact]
    public void TamedMemberStaysTameWhenItsGroupChoosesANewLeader()
    {
        UnityEngine.Random.InitState(1); // two boars
        var group = SavedGame();
        var (leader, tame) = (group.Ai[0], group.Ai[1].SmartAiTame);
        // The second boar is tamed and then the leader is killed. The 12 s that follow let the
        // dead leader leave the group.
        tame.Tame();
        leader.GetDamage(1000, 0, PlayerStats.Instance.transform);
        Engine.Run(12, 0.25f); // the dead leader leaves the group
        Assert.True(tame.IsTamed);
    }

    [Fact]
    public void TamedGroupLeaderLeadsNoWildMember()
    {
        UnityEngine.Random.InitState(1); // two boars
        var group = SavedGame();
        var (leader, wild) = (group.Ai[0], group.Ai[1]);
        Assert.Same(leader.transform, wild.Leader);
        // Once its leader is tamed, the wild member must lead itself by the next frame.
        leader.SmartAiTame.Tame();
        Engine.Frame();
        Assert.Same(wild.transform, wild.Leader);
    }

    [Fact]
    public void TamedAnimalSavedWithTheSlotComesBackTameAndFollows()
    {
        var tame = SavedGame().Ai[0].SmartAiTame;
        tame.Tame();
        (tame.Health.CurrentValue, tame.Hunger.CurrentValue) = (60, 70);
        // The tamed boar's health of 60 and hunger of 70 are saved with the slot. Quit and Reset
        // end the run, and persistentDataPath points back at the test's folder so that the next
        // SavedGame reads what was written.
        SaveController.Instance.SaveAll(SaveController.GlobalSaveId);
        Application.Quit(); Engine.Reset(); Application.persistentDataPath = DataPath; // a new run loads the slot
        // The rebuilt scene must hold exactly one tamed boar with the saved values. Hunger is
        // rounded because it keeps falling while the scene runs.
        var back = Assert.Single(SavedGame().Ai, a => a.SmartAiTame.IsTamed);
        Assert.Equal((60, 70), ((int)back.Health.CurrentValue, (int)Math.Round(back.SmartAiTame.Hunger.CurrentValue)));
        Engine.Run(10);
        Assert.Equal(States.Tame, StateOf(back));
        Assert.InRange(Vector3.Distance(back.transform.position, PlayerStats.Instance.transform.position), 2, 4);
        Assert.Empty(Engine.Exceptions);
    }

    [Theory] // another kind outside the group is an enemy; its own kind, a group mate or the dead are not
    [InlineData("Wolf", false, 100, true)]
    [InlineData("Boar", false, 100, false)]
    [InlineData("Wolf", true, 100, false)]
    [InlineData("Wolf", false, 0, false)]
    public void EnemyChoice(string kind, bool groupMate, float health, bool enemy)
    {
        var (boar, other) = (Lone("Boar", 0), Lone(kind, 3));
        Engine.Frame();
        // The shared group lives on an inactive object, so the group itself never runs. Health 0
        // makes the other animal dead. For example, a wolf 3 units away with 100 health and no
        // shared group is the boar's closest enemy.
        if (groupMate) boar.Group = other.Group = Off("Group").AddComponent<SmartAIGroup>();
        other.Health.CurrentValue = health;
        // The enemy filter is given every collider within 10 units of the origin, both animals
        // included.
        boar.EnemyesClearing(Physics.OverlapSphere(Vector3.zero, 10));
        Assert.Equal(enemy, boar.ClosestEnemy() == other);
    }

    [Theory] // Evade > Attack > Pursue > Patrol; a target in the water is not pursued
    [InlineData(100, 1, 0, States.Attack)]
    [InlineData(15, 1, 0, States.Evade)]
    [InlineData(100, 8, 0, States.Pursue)]
    [InlineData(100, 8, -1, States.Patrol)]
    public void StatePriority(float health, float distance, float y, States expected)
    {
        var (player, boar) = (Player(new Vector3(distance, y, 0)), Lone("Boar", 0));
        // The first frame wakes both. The second runs after health and target are set, so the
        // state machine chooses from them. For example, health 15 at distance 1 gives Evade, not
        // Attack.
        Engine.Frame();
        (boar.Health.CurrentValue, boar.TargetObject) = (health, player);
        Engine.Frame();
        Assert.Equal(expected, StateOf(boar));
    }

    [Theory] // tame when weak (<10%), alive and wild; feed when tamed and weak (<20%) or hungry (<80%)
    [InlineData(5, false, 100, IconPath.CollarIcon)]
    [InlineData(50, false, 100, IconPath.TakeIcon)]
    [InlineData(0, false, 100, IconPath.TakeIcon)]
    [InlineData(15, true, 100, IconPath.FeedIcon)]
    [InlineData(50, true, 70, IconPath.FeedIcon)]
    [InlineData(50, true, 90, IconPath.TakeIcon)]
    public void TamingConditions(float health, bool tamed, float hunger, IconPath icon)
    {
        var (player, boar) = (Player(Vector3.zero).gameObject.AddComponent<PlayerAttack>(), Lone("Boar", 5));
        Engine.Frame();
        // Making the player the Leader marks the boar as tamed for these rows. For example, 15
        // health when tamed is under 20 %, which gives FeedIcon. A wild boar at 0 health is dead,
        // which gives TakeIcon.
        if (tamed) boar.Leader = player.transform;
        (boar.Health.CurrentValue, boar.SmartAiTame.Hunger.CurrentValue) = (health, hunger);
        Assert.Equal(icon, boar.SmartAiTame.IconName);
    }

    // The player (its movers need the whole rig, so they are off) and a floating boat.
    static BoatController Boat(Vector3 player)
    {
        // The player object is switched off while CharacterMove is added and given its look target
        // and head camera. It is then switched back on, so the mover wakes with both in place.
        var go = Player(player).gameObject;
        go.SetActive(false);
        var move = go.AddComponent<CharacterMove>();
        (move.enabled, move._targetManager) = (false, new TargetManager { _targetRoot = Add<Transform>("LookTarget") });
        move._firstPersonCamera = new FirstPersonCamera { _cameraTransform = Add<Camera>("Head", move).transform };
        go.SetActive(true);
        go = Off("Boat");
        var boat = Set(go.AddComponent<BoatController>(), "_boxCollider", go.AddComponent<BoxCollider>());
        (boat._agent, boat.BoatRigidbody.useGravity, boat.BoatRigidbody.drag) = (go.AddComponent<NavMeshAgent>(), false, 1);
        go.SetActive(true);
        return boat;
    }

    /// <summary>
    /// Holds the button down for one frame and then releases it for one frame, so game code sees
    /// both a press and a release.
    /// </summary>
    static void Tap(string button, Vector2 at = default)
    {
        CnInputManager.SetButton(button, true, at);
        Engine.Frame();
        CnInputManager.SetButton(button, false, at);
        Engine.Frame();
    }

    static BoatManager Manager()
    {
        var m = Add<BoatManager>("BoatManager");
        m._PointerRoot = Add<FollowTarget>("Pointer");
        return m;
    }

    [Fact]
    public void TapsPushTheBoatTowardTheAimAndItSlows()
    {
        // After 0.2 s the manager must hold the boat, and the player, standing 1 unit up, must be
        // parented to it.
        var (boat, _, manager) = (Boat(Vector3.up), Add<UserControl>("UserControl"), Manager());
        var player = CharacterMove.Instance;
        Engine.Run(0.2f);
        Assert.True(manager.BoatController == boat && player.transform.parent == boat.transform);
        // Yaw 90 aims along +x. Two taps must turn the boat part of the way toward that heading,
        // carry it more than 1 unit east, and have the pointer follow it.
        player._targetManager._targetRoot.rotation = Quaternion.Euler(0, 90, 0);
        for (var i = 0; i < 2; i++) Tap("Screen Touch");
        Engine.Run(3);
        Assert.InRange(boat.transform.eulerAngles.y, 45, 90.1f);
        Assert.True(boat.transform.position.x > 1 && boat.transform.position == manager._PointerRoot.transform.position);
        // Drag must bring the boat almost to rest within 15 s.
        Engine.Run(15);
        Assert.True(boat.BoatRigidbody.velocity.magnitude < 0.05f);

        var x = boat.transform.position.x;
        // The player is turned to face backwards relative to the boat. One tap must then push the
        // boat at least 0.5 units back toward -x.
        player.transform.rotation = boat.transform.rotation * Quaternion.Euler(0, 180, 0);
        Tap("Screen Touch");
        Engine.Run(2);
        Assert.True(boat.transform.position.x < x - 0.5f);
    }

    /// <summary>
    /// Builds the map side: a camera pitched 60° down, the map controller, its UI and info panel,
    /// and one medium-danger island at (1800, 0, 1200) with a 200 by 200 collider child offset by
    /// (100, 0, 100). It also adds the path manager with its line, material and timer text.
    /// </summary>
    static void MapSide()
    {
        var (cam, map, ui) = (Add<Camera>("MapCamera"), Add<GlobalMapController>("GlobalMap"), Add<GlobalMapUIController>("MapUI"));
        (cam.transform.rotation, ui.Panel) = (Quaternion.Euler(60, 0, 0), Add<Transform>("MapPanel", ui).gameObject);
        (map.camera, map.CameraTransform, map.PointerTransform) = (cam, cam.transform, Manager()._PointerRoot.transform);
        var info = map.infoPanel = Add<InfoPanelUIController>("InfoPanel", ui.Panel.transform);
        (info.NameText, info.PvpText, info.resourcesRoot) = (Add<Text>("Name", info), Add<Text>("Pvp", info), Add<Transform>("Res", info));
        (info.prefab, info._swimPanel, info._tipPanel) = (Engine.Prefab("Slot", g => g.AddComponent<SimpleUISlot>()), new GameObject("Swim"), new GameObject("Tip"));
        var (island, box) = (Add<IslandInfo>("WolfIsland"), Add<BoxCollider>("Collider"));
        (island.transform.position, island.danger, island.pointer) = (new Vector3(1800, 0, 1200), IslandInfo.Danger.Medium, Add<PointerUIController>("Pointer", island));
        (island.pointer.pointerImage, island.collider, box.gameObject.layer, box.size) = (Add<Image>("Image", island.pointer), box.gameObject, 28, new Vector3(200, 10, 200));
        box.transform.SetParent(island.transform);
        box.transform.localPosition = new Vector3(100, 0, 100);
        var path = Add<PathManager>("PathManager");
        Set(Set(Set(path, "_renderer", path.gameObject.AddComponent<LineRenderer>()), "_material", new Material(Shader.Find("Standard"))), "_timer", Add<Text>("Timer", path));
    }

    [Fact]
    public void MapOpensPicksAnIslandTravelsAndReturns()
    {
        // The game scene (boat, player, tips, game UI); its boat opens the map.
        SceneManager.Register("GlobalMap", MapSide);
        SceneManager.Register("GameScene", () =>
        {
            Boat(new Vector3(5, 0, 0)).transform.position = new Vector3(0, 0, -20);
            Set(Add<TipsController>("Tips"), "_tipText", Add<Text>("TipText"));
            var game = Add<GameUIManager>("GameUI");
            game.UIControllers = new[] { Add<UIController>("GameCanvas", game) };
            game.UIControllers[0].ControllerName = GameUIManager.ControllerNames.GameCanvasUIController;
        });
        // LoadScene only queues the load, so the 0.5 s run that follows is what builds the game
        // scene.
        SceneManager.LoadScene("GameScene");
        Engine.Run(0.5f);
        var boat = Object.FindObjectOfType<BoatController>();
        // Using the boat opens the map. Three seconds later the map panel and camera must be up
        // and the player's head camera off.
        boat.Use();
        Engine.Run(3);
        var (ui, map) = (Object.FindObjectOfType<GlobalMapUIController>(), GlobalMapController.Instance);
        var (head, info, wolf) = (CharacterMove.Instance._firstPersonCamera._cameraTransform.gameObject, map.infoPanel, GameObject.Find("WolfIsland").GetComponent<IslandInfo>());
        var timer = Object.FindObjectOfType<PathManager>().GetComponentInChildren<Text>();
        Assert.True(ui.Panel.activeInHierarchy && map.camera.gameObject.activeSelf && !head.activeSelf);

        // Tapping at the island collider's screen position selects the island and fills the info
        // panel.
        Tap("Map Screen Touch", map.camera.WorldToScreenPoint(wolf.collider.transform.position));
        Assert.True(info.gameObject.activeSelf && info._swimPanel.activeSelf);
        Assert.Equal(("Wolf Island", "Enabled", 1), (info.NameText.text, info.PvpText.text, info.resourcesRoot.childCount));
        Assert.Equal(wolf.colors[2], wolf.pointer.pointerImage.color);

        // 20 energy at 1 per 1.2 s lasts 24 s. After 24.5 s the energy must be spent and the agent
        // down to the drifting speed of 1.
        PlayerStats.Instance.Energy.CurrentValue = 20;
        info.SwimButton(false); // powered: speed 50 for 1 energy a 1.2 s, then drifting at 1
        // The timer shows whole seconds at speed 50; for example, 1030 units left gives 20 s.
        var eta = TimeSpan.Parse(timer.text).TotalSeconds;
        Assert.Equal((int)(boat._agent.remainingDistance / 50), eta);
        Engine.Run(24.5f, 0.25f);
        Assert.Equal((0f, 1f), (PlayerStats.Instance.Energy.CurrentValue, boat._agent.speed));
        // While drifting at speed 1, the timer reads about the remaining distance in seconds, and
        // at most 1 below it.
        Assert.InRange(TimeSpan.Parse(timer.text).TotalSeconds, boat._agent.remainingDistance - 1, boat._agent.remainingDistance);
        PlayerStats.Instance.Energy.CurrentValue = 100;
        info.SetInfo(wolf);
        info.SwimButton(false);
        // With full energy the trip must end within 120 s, which switches the timer off. The boat
        // must then lie 19 to 21 units from the island's position plus half its size.
        Assert.True(Engine.RunUntil(() => !timer.enabled, 120, 0.25f));
        Engine.Run(1);
        Assert.InRange((boat.transform.position - wolf.transform.position - wolf.size / 2).magnitude, 19, 21);
        Assert.True(PlayerStats.Instance.Energy.CurrentValue < 100 && boat._durability.CurrentValue < 100);

        // Going back must close the map panel and camera and bring back the head camera and the
        // game canvas.
        ui.BackToGame();
        Engine.Run(1);
        Assert.True(!ui.Panel.activeSelf && !map.camera.gameObject.activeSelf && head.activeSelf && GameObject.Find("GameCanvas").activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TripEndsWhenTheBoatLeavesMidTrip()
    {
        // Here the map is built straight into the current scene, with no scene load.
        MapSide();
        var boat = Boat(new Vector3(5, 0, 0));
        Engine.Run(0.5f);
        var (info, wolf) = (GlobalMapController.Instance.infoPanel, GameObject.Find("WolfIsland").GetComponent<IslandInfo>());
        var timer = Object.FindObjectOfType<PathManager>().GetComponentInChildren<Text>();
        info.SetInfo(wolf);
        info.SwimButton(false);
        Assert.True(timer.enabled);
        // The boat is switched off mid-trip and dropped from the manager. The trip must end, which
        // shows as the timer going off.
        boat.gameObject.SetActive(false);
        BoatManager.Instance.SetActive(boat, false); // a boat switched off leaves the manager
        Engine.Run(1);
        Assert.False(timer.enabled);
        Assert.Empty(Engine.Exceptions);
    }

    [Theory] // panning and zooming stop at the map's edges
    [InlineData(1, -1, 0, 100, 1800)]
    [InlineData(-1, 1, 1, 2800, 100)]
    public void MapCameraStaysInBounds(float x, float y, float zoom, float cx, float cz)
    {
        SceneManager.Register("GlobalMap", MapSide);
        SceneManager.LoadScene("GlobalMap");
        // One frame runs the queued load.
        Engine.Frame();
        CnInputManager.SetAxis("Screen Touch X", x);
        CnInputManager.SetAxis("Screen Touch Y", y);
        // The slider only carries the zoom value handed to ScaleValueChanged; its default range is
        // 0 to 1.
        var slider = Add<Slider>("Zoom");
        slider.value = zoom;
        Object.FindObjectOfType<GlobalMapUIController>().ScaleValueChanged(slider);
        Engine.Run(10);
        var cam = GlobalMapController.Instance.CameraTransform;
        // The camera's look point lies 200 + 1600 × zoom ahead (1800 at zoom 1). After 10 s of
        // held panning it must sit on the expected map corner, within 0.1.
        Assert.True((cam.position + cam.forward * (200 + 1600 * zoom) - new Vector3(cx, 0, cz)).magnitude < 0.1f);
    }
}
