using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The crosshair in the screen's centre: attacks are aimed along its ray. Its colour tells
/// whether the aimed object can be attacked or is peaceful, and a marker follows the target.
/// </summary>
public class CrossHairUIController : SingletonMonoBehaviour<CrossHairUIController>
{
    [Flags]
    public enum CrossHairStates
    {
        None = 0,
        CanAttack = 1,
        Peace = 2
    }

    [SerializeField] private Image _crossHair;
    [SerializeField] private RectTransform _targetMarker;
    [SerializeField] private Color _defaultColor = Color.white;
    [SerializeField] private Color _attackColor = Color.red;
    [SerializeField] private Color _peaceColor = Color.green;

    public CrossHairStates State { get; private set; }

    /// <summary>
    /// The ray from the main camera through the screen's centre.
    /// </summary>
    public Ray attackRay => Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0f));

    public void AddState(CrossHairStates state, bool add)
    {
        State = add ? State | state : State & ~state;
        if (!_crossHair) return;
        _crossHair.color = (State & CrossHairStates.Peace) != 0 ? _peaceColor
            : (State & CrossHairStates.CanAttack) != 0 ? _attackColor : _defaultColor;
    }

    /// <summary>
    /// Puts the marker on the target's screen position.
    /// </summary>
    public void UpdateTarget(Vector3 position)
    {
        if (!_targetMarker || !Camera.main) return;
        _targetMarker.gameObject.SetActive(true);
        _targetMarker.position = Camera.main.WorldToScreenPoint(position);
    }

    public void Clear()
    {
        if (_targetMarker) _targetMarker.gameObject.SetActive(false);
    }
}
