/*
 * Shows the signed-in Google Play player's icon while connected, checking every frame. The sprite
 * is cleared whenever the connection is down and rebuilt from the player icon once that icon
 * exists. The panel is visible only while a sprite is set.
 */
using System.Collections; using System.Collections.Generic; using UnityEngine;  using UnityEngine.UI; using SA.Common.Pattern;


public class GPConnectionIndicator : MonoBehaviour
{
    public Image icon;
    public GameObject iconPanel;

    int i;


    void Update()
    {
        if (icon == null) return;
        if (iconPanel == null) return;

        if (GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED)
        {
            icon.sprite = null;
        }

        if (GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED && icon.sprite == null
            && Singleton<GooglePlayManager>.Instance.player.icon != null)
            icon.sprite = Singleton<GooglePlayManager>.Instance.player.icon.ToSprite();

        iconPanel.SetActive(icon.sprite != null);
    }
}
