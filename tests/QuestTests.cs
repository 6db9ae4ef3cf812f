/*
 * Sends quest objective events straight to QuestSystem and checks completion through
 * mission_complete analytics events, ownership of the reward item and the new-missions count. Send
 * repeats one event with a target value, and Owns looks up an inventory code and asks whether the
 * player has that item.
 */
using Core.Utils;
using KangaObjects;
using Quests;
using Xunit;

public class QuestTests : GameTest
{
    const string GATES = ObjectiveEvents.SUCCESSFULLY_GO_THROUGH_X_COLORED_GATES;

    static void Send(string objective, int value, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            QuestSystem.Instance.SendQuestObjectiveEvent(objective, new TargetValueMetadata(value));
        }
    }

    static bool Owns(string code)
    {
        return InventoryItemManager.Instance.GetPlayerOwnsInventoryItem(InventoryItemManager.Instance.GetInventoryItem(code));
    }

    [Fact]
    public void PassedGatesAddUpAcrossRunsAndCompleteQuestOnceWithRewardAndBadge()
    {
        SaveDataManager.SetBool("FTUE_COMPLETE", true);
        // Eighteen passes before Boot are kept: 18 + 1 = 19 is still short of 20, and the next
        // pass completes the quest.
        Send(GATES, 1, 18);
        Boot();
        Send(GATES, 1);
        Assert.Equal(0, EventCount("mission_complete"));

        Send(GATES, 1);

        var completed = Assert.Single(AnalyticsBackend.Events, e => e.name == "mission_complete");
        Assert.Equal("quest_gates", completed.parameters["mission_id"]);
        Assert.Equal("Pass 20 gates", completed.parameters["name"]);
        // reward_type is inventory_item/ followed by the item code.
        string code = ((string)completed.parameters["reward_type"]).Substring("inventory_item/".Length);
        Assert.True(Owns(code));
        Assert.Equal(1, SaveDataManager.GetInt("NEW_COMPLETED_MISSIONS_COUNT", 0));
        Assert.Contains("Tap to start | 1 | New skin", Look());
        // With false the lookup leaves completed quests out; with true it includes them.
        Assert.Null(QuestSystem.Instance.GetQuestByRewardResourceCode(code, false));
        Assert.True(QuestSystem.Instance.GetQuestByRewardResourceCode(code, true).IsComplete);

        // Forty more passes across a Boot complete nothing again and leave the new-missions count
        // at 1.
        Send(GATES, 1, 20);
        Boot();
        Send(GATES, 1, 20);
        Assert.Equal(0, EventCount("mission_complete"));
        Assert.Equal(1, SaveDataManager.GetInt("NEW_COMPLETED_MISSIONS_COUNT", 0));
    }

    [Fact]
    public void TargetObjectiveComparesValueInsteadOfAdding()
    {
        // GET_TO_LEVEL_X keeps the highest value instead of a sum: three 2s would add to 6, yet
        // neither they nor a 1 reaches target 3, while a single 3 does.
        Send(ObjectiveEvents.GET_TO_LEVEL_X, 2, 3);
        Send(ObjectiveEvents.GET_TO_LEVEL_X, 1);
        Assert.Equal(0, EventCount("mission_complete"));

        Send(ObjectiveEvents.GET_TO_LEVEL_X, 3);
        var completed = Assert.Single(AnalyticsBackend.Events, e => e.name == "mission_complete");
        Assert.Equal("Reach level 3", completed.parameters["name"]);
    }
}
