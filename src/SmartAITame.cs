/*
 * Makes a SmartAI creature tameable and feedable by the player. Use picks tame, feed or drop from
 * the creature's health, hunger and leader. Taming first opens the feed inventory and makes this
 * animal CurrentTame, so the next item moved in FarmUIController calls Tame. Tame makes the player
 * the leader, refills health, attaches a TameCanvas and raises OnTameThis; after that, Update
 * drains hunger and fills the bars. TamedAnimalState is the saved form that SmartAIGroup writes
 * and restores.
 */
using System;
using GALMEZA.Game.AI;
using GALMEZA.Game.Farm.UI;
using GALMEZA.Game.Interact;
using GALMEZA.Patterns;
using GALMEZA.Reusable;
using GALMEZA.Reusable.Scriptable;
using UnityEngine;
using UnityEngine.SceneManagement;
using GameItems;

[RequireComponent(typeof(SmartAI))]
public class SmartAITame : InteractableBase
{
	public override float InteractTime=>1;
	public override InteractionIcon Icon { get => _icon; set => _icon = value; }
    [SerializeField] InteractionIcon _icon;
    public override IconPath IconName => CurrentPath;

	public static event System.Action<SmartAITame> OnTameThis;
	public SmartAI _entity;
    public RangedFloatValue TameValue = new RangedFloatValue(0,100,100);
    public RangedFloatValue Hunger = new RangedFloatValue(0,100,100);
    public const float TAMING_BAR_REDUCE_TIME_INTERVAL = 30;
    public const float TAMING_BAR_REDUCE_PERCENT = 0.05f; 

    private static SmartAITame _currentTame;
	/// <summary>
	/// Moving the OnItemMoved subscription along with the value keeps at most one animal listening;
	/// setting null just unsubscribes the old one.
	/// </summary>
	public static SmartAITame CurrentTame
	{
		get { return _currentTame; }
		set 
		{
			if(_currentTame != null) FarmUIController.OnItemMoved -= _currentTame.Tame;

			if(value != null) FarmUIController.OnItemMoved += value.Tame;

			_currentTame = value;
		}
	}

	/// <summary>
	/// Adds hunger and the object name, which SmartAIGroup cleans with ClearName to find the prefab
	/// to spawn; SetSnapshot restores transform and health before hunger.
	/// </summary>
	public class TamedAnimalState : SmartAISaveData
    {
        public TamedAnimalState() { }

        public TamedAnimalState(SmartAITame tame) : base(tame.Entity)
        {
            BeastHungerLevel = tame.Hunger.CurrentValue;
            PrefabName = tame.gameObject.name;
        }

        public void SetSnapshot(SmartAITame animalToTame)
        {
            SetSnapshot(animalToTame.Entity);
            animalToTame.Hunger.CurrentValue = BeastHungerLevel;
        }

        public float BeastHungerLevel { get; set; }

        public string PrefabName { get; set; }
    }

    public static string SMART_AI_KEY = "SMART_AI";
    public GameObject _TameCanvasGameObject;
    public SmartAITameUIController _tameUIController;

	void Reset()
	{
		Init(this.GetComponent<SmartAI>(), 100, 100);
	}

	public void Call()
	{
		
	}

	/// <summary>
	/// Replaces both ranges with new objects, so their earlier values are lost.
	/// </summary>
	public void Init(SmartAI Entity, float MaxTame, float MaxHunger)  
	{
		this.Entity = Entity;
		TameValue = new RangedFloatValue(0, MaxTame, MaxTame);
		Hunger = new RangedFloatValue(0, MaxHunger, MaxTame);
	}

	/// <summary>
	/// Fetched lazily; RequireComponent keeps a SmartAI on the same object.
	/// </summary>
	public SmartAI Entity
	{
		get
		{
			if(_entity == null) 
			{
				_entity = this.GetComponent<SmartAI>();
			}

			return _entity;
		}

		private set
		{
			_entity = value;
		}
	}

    public RangedFloatValue Health => Entity.Health;

