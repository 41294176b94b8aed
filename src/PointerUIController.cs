using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An island's pointer on the map: a coloured image and an optional title (a countdown).
/// </summary>
public class PointerUIController : MonoBehaviour
{
    public Image pointerImage;
    [SerializeField] private Text _title;

    public void Init()
    {
        if (!pointerImage) pointerImage = GetComponentInChildren<Image>();
        SetTitle(null);
    }

    /// <summary>
    /// null or empty hides the title.
    /// </summary>
    public void SetTitle(string title)
    {
        if (!_title) return;
        _title.text = title;
        _title.gameObject.SetActive(!string.IsNullOrEmpty(title));
    }
}
