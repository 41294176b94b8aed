/// <summary>
/// Anything kept in a grid: it knows the id of the grid it belongs to.
/// </summary>
public interface IMatrixPart
{
    int MatrixId { get; set; }
}
