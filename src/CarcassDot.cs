using UnityEngine;

/// <summary>
/// A point of a piece's carcass where another piece can be attached.
/// </summary>
[System.Serializable]
public class CarcassDot
{
    /// <summary>
    /// Type of piece this dot takes.
    /// </summary>
    public BuildType BuildType;
    /// <summary>
    /// Cell offset, as (x, y, z), from the root piece's cell to the attached piece's cell.
    /// </summary>
    public Vector3 MatrixLocalDelta;
    /// <summary>
    /// Where the attached piece stands, local to the root piece.
    /// </summary>
    public Vector3 LocalPosition;
}
