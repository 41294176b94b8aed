/*
 * Sets a graphic to the tint colour and, in a coroutine, blends it back to its stored colour over
 * _duration seconds, restarting the blend if called mid-flash.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Flashes a graphic in the tint colour and fades it back to its own colour.
/// </summary>
public class GraphicTint : MonoBehaviour
{
    [SerializeField] private Graphic _graphic;
    [SerializeField] private Color _tint = Color.red;
    [SerializeField] private float _duration = 0.5f;

    private Color _color;
    private IEnumerator _tinting;

    public void Call()
    {
        if (!_graphic) _graphic = GetComponent<Graphic>();
        if (!_graphic || !gameObject.activeInHierarchy) return;
        // During a flash the graphic is already tinted, so the stored original is kept rather than
        // read again.
        if (_tinting != null) StopCoroutine(_tinting);
        else _color = _graphic.color;
        _tinting = Tinting();
        StartCoroutine(_tinting);
    }

    private IEnumerator Tinting()
    {
        for (float t = 0; t < _duration; t += Time.deltaTime)
        {
            // t / _duration rises from 0 (full tint) toward 1 (own colour), so 0.25 s of 0.5 s is
            // halfway.
            _graphic.color = Color.Lerp(_tint, _color, t / _duration);
            yield return null;
        }
        _graphic.color = _color;
        // Clearing this makes the next Call read the graphic's colour afresh.
        _tinting = null;
    }
}
