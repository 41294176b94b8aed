using UnityEngine;

/// <summary>
/// A grid as plain arrays, indexed [x][z][y]: each cell's position, rotation and prefab id.
/// </summary>
[System.Serializable]
public class SerializableMatrix
{
    public int matrixID;
    public Vector3[][][] PlaceItemsMatrix;
    public string[][][] itemID;
    public Quaternion[][][] rotation;
}
