using UnityEngine;

/// <summary>
/// The player's spawn point: its position is the respawn place of last resort, and Spawn makes a
/// new player from the prefab at once (its Awake runs before Spawn returns).
/// </summary>
public class PlayerSpawn : SingletonMonoBehaviour<PlayerSpawn>
{
    [SerializeField] GameObject _playerPrefab;

    public Transform Spawn(Vector3 position, Quaternion rotation)
    {
        return Instantiate(_playerPrefab, position, rotation).transform;
    }
}
