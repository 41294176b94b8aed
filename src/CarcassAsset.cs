using UnityEngine;

/// <summary>
/// The set of dots of a carcass.
/// </summary>
public class CarcassAsset : ScriptableObject
{
    public CarcassDot[] Dots = new CarcassDot[0];
}
