namespace Game.DataBase
{
    /// <summary>
    /// One result of recipe CraftId: ResultCount of ResultId after Time seconds, from PlayerLevel,
    /// on a workbench of WorkbenchType (0: by hand). Serialized to XML with a running craft.
    /// </summary>
    public class CraftPivot
    {
        public int CraftId { get; set; }
        public int ResultId { get; set; }
        public int ResultCount { get; set; }
        public float Time { get; set; }
        public int PlayerLevel { get; set; }
        public int WorkbenchType { get; set; }
    }

    /// <summary>
    /// One resource that recipe CraftId takes: ResourceCount of ResourceId.
    /// </summary>
    public class CraftRecord
    {
        public int CraftId { get; set; }
        public int ResourceId { get; set; }
        public int ResourceCount { get; set; }
    }
}
