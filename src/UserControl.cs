using System;
using UnityEngine;
using CnControls;
using GALMEZA.Game.UI;

/// <summary>
/// Turns the player's touches into game events: a press on the touch pad is a click at the
/// pointer position, the run toggle is passed on to the movement, and a press of the Use button
/// is passed on as onUse.
/// </summary>
public class UserControl : AutoSingletonMonoBehaviour<UserControl>
{
    public static event Action<bool> onSetRun;
    public static event Action<Vector3> OnClicked;
    public static event Action onUse;

    public void OnSetRun(bool state)
    {
        onSetRun?.Invoke(state);
    }

    void OnEnable() => PlayerControllsUIController.OnUse += OnUsePressed;
    void OnDisable() => PlayerControllsUIController.OnUse -= OnUsePressed;
    void OnUsePressed() => onUse?.Invoke();

    void Update()
    {
        if (CnInputManager.GetButtonDown("Screen Touch"))
            OnClicked?.Invoke(Input.mousePosition);
    }
}
