using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A launched arrow flies along its up axis at _speed, homing on the target when there is one.
/// It stops at the target, once reached, or at the first solid collider in its way; the target, or
/// the EnvironmentObject that collider belongs to, gets the callback with the arrow's transform.
/// The arrow then goes back to the pool, as it does after _maxDistance.
/// </summary>
public class ArrowScript : MonoBehaviour
{
    [SerializeField] float _speed = 30f;
    [SerializeField] float _maxDistance = 60f;

    public void LaunchTo(EnvironmentObject target, Action<EnvironmentObject, Transform> onHit)
    {
        StartCoroutine(Fly(target, onHit));
    }

    IEnumerator Fly(EnvironmentObject target, Action<EnvironmentObject, Transform> onHit)
    {
        for (float distance = 0; distance < _maxDistance; distance += _speed * Time.deltaTime)
        {
            var step = _speed * Time.deltaTime;
            if (target)
            {
                transform.up = target.transform.position - transform.position;
                if (Vector3.Distance(target.transform.position, transform.position) <= step)
                {
                    transform.position = target.transform.position;
                    onHit(target, transform);
                    break;
                }
            }
            if (Physics.Raycast(transform.position, transform.up, out RaycastHit hit, step, ~0, QueryTriggerInteraction.Ignore))
            {
                transform.position = hit.point;
                var environmentObject = hit.collider.GetComponentInParent<EnvironmentObject>();
                if (environmentObject) onHit(environmentObject, transform);
                break;
            }
            transform.position += transform.up * step;
            yield return null;
        }
        AutoSingletonMonoBehaviour<SmartPool>.Instance.Despawn(gameObject);
    }
}
