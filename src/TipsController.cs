/*
 * Shows tip messages for three seconds each, translated where a translation exists, and a newer
 * tip replaces the running one. A static flag lets one tip block all later timed tips until
 * SetBlock clears it. StartStaticTip shows a message with no timeout until SetActive(false) hides
 * it.
 */
using GALMEZA.Game.SaveLoadModule;
using GALMEZA.Patterns;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TipsController : SingletonMonoBehaviour<TipsController>
{
    [SerializeField] Text _tipText = null;
    [Header("Nullable")]
    [SerializeField] Image _background;
    [Header("Nullable")]
    [SerializeField] Image _border;

    static bool isBlockedTip = false;

    public IEnumerator tip;

    #region UnityCalls
    void Start()
    {
        SetActive(false);
    }

    #endregion

    public static void SetBlock(bool state)
    {
        isBlockedTip = state;
    }

    public IEnumerator Tip(string msg)
    {
        SetActive(true);
        // An empty translation falls back to the raw message text.
        _tipText.text = Localization.GetTip(msg) == string.Empty ? msg : Localization.GetTip(msg);
        _tipText.color = Color.white;

        yield return new WaitForSeconds(3f);

        SetActive(false);

        tip = null;
    }

    public void SetTip(string msg, bool isBlocked = false)
    {
        if(string.IsNullOrEmpty(msg))
        {
            Debug.Log("Try set null message.");
            return;
        }

        // A coroutine cannot start on an inactive object, so the tip is dropped.
        if (!gameObject.activeInHierarchy) { return; }

        if(isBlockedTip)
        {
            return;
        }
        
        // The tip that sets the block still shows; the check above drops every later SetTip call
        // until SetBlock(false).
        if(isBlocked)
        {
            isBlockedTip = isBlocked;
        }

        if (tip != null)
        {
            StopCoroutine(tip);
        }

        tip = Tip(msg);
        StartCoroutine(tip);
    }

    /// <summary>
    /// Skips the block and activity checks and has no timer; the text stays until SetActive(false).
    /// </summary>
    public void StartStaticTip(string msg) 
    {
       if (tip != null)
        {
            StopCoroutine(tip);
            tip = null;
        }
        if(_background) { _background.enabled = true; }
        if(_border) { _border.enabled = true; }
        _tipText.enabled = true;
        _tipText.text = Localization.GetTip(msg) == string.Empty ? msg : Localization.GetTip(msg);
        _tipText.color = Color.white;
    }

    public void SetActive(bool state = false)
    {
        if (state == false && tip != null)
        {
            StopCoroutine(tip);
            tip = null;
        }
        if(_background) { _background.enabled = state; }
        if(_border) { _border.enabled = state; }
        if(_tipText) { _tipText.enabled = state; }
    }
}
