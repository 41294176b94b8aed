namespace Core.QuestSystem
{
    /// <summary>
    /// One quest.
    /// </summary>
    [System.Serializable]
    public class QuestUnit
    {
        public int Id;
    }
}
