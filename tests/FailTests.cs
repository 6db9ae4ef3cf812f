/*
 * Drives level-two deaths through the game-over flow: the one-last-chance revive with its ad and
 * connection checks, the no-thanks and quick-restart paths, and when a game-over interstitial may
 * show. Most tests start from DieOnLevelTwo. It marks the first-time flow done, sets the
 * zero-based level index to 1, boots and plays 25 seconds, so both balls die at 59 percent.
 * Settings edits come after Boot, through the before callback or once the death has happened. The
 * tests then assert on the printed output of Run and the screen text from Look.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Ads;
using Core.Utils;
using TwoBallsServerObject;
using UnityEngine;
using Xunit;

public class FailTests : GameTest
{
    /// <summary>
    /// Location key passed to every interstitial check in this class.
    /// </summary>
    const string GAMEOVER = TwoBallsGameSettingsManager.INTERSTITAL_GAMEOVER;

    /// <summary>
    /// Read anew on each use, so edits go to whatever settings object the manager holds at that
    /// moment.
    /// </summary>
    static TwoBallsGameSettings Settings
    {
        get { return TwoBallsGameSettingsManager.Instance.GetGameSettings(); }
    }

    /// <summary>
    /// Vertical position of the player's rotator; revive and restart tests compare it with the
    /// height at death.
    /// </summary>
    static float Height
    {
        get { return LevelManager.Instance.GetPlayer().GetRotatorPosition().y; }
    }

    /// <summary>
    /// Level 2 on a save whose first level is done: both balls die on the gates at 59 percent.
    /// </summary>
    string DieOnLevelTwo(System.Action before = null)
    {
        // CURRENT_LEVEL is zero-based, so 1 is the level shown as 2.
        SaveDataManager.SetBool("FTUE_COMPLETE", true);
        SaveDataManager.SetInt("CURRENT_LEVEL", 1);
        Boot();
        // Runs after Boot and before the tap, so any settings or network state it sets is in place
        // for the run that dies.
        before?.Invoke();
        // Twenty-five seconds from the tap carries the player into the gates, where the run ends
        // at 59 percent.
        return Run("press OnTapToStartPressed", "wait 25");
    }

    static void NoAdCooldowns()
    {
        // Negative cooldowns let interstitial checks pass right after an earlier interstitial or
        // rewarded ad.
        Settings.adSettings.rewardAdInterstitialCooldown = -1;
        Settings.adSettings.interstitialGlobalCoolDown = -1;
    }

    [Fact]
    public void DeathShowsPercentCountsFailAndOffersOneLastChance()
    {
        string output = DieOnLevelTwo();

        Assert.Contains("[analytics] game_over level=2, percent=59", output);
        Assert.Contains("59% completed | Skip", Look());
        // One death adds one to the per-level fail count and one to the quest system's game-over
        // counter.
        Assert.Equal(1, SaveDataManager.GetInt("CURRENT_LEVEL_FAILS", 0));
        Assert.Equal(1, Quests.ObjectiveEvents.GameOverCountPerLevel);
    }

    [Fact]
    public void FailAfterUsedChanceOffersNoneAndSendsOneLastChanceEvent()
    {
        // With the chance already used, the death screen has no Skip, the fail count stays 0 and a
        // one_last_chance event is sent instead.
        DieOnLevelTwo(() => SaveDataManager.SetInt("NUMBER_OF_ONE_LAST_CHANCE_USED", 1));

        Assert.DoesNotContain("Skip", Look());
        Assert.Equal(0, SaveDataManager.GetInt("CURRENT_LEVEL_FAILS", 0));
        Assert.True(EventCount("one_last_chance") > 0);
    }

    [Fact]
    public void OneLastChanceNeedsFtueProgressUsesInternetAndAd()
    {
        DieOnLevelTwo();
        Assert.True(GameplayScreen.IsOneLastChanceAvailable());

        // Availability needs a connection, a rewarded ad ready, a death percent above
        // oneLastChanceDisplayPercent, no earlier use and the first-time flow done; each step
        // breaks one condition after restoring the previous one.
        Run("offline");
        Assert.False(GameplayScreen.IsOneLastChanceAvailable());
        Run("online", "ads none");
        Assert.False(GameplayScreen.IsOneLastChanceAvailable());
        Run("ads finish");
        // The death was at 59, which isn't above 59, so the chance is withheld; at 58 it is
        // offered.
        Settings.gameOverSettings.oneLastChanceDisplayPercent = 59;
        Assert.False(GameplayScreen.IsOneLastChanceAvailable());
        Settings.gameOverSettings.oneLastChanceDisplayPercent = 58;
        Assert.True(GameplayScreen.IsOneLastChanceAvailable());
        SaveDataManager.SetInt("NUMBER_OF_ONE_LAST_CHANCE_USED", 1);
        Assert.False(GameplayScreen.IsOneLastChanceAvailable());
        SaveDataManager.SetInt("NUMBER_OF_ONE_LAST_CHANCE_USED", 0);
        SaveDataManager.SetBool("FTUE_COMPLETE", false);
        Assert.False(GameplayScreen.IsOneLastChanceAvailable());
    }

    [Fact]
    public void OneLastChanceRevivesAboveDeathPoint()
    {
        DieOnLevelTwo();
        // Height at death; the revive should place the player between 2 and 2.1 units above it.
        float death = Height;

        string output = Run("press OnOneLastChancePressed");

        Assert.Contains("[ad] rewarded one_last_chance: finish", output);
        Assert.Contains("Get ready", Look());
        Assert.InRange(Height, death + 2f, death + 2.1f);
        Assert.Equal(1, SaveDataManager.GetInt("NUMBER_OF_ONE_LAST_CHANCE_USED", 0));
        // A second game over after the revive leads to the results screen within 1.1 seconds
        // rather than to another chance.
        GameEvents.SendGameOverEvent();
        Assert.Contains("completed", Run("wait 1.1", "look"));
    }

    [Fact]
    public void ReviveRewindsObstaclesByTheReviveDistance()
    {
        SaveDataManager.SetBool("FTUE_COMPLETE", true);
        SaveDataManager.SetInt("CURRENT_LEVEL", 4);
        Boot();
        // Display percent 0 makes the chance available wherever this run dies.
        Settings.gameOverSettings.oneLastChanceDisplayPercent = 0;
        // The player climbs about one unit per second, so 5 units is the five seconds in the
        // comment below.
        Settings.gameOverSettings.reviveDistance = 5f;
        // The lowest MoveableObject is the first slider; its x is recorded every frame until the
        // game_over event.
        Transform slider = Object.FindObjectsOfType<MoveableObject>().OrderBy(m => m.transform.position.y).First().transform;
        List<float> path = new List<float>();
        Run("press OnTapToStartPressed");
        while (EventCount("game_over") == 0)
        {
            Commands.Frames(1);
            path.Add(slider.position.x);
        }

        Run("press OnOneLastChancePressed");

        Assert.Contains("Get ready", Look());
        // Five seconds, 300 frames, before the death, then the 3 frames the press lets run.
        Assert.Equal(path[path.Count - 1 - 300 + 3], slider.position.x, 3);
    }

    [Fact]
    public void SkippedAdGivesNothingAndNoAdsBuyerRevivesFree()
    {
        DieOnLevelTwo();

        // A skipped rewarded ad grants no revive.
        Run("ads skip", "press OnOneLastChancePressed");
        Assert.DoesNotContain("Get ready", Look());

        // Once the no-ads product is owned, the same press revives without requesting any rewarded
        // ad.
        AppStore.MarkPurchased(Settings.noAdsClientID);
        string output = Run("press OnOneLastChancePressed");
        Assert.DoesNotContain("[ad] rewarded", output);
        Assert.Contains("Get ready", Look());
    }

    [Fact]
    public void OfflineOneLastChanceShowsNoConnectionPopup()
    {
        DieOnLevelTwo();

        // Offline, the press opens the no-connection popup and the player stays dead.
        Run("offline", "press OnOneLastChancePressed");

        Assert.Contains("popup PopUpNoConnection", Look());
        Assert.DoesNotContain("Get ready", Look());
    }

    [Fact]
    public void NoThanksShowsStartScreenWithLevelRestarted()
    {
        DieOnLevelTwo();

        // Only about 25 seconds have passed since Boot, inside the interstitial start delay, so no
        // interstitial is shown.
        string output = Run("press OnNoThanksPressed", "wait 3");

        string look = Look();
        Assert.Contains("screen SplashScreen", look);
        // The level is back at its start, with the camera near the bottom.
        Assert.Contains("height 0.00", look);
        Assert.InRange(Camera.main.transform.position.y, -1f, 4f);
        Assert.DoesNotContain("[ad] interstitial", output);
    }

    [Fact]
    public void QuickRestartGoesStraightIntoNewRun()
    {
        DieOnLevelTwo(() =>
        {
            // Offline makes the one last chance unavailable, so with quickRestart the death leads
            // straight into a new run.
            Run("offline");
            Settings.gameOverSettings.quickRestart = true;
        });
        Run("wait 3");

        string look = Look();
        Assert.Contains("screen GameplayScreen", look);
        Assert.DoesNotContain("completed", look);
        // A height of 0.5 to 6 means a fresh climb from the start, not the 59 percent death point.
        Assert.InRange(Height, 0.5f, 6f);
    }

    [Fact]
    public void GameOverInterstitialLeadsToStartScreenEvenWithQuickRestart()
    {
        // Waiting 6 seconds before the tap puts about 31 seconds between Boot and the death, past
        // the start delay measured below.
        DieOnLevelTwo(() => Run("wait 6"));
        NoAdCooldowns();
        Settings.gameOverSettings.quickRestart = true;

        // The interstitial shown on no-thanks wins over quickRestart, and the flow ends on the
        // start screen.
        string output = Run("press OnNoThanksPressed");

        Assert.Contains("[ad] interstitial interstitial_gameover: finish", output);
        Assert.Contains("screen SplashScreen", Look());
    }

    [Fact]
    public void InterstitialWaitsForStartDelayFirstBootDelayAndLocation()
    {
        NoAdCooldowns();
        Run("wait 31");
        // On the test's first boot, 31 seconds still isn't enough.
        Assert.False(TwoBallsGameSettingsManager.CanShowInterstitialAtLocation(GAMEOVER));

        // After a later Boot the delay ends between 29 and 31 seconds.
        Boot();
        NoAdCooldowns();
        Run("wait 29");
        Assert.False(TwoBallsGameSettingsManager.CanShowInterstitialAtLocation(GAMEOVER));
        Run("wait 2");
        Assert.True(TwoBallsGameSettingsManager.CanShowInterstitialAtLocation(GAMEOVER));
        Assert.False(TwoBallsGameSettingsManager.CanShowInterstitialAtLocation("interstitial_unknown"));
        // Entry 0 of interstitialLocationSettings is the game-over location here; clearing its
        // canShow blocks it even after the delay.
        Settings.adSettings.interstitialLocationSettings[0].canShow = false;
        Assert.False(TwoBallsGameSettingsManager.CanShowInterstitialAtLocation(GAMEOVER));
    }

    [Fact]
    public void InterstitialWaitsOutCooldownsAndNeverShowsToNoAdsBuyers()
    {
        Boot();
        Run("wait 31");
        NoAdCooldowns();
        // Past the start delay with no cooldowns, the game-over interstitial shows.
        Assert.True(AdsManager.Instance.TryToShowInterstitial(GAMEOVER));

        // Just after that show, a global cooldown of 60000 blocks the next one.
        Settings.adSettings.interstitialGlobalCoolDown = 60000;
        Assert.False(AdsManager.Instance.TryToShowInterstitial(GAMEOVER));

        NoAdCooldowns();
        // A rewarded ad just shown starts the reward-ad cooldown, which blocks interstitials once
        // it is set to 30000.
        AdsManager.Instance.ShowUserRequestedAd(result => { }, "one_last_chance");
        Settings.adSettings.rewardAdInterstitialCooldown = 30000;
        Assert.False(AdsManager.Instance.TryToShowInterstitial(GAMEOVER));

        NoAdCooldowns();
        // Owning no-ads blocks interstitials even with every cooldown cleared.
        AppStore.MarkPurchased(Settings.noAdsClientID);
        Assert.False(AdsManager.Instance.TryToShowInterstitial(GAMEOVER));
    }
}
