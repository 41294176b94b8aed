using GALMEZA.Game.GlobalMap;
using GALMEZA.Game.SaveLoadModule;
using GALMEZA.Patterns;
using UnityEngine;

/// <summary>
/// A wreck on the global map, shown while a wreck event holds it. A shown wreck is saved with the slot
/// (its place) and comes back on Load.
/// </summary>
public class ShipWreckGenerator : MonoBehaviour
{
    public IslandInfo info;

    private bool _active;

    private string Key => WreckManager.WRECK_KEY + name;

    /// <summary>
    /// Hidden until an event shows it; a wreck already shown stays shown.
    /// </summary>
    public void Initialize()
    {
        if (info == null)
            info = GetComponent<IslandInfo>();
        SetActive(_active);
    }

    public void SetActive(bool state)
    {
        _active = state;
        info.SetActive(state);
    }

    /// <summary>
    /// Restores a saved wreck in its place and shows it; false when the slot holds none.
    /// </summary>
    public bool Load()
    {
        string position = SaveController.GetKey<string>(Key, SaveController.GlobalSaveId);
        if (string.IsNullOrEmpty(position))
            return false;
        transform.position = position.ToVector(transform.position);
        SetActive(true);
        return true;
    }

    public void Save()
    {
        SaveController.WriteKey<string>(Key, transform.position.ToString("F3"), SaveController.GlobalSaveId);
    }

    public void Delete()
    {
        SaveController.DeleteKey(Key, SaveController.GlobalSaveId);
    }
}
