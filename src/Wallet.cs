using System.Collections.Generic;
using GALMEZA.Game.SaveLoadModule;
using UnityEngine;

/// <summary>
/// The player's currencies ("SOFT"), kept with the save under "WALLET" + currency name.
/// </summary>
public static class Wallet
{
    private const string WALLET_KEY = "WALLET";
    private static readonly Dictionary<string, int> _currencies = new Dictionary<string, int>();
    private static int _saveId = -1;

    /// <summary>
    /// Forgets the values read so far; the next read takes them from the current save.
    /// </summary>
    public static void Load()
    {
        _currencies.Clear();
        _saveId = SaveController.GlobalSaveId;
        Debug.Log("[Wallet] -> Load. SOFT: " + GetCurrency("SOFT"));
    }

    public static int GetCurrency(string currency)
    {
        if (_saveId != SaveController.GlobalSaveId) Load();
        if (!_currencies.TryGetValue(currency, out int value))
        {
            int.TryParse(SaveController.GetKey<string>(WALLET_KEY + currency, _saveId), out value);
            _currencies[currency] = value;
        }
        return value;
    }

    public static void Spend(string currency, int amount)
    {
        int value = GetCurrency(currency) - amount;
        _currencies[currency] = value;
        SaveController.WriteKey(WALLET_KEY + currency, value.ToString(), _saveId);
    }
}
