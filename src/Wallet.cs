using GALMEZA.Game.SaveLoadModule;
using UnityEngine;

/// <summary>
/// The player's currencies ("SOFT"), kept with the current save under "WALLET" + currency name; every read and
/// write goes to the save's keys.
/// </summary>
public static class Wallet
{
    private const string WALLET_KEY = "WALLET";

    /// <summary>
    /// Logs the SOFT of the current save.
    /// </summary>
    public static void Load()
    {
        Debug.Log("[Wallet] -> Load. SOFT: " + GetCurrency("SOFT"));
    }

    public static int GetCurrency(string currency)
    {
        int.TryParse(SaveController.GetKey<string>(WALLET_KEY + currency, SaveController.GlobalSaveId), out int value);
        return value;
    }

    public static void Spend(string currency, int amount)
    {
        int value = GetCurrency(currency) - amount;
        SaveController.WriteKey(WALLET_KEY + currency, value.ToString(), SaveController.GlobalSaveId);
    }
}
