using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Radio group over buttons: the clicked one is shown selected, the others normal.
/// </summary>
public class GameButtonGroup : MonoBehaviour
{
    private readonly Dictionary<GameButtonSpriteSwap, UnityAction> _buttons = new Dictionary<GameButtonSpriteSwap, UnityAction>();

    public void Init(GameButtonSpriteSwap[] buttons)
    {
        Drop();
        foreach (var button in buttons)
        {
            if (!button) continue;
            var swap = button;
            UnityAction select = () => Select(swap);
            _buttons.Add(swap, select);
            if (swap.Button) swap.Button.onClick.AddListener(select);
            swap.SetSelected(false);
        }
    }

    public void Select(GameButtonSpriteSwap selected)
    {
        foreach (var button in _buttons.Keys)
            button.SetSelected(button == selected);
    }

    /// <summary>
    /// Deselects and releases every button of the group.
    /// </summary>
    public void Drop()
    {
        foreach (var pair in _buttons)
        {
            if (!pair.Key) continue;
            pair.Key.SetSelected(false);
            if (pair.Key.Button) pair.Key.Button.onClick.RemoveListener(pair.Value);
        }
        _buttons.Clear();
    }
}
