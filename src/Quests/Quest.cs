/*
 * Data types for quests. A quest holds sub-quests of objectives together with its rewards. Each
 * objective pairs an event name with a target and an accumulated value, and each reward names a
 * resource and an amount. QuestSystem sets IsComplete and AccumulateValue through their internal
 * setters and depends on GetObjectives yielding the objectives in a fixed order.
 */
using System.Collections.Generic;

namespace Quests
{
	public class Quest
	{
		private List<SubQuest> m_subQuests;

		public Quest(string id, string name, List<SubQuest> subQuests, Reward[] rewards)
		{
			Id = id;
			Name = name;
			m_subQuests = subQuests;
			Rewards = rewards;
		}

		public string Id { get; private set; }

		/// <summary>
		/// A format string whose {0} takes the first objective's target.
		/// </summary>
		public string Name { get; private set; }

		public bool IsComplete { get; internal set; }

		public Reward[] Rewards { get; private set; }

		public SubQuest GetSubQuest(int index)
		{
			// An index past the end gives null; a negative index throws.
			return index < m_subQuests.Count ? m_subQuests[index] : null;
		}

		/// <summary>
		/// Yields the objectives sub-quest by sub-quest, in list order. QuestSystem saves and
		/// restores the values by this position, so reordering objectives misplaces saved progress.
		/// </summary>
		internal IEnumerable<ObjectiveTargetValue> GetObjectives()
		{
			foreach (SubQuest subQuest in m_subQuests)
			{
				foreach (ObjectiveTargetValue objective in subQuest.Objectives)
				{
					yield return objective;
				}
			}
		}
	}

	public class SubQuest
	{
		public SubQuest(List<ObjectiveTargetValue> objectives)
		{
			Objectives = objectives;
		}

		internal List<ObjectiveTargetValue> Objectives { get; private set; }

		/// <summary>
		/// Returns the first objective whose runtime type is T, or default(T), which is null for
		/// classes, when none is.
		/// </summary>
		public T GetFirstObjectiveOfType<T>()
		{
			foreach (object objective in Objectives)
			{
				if (objective is T)
				{
					return (T)objective;
				}
			}
			return default(T);
		}
	}

	public class ObjectiveTargetValue
	{
		public ObjectiveTargetValue(string objectiveEvent, int targetValue, bool isAccumulative)
		{
			Event = objectiveEvent;
			TargetValue = targetValue;
			IsAccumulative = isAccumulative;
		}

		/// <summary>
		/// One of the ObjectiveEvents names.
		/// </summary>
		public string Event { get; private set; }

		public int TargetValue { get; private set; }

		/// <summary>
		/// Progress toward TargetValue; QuestSystem treats the objective as reached once this is at
		/// least TargetValue.
		/// </summary>
		public int AccumulateValue { get; internal set; }

		public bool IsAccumulative { get; private set; }
	}

	public class Reward
	{
		public Reward(string resourceObjectType, string resourceCode, int ammount)
		{
			ResourceObjectType = resourceObjectType;
			ResourceCode = resourceCode;
			Ammount = ammount;
		}

		public string ResourceObjectType { get; private set; }

		public string ResourceCode { get; private set; }

		public int Ammount { get; private set; }
	}

	/// <summary>
	/// Carries the number sent with an objective event.
	/// </summary>
	public class TargetValueMetadata
	{
		public TargetValueMetadata(int value)
		{
			Value = value;
		}

		public int Value { get; private set; }
	}
}
