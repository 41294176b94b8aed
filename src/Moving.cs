using UnityEngine;

/// <summary>
/// Walks (state 0) or runs (state 1) the character along its own axes from the joystick, turns
/// the body toward the look direction and feeds the animator. A state of -3 (the tutorial's look
/// step) does not move it; the tutorial's -2 walks.
/// </summary>
[System.Serializable]
public class Moving
{
    public bool EnableAdditiveRotate = true;
    [SerializeField] Transform _lookRoot;
    [SerializeField] float _walkSpeed = 1.5f;
    [SerializeField] float _runSpeed = 4f;
    [SerializeField] float _rotateSpeed = 10f;

    public void Move(Animator animator, Transform transform, float vertical, float horizontal, float state, float deltaTime)
    {
        animator.SetFloat("Vert", vertical);
        animator.SetFloat("Hor", horizontal);
        animator.SetFloat("State", state);

        if (EnableAdditiveRotate)
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, _lookRoot.eulerAngles.y, 0), deltaTime * _rotateSpeed);

        var speed = Mathf.Lerp(_walkSpeed, _runSpeed, state) * Mathf.Clamp01(state + 3);
        var direction = transform.TransformDirection(Vector3.ClampMagnitude(new Vector3(horizontal, 0, vertical), 1));
        transform.GetComponent<CharacterController>().Move(direction * speed * deltaTime);
    }
}
