/*
 * A scene workbench the player can interact with. Use raises the static OnSetActive with this
 * instance. OnSetHandler loads cached crafting data keyed by the handler id of its InstanceSave.
 * WorkbenchState pairs a level with a workbench type for serialization.
 */
using UnityEngine;
using System;
using Game.DataBase;
using GameItems;
using GALMEZA.Game.SaveLoadModule;
using GALMEZA.Patterns;
using GALMEZA.Game.Interact;

[Serializable]
public class WorkbenchState
{
    [SerializeField]
    int _level;
    [SerializeField]
    Workbench _type;

    public WorkbenchState(int level, Workbench wbType)
    {
        _level = level;
        _type = wbType;
    }

    public int Level { get => _level; set => _level = value; }
    public Workbench Type { get => _type; set => _type = value; }
}

public class GameWorkbench : GALMEZA.Game.Interact.InteractableBase
{
    /// <summary>
    /// Not serialized, so it is filled only at runtime by OnSetHandler.
    /// </summary>
    [NonSerialized]
    public CraftManager.CraftingData WorkbenchData = null;
    
    [SerializeField]
    private WorkbenchState[] _wbStates;
    public WorkbenchState[] WbStates { get => _wbStates; set => _wbStates = value; }

    /// <summary>
    /// A public static delegate field, so any code can assign or add handlers.
    /// </summary>
    public static System.Action<GameWorkbench> OnSetActive;

    public InstanceSave _instanceSave;
    public override float InteractTime { get => 1; }
    /// <summary>
    /// Interactable only while the component is enabled and its object is active in the hierarchy.
    /// </summary>
    public override bool CanInteract => enabled && gameObject.activeInHierarchy;
    public override InteractionIcon Icon { get; set; }
    public override IconPath IconName { get => IconPath.WorkbenchIcon; }

    void Start()
    {
        gameObject.SetLayer(LayerEnum.GameInteractable);
    }

    public override void Use()
    {
        if(OnSetActive != null)
        {
            OnSetActive(this);
        }
    }

    public void OnSetHandler()
    {
        // The handler id is appended to the key, giving each workbench instance its own cached
        // crafting data.
        WorkbenchData = CraftManager.Instance.LoadData("CACHED_CRAFT_DATA" + InstanceSave.HandlerId);
    }

    /// <summary>
    /// Finds or adds the InstanceSave component on first access, so a handler id is always
    /// available.
    /// </summary>
    public InstanceSave InstanceSave {
        get
        {
            if(_instanceSave == null)
            {
                _instanceSave = GetComponent<InstanceSave>();
            }
            if(_instanceSave == null)
            {
                _instanceSave = gameObject.AddComponent<InstanceSave>();
            }
            return _instanceSave;
        }
    }
}
