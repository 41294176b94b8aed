/*
 * Shows the signed-in Google Play player's icon in an Image. On enable it tries the current player
 * and also listens for new player data. If the icon has not loaded yet, it waits for
 * SmallPhotoLoaded and sets the sprite at that point.
 */
using SA.Common.Pattern;
using UnityEngine;
using UnityEngine.UI;
public class GooglePlayUIController : MonoBehaviour
{
    public Image image;

    private void OnEnable()
    {
        ListenPlayer(Singleton<GooglePlayManager>.Instance.player);
        GooglePlayManager.OnPlayerDataRecived += ListenPlayer;
    }

    private void OnDisable()
    {
        GooglePlayManager.OnPlayerDataRecived -= ListenPlayer;
        if (Singleton<GooglePlayManager>.HasInstance && Singleton<GooglePlayManager>.Instance.player != null)
            Singleton<GooglePlayManager>.Instance.player.SmallPhotoLoaded -= SetIcon;
    }

    private void ListenPlayer(GooglePlayerTemplate googlePlayerTemplate)
    {
        if (!image)
            return;
        if (googlePlayerTemplate != null)
            if (googlePlayerTemplate.icon != null)
            {
                image.sprite = Singleton<GooglePlayManager>.Instance.player.icon.ToSprite();
                image.enabled = true;
            }
            else
            {
                // Removing the handler before adding it keeps a single subscription when player
                // data arrives more than once.
                googlePlayerTemplate.SmallPhotoLoaded -= SetIcon;
                googlePlayerTemplate.SmallPhotoLoaded += SetIcon;
            }
    }

    public void Initialize()
    {
        
    }

    private void SetIcon(Texture2D icon)
    {
        if (!icon)
            return;
        // One icon is enough, so the handler detaches from the current player before setting the
        // sprite.
        Singleton<GooglePlayManager>.Instance.player.SmallPhotoLoaded -= SetIcon;
        image.sprite = icon.ToSprite();
        image.enabled = true;
    }
}