    public void Tame()
	{
		// The leader is set first because IsTamed reads it; Init then resets the hunger and tame
		// ranges, and health is refilled.
		Entity.Leader = AutoSingletonMonoBehaviour<PlayerAttack>.Instance.transform;
        // The wild members follow a new leader, not the tamed one.
        if (Entity.Group) Entity.Group.NewLeader();
    
        Entity.SmartAiTame.Init(Entity, 100, 100); 
        Health.CurrentValue = Health.MaxValue;
        GoogleAnalyticsService.SendEvent("Game", "AnimalTamed", "0");
        
        // The canvas is spawned once per animal, moved into the animal's scene and parented with a
        // zeroed local transform; having its controller also switches on Update.
        if(_tameUIController == null)
        {
            _TameCanvasGameObject = AutoSingletonMonoBehaviour<SmartPool>.Instance.Spawn(Resources.Load<GameObject>("TameCanvas"));
            SceneManager.MoveGameObjectToScene(_TameCanvasGameObject, gameObject.scene);
            _TameCanvasGameObject.transform.SetParent(transform);
            _TameCanvasGameObject.transform.localPosition = Vector3.zero;
            _TameCanvasGameObject.transform.localRotation = Quaternion.identity;
            _TameCanvasGameObject.transform.localScale = Vector3.one;
            _tameUIController = _TameCanvasGameObject.GetComponent<SmartAITameUIController>();
        }
        
        OnTameThis?.Invoke(this);
    }

	/// <summary>
	/// Opens the farm tab nested in the player and inventory controllers and makes this the animal
	/// that a moved item will tame.
	/// </summary>
	public void OpenInventory()
	{
		var ui = GameUIManager.Instance.SetActiveController<PlayerCanvasUIController>().SetActiveController<InventoryTabUIController>().SetActiveController<FarmUIController>();
        ui.Initialize("AnimalFeed");
        ui.SpawnSlot(true);
		CurrentTame = this;
	}

    /// <summary>
    /// The order follows CurrentPath: taming first, then feeding, which adds 20 to health and
    /// hunger, then dropping.
    /// </summary>
    public override void Use()
    {
        var item = DataBaseManager.GameDataBase.GetRecord<Game.DataBase.InventoryRecord>(x => DataBaseManager.IdToType(x.Id) == Game.DataBase.ItemTypes.Feed);

        if (Entity == null) { Entity = GetComponent<SmartAI>(); }
        Entity.TargetObject = null;
		
		if (TameEnabled)
		{
            Debug.Log("TameEnabled");
            OpenInventory();
            CurrentTame = this;
            return; 
		}

		if (FeedEnabled)
		{
            GoogleAnalyticsService.SendEvent("Game", "AnimalFeed", "0");
            Health.CurrentValue += 20;
            Hunger.CurrentValue += 20;
            return; 
		}

		if (DropEnabled)
		{
            Debug.Log("DropEnabled");
            var drop = GetComponent<DropBase>();
			return; 
		}	
	}

    IconPath CurrentPath
	{
		get
		{	
			if(TameEnabled) { return IconPath.CollarIcon; }
			if(FeedEnabled) {   return IconPath.FeedIcon; }
			return IconPath.TakeIcon;
		}
	}

	public bool IsTamed => Entity.Leader == AutoSingletonMonoBehaviour<PlayerAttack>.Instance.transform;
	public bool IsDead => Health.Percents <= 0;
	/// <summary>
	/// Example: a Health.Percents of .08 on a live, untamed animal allows taming.
	/// </summary>
	public bool TameEnabled => Entity && !IsDead && Health.Percents < .1f && !IsTamed;
	/// <summary>
	/// &amp;&amp; binds before ||, so hunger below .8 alone makes a tamed animal feedable, while
	/// the alive check guards only the health part.
	/// </summary>
	public bool FeedEnabled => IsTamed && (!IsDead && Health.Percents < .2f || Hunger.Percents < .8f);
	public bool DropEnabled => false;
	public override bool CanInteract => TameEnabled || FeedEnabled || DropEnabled;

	void OnEnable() 
	{
        GALMEZA.Patterns.Base.SetLayerRecursive(gameObject, (int)LayerEnum.GameInteractable);
    }

    void OnDisable()
    {
        // A disabled or destroyed animal stops taking the feed.
        if (_currentTame == this) CurrentTame = null;
    }

    void Update()
    {
        if(_tameUIController == null) {  return;  }

        // Hunger falls by one unit per six real seconds, ignoring time scale, so 20 units take 120
        // seconds; it does not drain while the animal can be tamed.
        if(TameEnabled == false) { Hunger.CurrentValue -= (Time.unscaledDeltaTime / 6); }

        _tameUIController.SetHealth(Health.Percents);
        _tameUIController.SetHunger(Hunger.Percents);
    }

}
