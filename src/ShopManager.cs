using SA.Common.Pattern;
using UnityEngine;

/// <summary>
/// The in-game store. Purchases go through the platform store, which is outside the game; here it
/// answers that nothing is paid.
/// </summary>
public class ShopManager : AutoSingletonMonoBehaviour<ShopManager>
{
    /// <summary>
    /// Not enough soft currency: the error offers the way to the store.
    /// </summary>
    public static void SetSoftError()
    {
        ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.NotEnoughtMoney);
    }

    /// <summary>
    /// Purchases need the Google Play account; signed in, the store connects with no purchase paid.
    /// </summary>
    public void CallConnect()
    {
        if (!Singleton<GooglePlayConnection>.Instance.IsConnected)
        {
            ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.ServicesNotConnected);
            return;
        }
        Debug.Log("[ShopManager] -> Connected. No purchases paid.");
    }
}
