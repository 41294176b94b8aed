using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The running craft's bar and time left.
/// </summary>
public class CraftProgressUIController : MonoBehaviour
{
    [SerializeField] private Image _progress;
    [SerializeField] private Text _timeLeft;

    /// <summary>
    /// secondsLeft of totalSeconds remain; the bar fills as they run out.
    /// </summary>
    public void UpdateCraftProgress(double secondsLeft, float totalSeconds)
    {
        if (_progress) _progress.fillAmount = totalSeconds > 0 ? 1f - (float)(secondsLeft / totalSeconds) : 1f;
        if (_timeLeft) _timeLeft.text = TimeSpan.FromSeconds(Math.Max(0, Math.Ceiling(secondsLeft))).ToString();
    }
}
