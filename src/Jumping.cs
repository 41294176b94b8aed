using UnityEngine;

/// <summary>
/// Gravity and the jump: while Enabled the character falls at _gravity and, when it was grounded
/// at the last physics step, the jump button throws it up at _jumpSpeed. Disabled (swimming,
/// flying) it keeps no vertical speed.
/// </summary>
[System.Serializable]
public class Jumping
{
    public bool Enabled = true;
    [SerializeField] float _jumpSpeed = 5f;
    [SerializeField] float _gravity = 9.81f;
    float _verticalSpeed;
    bool _canJump;

    public void FixedUpdateCanJump(CharacterController cc)
    {
        _canJump = cc.isGrounded;
    }

    public void Jump(CharacterController cc, bool jump, float deltaTime)
    {
        if (!Enabled)
        {
            _verticalSpeed = 0;
            return;
        }
        if (jump && _canJump)
        {
            _verticalSpeed = _jumpSpeed;
            _canJump = false;
        }
        _verticalSpeed -= _gravity * deltaTime;
        // Landing stops the fall, so a grounded character is only pressed down by one frame of gravity.
        if ((cc.Move(Vector3.up * _verticalSpeed * deltaTime) & CollisionFlags.Below) != 0)
            _verticalSpeed = 0;
    }
}
