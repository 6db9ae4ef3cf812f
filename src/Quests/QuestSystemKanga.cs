/*
 * Turns each server "quest" document into a Quest, keeping the JSON order of its sub-quests and
 * objectives, then passes all of them to QuestSystem and signals activation.
 */
using System.Collections.Generic;
using System.Linq;
using Kanga;
using Newtonsoft.Json.Linq;

namespace Quests
{
	/// <summary>
	/// Builds the quests from the server's "quest" documents and activates the quest system.
	/// </summary>
	public static class QuestSystemKanga
	{
		public static void Initialize()
		{
			List<Quest> quests = new List<Quest>();
			foreach (JObject document in Server.Instance.GetDocuments("quest"))
			{
				// The int and bool casts need "target_value" and "accumulative" to be present; a
				// missing one throws.
				List<SubQuest> subQuests = document["sub_quests"].Select(subQuest => new SubQuest(subQuest["objectives"]
					.Select(objective => new ObjectiveTargetValue((string)objective["event"], (int)objective["target_value"], (bool)objective["accumulative"]))
					.ToList())).ToList();

				Reward[] rewards = document["rewards"].Select(reward => new Reward((string)reward["resource_object_type"], (string)reward["resource_code"], (int)reward["amount"])).ToArray();

				quests.Add(new Quest((string)document["id"], (string)document["name"], subQuests, rewards));
			}

			// Activating first means listeners of the event find the system Active with saved
			// progress loaded.
			QuestSystem.Instance.Activate(quests);
			Core.Events.QuestEvents.SendQuestSystemActivated();
		}
	}
}
