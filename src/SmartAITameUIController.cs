using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bars over a tamed animal ("TameCanvas" prefab).
/// </summary>
public class SmartAITameUIController : MonoBehaviour
{
    [SerializeField] private Image _health;
    [SerializeField] private Image _hunger;

    public void SetHealth(float percents)
    {
        if (_health) _health.fillAmount = percents;
    }

    public void SetHunger(float percents)
    {
        if (_hunger) _hunger.fillAmount = percents;
    }
}
