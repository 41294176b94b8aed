using System;
using UnityEngine;

/// <summary>
/// Loads the balance database at start and tells whether it loaded.
/// </summary>
public class BalanceLoader : MonoBehaviour
{
    public static event Action<bool> OnBalanceLoaded;

    void Start()
    {
        bool loaded = DataBaseManager.LoadBalance();
        OnBalanceLoaded?.Invoke(loaded);
    }
}
