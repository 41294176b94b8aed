using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A badge on a menu button ("!" or a count). Showing a badge is reported with the indicator's
/// name, so the player menu button can show that something inside wants attention.
/// </summary>
public class GameButtonIndicator : MonoBehaviour
{
    public enum IndicatorNames
    {
        None,
        PlayerMenu,
        Inventory,
        Craft
    }

    public IndicatorNames Name;
    [SerializeField] private GameObject _badge;
    [SerializeField] private Text _text;

    public static event Action<IndicatorNames> OnSetActive;

    /// <summary>
    /// Shows the text on the badge; null or empty hides it.
    /// </summary>
    public void Indicate(string text)
    {
        var state = !string.IsNullOrEmpty(text);
        if (_text) _text.text = text;
        if (_badge) _badge.SetActive(state);
        if (state) OnSetActive?.Invoke(Name);
    }
}
