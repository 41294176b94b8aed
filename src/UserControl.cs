using System;
using UnityEngine;
using CnControls;

/// <summary>
/// Turns the player's touches into game events: a press on the touch pad is a click at the
/// pointer position, and the run toggle is passed on to the movement.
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

    void Update()
    {
        if (CnInputManager.GetButtonDown("Screen Touch"))
            OnClicked?.Invoke(Input.mousePosition);
    }
}
