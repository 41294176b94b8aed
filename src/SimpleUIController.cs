/*
 * Minimal UIController that reports None as its GameUIManager controller name.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleUIController : UIController
{
    public override GameUIManager.ControllerNames Name => GameUIManager.ControllerNames.None;
}
