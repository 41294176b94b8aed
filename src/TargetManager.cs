using UnityEngine;

/// <summary>
/// Keeps the look direction as pitch (x) and yaw (y) in _targetRotarion, turned by the touch pad,
/// and applies it to _targetRoot, which the camera, the IK and the boat follow.
/// </summary>
[System.Serializable]
public class TargetManager
{
    public Transform _targetRoot;
    public Vector3 _targetRotarion;
    /// <summary>
    /// Narrows the vertical look to ±_yClamp degrees (±_maxPitch otherwise).
    /// </summary>
    public bool EnableYClamp;
    [SerializeField] float _sensitivity = 90f;
    [SerializeField] float _maxPitch = 85f;
    [SerializeField] float _yClamp = 30f;

    public void RotateTarget(float y, float x, float deltaTime)
    {
        var max = EnableYClamp ? _yClamp : _maxPitch;
        _targetRotarion.x = Mathf.Clamp(_targetRotarion.x - y * _sensitivity * deltaTime, -max, max);
        _targetRotarion.y += x * _sensitivity * deltaTime;
    }

    public void UpdateTarget()
    {
        _targetRoot.rotation = Quaternion.Euler(_targetRotarion);
    }

    /// <summary>
    /// Turns the look a fraction t toward the position and returns the angle left, in degrees.
    /// </summary>
    public float LookAt(Vector3 position, float t)
    {
        var direction = position - _targetRoot.position;
        var look = Quaternion.LookRotation(direction).eulerAngles;
        _targetRotarion.x = Mathf.LerpAngle(_targetRotarion.x, look.x, t);
        _targetRotarion.y = Mathf.LerpAngle(_targetRotarion.y, look.y, t);
        return Vector3.Angle(Quaternion.Euler(_targetRotarion) * Vector3.forward, direction);
    }
}
