using System.Collections;
using UnityEngine;

/// <summary>
/// Hit effects of an EnvironmentObject: spawns its particles prefab where a hit lands, for a while.
/// </summary>
public class Effector : MonoBehaviour
{
    public GameObject particlesPrefab;
    public float particlesLifeTime = 2f;

    public void SpawnParticles(RaycastHit hit)
    {
        if (particlesPrefab == null) return;
        var rotation = hit.normal == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation(hit.normal);
        StartCoroutine(Despawn(SmartPool.Instance.Spawn(particlesPrefab, hit.point, rotation)));
    }

    private IEnumerator Despawn(GameObject particles)
    {
        yield return new WaitForSeconds(particlesLifeTime);
        if (particles) SmartPool.Instance.Despawn(particles);
    }
}
