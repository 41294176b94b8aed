using UnityEngine;

/// <summary>
/// Keeps this object on its target (plus an offset) after the target has moved each frame; BoatManager aims
/// its pointer with it.
/// </summary>
public class FollowTarget : MonoBehaviour
{
    public Transform TargetTransform;
    public Vector3 Offset;

    private void LateUpdate()
    {
        if (TargetTransform == null)
            return;
        transform.position = TargetTransform.position + Offset;
    }
}
