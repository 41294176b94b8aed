/*
 * Builds a list of completed quests by looking up, through the tracker, each ID it reports as
 * completed, in the order it yields them.
 */
using System.Collections.Generic;

using Core.QuestSystem;

namespace GameUI.Quest {
    public sealed class CompletedQuestCollection : IQuestCollection {
        private QuestTracker _tracker = null;
        public CompletedQuestCollection(QuestTracker tracker) {
            _tracker = tracker;
        }

        public List<QuestUnit> GetCollection() {
            // A new list is made on each call, so callers may add or remove items without touching
            // the tracker's own collections.
            List<QuestUnit> quests = new List<QuestUnit>();
            foreach (int questId in _tracker.CompletedQuests) {
                quests.Add(_tracker.GetQuest(questId));
            }
            return quests;
        }
    }
}
