/*
 * Each test drives engine components in one process and checks what survives a simulated program
 * restart. The save test writes keys into several slots, saves only slot 0, restarts, and reads
 * everything back through a fresh SaveController. The instance-id test rebuilds the same hierarchy
 * on both sides of a restart. The ranged-value and state-machine tests need no engine loop and
 * check clamping, events and call order directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GALMEZA.Game.SaveLoadModule;
using GALMEZA.Reusable;
using UnityEngine;
using Xunit;

// Save slots across runs, stable instance ids, ranged values, the state machine.
public class CoreTests : GameTest
{
    // A new run of the program: quitting closes what is open, then everything in the engine goes.
    void Restart() { Application.Quit(); Engine.Reset(); Application.persistentDataPath = DataPath; }

    /// <summary>
    /// Adding the component is not enough on its own: one engine frame must run its start-up, and
    /// the load test relies on the slot having been loaded by the time this returns.
    /// </summary>
    static void StartSaveController() { new GameObject("SaveController").AddComponent<SaveController>(); Engine.Frame(); }

    [Fact]
    public void SavedSlotGivesBackEveryKeyInANewRunAndOnlyThatSlot()
    {
        // Slot 0 is both the slot written here and the one the restarted controller must load, as
        // the OnLoad check after the restart expects.
        SaveController.GlobalSaveId = 0;
        StartSaveController();
        // With no saved file yet the start counts as a new game; after the restart the same flag
        // must be false.
        Assert.True(GlobalGameManager.IsNewGame);
        var when = new DateTime(2020, 5, 1, 12, 30, 15, DateTimeKind.Utc);
        // A key written from inside the OnSave handler must still reach the file, as the SavedBy
        // check after the restart proves.
        Action<int> onSave = id => SaveController.WriteKey("SavedBy", "OnSave " + id, id);
        SaveController.OnSave += onSave;
        SaveController.WriteKey("Name", "Ann", 0);
        SaveController.WriteKey("Level", 7, 0);
        SaveController.WriteKey("Thirst", 0.25f, 0);
        SaveController.WriteKey("When", when, 0);
        SaveController.WriteKey("Gone", "x", 0);
        SaveController.DeleteKey("Gone", 0);
        // Slot 2 gets a key in memory but is never saved, so after the restart it holds neither
        // its own key nor slot 0's.
        SaveController.WriteKey("Other", 5, 2);
        SaveController.Instance.SaveAll(0);
        // OnSave is static, so the handler is removed before the restart.
        SaveController.OnSave -= onSave;
        // Written after SaveAll, so the restart must drop it.
        SaveController.WriteKey("AfterSave", 1, 0);

        Restart();
        int loaded = -1;
        Action<int> onLoad = id => loaded = id;
        SaveController.OnLoad += onLoad;
        // The handler is attached before the controller starts because the load happens during
        // that start; loaded stays -1 if it never fires.
        StartSaveController();
        SaveController.OnLoad -= onLoad;
        Assert.Equal(0, loaded);
        Assert.False(GlobalGameManager.IsNewGame);
        Assert.Equal("Ann", SaveController.GetKey<string>("Name", 0));
        Assert.Equal(7, SaveController.GetKey<int>("Level", 0));
        Assert.Equal(0.25f, SaveController.GetKey<float>("Thirst", 0));
        // The read date is converted to UTC before comparing, so the check holds whatever
        // DateTimeKind the stored value comes back with.
        Assert.Equal(when, SaveController.GetKey<DateTime>("When", 0).ToUniversalTime());
        Assert.Equal("OnSave 0", SaveController.GetKey<string>("SavedBy", 0));
        // Absent: deleted before the save, written after it, or in a slot never saved.
        Assert.False(SaveController.HasKey("Gone", 0) || SaveController.HasKey("AfterSave", 0));
        Assert.Null(SaveController.GetKey<string>("Gone", 0));
        Assert.False(SaveController.HasKey("Other", 2) || SaveController.HasKey("Name", 2));
        // A missing key reads as the type's default: 0 for int here, null for string above.
        Assert.Equal(0, SaveController.GetKey<int>("Other", 2));
        // WriteKey without a save leaves no file for slot 2, while SaveAll(0) left a location file
        // for slot 0.
        Assert.False(File.Exists(SaveController.SlotPath(2)));
        Assert.True(File.Exists(SaveController.LocationPath(0)));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void InstanceIdsAreDistinctAndStayTheSameAfterARestart()
    {
        // Two objects both named Chest under one parent must still get different ids, and
        // rebuilding the same hierarchy after a restart must give the same ids in the same order.
        int[] Build()
        {
            var island = new GameObject("Island");
            return new[] { "Chest", "Chest", "Farm" }.Select(n =>
            {
                var go = new GameObject(n);
                go.transform.SetParent(island.transform);
                return go.AddComponent<InstanceSave>().HandlerId;
            }).ToArray();
        }
        var first = Build();
        Assert.Equal(3, first.Distinct().Count());
        Restart();
        Assert.Equal(first, Build());
    }

    [Theory]
    [InlineData(50f, 150f, 100f, 0)]   // clamped to the maximum
    [InlineData(50f, -20f, 10f, 1)]    // clamped to the minimum, which is told once
    [InlineData(10f, -5f, 10f, 0)]     // already at the minimum: not told again
    public void RangedValueIsClampedAndTellsWhenItBecomesMin(float start, float set, float expected, int becameMin)
    {
        // Range 10 to 100. Percents maps linearly onto it, so 0.5 gives 10 + 0.5 × (100 − 10) =
        // 55, whichever case ran before.
        var value = new RangedFloatValue(10, 100, start);
        int mins = 0;
        // NaN marks that OnValueChange was never raised; each case expects it to carry the clamped
        // value, not the requested one.
        float changed = float.NaN;
        value.OnBecomeMin += () => mins++;
        value.OnValueChange += x => changed = x;
        value.CurrentValue = set;
        Assert.Equal(expected, value.CurrentValue);
        Assert.Equal(expected, changed);
        Assert.Equal(becameMin, mins);
        value.Percents = 0.5f;
        Assert.Equal(55f, value.CurrentValue);
    }

    /// <summary>
    /// Each hook appends to the entity, a shared string list, so the test can read the exact order
    /// of Enter, Execute and Exit.
    /// </summary>
    class Step : FSMState<List<string>, string>
    {
        readonly string _id;
        public Step(string id) { _id = id; }
        public override string StateID => _id;
        public override void Enter() => Entity.Add("enter " + _id);
        public override void Execute() => Entity.Add("run " + _id);
        public override void Exit() => Entity.Add("exit " + _id);
    }

    [Fact]
    public void StateMachineKeepsRegistrationOrderAndExitsBeforeEntering()
    {
        var log = new List<string>();
        var fsm = new FiniteStateMachine<List<string>, string>(log);
        foreach (var id in new[] { "Idle", "Patrol", "Attack" }) fsm.RegisterState(new Step(id));
        Assert.Equal(new[] { "Idle", "Patrol", "Attack" }, fsm.Keys);
        Assert.Equal(3, fsm.Length);
        // Before any ChangeState there is no current state, so Update does nothing and the log
        // stays empty.
        fsm.Update();
        Assert.Null(fsm.GetCurrentState());
        fsm.ChangeState("Patrol");
        fsm.Update();
        fsm.ChangeState("Attack");
        // Entering Patrol from no state calls only Enter; switching to Attack calls Patrol's Exit
        // before Attack's Enter.
        Assert.Equal(new[] { "enter Patrol", "run Patrol", "exit Patrol", "enter Attack" }, log);
        Assert.Same(fsm["Attack"], fsm.CurrentState);
        // An unregistered id throws and leaves the current state as it was.
        Assert.Throws<KeyNotFoundException>(() => fsm.ChangeState("Fly"));
        Assert.Equal("Attack", fsm.GetCurrentState());
    }
}
