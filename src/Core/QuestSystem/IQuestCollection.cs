using System.Collections.Generic;

namespace Core.QuestSystem
{
    /// <summary>
    /// A list of quests to show.
    /// </summary>
    public interface IQuestCollection
    {
        List<QuestUnit> GetCollection();
    }
}
