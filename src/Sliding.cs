/*
 * Pushes the character controller down slopes steeper than _slopeAngle. Each call while enabled,
 * and grounded now or on the last call, casts a ray down for the ground normal and moves the
 * controller downhill along that surface at _slideSpeed scaled by the slope.
 */
using UnityEngine;

[System.Serializable]
public class Sliding
{
    /// <summary>
    /// Grounded state from the last call; it lets one more call run on the first frame after the
    /// controller leaves the ground.
    /// </summary>
    bool _prevGrounded;
    private Vector3 _groundContactNormal = Vector3.up;

    public bool IsSlideEnabled = true;

    [SerializeField, Range(0f, 180f)]
    private float _slopeAngle = 45f;
    [SerializeField]
    private float _slideSpeed = 2.5f;
    // MAX COUNT 1!
    RaycastHit[] rayHit = new RaycastHit[1];

    public void Slide(CharacterController cc, float deltaTime)
    {
        if (!IsSlideEnabled)
            return;

        if (!cc.isGrounded && !_prevGrounded)
            return;
        else
        if (!cc.isGrounded && _prevGrounded)
            _prevGrounded = cc.isGrounded;

        if (cc.isGrounded && !_prevGrounded)
            _prevGrounded = cc.isGrounded;

        GroundCheck(cc);

        // The angle between up and the ground normal is the slope, e.g. 50 degrees slides with the
        // default limit of 45, while 30 does not.
        if (Vector3.Angle(Vector3.up, _groundContactNormal) > _slopeAngle)
        {
            // The two cross products give the downhill direction along the surface, of length sine
            // of the slope, e.g. at 60 degrees about 0.87, so the default speed 2.5 becomes about
            // 2.17 units per second.
            var reflection = Vector3.Reflect(-Vector3.up, _groundContactNormal);
            var horizontalVector = Vector3.Cross(reflection, _groundContactNormal);
            var slideDirection = Vector3.Cross(_groundContactNormal, horizontalVector);
            Debug.DrawRay(cc.transform.position, slideDirection, Color.black);
            cc.Move(slideDirection * deltaTime * _slideSpeed);
        }
    }

    private void GroundCheck(CharacterController cc)
    {
        Debug.DrawRay(cc.transform.position, Vector3.down, Color.magenta);
        // The ray goes down from the controller centre as far as its height, half of it past its
        // bottom, e.g. height 2 and radius 0.5 reach the ground under slopes up to about 70 degrees.
        if (Physics.RaycastNonAlloc(cc.transform.TransformPoint(cc.center), -Vector3.up, rayHit, cc.height, ~0, QueryTriggerInteraction.Ignore) > 0)
        {
            Debug.DrawRay(rayHit[0].point, rayHit[0].normal, Color.yellow);
            _groundContactNormal = rayHit[0].normal;
        }
        else
        {
            // With no ground below, the normal resets to up so no slide happens.
            _groundContactNormal = Vector3.up;
        }
    }
}
