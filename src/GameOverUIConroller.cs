/*
 * Shows the respawn countdown and its crystal price every frame, and charges SOFT currency for an
 * early respawn.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameOverUIConroller : UIController
{
    public Text _TimerText;
    public const string tomerFormat = "Respanw in: {0}";

    public Text _crystalText;
    public GameObject _crystalImage;
    public override GameUIManager.ControllerNames Name => GameUIManager.ControllerNames.GameOverUIController;

    public void UpdateTimer(TimeSpan span)
    {
        if (span.TotalSeconds >= 0)
        {
            // For example, 95.7 seconds left formats as 00:01:35 after cutting at the dot, and the
            // price shows 47. A negative span leaves both texts unchanged.
            _TimerText.text = string.Format(tomerFormat, span.ToString().Split(new char[] { '.' })[0]);
            _crystalText.text = ((int)(span.TotalSeconds/2)).ToString();
        }
    }

    public void Update()
    {
        UpdateTimer(TimeLasts);
    }

    TimeSpan TimeLasts
    {
        get
        {
            return SingletonMonoBehaviour<GameOverManager>.Instance.DieTime - TimeManager.CurrentDateTime;
        }
    }

    public void RespawnNow()
    {
        // Once the countdown is over the respawn is free.
        var lasts = Mathf.Max(0, (int)(TimeLasts.TotalSeconds / 2));
        // The price is half the remaining seconds, truncated; 95.7 seconds costs 47. Nothing
        // happens when the balance is lower.
        if(Wallet.GetCurrency("SOFT") >= lasts)
        {
            Wallet.Spend("SOFT", lasts);
            SingletonMonoBehaviour<GameOverManager>.Instance.Respawn();
        }
    }
}
