/*
 * Shows a target's name with a health bar and an optional taming bar, hiding them three seconds
 * after the last update; each call restarts that timer.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using GALMEZA.Patterns;

public class TargetInfoUIController : SingletonMonoBehaviour<TargetInfoUIController>
{
    [SerializeField] private Text targetName;
    [SerializeField] private Image backGroung; 
    [SerializeField] private Image fillBar;
    [SerializeField] private Image tameFillBar;

    IEnumerator disable;
    
    void OnEnable() 
    {
        SetActive(false);
    }

    public void SetInto(float fill, string name)
    {
        // If the object was off, activating it runs OnEnable first, which hides the parts, so
        // SetActive(true) must come after it.
        gameObject.SetActive(true);
        SetActive(true);

        fillBar.fillAmount = fill;
        targetName.text = name;

        if (disable != null) 
        {
            StopCoroutine(disable);
        }

        disable = Disable();

        StartCoroutine(disable);
    }

    public void BarChanges(float fill, float hpFill, string name)
    {
        gameObject.SetActive(true);
        SetActive(true);

        if(tameFillBar)
        {
            tameFillBar.fillAmount = fill;
        }

        fillBar.fillAmount = hpFill;
        targetName.text = name;

        // A coroutine cannot start while a parent keeps this object inactive, so the timer is
        // skipped then.
        if (!gameObject.activeInHierarchy) { return; }

        if (disable != null) 
        {
            StopCoroutine(disable);
        }

        disable = Disable();

        StartCoroutine(disable);
    }

    IEnumerator Disable()
    {
        yield return new WaitForSeconds(3);
        SetActive(false);
    }

    /// <summary>
    /// Hides or shows only the parts; the object itself stays active so later calls can start
    /// coroutines.
    /// </summary>
    void SetActive(bool state)
    {
        backGroung.gameObject.SetActive(state);
        fillBar.enabled = state;

        if(tameFillBar)
        {
            tameFillBar.enabled = state;
        }
        
        targetName.enabled = state;
    }
}
