/*
 * Static events for quest-system activation and quest completion; each Send method checks for
 * handlers first, so raising with none attached does nothing, and handlers run before Send
 * returns.
 */
using System;
using Quests;

namespace Core.Events
{
    public static class QuestEvents
    {
        public static event Action QuestSystemActivated;
        public static event Action<Quest> QuestCompleted;

        public static void SendQuestSystemActivated()
        {
            if (QuestSystemActivated != null)
            {
                QuestSystemActivated();
            }
        }

        public static void SendQuestCompleted(Quest quest)
        {
            if (QuestCompleted != null)
            {
                QuestCompleted(quest);
            }
        }
    }
}
