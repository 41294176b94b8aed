/*
 * Pairs a build type with a transform and an offset, and refreshes a private name string from the
 * type whenever the type is set through the BuildType property.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ConnectionDot
{
    public ConnectionDot()
    {
        name = _buildType.ToString();
    }

    private string name;
    public BuildType _buildType;
    public BuildType BuildType
    {
        get
        {
            return _buildType;
        }
        set
        {
            _buildType = value;
            name = _buildType.ToString();
        }
    }
    public Transform BuildTransform;
    public Vector3 Delta;
}    
