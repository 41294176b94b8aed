using System.Globalization;
using UnityEngine;

/// <summary>
/// PlayerPrefs with a check value beside each entry: an entry changed outside the game reads as the default.
/// </summary>
public static class SafePlayerPrefs
{
    private const string CHECK_SUFFIX = "_check";

    public static float GetFloat(string key, float defaultValue)
    {
        if (!PlayerPrefs.HasKey(key)) return defaultValue;
        var value = PlayerPrefs.GetFloat(key);
        return PlayerPrefs.GetString(key + CHECK_SUFFIX) == Check(key, value) ? value : defaultValue;
    }

    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
        PlayerPrefs.SetString(key + CHECK_SUFFIX, Check(key, value));
        PlayerPrefs.Save();
    }

    private static string Check(string key, float value)
    {
        uint hash = 2166136261;
        foreach (var c in key + "|" + value.ToString("R", CultureInfo.InvariantCulture)) hash = (hash ^ c) * 16777619;
        return hash.ToString("x8");
    }
}
