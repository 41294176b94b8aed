/*
 * Shows the on or off sprite on the target image to match a toggle's isOn.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleSpriteSwap : MonoBehaviour
{
    [SerializeField] Image tergetGraphic = null;
    [SerializeField] Sprite on = null;
    [SerializeField] Sprite off = null;

    public void SetSprite(Toggle toggle)
    {
        tergetGraphic.sprite = toggle.isOn ? on : off;
    }
}
