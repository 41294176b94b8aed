/*
 * Adds nothing to UIController; GoogleServicesManager shows and hides it according to connection
 * state.
 */
using GALMEZA.Game;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GooglePlayConnectionUIController : UIController
{
}
