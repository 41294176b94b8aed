/*
 * Serializable group of on-screen control objects; SetAcive shows or hides the touch pad,
 * joystick, use, crouch and controls objects together.
 */
using UnityEngine;

[System.Serializable]
public class PlayerControls
{
    public GameObject touchPad;
    public GameObject joystick;
    public GameObject use;
    public GameObject crouch;
    public GameObject controls;
    public GameObject hit;

    public void SetAcive(bool state)
    {
        touchPad.SetActive(state);
        joystick.SetActive(state);
        use.SetActive(state);
        crouch.SetActive(state);
        controls.SetActive(state);
    }
}
