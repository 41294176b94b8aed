/// <summary>
/// A root piece: it can start a grid and other pieces attach at the dots of its carcass.
/// </summary>
public class BuildData : BuildObject
{
    public CarcassAsset CarcassAsset;
}
