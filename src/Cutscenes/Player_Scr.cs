/*
 * Passes cutscene commands to the character's Animator and, once a camera point is chosen, eases
 * the camera toward it after each frame's animation.
 */
using UnityEngine;

/// <summary>
/// The cutscene character: drives its animator and moves the cutscene camera toward one of its camera points.
/// </summary>
public class Player_Scr : MonoBehaviour
{
    public enum AnimatorStateType
    {
        Up = 0
    }

    public enum CameraPointType
    {
        FPS = 0
    }

    public Animator anim;
    [SerializeField] Transform _camera;
    [SerializeField] Transform[] _cameraPoints;
    [SerializeField] float _cameraSpeed = 1f;
    Transform _cameraTarget;

    public void Move(float value)
    {
        anim.SetFloat("Vert", value);
    }

    public void SetTrigger(AnimatorStateType state)
    {
        // The trigger name is the enum member's name, so Up fires "Up".
        anim.SetTrigger(state.ToString());
    }

    public void SetCameraPoint(CameraPointType point)
    {
        // The enum value is the array index, so FPS (0) takes the first point.
        _cameraTarget = _cameraPoints[(int)point];
    }

    public void SetCameraSpeed(float speed)
    {
        _cameraSpeed = speed;
    }

    void LateUpdate()
    {
        if (!_cameraTarget || !_camera) return;
        // Each frame the camera covers this fraction of the remaining gap. For example, 0.02 s at
        // speed 1 covers 2%. Lerp and Slerp clamp the factor, so 1 or more snaps the camera to the
        // point.
        var t = Time.deltaTime * _cameraSpeed;
        _camera.position = Vector3.Lerp(_camera.position, _cameraTarget.position, t);
        _camera.rotation = Quaternion.Slerp(_camera.rotation, _cameraTarget.rotation, t);
    }
}
