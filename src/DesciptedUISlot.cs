using UnityEngine.UI;

/// <summary>
/// A slot with a description text, used for the item card in the inventory.
/// </summary>
public class DesciptedUISlot : SimpleUISlot
{
    public Text DescriptionText;

    public void SetDescription(string description)
    {
        if (DescriptionText) DescriptionText.text = description;
    }

    public override void Clear()
    {
        base.Clear();
        SetDescription(string.Empty);
    }
}
