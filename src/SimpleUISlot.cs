using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A clickable cell: an image, a count text, a fill bar and a tier border. The click hands the
/// data given in SetCallback to the callback.
/// </summary>
public class SimpleUISlot : MonoBehaviour
{
    public Image SlotImage;
    public Text CountText;
    public Image Fill;
    public Image BorderImage;
    public Button Button;
    /// <summary>
    /// Border colour per item tier, indexed by tier.
    /// </summary>
    public Color[] TirColors = { Color.white, Color.green, Color.blue, Color.magenta, Color.yellow };

    private Action<object> _callback;

    public object OnClickData { get; private set; }

    public Color FillColor
    {
        get { return Fill ? Fill.color : Color.clear; }
        set { if (Fill) Fill.color = value; }
    }

    private void Awake()
    {
        if (Button) Button.onClick.AddListener(OnClick);
    }

    /// <summary>
    /// text is the count label, color tints the image and fill is the bar's amount.
    /// </summary>
    public void Init(string text, Sprite sprite, Color color, float fill)
    {
        if (CountText) CountText.text = text;
        if (SlotImage)
        {
            SlotImage.sprite = sprite;
            SlotImage.color = color;
        }
        if (Fill) Fill.fillAmount = fill;
    }

    public void SetFill(float amount, Color color)
    {
        if (!Fill) return;
        Fill.fillAmount = amount;
        Fill.color = color;
    }

    public void Border(bool state, Color color)
    {
        if (!BorderImage) return;
        BorderImage.enabled = state;
        BorderImage.color = color;
    }

    public void SetCallback(object data, Action<object> callback)
    {
        OnClickData = data;
        _callback = callback;
    }

    /// <summary>
    /// The slot button's click.
    /// </summary>
    public void OnClick()
    {
        if (_callback != null) _callback(OnClickData);
    }

    /// <summary>
    /// Empties the slot for reuse from the pool.
    /// </summary>
    public virtual void Clear()
    {
        Init(string.Empty, null, Color.white, 0);
        Border(false, Color.clear);
        SetCallback(null, null);
    }
}
