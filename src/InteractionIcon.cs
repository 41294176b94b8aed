/*
 * Assigns an icon material to this object's Renderer and drives the material's _Value shader float
 * as a fill amount; the Renderer is fetched on first use and then cached.
 */
using UnityEngine;

public class InteractionIcon : MonoBehaviour
{
    private Renderer _renderer;

    private Renderer Renderer
    {
        get
        {
            if (_renderer == null)
                _renderer = GetComponent<Renderer>();
            return _renderer;
        }
    }

    public void Init(Material icon)
    {
        Renderer.material = icon;
    }

    public void SetFill(float fill)
    {
        Renderer.material.SetFloat("_Value", fill);
    }
}
