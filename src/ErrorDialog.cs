/*
 * Shows a modal error panel that lives in the ErrorScene scene, which is loaded additively. One
 * dialog is kept in a static field, set by Awake and found by scene search on demand, and
 * CreateInstance loads the scene once in the background. SetError maps an error type to text,
 * localizes the title and message, and wires the close, action and store buttons before showing
 * the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ErrorDialog : MonoBehaviour
{
    /// <summary>
    /// Set by Awake when the scene's dialog wakes; the Instance getter searches the scene when it
    /// is null.
    /// </summary>
    [SerializeField]
    private static ErrorDialog _instance;

    /// <summary>
    /// Non-null while the background scene load runs, which blocks a second load.
    /// </summary>
    private static IEnumerator _enumerator;

    [SerializeField]
    private Text _titleText;

    [SerializeField]
    private Text _messageText;

    [SerializeField]
    private GameObject panel;

    [SerializeField]
    private GameObject ActionButton;

    [SerializeField]
    private GameObject CloseButton;

	[SerializeField]
	private GameObject StoreButton;

    /// <summary>
    /// These texts, and the type name used as the title, go through Localization in the Error.
    /// category before display.
    /// </summary>
    private Dictionary<ErrorType, string> errorString = new Dictionary<ErrorType, string>
    {
        {ErrorType.CantSleep, "You can sleep only at night."},
        {ErrorType.Fishing, "You can't go fishing here."},
        {ErrorType.NotEnoughtMoney, "Not enough money!"},
        {ErrorType.CantPlace, "This object should be combined!"},
        {ErrorType.CraftFail, "Not enough resources! Do you wanna get it? Ads will be shown!"},
        {ErrorType.EmptyCraftRecepie, "Select what you want to craft."},
        {ErrorType.HookLosed, "Fishing failed. You lost a hook."},
        {ErrorType.VideoFailed, "Video failed to load."},
        {ErrorType.ShopSure, "Are you sure you want to buy this?"},
        {ErrorType.CraftSkip, "Are you sure you want to spend 5 GOLD to skip?"},
        {ErrorType.RewardNotReady, "Reward video not yet available."},
        {ErrorType.IslandLoad, "Island was loaded."},
        {ErrorType.ServicesNotConnected, "Connect with your Google Play Services account to be able to make purchases."},
        {ErrorType.NotEnoughtCrystalls, "Not enough crystals!"}
    };

	/// <summary>
	/// Types whose dialogs also show the store button.
	/// </summary>
	private List<ErrorType> _showWithStore = new List<ErrorType>{ErrorType.NotEnoughtMoney, ErrorType.CraftFail, ErrorType.CraftSkip, ErrorType.NotEnoughtCrystalls};
	
    /// <summary>
    /// Default close handler; it reaches the panel through Instance.
    /// </summary>
    private UnityAction _closePanelAction = () => Instance.SetActive(false);

    public enum ErrorType
    {
        CantSleep,
        CraftFail,
        Fishing,
        NotEnoughtMoney,
        CantPlace,
        EmptyCraftRecepie,
        HookLosed,
        VideoFailed,
        ShopSure,
        CraftSkip,
        RewardNotReady,
        IslandLoad,
        ServicesNotConnected,
        NotEnoughtCrystalls
    }

    public static bool HasInstance { get { return _instance != null; } }

    /// <summary>
    /// The caller hosts the coroutine because this method is static. When a dialog already exists
    /// or a load is underway, it returns at once and onComplete is never called.
    /// </summary>
    public static void CreateInstance(MonoBehaviour hand, Action onComplete = null)
    {   
        if(HasInstance || _enumerator != null) return;
        _enumerator = Creating(onComplete);
        hand.StartCoroutine(_enumerator);

    }

    private static IEnumerator Creating(Action onComplete)
    {
        var operation = SceneManager.LoadSceneAsync("ErrorScene", LoadSceneMode.Additive);
        yield return operation;
        _enumerator = null;
        // onComplete runs only after the additive load has finished.
        if(onComplete!=null) onComplete();
    }

    public static ErrorDialog Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ErrorDialog>();
            }

            if (_instance == null)
            {
                Debug.Log("Error Dialog Not Found Loading Scene");
                // Not reached once CreateInstance, called at the game's start, has loaded the
                // scene: LoadScene does not finish within this frame, so this search finds nothing.
                SceneManager.LoadScene("ErrorScene", LoadSceneMode.Additive);
                _instance = FindObjectOfType<ErrorDialog>();
            }

            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Listeners are removed before new ones are added, so repeated calls never stack handlers. The
    /// action button only runs action and does not hide the panel itself, unlike the default
    /// cancel.
    /// </summary>
    public void SetError(string title, string message, UnityAction action = null, UnityAction canselAction = null)
    {   
        message = Localization.GetValueWithinCategory("Error.", message);
        title = Localization.GetValueWithinCategory("Error.", title);
        RemoveListeners(CloseButton);
        CloseButton.SetActive(true);
        CloseButton.GetComponent<Button>().onClick.AddListener( canselAction ?? _closePanelAction);
        _messageText.text =  message;
        _titleText.text = title;

        if (action != null)
        {
            RemoveListeners(ActionButton);
            ActionButton.SetActive(true);
            ActionButton.GetComponent<Button>().onClick.AddListener( action);
        }
        else
        {
            // A hidden action button keeps its earlier listeners; they are replaced the next time
            // an action is given.
            ActionButton.SetActive(false);
        }
		// Hidden by default; the typed overload or SetStoreButton turns it on afterwards.
		if(StoreButton!=null) StoreButton.SetActive(false);
        SetActive(true);
    }

    public void SetError(ErrorType error, UnityAction action = null, UnityAction canselAction = null)
    {
        string text;
        // A type with no entry leaves text null and is only logged, not blocked.
        errorString.TryGetValue(error, out text);


        if (String.IsNullOrEmpty(text)) Debug.LogError("Cant Get Text By ErrorType: " + error);

        // The enum name serves as the title key.
        SetError(error.ToString(), text, action, canselAction);

		if(StoreButton!=null) StoreButton.SetActive(_showWithStore.Contains(error));
    }

	/// <summary>
	/// Returns the dialog for chaining; call it after SetError, which hides the store button.
	/// </summary>
	public ErrorDialog SetStoreButton(bool isActive){
		
		if(StoreButton!=null) StoreButton.SetActive(isActive);
		return this;
	}
	
    void RemoveListeners(GameObject go)
    {
        go.GetComponent<Button>().onClick.RemoveAllListeners();
    }

    public void SetActive(bool state)
    {
        panel.SetActive(state);
    }
	
	/// <summary>
	/// Opens the shop tab and builds its slots, then hides the dialog; without a GameUIManager it
	/// does nothing.
	/// </summary>
	public void Btn_visitStore(){
		
		if(!GameUIManager.Instance) return;
		GameUIManager.Instance.SetActiveController<PlayerCanvasUIController>()
			.SetActiveController<GameUI.Shop.GameShopUIController>()
			.CreateShopSlots();
		SetActive(false);
	}
}
