/*
 * Records each hand part's local rotation at Start and writes it back every LateUpdate, after
 * animation, so those parts keep their starting pose; the first array entry is left untouched.
 */
using UnityEngine;

public class HandHolder : MonoBehaviour
{
    [SerializeField]
    private Transform[] _handParts;
    private Quaternion[] _partRotations;

    private void Start()
    {
        _partRotations = new Quaternion[_handParts.Length];
        for (int i = 1; i < _handParts.Length; i++)
        {
            _partRotations[i] = _handParts[i].localRotation;
        }
    }

    private void LateUpdate()
    {
        for (int i = 1; i < _handParts.Length; i++)
        {
            _handParts[i].localRotation = _partRotations[i];
        }
    }
}
