using UnityEngine;

/// <summary>
/// While Enabled (the camera below WaterLevel.y + swimOffset) the character swims: forward input
/// takes it up or down as the camera looks, at _speed; the horizontal part comes from Moving.
/// Gravity is off meanwhile, as CharacterMove turns Jumping off, so an idle swimmer floats.
/// </summary>
[System.Serializable]
public class Swiming
{
    public bool Enabled;
    public Vector3 WaterLevel;
    public float swimOffset;
    [SerializeField] float _speed = 2f;

    public void Swim(Animator animator, CharacterController cc, Transform cameraTransform, float vertical, float horizontal, float deltaTime)
    {
        animator.SetBool("Swim", Enabled);
        if (!Enabled) return;
        cc.Move(Vector3.up * cameraTransform.forward.y * vertical * _speed * deltaTime);
    }
}
