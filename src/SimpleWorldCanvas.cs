using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A world-space label with a fill bar that keeps facing the camera it was given.
/// </summary>
public class SimpleWorldCanvas : MonoBehaviour
{
    [SerializeField] private Text _text;
    [SerializeField] private Image _fill;

    private Camera _camera;

    public void Init(Camera camera)
    {
        _camera = camera;
    }

    public void SetText(string text)
    {
        if (_text) _text.text = text;
    }

    public void SetFill(float amount)
    {
        if (_fill) _fill.fillAmount = Mathf.Clamp01(amount);
    }

    private void LateUpdate()
    {
        if (_camera) transform.rotation = _camera.transform.rotation;
    }
}
