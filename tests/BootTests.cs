/*
 * Tests of the first start and later restarts, built on the GameTest helpers: Look returns a text
 * snapshot of the screens, level and background, Run plays scripted commands such as press, wait
 * and look and returns their output, and Boot is called again to start a session over the
 * PlayerPrefs already saved. They check the start screen, the move to gameplay, counting of days
 * played for quests, and which PlayerPrefs bucket each SaveDataManager key is written to.
 */
using Core.Utils;
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void StartScreenShowsLevelBarAndFirstPalette()
    {
        string look = Look();

        Assert.Contains("screen SplashScreen", look);
        Assert.Contains("| 1 | 2", look);
        Assert.Contains("background #1B1B2F", look);
        Assert.DoesNotContain("Settings", look);
    }

    [Fact]
    public void TapToStartShowsGameplayOnFirstLevel()
    {
        string look = Run("press OnTapToStartPressed", "wait 1", "look");

        Assert.Contains("screen GameplayScreen: 1 | 2", look);
        Assert.DoesNotContain("SplashScreen", look);
        Assert.Matches(@"level 1 \| height 1\.0\d", look);
    }

    [Fact]
    public void DaysPlayedReachQuestsOncePerDay()
    {
        // Quests of type PlayXDays at 1 and 2 days, with all prefs cleared, so the first boot
        // counts day 1 and reaches only quest_1.
        UseServerData(PlayTests.WithQuests("PlayXDays", 1, 2));
        PlayerPrefs.DeleteAll();
        Boot();
        Assert.Equal(new[] { "quest_1" }, PlayTests.Missions());
        long firstDay = SaveDataManager.GetLong("LAST_DAY_PLAYED", 0);

        // A second boot on the same day keeps the day count at 1 and LAST_DAY_PLAYED unchanged, so
        // no quest is reached.
        Boot();
        Assert.Empty(PlayTests.Missions());
        Assert.Equal(1, SaveDataManager.GetInt("NUMBER_OF_DAYS_PLAYED", 0));
        Assert.Equal(firstDay, SaveDataManager.GetLong("LAST_DAY_PLAYED", 0));

        // Moving the stored day back by 24 * 3600 * 1000 milliseconds, one day, makes the next
        // boot count day 2 and reach quest_2.
        SaveDataManager.SetLong("LAST_DAY_PLAYED", firstDay - 24 * 3600 * 1000L);
        Boot();
        Assert.Equal(new[] { "quest_2" }, PlayTests.Missions());
        Assert.Equal(2, SaveDataManager.GetInt("NUMBER_OF_DAYS_PLAYED", 0));
    }

    [Fact]
    public void SavesLastBetweenRuns()
    {
        SaveDataManager.SetInt("CURRENT_LEVEL", 1);
        SaveDataManager.SetBool("FTUE_COMPLETE", true);
        Boot();

        string look = Look();
        // With CURRENT_LEVEL 1 the level bar reads 2 | 3, the saved index plus one and the level
        // after it, and FTUE_COMPLETE adds the No ads and Settings buttons missing on a first
        // start.
        Assert.Contains("screen SplashScreen: Tap to start | No ads | Settings | 2 | 3", look);
        Assert.Contains("background #0F3057", look);
    }

    [Fact]
    public void SaveDataManagerKeepsKeysInBuckets()
    {
        SaveDataManager.SetInt("CURRENT_LEVEL", 4);
        SaveDataManager.SetBool("FTUE_COMPLETE", true);
        // A key in no known list still saves, landing in BUCKET_DEFAULT.
        SaveDataManager.SetInt("UNLISTED", 7);

        Assert.Contains("\"CURRENT_LEVEL\":4", PlayerPrefs.GetString("BUCKET_PROGRESS"));
        Assert.Contains("\"FTUE_COMPLETE\":true", PlayerPrefs.GetString("BUCKET_GAMEPLAY"));
        Assert.Contains("\"UNLISTED\":7", PlayerPrefs.GetString("BUCKET_DEFAULT"));
    }
}
