/*
 * Holds the player's survival stats (health plus thirst, hunger and energy) and runs them from
 * Update. Each frame it raises OnPlayerUpdate and ticks stamina. Once the start coroutine turns
 * ticking on, it applies the drains, energy regen and health regen once per second. Changes reach
 * the HUD through the four change events, food from the context menu is applied in Eat, and the
 * values are written and read per save slot through SaveController.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Game.DataBase;
using GALMEZA.Game.SaveLoadModule;
using PG.Interfaces;
using PG.Interfaces.Survival;
using GALMEZA.Reusable;
using UnityEngine;

#pragma warning disable 67
public class PlayerStats : EnvironmentObject, IWater, IEat, ISaveObject
{
    public static PlayerStats Instance;

    public PlayerStaminaManager staminaManager;

    public bool IsInside = false;

    public Vector3 spawnPlace;

    public bool IsStatsTick;


    #region Stats

    public static event Action OnPlayerStart;

    [SerializeField]
    private RangedFloatValue _thirst = new RangedFloatValue(0, 1000, 1000);

    [SerializeField]
    private RangedFloatValue _hunger = new RangedFloatValue(0, 1000, 3000);

    [SerializeField]
    private RangedFloatValue _energy = new RangedFloatValue(0, 1000, 800);

    private float baseHealthRegen = 0.3f;
    private float currentHealthRegen;
    /// <summary>
    /// Applied once per one-second tick: hunger drops by 50 a minute, thirst by about 16.7 a
    /// minute, and energy gains 1/180 per tick, a third of a point a minute.
    /// </summary>
    private float baseHungerDrain = -0.8333333f;
    private float baseThristDrain = -0.2777778f;
    private float baseEnergyRegen = (5f/15f)/60f;

    public static void PlayerStart()
    {
        // With no listener, the spawn position is not recorded either.
        if (OnPlayerStart == null)
        {
            Debug.LogError("playerStart == null");
            return;
        }
        Instance.spawnPlace = Instance.transform.position;
        OnPlayerStart();
    }

    public static event Action OnPlayerUpdate;

    public static void PlayerUpdate()
    {
        if (OnPlayerUpdate == null)
        {
            return;
        }

        if (OnPlayerUpdate != null)
        {
            OnPlayerUpdate();
        }
    }

    public RangedFloatValue Thirst
    {
        get { return _thirst; }
        set { _thirst = value; }
    }

    public RangedFloatValue Hunger
    {
        get { return _hunger; }
        set { _hunger = value; }
    }

    public RangedFloatValue Energy
    {
        get { return _energy; }
        set { _energy = value; }
    }

    public override bool IsHitable
    {
        // The player cannot be hit while inside, or once health is at or below zero.
        get { return Health.CurrentValue > 0 && (!IsInside); }
    }

    public void SetDefaultStats()
    {
        Health = new RangedFloatValue(0f, 600, 400);
        Energy = new RangedFloatValue(0f, 100, 100);
        Thirst = new RangedFloatValue(0f, 4000, 2000);
        Hunger = new RangedFloatValue(0f, 1500, 800);
        UpdateBars();
    }
    public void SetStats(float percents)
    {
        // Only raises values: health, thirst and hunger are each lifted to at least percents and
        // never lowered, and energy is left alone. For example, 0.5 lifts health from 0.3 to 0.5
        // but leaves thirst at 0.8.
        if (Health.Percents < percents)
            Health.Percents = percents;

        if (Thirst.Percents < percents)
            Thirst.Percents = percents;

        if (Hunger.Percents < percents)
            Hunger.Percents = percents;

        UpdateBars();
    }
    public void SetMaxStats()
    {
        Health.SetCurrentToMax();
        Thirst.SetCurrentToMax();
        Hunger.SetCurrentToMax();
        UpdateBars();
    }

    private void Awake()
    {
        // Only the first instance claims Instance, but every instance still resets its own stats.
        if (!Instance)
        {            
            Instance = this;
        }
        SetDefaultStats();
    }
    #endregion

    #region MonoBehaviour
    public override bool Destroy()
    {
        if (Health.CurrentValue <= 0)
            return true;

        return false;
    }

    void OnValidate()
    {
        // Runs in the editor when inspector values change, so the bars follow them.
        UpdateBars();
    }

    /// <summary>
    /// Starts far in the past so the first tick runs on the first frame after ticking is turned on.
    /// </summary>
    private float _tickTime = float.MinValue;
    private float _tickRate = 1;

    void Update()
    {
        PlayerUpdate();

        staminaManager.UpdateStamina();

        if (!IsStatsTick)
            return;

        if (_tickTime+_tickRate > Time.time)
        {
            return;
        }

        _tickTime = Time.time;


        // Regen restarts from the base each tick, then the critical checks lower it. Neither
        // critical gives +0.3. Hunger alone gives 0, then -1. Thirst alone gives min(-0.7, 0.3) =
        // -0.7. Both give -1, then min(-2, 0.3) = -2.
        currentHealthRegen = baseHealthRegen;

        Hunger.CurrentValue += baseHungerDrain;

        Thirst.CurrentValue += baseThristDrain;
        Energy.CurrentValue += baseEnergyRegen;

        if (IsCriticalHunger())
        {
            // Shown on every tick while hunger stays at zero.
            SingletonMonoBehaviour<TipsController>.Instance.SetTip(_eatMsgs[0]);
            currentHealthRegen = Mathf.Min(currentHealthRegen, 0);
            currentHealthRegen--;
        }

        if (IsCriticalWater())
        {
            SingletonMonoBehaviour<TipsController>.Instance.SetTip(_waterMsgs[0]);
            currentHealthRegen = Mathf.Min(currentHealthRegen - 1, baseHealthRegen);
        }

        Health.CurrentValue += currentHealthRegen;

        UpdateBars();
    }

    // Start is called before the first frame update
    IEnumerator Start()
    {
        // Waiting one frame lets the other objects active at load finish their own Start first.
        yield return null;

        // A new game's fresh stats come first, so OnPlayerStart listeners see the Health that stays.
        if (GlobalGameManager.IsNewGame)
        {
            Instance.SetDefaultStats();
        }

        // Only the singleton raises the start event, so a second PlayerStats does not fire it
        // again.
        if (Instance == this)
            PlayerStart();

        IsStatsTick = true;
    }

    public void LoadWaterValue(int waterLevel)
    {
        Thirst.CurrentValue = waterLevel;
    }

    #region PlayerStats

    public void OnEnable()
    {
        ContextMenuUIController.OnEat += Eat;

        SaveController.OnLoad += OnLoadHandler;
        SaveController.OnSave += OnSaveHandler;
    }

    public void OnDisable()
    {
        ContextMenuUIController.OnEat -= Eat;

        SaveController.OnLoad -= OnLoadHandler;
        SaveController.OnSave -= OnSaveHandler;
    }

    public const string PLAYER_STAT_KEY = "PLAYER_";
    public void OnSaveHandler(int id)
    {
        // Hunger and thirst are stored under "Eat" and "Water", the names OnLoadHandler reads
        // back.
        SaveController.WriteKey(new Dictionary<string, float>()
        {
            { PLAYER_STAT_KEY+"Health", Health.CurrentValue },
            { PLAYER_STAT_KEY+"Eat", Hunger.CurrentValue },
            { PLAYER_STAT_KEY+"Water", Thirst.CurrentValue },
            { PLAYER_STAT_KEY+"Energy", Energy.CurrentValue }
        }, id);

        // The save time is written to the slot, where the load reads it back.
        SaveController.WriteKey(PLAYER_STAT_KEY + "EnergyTime", TimeManager.CurrentDateTime, id);
    }

    public void OnLoadHandler(int id)
    {
        Health.CurrentValue = SaveController.GetKey<float>(PLAYER_STAT_KEY + "Health", id);
        Hunger.CurrentValue = SaveController.GetKey<float>(PLAYER_STAT_KEY + "Eat", id);
        Energy.CurrentValue = SaveController.GetKey<float>(PLAYER_STAT_KEY + "Energy", id);

        // Adds the energy gained while the game was closed: one point per full five minutes since
        // the save, so an hour away adds 12. A gap of 300 seconds or less adds nothing, and a
        // default time skips the bonus.
        var energyTime = SaveController.GetKey<DateTime>(PLAYER_STAT_KEY + "EnergyTime", id);
        if (energyTime != default(DateTime))
        {
            var dif = (TimeManager.CurrentDateTime - energyTime).TotalSeconds;

            if (dif > 300)
            {
                Energy.CurrentValue += (int)(dif / 300);
            }
        }


        Thirst.CurrentValue = SaveController.GetKey<float>(PLAYER_STAT_KEY + "Water", id);
        // A saved health of exactly zero counts as a broken save. The reset runs after all values
        // were loaded, so the defaults win.
        if (Health.CurrentValue == 0)
        {
            Debug.LogError("[PlayerStats] BROKEN SAVE FILE");
            SetDefaultStats();
        }
    }

    void Eat(InventoryRecord record)
    {
        // An unknown id logs an error and leaves the record untouched.
        var food = DataBaseManager.BalanceDataBase.GetRecord<Food, UltimateData>(x => x.Id == record.Id);

        if (food == null)
        {
            Debug.LogError("Food is null.");
            return;
        }

        Hunger.CurrentValue += food.FoodRegen;
        Thirst.CurrentValue += food.WaterRegen;
        Health.CurrentValue += food.HealthRegen;
        Energy.CurrentValue += food.EnergyRegen;

        // Each call eats one unit from the stack.
        record.Count--;
    }
    #endregion

    #region Hud
    /// <summary>
    /// Param1 - value in current percents
    /// 
    /// Param2 - need to flash or not?
    /// </summary>
    public static event Action<float, bool> OnHealthChange;
    /// <summary>
    /// Param1 - value in current percents
    /// </summary>
    public static event Action<float, bool> OnHungerChange;

    public static event Action<float, bool> OnThirstChange;
    public static event Action<float, bool> OnEnergyChange;

    private readonly string[] _coldMsgs = new[]
    {
        "I feel so cold!"
    };
    private readonly string[] _hotMsgs = new[]
    {
        "It's so hot!"
    };
    private readonly string[] _eatMsgs = new[]
    {
        "Im so hungry"
    };
    private readonly string[] _waterMsgs = new[]
    {
        "I need some water"
    };
    public void UpdateUI()
    {
        UpdateBars();
    }

    private void UpdateBars()
    {
        // Health and energy always pass true as the flash flag, while hunger and thirst pass
        // whether they are at or below 10 % of their max.
        if (OnHealthChange != null)
            OnHealthChange(Health.Percents,true);


        if (OnHungerChange != null)
            OnHungerChange(Hunger.Percents, IsLowHunger());

        if (OnThirstChange != null)
            OnThirstChange(Thirst.Percents, IsLowWater());

        if (OnEnergyChange != null)
            OnEnergyChange(Energy.Percents, true);
    }

    private bool _lastCriticalHealth = false;
    /// <summary>
    /// If health lower then 20 percents
    /// </summary>
    /// <returns></returns>
    public bool IsCriticalHealth()
    {
        // Analytics fire only when health crosses the 20 % mark, not on every call.
        if (_lastCriticalHealth != (Health.Percents <= 0.2f))
        {
            _lastCriticalHealth = (Health.Percents <= 0.2f);
            GoogleAnalyticsService.SendEvent("Player", "IsCriticalHealth", _lastCriticalHealth.ToString());
        }
        
        return Health.CurrentValue <= Health.MaxValue * 0.2f;
    }

    private bool _lastCriticalFood = false;
    /// <summary>
    /// Food regeneration
    /// </summary>
    public bool IsCriticalHunger()
    {
        // Critical means exactly zero. Analytics are sent only when that changes, and the freshly
        // updated flag is returned.
        if (_lastCriticalFood != ( Hunger.CurrentValue == 0))
        {
            _lastCriticalFood = ( Hunger.CurrentValue == 0);
            GoogleAnalyticsService.SendEvent("Player", "IsCriticalFood", _lastCriticalFood.ToString());
        }

        return _lastCriticalFood;
    }

    public bool IsLowHunger()
    {
        // For example, with a max of 1500, hunger is low at 150 or below.
        return Hunger.CurrentValue <= Hunger.MaxValue * 0.1f;
    }


    private bool _lastCriticalWater = false;
    /// <summary>
    /// Thirst regeneration
    /// </summary>
    public bool IsCriticalWater()
    {
        // Analytics are sent only when thirst reaches zero or leaves it.
        if (_lastCriticalWater != (Thirst.CurrentValue == 0))
        {
            _lastCriticalWater = (Thirst.CurrentValue == 0);
            GoogleAnalyticsService.SendEvent("Player", "IsCriticalWater", _lastCriticalWater.ToString());
        }

        return Thirst.CurrentValue <= Thirst.CurrentValue * 0.1f;
    }

    public bool IsLowWater()
    {
        return Thirst.CurrentValue <= Thirst.MaxValue * 0.1f;
    }
    #endregion
    #endregion
}
