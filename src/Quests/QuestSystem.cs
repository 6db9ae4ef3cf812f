/*
 * Activate sorts quests into active and queued ones by their saved progress. StartQuestByIndex
 * moves a queued quest to the active list, and SendQuestObjectiveEvent updates objective values
 * and completes quests. Each change is written by Save as compact JSON keyed by quest id, holding
 * the completion flag and the objective values in GetObjectives order, so Activate has to run
 * before the other calls.
 */
using System.Collections.Generic;
using Core.Utils;
using Newtonsoft.Json.Linq;

namespace Quests
{
	/// <summary>
	/// Keeps the active quests and the quests loaded but not started, advances objectives from
	/// objective events and saves progress under QUEST_PROGRESS.
	/// </summary>
	public class QuestSystem
	{
		private const string SAVE_KEY = "QUEST_PROGRESS";

		private static QuestSystem s_instance;

		private List<Quest> m_activeQuests = new List<Quest>();
		private List<Quest> m_queuedQuests = new List<Quest>();

		public static QuestSystem Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new QuestSystem();
				}
				return s_instance;
			}
		}

		public bool Active { get; private set; }

		/// <summary>
		/// Only started quests are saved, so a quest with saved progress is active and the others
		/// are queued.
		/// </summary>
		internal void Activate(List<Quest> quests)
		{
			// With nothing saved, the default "{}" puts every quest in the queue.
			JObject saved = JObject.Parse(SaveDataManager.GetString(SAVE_KEY, "{}"));
			// Clearing first makes a later Activate replace the quests instead of adding to them.
			m_activeQuests.Clear();
			m_queuedQuests.Clear();

			foreach (Quest quest in quests)
			{
				JObject state = (JObject)saved[quest.Id];
				if (state != null)
				{
					quest.IsComplete = (bool)state["complete"];
					int i = 0;
					foreach (ObjectiveTargetValue objective in quest.GetObjectives())
					{
						// Values are restored by position, so the saved array needs at least as
						// many entries as the quest has objectives, or the indexer throws. For
						// example, {"q1":{"complete":false,"values":[3,0]}} makes q1 active with
						// values 3 and 0.
						objective.AccumulateValue = (int)state["values"][i++];
					}
					m_activeQuests.Add(quest);
				}
				else
				{
					m_queuedQuests.Add(quest);
				}
			}

			Active = true;
		}

		public int GetQueuedQuestListCount()
		{
			return m_queuedQuests.Count;
		}

		public void StartQuestByIndex(int index)
		{
			// Later indexes shift down after the removal, and an out-of-range index throws. Saving
			// here makes the quest load as active on the next Activate.
			Quest quest = m_queuedQuests[index];
			m_queuedQuests.RemoveAt(index);
			m_activeQuests.Add(quest);
			Save();
		}

		/// <summary>
		/// Accumulative objectives add the value; the others keep the highest value sent.
		/// </summary>
		public void SendQuestObjectiveEvent(string objectiveEvent, TargetValueMetadata metadata)
		{
			List<Quest> completed = new List<Quest>();
			bool changed = false;

			foreach (Quest quest in m_activeQuests)
			{
				if (quest.IsComplete)
				{
					continue;
				}

				bool reached = true;
				foreach (ObjectiveTargetValue objective in quest.GetObjectives())
				{
					if (objective.Event == objectiveEvent)
					{
						// For example, an accumulative objective at 3 that gets 2 becomes 5, while
						// a non-accumulative objective at 4 that gets 2 stays at 4.
						int value = objective.IsAccumulative ? objective.AccumulateValue + metadata.Value : System.Math.Max(objective.AccumulateValue, metadata.Value);
						changed |= value != objective.AccumulateValue;
						objective.AccumulateValue = value;
					}
					// Every objective of the quest, matched or not, must reach its target, so a
					// quest whose targets are all met completes on any event.
					reached &= objective.AccumulateValue >= objective.TargetValue;
				}

				if (reached)
				{
					quest.IsComplete = true;
					completed.Add(quest);
				}
			}

			// Saves at most once per event and before any completion event is sent.
			if (changed || completed.Count > 0)
			{
				Save();
			}

			foreach (Quest quest in completed)
			{
				Core.Events.QuestEvents.SendQuestCompleted(quest);
			}
		}

		public Quest GetQuestByRewardResourceCode(string resourceCode, bool includeComplete)
		{
			// Active quests are searched before queued ones, and the first quest with a matching
			// reward is returned.
			List<Quest> quests = new List<Quest>(m_activeQuests);
			quests.AddRange(m_queuedQuests);

			foreach (Quest quest in quests)
			{
				if (quest.IsComplete && !includeComplete)
				{
					continue;
				}

				foreach (Reward reward in quest.Rewards)
				{
					if (reward.ResourceCode == resourceCode)
					{
						return quest;
					}
				}
			}
			return null;
		}

		private void Save()
		{
			JObject saved = new JObject();
			// Only active quests are written, and this is how Activate tells them apart from
			// queued ones.
			foreach (Quest quest in m_activeQuests)
			{
				JArray values = new JArray();
				foreach (ObjectiveTargetValue objective in quest.GetObjectives())
				{
					values.Add(objective.AccumulateValue);
				}
				saved[quest.Id] = new JObject { { "complete", quest.IsComplete }, { "values", values } };
			}
			SaveDataManager.SetString(SAVE_KEY, saved.ToString(Newtonsoft.Json.Formatting.None));
		}
	}
}
