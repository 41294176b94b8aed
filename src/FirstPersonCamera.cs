using UnityEngine;

/// <summary>
/// The camera rides in the character's head and turns smoothly toward the look target.
/// </summary>
[System.Serializable]
public class FirstPersonCamera
{
    public Transform _cameraTransform;
    [SerializeField] Transform _target;
    [SerializeField] float _smooth = 15f;

    public void LookAt(float deltaTime)
    {
        var look = Quaternion.LookRotation(_target.position - _cameraTransform.position);
        _cameraTransform.rotation = Quaternion.Slerp(_cameraTransform.rotation, look, deltaTime * _smooth);
    }
}
