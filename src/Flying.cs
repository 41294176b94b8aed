using UnityEngine;

/// <summary>
/// When Enabled (the admin toggle) the character flies where the look target points, at _speed,
/// with no gravity: Jumping, which applies gravity and runs next, is turned off for the frame.
/// </summary>
[System.Serializable]
public class Flying
{
    public bool Enabled;
    [SerializeField] float _speed = 10f;

    public void Move(CharacterController cc, Transform target, float vertical, float horizontal, float deltaTime)
    {
        if (!Enabled) return;
        cc.GetComponent<CharacterMove>()._jumping.Enabled = false;
        cc.Move((target.forward * vertical + target.right * horizontal) * _speed * deltaTime);
    }
}
