using UnityEngine;

/// <summary>
/// A slot that shows an item by id and count.
/// </summary>
public abstract class BaseSlot : MonoBehaviour
{
    public abstract void InitializeSlot(int id, int count);

    public abstract void SetActive();
}
