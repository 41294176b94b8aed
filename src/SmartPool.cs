using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses copies of prefabs: Spawn takes a despawned copy (or makes a new one), Despawn switches a copy off and
/// keeps it under the pool for the next Spawn. Objects the pool did not make are destroyed by Despawn.
/// </summary>
public class SmartPool : AutoSingletonMonoBehaviour<SmartPool>
{
    private readonly Dictionary<GameObject, Stack<GameObject>> _free = new Dictionary<GameObject, Stack<GameObject>>();
    private readonly Dictionary<GameObject, GameObject> _prefabOf = new Dictionary<GameObject, GameObject>();

    public GameObject Spawn(GameObject prefab) => Spawn(prefab, prefab.transform.position, prefab.transform.rotation, null, prefab.transform.localScale);

    public GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation) =>
        Spawn(prefab, position, rotation, null, prefab.transform.localScale);

    /// <summary>
    /// Under parent, placed as the prefab is placed in its own parent, with the given local scale.
    /// </summary>
    public GameObject Spawn(GameObject prefab, Transform parent, Vector3 scale)
    {
        var go = Take(prefab);
        if (go == null) go = Made(Instantiate(prefab, parent), prefab);
        else
        {
            go.transform.SetParent(parent, false);
            go.transform.localPosition = prefab.transform.localPosition;
            go.transform.localRotation = prefab.transform.localRotation;
        }
        go.transform.localScale = scale;
        go.SetActive(true);
        return go;
    }

    public GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent, Vector3 scale)
    {
        var go = Take(prefab);
        if (go == null) go = Made(Instantiate(prefab, position, rotation, parent), prefab);
        else
        {
            go.transform.SetParent(parent, false);
            go.transform.position = position;
            go.transform.rotation = rotation;
        }
        go.transform.localScale = scale;
        go.SetActive(true);
        return go;
    }

    private GameObject Take(GameObject prefab)
    {
        GameObject go = null;
        Stack<GameObject> free;
        if (_free.TryGetValue(prefab, out free))
            while (go == null && free.Count > 0) go = free.Pop();
        return go;
    }

    private GameObject Made(GameObject go, GameObject prefab)
    {
        _prefabOf[go] = prefab;
        return go;
    }

    public void Despawn(GameObject go)
    {
        if (go == null) return;
        GameObject prefab;
        if (!_prefabOf.TryGetValue(go, out prefab))
        {
            Destroy(go);
            return;
        }
        go.SetActive(false);
        go.transform.SetParent(transform, false);
        Stack<GameObject> free;
        if (!_free.TryGetValue(prefab, out free)) _free[prefab] = free = new Stack<GameObject>();
        if (!free.Contains(go)) free.Push(go);
    }

    /// <summary>
    /// Despawns every child of root.
    /// </summary>
    public void DespawnAll(Transform root)
    {
        var children = new List<GameObject>();
        foreach (Transform child in root) children.Add(child.gameObject);
        foreach (var child in children) Despawn(child);
    }

    /// <summary>
    /// Despawns each of the given objects.
    /// </summary>
    public void DespawnAll(IEnumerable<GameObject> objects)
    {
        foreach (var go in new List<GameObject>(objects)) Despawn(go);
    }
}
