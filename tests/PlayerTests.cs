/*
 * Drives the player through the engine. Player() builds the whole player object while it is
 * inactive and wires its movement, stats, attack, equip and level components and the tips text. It
 * then activates the object and runs frames until the stats tick starts. Each test changes stats,
 * inventory records or input, advances time with Run in quarter-second frames, and checks stats,
 * UI fields and animator parameters. Items enter as DataBaseManager records and through the
 * context menu's Eat, Equip and TakeSupply. Weapon tests go through Swing, which places a target
 * and presses the screen touch. Static events and PlayerAttack.AutoAttack are unhooked or reset
 * inside the test that sets them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CnControls;
using Game.DataBase;
using GameItems;
using GALMEZA.Game.SaveLoadModule;
using GALMEZA.Game.UI;
using GALMEZA.Game.UI.Player;
using RootMotion.FinalIK;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The player joined as the game scene joins it (one object, its components), ground below, 4 frames a second.
public class PlayerTests : GameTest
{
    /// <summary>
    /// Set by Player(); they stay null in tests that never call it.
    /// </summary>
    CharacterMove Move; PlayerStats Stats; Animator Anim; PlayerAttack Attack; Text Tip;
    /// <summary>
    /// Read fresh on each use, so a value taken before Run can be compared with one taken after.
    /// </summary>
    float HP => Stats.Health.CurrentValue;
    /// <summary>
    /// The context-menu singleton through which tests eat, equip and take supplies.
    /// </summary>
    static ContextMenuUIController Menu => ContextMenuUIController.Instance;
    /// <summary>
    /// When on is false the object is deactivated before anything is added, so components added
    /// later do not wake until SetActive(true). The position is local to p, or world when p is
    /// null.
    /// </summary>
    static GameObject Obj(string n, Transform p = null, float y = 0, float z = 0, bool on = true) { var g = new GameObject(n); g.SetActive(on); g.transform.SetParent(p, false); g.transform.localPosition = new Vector3(0, y, z); return g; }
    static T Add<T>(string n, Transform p = null, float y = 0, float z = 0) where T : Component => Obj(n, p, y, z).AddComponent<T>();
    /// <summary>
    /// Advances s seconds in 0.25 s frames, so Run(1) is four frames.
    /// </summary>
    static void Run(float s) => Engine.Run(s, .25f);
    /// <summary>
    /// Looks up the stored record by Id; tests use it to read counts after the game has changed
    /// them.
    /// </summary>
    static InventoryRecord Rec(int id) => DataBaseManager.GameDataBase.GetRecord<InventoryRecord>(x => x.Id == id);
    /// <summary>
    /// Adds n of an item through AddInventoryRecords and returns the record found in the database
    /// rather than the one passed in.
    /// </summary>
    static InventoryRecord Item(int id, int n) { DataBaseManager.Instance.AddInventoryRecords(new List<InventoryRecord> { new InventoryRecord { Id = id, Count = n } }); return Rec(id); }

    /// <summary>
    /// Builds the player at height y, 0.1 m above the ground by default, together with the ground,
    /// item prefabs, singletons and tips text it needs.
    /// </summary>
    GameObject Player(float y = .1f)
    {
        // Registers every item prefab under Items/. Arrow and Bullet get an ArrowScript; the rest
        // get a DropBase.
        foreach (var n in new[] { "Axe", "Bow", "Pistol", "Spear", "Bucket", "Arrow", "Bullet" })
            Resources.Register("Items/" + n, Engine.Prefab(n, g => { if (n == "Arrow" || n == "Bullet") g.AddComponent<ArrowScript>(); else g.AddComponent<DropBase>(); }));
        // A 100 m box centred at y -0.5 with height 1, so its top is at y 0 and a player placed at
        // 0.1 settles at once.
        Add<BoxCollider>("Ground", null, -.5f).size = new Vector3(100, 1, 100);
        // Singletons that are reached later through SaveController.Instance and
        // UserControl.Instance.
        Add<SaveController>("Save"); Add<UserControl>("UserControl");
        DataBaseManager.GameDataBase.GetCachedTableOrCreate<InventoryRecord>(); // opened in this test's folder
        var tips = Obj("Tips", null, 0, 0, false);
        // The tip text is assigned while the object is still inactive, so TipsController wakes
        // with it in place; Tip lets tests read the last tip shown.
        Set(tips.AddComponent<TipsController>(), "_tipText", Tip = tips.AddComponent<Text>()); tips.SetActive(true);
        // The player stays inactive until every field below is assigned, so no component's Awake
        // or OnEnable sees a half-wired object.
        var go = Obj("Player", null, y, 0, false);
        // A centre at 1 m, with the default 2 m height, puts the bottom of the capsule at the
        // object's origin.
        var cc = go.AddComponent<CharacterController>(); cc.center = Vector3.up; cc.radius = .3f;
        Anim = go.AddComponent<Animator>();
        // Look is at eye height 1.6 m, and Aim is 10 m ahead of it; the first-person camera and
        // Attack.ArrowTarget both use Aim.
        var look = Obj("Look", go.transform, 1.6f); var aim = Obj("Aim", look.transform, 0, 10);
        var head = Obj("Head", go.transform, 1.6f); head.tag = "MainCamera"; head.AddComponent<Camera>();
        // Set returns its target, so the calls chain. The IK manager gets the animator, a LimbIK
        // for each hand and an empty aim-IK table.
        var ik = Set(Set(Set(Set(go.AddComponent<HandsIKManager>(), "_animator", Anim), "_leftHand", go.AddComponent<LimbIK>()), "_rightHand", go.AddComponent<LimbIK>()), "aimIk", new PairAimIkAttackType[0]);
        Move = go.AddComponent<CharacterMove>();
        // The movement modes are plain objects held by CharacterMove, and each one is given only
        // the transforms it reads.
        Move._targetManager = new TargetManager { _targetRoot = look.transform };
        Move._firstPersonCamera = Set(new FirstPersonCamera { _cameraTransform = head.transform }, "_target", aim.transform);
        Move.moving = Set(new Moving(), "_lookRoot", look.transform);
        // Water 5 m below the ground keeps swimming off; tests raise it to 10 m above to start
        // swimming.
        Move._swiming = new Swiming { WaterLevel = Vector3.down * 5 };
        Move.flying = new Flying(); Move._jumping = new Jumping();
        // _sliding and _bodyLookIK are private and set by reflection; aimIk takes the IK manager
        // built above.
        Set(Set(Move, "_sliding", new Sliding()), "_bodyLookIK", go.AddComponent<LookAtIK>()).aimIk = ik;
        // Stamina lives in its own component, which PlayerStats reaches through staminaManager.
        Stats = go.AddComponent<PlayerStats>(); Stats.staminaManager = go.AddComponent<PlayerStaminaManager>();
        Attack = Set(go.AddComponent<PlayerAttack>(), "_animator", Anim);
        // A test checks that nothing stays parented under this dot after a shot is cut short.
        Attack.ArrowDot = Obj("Dot", head.transform, 0, .5f).transform; Attack.ArrowTarget = aim.transform;
        Attack._shootAudio = ScriptableObject.CreateInstance<GALMEZA.Reusable.Scriptable.SimpleAudioEvent>();
        // Equipped weapon models are spawned as children of Spot.
        var equip = go.AddComponent<EquipSystem>(); equip._Animator = Anim; equip.WeaponSpawSpot = Obj("Spot", go.transform).transform;
        go.AddComponent<PlayerLevelManager>();
        go.SetActive(true);
        // Waits at most 2 s for the stats tick to start, so every test begins with the stats
        // already draining.
        Engine.RunUntil(() => Stats.IsStatsTick, 2, .25f);
        return go;
    }

    [Fact]
    public void TickDrainsStatsAndBarsFollow()
    {
        Player();
        // The hunger bar is added after the player, so its fill can be checked against
        // Hunger.Percents after the tick.
        var fill = Add<Image>("Fill"); Set(Add<PlayerHungerIndicator>("Hunger"), "_fillImage", fill);
        // Energy starts at 50, which leaves room for its gain.
        float h = Stats.Hunger.CurrentValue, t = Stats.Thirst.CurrentValue, e = Stats.Energy.CurrentValue = 50;
        Run(1);
        // After one second of ticks, hunger has fallen by 0.8333, thirst by 0.2778 and energy has
        // risen by 0.0056. Thirst and energy are rounded to four places before comparing.
        Assert.Equal((h - .8333f, t - .2778f, e + .0056f, Stats.Hunger.Percents), (Stats.Hunger.CurrentValue, MathF.Round(Stats.Thirst.CurrentValue, 4), MathF.Round(Stats.Energy.CurrentValue, 4), fill.fillAmount));
        // With hunger at zero, the hunger tip appears within the next second.
        Stats.Hunger.CurrentValue = 0; Run(1);
        Assert.Equal("Im so hungry", Tip.text);
    }

    /// <summary>
    /// Health per second is +0.3 when fed and watered, -1 when only hungry, -0.7 when only thirsty
    /// and -2 when both. The last is not the sum of the two single cases.
    /// </summary>
    [Theory]
    [InlineData(false, false, .3f)]
    [InlineData(true, false, -1f)]
    [InlineData(false, true, -.7f)]
    [InlineData(true, true, -2f)]
    public void RegenerationFollowsHungerAndThirst(bool hungry, bool thirsty, float perSecond)
    {
        Player();
        if (hungry) Stats.Hunger.CurrentValue = 0;
        if (thirsty) Stats.Thirst.CurrentValue = 0;
        var hp = HP; Run(1);
        // Checked to three decimal places over one second, which is four frames.
        Assert.Equal(hp + perSecond, HP, 3);
    }

    [Fact]
    public void EatingAddsTheFoodsValuesAndUsesOne()
    {
        Player();
        // Two of a food and one of an item that is not food.
        InventoryRecord meat = Item(14000003, 2), wood = Item(11000001, 1);
        float h = Stats.Hunger.CurrentValue, hp = HP, e = Stats.Energy.CurrentValue = 50;
        Menu.Eat(meat); Menu.Eat(wood);
        // The meat adds 300 hunger, 20 health and 20 energy, and its count drops from 2 to 1. The
        // wood stays at 1 and changes no stat.
        Assert.Equal((h + 300, hp + 20, e + 20, 1, 1), (Stats.Hunger.CurrentValue, HP, Stats.Energy.CurrentValue, meat.Count, wood.Count));
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)] // not the current slot: the save time goes with the slot all the same
    public void StatsAndPlaceLoadWithEnergyGainedAway(int slot)
    {
        var go = Player();
        // Values well away from the maximums, so SetMaxStats below changes every one and only the
        // load can restore them.
        Stats.Health.CurrentValue = 300; Stats.Hunger.CurrentValue = 700; Stats.Thirst.CurrentValue = 1000; Stats.Energy.CurrentValue = 50;
        go.transform.position = new Vector3(5, 0, 7); go.transform.eulerAngles = new Vector3(0, 90, 0);
        SaveController.Instance.SaveAll(slot);
        // One frame of 3600 s passes an hour. After the load, energy is 62, twelve more than the
        // 50 saved, while health, hunger and thirst come back exactly.
        Engine.Frame(3600);
        // Max stats and the origin overwrite everything the save holds, so the asserts can only
        // pass through LoadAll.
        Stats.SetMaxStats(); go.transform.position = go.transform.eulerAngles = Vector3.zero;
        SaveController.Instance.LoadAll(slot); SaveController.GlobalSaveId = 0;
        Assert.Equal((300f, 700f, 1000f, 62f), (HP, Stats.Hunger.CurrentValue, Stats.Thirst.CurrentValue, Stats.Energy.CurrentValue));
        // Unity's Vector3.ToString prints two decimals, so one string compares position and
        // rotation together.
        Assert.Equal("(5.00, 0.00, 7.00)(0.00, 90.00, 0.00)", go.transform.position.ToString() + go.transform.eulerAngles);
        Run(.5f); // the body keeps the loaded facing as it turns to the look
        Assert.Equal(90, go.transform.eulerAngles.y, 1);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(-1)] // backward
    public void StaminaDrainsRunningOrSwimmingAndRefills(float forward)
    {
        Player();
        // p starts full and follows every percent the stamina manager raises.
        float p = 1; Action<float> h = v => p = v;
        // The event is static, so the handler is removed again before the end of the test.
        PlayerStaminaManager.OnStaminaPercentsChange += h;
        UserControl.Instance.OnSetRun(true); CnInputManager.SetAxis("Vertical", forward);
        Run(2);
        // Two seconds of running, forward or backward, leaves 0.98 of the stamina.
        Assert.Equal(.98f, p, 2);
        // One frame after the stick is released, the last drained value is taken.
        CnInputManager.SetAxis("Vertical", 0); Engine.Frame(.25f);
        var ran = p; Run(.5f);
        // For half a second more, nothing refills.
        Assert.Equal(ran, p);
        Run(1.5f);
        // After that, stamina climbs by more than 0.01 within 1.5 s.
        Assert.True(p > ran + .01f);
        // Water 10 m above puts the player in it, and a second of swimming drains stamina below
        // full again.
        Move._swiming.WaterLevel = Vector3.up * 10; Run(1);
        PlayerStaminaManager.OnStaminaPercentsChange -= h;
        Assert.True(p < 1);
    }

    [Fact]
    public void DropsGiveExperienceAndALevelUp()
    {
        Player();
        // The level bar is built inactive and wired before it wakes, in the same way as the tips
        // object.
        var bar = Obj("Level", null, 0, 0, false);
        Image fill = Add<Image>("Fill", bar.transform); Text text = Add<Text>("Text", bar.transform);
        Set(Set(bar.AddComponent<LevelBarUIController>(), "_fillImage", fill), "_levelText", text); bar.SetActive(true);
        var ups = new List<int>(); Action<int> up = ups.Add;
        PlayerLevelManager.OnPlayerLevelUp += up;
        // Thirteen single records in one call give enough experience for exactly one level-up, to
        // level 2, and leave the bar fill at 0.593.
        DataBaseManager.Instance.AddInventoryRecords(Enumerable.Range(0, 13).Select(i => new InventoryRecord { Id = 14000001, Count = 1 }).ToList());
        PlayerLevelManager.OnPlayerLevelUp -= up;
        Assert.Equal((2, "2 level", .593f), (ups.Single(), text.text, MathF.Round(fill.fillAmount, 3)));
    }

    [Fact]
    public void LevelFollowsTheCurve()
    {
        Player();
        PlayerLevelManager.Instance.Experience = 20;
        // CurrentLevel is fractional: 20 experience gives 3.328, checked to two places.
        Assert.Equal(3.328f, PlayerLevelManager.Instance.CurrentLevel, 2);
        Assert.Equal(.328f, PlayerLevelManager.Instance.GetExpToNextLevel(20), 2); // of the way from level 3 to 4
    }

    /// <summary>
    /// A fresh name manager on its own object, given half a second to put the stored name into its
    /// field. Each call builds a new one, so a later call shows what the first one saved.
    /// </summary>
    InputField Name()
    {
        var go = Obj("Name", null, 0, 0, false);
        go.AddComponent<PlayerNameManager>().InputField = go.AddComponent<InputField>();
        go.SetActive(true); Run(.5f);
        return go.GetComponent<InputField>();
    }

    [Theory]
    [InlineData("Robin42Smith", "Robin42Smith")]
    [InlineData("Robin_1", "WRONG INPUT")]
    public void NameLoadsAndOnlyLettersAndDigitsUpTo12AreSaved(string name, string shown)
    {
        // Not connected yet, so the field gets the connection message instead of a name.
        Assert.Equal("BAD CONNECTION", Name().text);
        // After Connect and half a second, a new manager can read and save the name.
        GooglePlayConnection.Instance.Connect(); Run(.5f);
        var field = Name(); field.text = name;
        // Check validates the field. A bad name is replaced by the error text in that same field;
        // a good one is saved.
        field.GetComponent<PlayerNameManager>().Check(field);
        // A good name is read back through a new manager, which shows it was stored; a bad one is
        // read from the field that Check changed.
        Assert.Equal(shown, shown == name ? Name().text : field.text);
        // The name file exists in the saved-games folder only for the valid name.
        Assert.Equal(shown == name, File.Exists(Path.Combine(GooglePlaySavedGamesManager.Folder, PlayerNameManager.NAME_KEY)));
    }

    // A touch on the pad aimed at a target 1.5 m ahead; the attack clip plays as the example's player has it.
    T Swing<T>(string target, Action held = null) where T : Component
    {
        // The target is 1.7 m high and 1.5 m ahead, near the line from Look to Aim. Only a
        // DropBase target is made a trigger collider.
        var c = Add<BoxCollider>(target, null, 1.7f, 1.5f); c.isTrigger = typeof(T) == typeof(DropBase);
        var t = c.gameObject.AddComponent<T>(); Add<CrossHairUIController>("CrossHair");
        // While IsAttack is true, the clip raises AttackProgress from 0 to 1 by 0.3 s, holds it
        // until 0.6 s and brings it back to 0 at 0.9 s.
        Anim.runtimeAnimatorController = new RuntimeAnimatorController { condition = "IsAttack", curve = "AttackProgress",
            keys = new[] { new Vector2(0, 0), new Vector2(.3f, 1), new Vector2(.6f, 1), new Vector2(.9f, 0) } };
        // The touch is held for one 0.25 s frame, and held runs inside that frame before the
        // release.
        CnInputManager.SetButton("Screen Touch", true); Engine.Frame(.25f); held?.Invoke(); CnInputManager.SetButton("Screen Touch", false);
        // 1.25 s more carries the 0.9 s curve well past its end.
        Run(1.25f);
        return t;
    }

    [Theory]
    [InlineData(12100001, 0, 90, 0)] // axe: 10
    [InlineData(12000002, 15000001, 80, 4)] // bow 15 + arrow 5, one arrow used
    [InlineData(12000001, 15000002, 60, 4)] // pistol 40, one bullet used
    public void EachWeaponHitsTheTargetAndWears(int weapon, int supply, float health, int ammoLeft)
    {
        // The target panel is built before the player, so it is ready when the first hit is
        // reported.
        var panel = Obj("TargetInfo", null, 0, 0, false);
        Text name = Add<Text>("Name", panel.transform); Image fill = Add<Image>("Fill", panel.transform);
        // fill serves as both the fill bar and the background.
        Set(Set(Set(panel.AddComponent<TargetInfoUIController>(), "targetName", name), "fillBar", fill), "backGroung", fill);
        panel.SetActive(true);
        Player();
        var w = Item(weapon, 1); Menu.Equip(w);
        // Five of the supply are taken as ammunition.
        if (supply != 0) Menu.TakeSupply(Item(supply, 5));
        var boar = Swing<EnvironmentObject>("Boar");
        // The health shown is the boar's health out of 100, and the panel's name text is enabled.
        Assert.Equal((health, "Boar", health / 100, true), (boar.Health.CurrentValue, name.text, fill.fillAmount, name.enabled));
        // One hit costs one point of the durability listed for the weapon in the balance data;
        // ranged weapons also spend one of their five rounds.
        Assert.Equal((DataBaseManager.BalanceDataBase.GetRecord<Weapon>(x => x.Id == weapon).Durability - 1, ammoLeft), (w.Durability, supply == 0 ? 0 : Rec(supply).Count));
    }

    [Fact]
    public void BucketPicksUpTheAimedDrop()
    {
        Player();
        var bucket = Item(12000003, 1); Menu.Equip(bucket);
        var drop = Swing<DropBase>("Farm");
        // The count of 14000001 becomes 3 and the bucket's durability ends at 99. The drop object
        // is destroyed, which Unity's == null reports.
        Assert.Equal((3, 99, true), (Rec(14000001).Count, bucket.Durability, drop == null));
    }

    /// <summary>
    /// In each case the bow has no usable round, so no shot lands. No supply and the pistol's round
    /// both give the wrong-supply tip; arrows at count 0 give the not-enough tip.
    /// </summary>
    [Theory]
    [InlineData(0, 0, "Wrong supply equipped.")]
    [InlineData(15000002, 5, "Wrong supply equipped.")]
    [InlineData(15000001, 0, "Not enough arrows.")]
    public void BowShootsOnlyWithArrowsEquipped(int supply, int count, string tip)
    {
        Player();
        Menu.Equip(Item(12000002, 1));
        // The count is zeroed after TakeSupply, so the arrows stay equipped but none are left.
        if (supply != 0) { Menu.TakeSupply(Item(supply, 5)); Rec(supply).Count = count; }
        var boar = Swing<EnvironmentObject>("Boar");
        Assert.Equal((tip, 100f), (Tip.text, boar.Health.CurrentValue));
    }

    [Fact]
    public void PistolShootsOnlyWithBulletsEquipped()
    {
        Player();
        // 15000001 is the bow's round, so the pistol does not fire and the boar keeps 100.
        Menu.Equip(Item(12000001, 1)); Menu.TakeSupply(Item(15000001, 5));
        Assert.Equal(100f, Swing<EnvironmentObject>("Boar").Health.CurrentValue);
    }

    [Fact]
    public void AnotherWeaponTakenWhileTheBowIsDrawnEndsTheShot()
    {
        Player();
        Menu.Equip(Item(12000002, 1)); Menu.TakeSupply(Item(15000001, 5));
        // The axe is equipped during the held frame, while the bow is drawn.
        Swing<EnvironmentObject>("Boar", () => Menu.Equip(Item(12100001, 1)));
        // Switching ends the attack: IsAttack goes false, AttackProgress returns to 0 and nothing
        // is left under the arrow dot.
        Assert.Equal((false, 0, 0f), (Anim.GetBool("IsAttack"), Attack.ArrowDot.childCount, Anim.GetFloat("AttackProgress")));
    }

    [Theory]
    [InlineData(1, false)]
    [InlineData(2, true)]
    public void WornOutWeaponIsUsedUp(int count, bool equipped)
    {
        Player();
        var axe = Item(12100001, count); Menu.Equip(axe);
        // With one point left, the next wear breaks the axe.
        axe.Durability = 1;
        EquipSystem.Instance.DisdurableWeapon(axe, Attack.EquipedWeapon);
        // With one axe it is used up: count 0, no weapon and AttackState 0. With two, one axe
        // stays equipped with AttackState 3.
        Assert.Equal((count - 1, equipped, equipped ? 3f : 0f), (axe.Count, Attack.EquipedWeapon != null, Anim.GetFloat("AttackState")));
    }

    [Fact]
    public void EquipFillsSlotsAndTheScreenUnequips()
    {
        Player();
        // A 4×4 sprite registered under the icon name, so the weapon slot has a sprite to show.
        var icon = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.one / 2);
        Resources.Register("Icons/MakeshiftAxe", icon);
        var ui = Obj("Equipment", null, 0, 0, false);
        // One slot per reference, placed under the inactive equipment panel.
        var s = new[] { EquipReference.Weapon, EquipReference.Supply }.Select(r => Add<SimpleUISlot>(r.ToString(), ui.transform)).ToArray();
        foreach (var x in s) { x.SlotImage = x.gameObject.AddComponent<Image>(); x.CountText = Add<Text>("Count", x.transform); x.Fill = Add<Image>("Fill", x.transform); }
        var pairs = s.Select((x, i) => new EquipSystemUIController.PairSimpleUISlotEquipReference { Reference = (EquipReference)(i + 1), Slot = x }).ToArray();
        Set(Set(ui.AddComponent<EquipSystemUIController>(), "_wearSlots", pairs), "DurabilityGradient", new Gradient());
        ui.SetActive(true);
        InventoryRecord axe = Item(12100001, 1), helmet = Item(13000001, 1), arrows = Item(15000001, 5);
        Menu.Equip(axe); Menu.Equip(helmet); Menu.TakeSupply(arrows);
        ui.GetComponent<EquipSystemUIController>().RefreshDurability(); // a weapon and a supply are no armour
        // Each item shows one equipped and the arrows five. The axe has durability 30, its model
        // spawns under the spot as Axe(Clone), and AttackState becomes 3.
        Assert.Equal((1, 1, 5, 30, "Axe(Clone)", 3f), (axe.EquipedCount, helmet.EquipedCount, arrows.EquipedCount, axe.Durability, EquipSystem.Instance.WeaponSpawSpot.GetChild(0).name, Anim.GetFloat("AttackState")));
        // Full durability fills the weapon slot to 1, and the supply slot shows a count of 5.
        Assert.Equal((icon, 1f, "5"), (s[0].SlotImage.sprite, s[0].Fill.fillAmount, s[1].CountText.text));
        // Clicking a filled slot unequips its item.
        s[0].OnClick(); s[1].OnClick();
        // Afterwards the helmet is the only equipped item, and the weapon slot has no sprite.
        Assert.Equal((0, 0, null, 0f, helmet, null), (axe.EquipedCount, arrows.EquipedCount, Attack.EquipedWeapon, Anim.GetFloat("AttackState"), EquipSystem.Instance.EquipedItems.Values.Single(), s[0].SlotImage.sprite));
    }

    [Fact]
    public void ControlsFollowBuildStateAndButtonsWork()
    {
        Player();
        var go = Obj("Controls", null, 0, 0, false);
        var c = go.AddComponent<PlayerControllsUIController>();
        c.AttackPanel = Obj("Attack", go.transform); c.BuildPanel = Obj("Build", go.transform);
        c.Durability = go.AddComponent<Image>(); var toggle = c.AutoAttackToggle = go.AddComponent<Toggle>();
        go.SetActive(true);
        // An active build object switches the controls to the build panel.
        var wall = BuildController.Instance.ActiveBuildObject = Obj("Wall").AddComponent<BuildObject>();
        Assert.Equal((false, true), (c.AttackPanel.activeSelf, c.BuildPanel.activeSelf));
        // Cansel ends building and destroys the build object; the attack panel is back on the next
        // frame.
        c.Cansel(); Engine.Frame(.25f);
        Menu.Equip(Item(12100001, 1));
        // One toggle drives both run and auto attack; SetRun with the toggle on gives MoveState 1.
        toggle.isOn = true; c.SetRun(toggle); c.SetAutoAttack(toggle);
        int used = 0; Action use = () => used++;
        // OnUse is static, so the handler is removed right after the single Use.
        PlayerControllsUIController.OnUse += use; c.Use(); PlayerControllsUIController.OnUse -= use;
        Assert.Equal((true, false, true, 1f, 1f, true, 1), (c.AttackPanel.activeSelf, c.BuildPanel.activeSelf, wall == null, c.Durability.fillAmount, Move.MoveState, PlayerAttack.AutoAttack, used));
        // AutoAttack is static and would otherwise carry over into later tests.
        PlayerAttack.AutoAttack = false;
    }

    [Theory]
    [InlineData("walk", 0, .75f)]
    [InlineData("run", 0, 2)]
    [InlineData("fly", 0, 5.75f)] // flying 10/s, walking 1.5/s
    [InlineData("swim", 0, .75f)] // up in the air but below the water level: no fall
    [InlineData("jump", .66f, 0)]
    [InlineData("slide", -.94f, .54f)] // 60°: 2.5·sin60 a second along the slope
    public void MovementModes(string mode, float dy, float dz)
    {
        var slide = mode == "slide";
        // The slope is a 20 m box tilted 60° about x and centred 3 m up; the sliding player starts
        // at 4.5 m above it.
        if (slide) { var slope = Add<BoxCollider>("Slope", null, 3); slope.size = new Vector3(20, 1, 20); slope.transform.rotation = Quaternion.Euler(60, 0, 0); }
        // The swimmer starts 2 m up so that any fall would show; the others stand on the ground.
        var go = Player(slide ? 4.5f : mode == "swim" ? 2 : .1f);
        // Half a second lets the sliding player land on the slope first; the other modes start at
        // once.
        Run(slide ? .5f : 0);
        UserControl.Instance.OnSetRun(mode == "run");
        Move.flying.Enabled = mode == "fly";
        if (mode == "swim") Move._swiming.WaterLevel = Vector3.up * 10;
        // Jump presses the button with no stick input, so only the height changes; the slide has
        // no input at all.
        if (mode == "jump") CnInputManager.SetButton("Jump", true);
        else if (!slide) CnInputManager.SetAxis("Vertical", 1);
        // Half a second of walking gives 0.75 m at 1.5 m/s, and running gives 2 m at 4 m/s.
        var start = go.transform.position; Run(.5f);
        var d = go.transform.position - start;
        // Height and forward distance must each be within 0.1 m; the message shows the actual
        // move.
        Assert.True(Mathf.Abs(d.y - dy) < .1f && Mathf.Abs(d.z - dz) < .1f, d.ToString());
    }

    [Fact]
    public void SlidesWithTheControllersOwnCentreAndSize()
    {
        var slope = Add<BoxCollider>("Slope"); slope.size = new Vector3(20, 1, 20); slope.transform.rotation = Quaternion.Euler(60, 0, 0);
        // A bare controller dropped from 3 m onto the slope in one move.
        var cc = Add<CharacterController>("Body", null, 3); cc.Move(Vector3.down * 5);
        // One second of Slide alone, with no CharacterMove, must carry it more than 1 m lower.
        var y = cc.transform.position.y; new Sliding().Slide(cc, 1);
        Assert.True(cc.transform.position.y < y - 1, cc.transform.position.ToString()); // down the slope
    }

    [Fact]
    public void DeathCountsDownPayingOrWaitingRespawnsAtSpawnOrBed()
    {
        // The UI root stays inactive until its canvas, game-over screen and controller list are in
        // place.
        var root = Obj("UI", null, 0, 0, false);
        var canvas = Add<GameCanvasUIController>("GameCanvas", root.transform);
        canvas.UserControlls = Obj("Controls", canvas.transform, 0, 0, false).AddComponent<PlayerControllsUIController>();
        var over = Add<GameOverUIConroller>("GameOver", root.transform);
        over._TimerText = over.gameObject.AddComponent<Text>(); over._crystalText = Add<Text>("Price", over.transform);
        root.AddComponent<GameUIManager>().UIControllers = new UIController[] { canvas, over };
        Add<GameOverManager>("GameOverManager").GameOverUIConroller = over;
        Add<PlayerSpawn>("PlayerSpawn").transform.position = new Vector3(10, 0, 10);
        var bed = Add<SleepingPlaceInteractable>("Bed");
        root.SetActive(true);
        Player();
        // 100 soft currency is written to slot 0 and loaded into the wallet.
        SaveController.WriteKey("WALLETSOFT", "100", 0); Wallet.Load();
        // Damage well above health kills at once. One frame later the game-over screen is up,
        // respawning now costs 89, the animator shows Dead and the stats tick has stopped.
        Stats.GetDamage(1000, 0); Engine.Frame(.25f);
        Assert.Equal((true, "89", true, false), (over.gameObject.activeSelf, over._crystalText.text, Anim.GetBool("Dead"), Stats.IsStatsTick));
        // The death time is kept to the whole second, so the countdown starts at 2:59 or 2:58.
        Assert.Matches(@"^Respanw in: 00:02:5[89]$", over._TimerText.text);
        over.RespawnNow();
        // Paying during the countdown leaves 100 - 89 = 11. The player is back at the spawn with
        // 150 health, the GameOver key is gone and the stats tick again.
        Assert.Equal((11, new Vector3(10, 0, 10), 150f, false, false, true), (Wallet.GetCurrency("SOFT"), Move.transform.position, HP, over.gameObject.activeSelf, SaveController.HasKey("GameOver", 0), Stats.IsStatsTick));
        // Using the bed at (5, 0, 5) makes it the respawn place; the player then moves away, so
        // the respawn has to move it back.
        Move.transform.position = new Vector3(5, 0, 5); bed.Use(); Move.transform.position = Vector3.one;
        // 200 s is past the three-minute countdown.
        Stats.GetDamage(1000, 0); Engine.Frame(200);
        over.RespawnNow(); // the countdown is over: free
        // The wallet stays at 11, and the player returns to the bed.
        Assert.Equal((11, new Vector3(5, 0, 5), 29), (Wallet.GetCurrency("SOFT"), Move.transform.position, bed.gameObject.layer));
    }

    [Fact]
    public void GameOverManagerOfALeftSceneTakesNoDeath()
    {
        // The manager is destroyed and a frame passes before the player exists, so no live manager
        // is left when the player dies.
        UnityEngine.Object.Destroy(Add<GameOverManager>("GameOverManager").gameObject); Engine.Frame();
        Player();
        Stats.GetDamage(1000, 0); Engine.Frame(.25f);
        // Without a live manager, no death state reaches the animator.
        Assert.False(Anim.GetBool("Dead"));
    }
}
