/*
 * Sets a toggle's state from code and updates its swapped sprite to match, fetching both
 * components on first use.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
[RequireComponent(typeof(ToggleSpriteSwap))]
public class ToggleSettingsView : MonoBehaviour
{
    public bool IsOn
    {
        set
        {
            // Looked up here rather than in Awake, so the setter works before the object is first
            // enabled.
            if(!toggleComponent)
            {
                toggleComponent = GetComponent<Toggle>();
            }

            if(!toggleSpriteSwap)
            {
                toggleSpriteSwap = GetComponent<ToggleSpriteSwap>();
            }

            toggleComponent.isOn = value;
            toggleSpriteSwap.SetSprite(toggleComponent);
        }
    }

    private Toggle toggleComponent;
    private ToggleSpriteSwap toggleSpriteSwap;
}
