using System.Collections.Generic;

namespace Core.QuestSystem
{
    /// <summary>
    /// Holds the quests and the ids of those completed, in completion order.
    /// </summary>
    [System.Serializable]
    public class QuestTracker
    {
        public List<QuestUnit> Quests = new List<QuestUnit>();
        public List<int> CompletedQuests = new List<int>();

        /// <summary>
        /// The quest with this id, or null.
        /// </summary>
        public QuestUnit GetQuest(int id)
        {
            return Quests.Find(quest => quest.Id == id);
        }
    }
}
