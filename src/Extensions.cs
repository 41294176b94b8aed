using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Grid helpers. Grids are indexed [x][z][y]; a grid position is a Vector3 (x, y, z).
/// </summary>
public static class Extensions
{
    [System.Serializable]
    public class Pair<TFirst, TSecond>
    {
        public TFirst first;
        public TSecond second;

        public Pair(TFirst first, TSecond second)
        {
            this.first = first;
            this.second = second;
        }
    }

    /// <summary>
    /// A child of a piece and its offset, in half cells, relative to the piece.
    /// </summary>
    [System.Serializable]
    public class GameObjectVector3Pair
    {
        public GameObject first;
        public Vector3 second;
    }

    /// <summary>
    /// Every grid position holding the item, as (x, y, z) from the [x][z][y] indices.
    /// </summary>
    public static List<Vector3> FindPositions<T>(this T[][][] array, T item)
    {
        var positions = new List<Vector3>();
        for (int x = 0; x < array.Length; x++)
            for (int z = 0; z < array[x].Length; z++)
                for (int y = 0; y < array[x][z].Length; y++)
                    if (array[x][z][y] != null && ReferenceEquals(array[x][z][y], item))
                        positions.Add(new Vector3(x, y, z));
        return positions;
    }

    /// <summary>
    /// The element at the raw indices [i][j][k]; default when outside the array.
    /// </summary>
    public static T GetElement<T>(this T[][][] array, int i, int j, int k)
    {
        if (i < 0 || i >= array.Length || j < 0 || j >= array[i].Length || k < 0 || k >= array[i][j].Length)
            return default(T);
        return array[i][j][k];
    }

    /// <summary>
    /// The element at a grid position (x, y, z); default when outside the grid.
    /// </summary>
    public static T GetElement<T>(this T[][][] array, Vector3 position)
    {
        return array.GetElement(Mathf.RoundToInt(position.x), Mathf.RoundToInt(position.z), Mathf.RoundToInt(position.y));
    }

    /// <summary>
    /// Writes the element at a grid position (x, y, z); a position outside the grid is not written.
    /// </summary>
    public static void SetElement<T>(this T[][][] array, T element, Vector3 position)
    {
        int x = Mathf.RoundToInt(position.x), y = Mathf.RoundToInt(position.y), z = Mathf.RoundToInt(position.z);
        if (x < 0 || x >= array.Length || z < 0 || z >= array[x].Length || y < 0 || y >= array[x][z].Length)
            return;
        array[x][z][y] = element;
    }

    /// <summary>
    /// Occupied cells of the box center ± extent (inclusive, the center too), with their positions.
    /// </summary>
    public static List<Pair<T, Vector3>> NotNullElementsPositions<T>(this Matrix<T> matrix, Vector3 center, Vector3 extent) where T : MonoBehaviour
    {
        var result = new List<Pair<T, Vector3>>();
        int ex = Mathf.RoundToInt(Mathf.Abs(extent.x)), ey = Mathf.RoundToInt(Mathf.Abs(extent.y)), ez = Mathf.RoundToInt(Mathf.Abs(extent.z));
        for (int x = -ex; x <= ex; x++)
            for (int y = -ey; y <= ey; y++)
                for (int z = -ez; z <= ez; z++)
                {
                    Vector3 position = center + new Vector3(x, y, z);
                    T element = matrix.Elements.GetElement(position);
                    if (element != null)
                        result.Add(new Pair<T, Vector3>(element, position));
                }
        return result;
    }

    public static List<T> NotNullElements<T>(this Matrix<T> matrix, Vector3 center, Vector3 extent) where T : MonoBehaviour
    {
        return matrix.NotNullElementsPositions(center, extent).ConvertAll(pair => pair.first);
    }

    public static int NotNullCount<T>(this Matrix<T> matrix, Vector3 center, Vector3 extent) where T : MonoBehaviour
    {
        return matrix.NotNullElementsPositions(center, extent).Count;
    }
}
