using UnityEngine;

/// <summary>
/// Holds the transform the game tracks as the player's location; the cutscene points it at its own character.
/// </summary>
public class LocationManager_v2 : MonoBehaviour
{
    public static LocationManager_v2 instance;

    public Transform player;

    void Awake()
    {
        instance = this;
    }
}
