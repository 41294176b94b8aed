using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts by key, read once from the "Localization" text file shipped in Resources.
/// Each line is "Category.Key=Text"; lines starting with # are comments.
/// </summary>
public static class Localization
{
    public const string FILE_NAME = "Localization";
    public const string TIP_CATEGORY = "Tip.";

    private static Dictionary<string, string> _values;

    private static Dictionary<string, string> Values
    {
        get
        {
            if (_values == null) Load();
            return _values;
        }
    }

    private static void Load()
    {
        _values = new Dictionary<string, string>();
        var asset = Resources.Load<TextAsset>(FILE_NAME);
        if (asset == null)
        {
            Debug.LogError("[Localization] File not found: " + FILE_NAME);
            return;
        }
        foreach (var line in asset.text.Split('\n'))
        {
            var text = line.TrimEnd('\r');
            var split = text.IndexOf('=');
            if (text.StartsWith("#") || split <= 0) continue;
            _values[text.Substring(0, split)] = text.Substring(split + 1).Replace("\\n", "\n");
        }
    }

    /// <summary>
    /// The tip's text, or "" when there is none for that key (callers then show the key itself).
    /// </summary>
    public static string GetTip(string key)
    {
        string value;
        return key != null && Values.TryGetValue(TIP_CATEGORY + key, out value) ? value : string.Empty;
    }

    /// <summary>
    /// The text of key within category (e.g. "Error.", "Item."), or the key itself when the file
    /// has none.
    /// </summary>
    public static string GetValueWithinCategory(string category, string key)
    {
        string value;
        return key != null && Values.TryGetValue(category + key, out value) ? value : key;
    }
}
