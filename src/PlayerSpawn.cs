using UnityEngine;

/// <summary>
/// The player's spawn point: its position is the respawn place of last resort, and Spawn makes a
/// new player from the prefab at once and makes it the CharacterMove.Instance before returning.
/// </summary>
public class PlayerSpawn : SingletonMonoBehaviour<PlayerSpawn>
{
    [SerializeField] GameObject _playerPrefab;

    public Transform Spawn(Vector3 position, Quaternion rotation)
    {
        var player = Instantiate(_playerPrefab, position, rotation);
        CharacterMove.Instance = player.GetComponentInChildren<CharacterMove>();
        return player.transform;
    }
}
