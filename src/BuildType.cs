/// <summary>
/// Kind of a building piece; it decides how a piece is supported in the grid.
/// </summary>
public enum BuildType
{
    Null,
    Foundation,
    Floor,
    Wall,
    Stairs,
    Pole,
    Roof,
    FarmFence
}
