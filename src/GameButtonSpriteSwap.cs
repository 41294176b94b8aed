using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button that shows the selected or the normal sprite.
/// </summary>
public class GameButtonSpriteSwap : MonoBehaviour
{
    [SerializeField] private Image _image;
    [SerializeField] private Sprite _selected;
    [SerializeField] private Sprite _normal;

    public Button Button => GetComponent<Button>();

    public void SetSelected(bool state)
    {
        if (_image) _image.sprite = state ? _selected : _normal;
    }
}
