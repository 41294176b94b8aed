using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Renders at a fraction of the screen's own resolution, to lighten weak devices.
/// </summary>
public class ResolutionManager : SingletonMonoBehaviour<ResolutionManager>
{
    private int _width;
    private int _height;

    /// <summary>
    /// The slider's value is the fraction of the native resolution, e.g. 0.5 halves both sides.
    /// </summary>
    public void UpdateResolution(Slider slider)
    {
        if (_width == 0)
        {
            _width = Screen.width;
            _height = Screen.height;
        }
        Screen.SetResolution((int)(_width * slider.value), (int)(_height * slider.value), Screen.fullScreen);
    }
}
