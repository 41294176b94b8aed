// Stand-in for the MapMagic terrain asset: SeamlessWorld is only a field type in BaseEditor/WorldMapGenerator.cs.
namespace MapMagic
{
    public class SeamlessWorld { }
}
