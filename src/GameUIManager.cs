/*
 * Top-level UI switcher for the game scene. It exposes itself through the static Instance, opens
 * the game canvas at start and initializes every child UI controller when the player starts. Each
 * controller switch is reported through the static OnChangeActive callback after the base class
 * has made it. ExecuteInEditMode makes these Unity callbacks run in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GameUIManager : UIControllerParent
{

    /// <summary>
    /// Byte-sized ids; the explicit numbers keep each name's value fixed if entries are reordered.
    /// </summary>
    public enum ControllerNames : byte
    {
        None = 0,
        PauseUIController = 1,
        GameCanvasUIController = 2,
        SettingsUIController = 3,
        SaveUIController = 4,
        PlayerCanvasUIController = 5,
        PlayerControllsUIController = 6,
        BuildController = 7,
        GlobalMapUIController = 8,
        InventoryUIController = 9,
        GameOverUIController = 10,
        inventory_tab = 11
    }
    /// <summary>
    /// Controller names from convention above
    /// </summary>
    public override ControllerNames Name
    {
        get
        {
            // The manager itself is not one of the named controllers.
            return ControllerNames.None;
        }
    }


    public static System.Action<ControllerNames> OnChangeActive;



    public static GameUIManager Instance;

    private void Awake()
    {
        // Set in Awake so other components can reach it from their Start.
        Instance = this;
    }

    private void Start()
    {
        SetActiveController(ControllerNames.GameCanvasUIController);
        // The error dialog's scene loads now, so the game's first error finds it.
        ErrorDialog.CreateInstance(this);
    }

    public void OnEnable()
    {
        PlayerStats.OnPlayerStart += OnPlayerStartHandler;
    }

    public void OnDisable()
    {
        PlayerStats.OnPlayerStart -= OnPlayerStartHandler;
    }

    private void OnPlayerStartHandler()
    {
        Initialize();
    }

    public override void SetActiveController(ControllerNames name)
    {
        Debug.Log("SetActiveController" + name);
        // Listeners hear the name only after the base switch has run.
        base.SetActiveController(name);

        if (OnChangeActive != null)
        {
            OnChangeActive(name);
        }
    }

    /// <summary>
    /// Reports controller.Name, so controller must not be null.
    /// </summary>
    public override void SetActiveController(UIController controller)
    {
        Debug.Log("SetActive" + controller);
        base.SetActiveController(controller);

        if (OnChangeActive != null)
        {
            OnChangeActive(controller.Name);
        }
    }

    public override void Initialize()
    {
        foreach (var item in UIControllers)
        {
            item.Initialize();
        }
    }
}
