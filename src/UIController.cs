using UnityEngine;

/// <summary>
/// One screen of the game's UI. A parent shows it or hides it by its Name (see
/// GameUIManager.ControllerNames). Screens with no class of their own (settings, saves) are plain
/// UIControllers named in the scene by ControllerName; subclasses override Name.
/// </summary>
public class UIController : MonoBehaviour
{
    public GameUIManager.ControllerNames ControllerName;

    public virtual GameUIManager.ControllerNames Name => ControllerName;

    /// <summary>
    /// Called by the parent when the player starts (and by the player menu when its tab opens); prepares the
    /// screen's content.
    /// </summary>
    public virtual void Initialize()
    {
    }

    /// <summary>
    /// Called after the screen is shown (true) or hidden (false).
    /// </summary>
    public virtual void OnActivate(bool state)
    {
    }

    /// <summary>
    /// Shown only when the switched-to name is this controller's own.
    /// </summary>
    public virtual void SetActive(GameUIManager.ControllerNames state)
    {
        SetActive(state == Name);
    }

    public virtual void SetActive(bool state)
    {
        gameObject.SetActive(state);
        OnActivate(state);
    }
}
