/*
 * Exercises the skins screen: grid order and unlock counts, video themes that unlock after their
 * videos, and mission themes whose video gives a trial until the next level completes. It also
 * covers failure popups, the back-button interstitial, new-skin badges, the play-with-skins count
 * and UnlockRequirement on its own. Cell indexes follow the grid order that Look shows. Balls
 * lists ball object names, so tests read the equipped theme from names such as hexagon_RED.
 */
using System;
using System.Linq;
using Core.Ads;
using Core.Utils;
using KangaObjects;
using Newtonsoft.Json.Linq;
using Quests;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SkinTests : GameTest
{
    public SkinTests()
    {
        SaveDataManager.SetBool("FTUE_COMPLETE", true);
        Boot();
    }

    /// <summary>
    /// Renames a quest and moves its first objective to another event, so any theme tied to that
    /// quest shows the new requirement; {0} in the name is filled with the target.
    /// </summary>
    private void UseQuest(string questID, string objectiveEvent, string name)
    {
        UseServerData(data =>
        {
            JToken quest = data["documents"].First(d => (string)d["id"] == questID);
            quest["name"] = name;
            quest["sub_quests"][0]["objectives"][0]["event"] = objectiveEvent;
        });
    }

    private static string Balls()
    {
        return string.Join(" ", UnityEngine.Object.FindObjectsOfType<Ball>().Select(b => b.name));
    }

    /// <summary>
    /// Output printed since an earlier length mark of m_output.
    /// </summary>
    private string OutputSince(int mark)
    {
        return m_output.ToString().Substring(mark);
    }

    [Fact]
    public void BallsButtonOpensGridSortedByOrderWithUnlockCount()
    {
        // Raising hexagon's order to 99 moves it to the last cell, where it shows as selected; 1/8
        // counts unlocked themes.
        UseServerData(data => data["documents"].First(d => (string)d["id"] == "product_theme_hexagon")["order"] = 99);

        Run("press OnBallsPressed");

        Assert.Contains("screen CustomiseScreen: 1/8 | {Locked} | {Locked} | {Locked} | {Locked} | {Locked} | {Locked} | {Locked} | {Selected}", Look());
        Assert.Equal(1, EventCount("cosmetics_pressed"));
    }

    [Fact]
    public void VideoThemeIsGrantedAfterItsVideosAndOwnedCellEquips()
    {
        UseQuest("quest_gates", ObjectiveEvents.UNLOCK_X_SKINS, "Unlock {0} skins");
        Run("press OnBallsPressed", "press OnCellPressed 2");
        Assert.Contains("popup PopUpSkin: Watch 2 videos to unlock | 0/2", Look());

        // The skipped ad counts nothing; only the finished one moves 0/2 to 1/2.
        Run("ads skip", "press VideoButtonPressed", "ads finish", "press VideoButtonPressed");
        Assert.Contains("popup PopUpSkin: Watch 2 videos to unlock | 1/2", Look());

        // Progress survives Boot, and the second finished video unlocks and equips square, closes
        // the popup and raises the count to 2/8.
        Boot();
        Run("press OnBallsPressed", "press OnCellPressed 2", "press VideoButtonPressed");
        string look = Look();
        Assert.Contains("screen CustomiseScreen: 2/8 | {Unlocked} | {Locked} | {Selected} | {Locked}", look);
        Assert.DoesNotContain("PopUpSkin", look);
        Assert.Contains("square_RED", Balls());

        // Pressing an owned cell equips it at once.
        Run("press OnCellPressed 0");
        Assert.Contains("2/8 | {Selected} | {Locked} | {Unlocked} | {Locked}", Look());
        Assert.Contains("hexagon_RED", Balls());
        Assert.DoesNotContain("square", Balls());

        // The renamed quest now counts unlocks: square's unlock gives 1 of 20.
        Run("press OnCellPressed 5");
        Assert.Contains("popup PopUpSkin: Unlock 20 skins | 1/20 | Mission", Look());
    }

    [Fact]
    public void MissionThemeVideoGivesTrialUntilNextLevelCompletes()
    {
        Run("press OnBallsPressed", "press OnCellPressed 6");
        Assert.Contains("popup PopUpSkin: Reach level 3 | Mission", Look());

        Run("press ClosePressed", "press OnCellPressed 5");
        Assert.Contains("popup PopUpSkin: Pass 20 gates | 0/20 | Mission", Look());

        // The video on a mission theme starts a free trial, returns to the start screen with heart
        // equipped and sends product_free_trial.
        Run("press VideoButtonPressed");
        string look = Look();
        Assert.Contains("screen SplashScreen", look);
        Assert.DoesNotContain("CustomiseScreen", look);
        Assert.DoesNotContain("PopUpSkin", look);
        Assert.Contains("heart_RED", Balls());
        Assert.Equal(1, EventCount("product_free_trial"));
        // Reaching level 3 completes the cell 6 mission and badges the start screen.
        QuestSystem.Instance.SendQuestObjectiveEvent(ObjectiveEvents.GET_TO_LEVEL_X, new TargetValueMetadata(3));
        Assert.Contains("Tap to start | 1 | New skin", Run("wait 0.5", "look"));

        Boot();
        Assert.Contains("heart_RED", Balls());

        // Completing a level ends the trial and returns to hexagon, which stays after Boot.
        CompleteLevel1();
        Assert.Contains("level 2 |", Look());
        Assert.Contains("hexagon_RED", Balls());
        Boot();
        Assert.Contains("hexagon_RED", Balls());
    }

    [Fact]
    public void TrialStartedDuringTrialEndsOnSkinFromBeforeFirst()
    {
        Run("press OnBallsPressed", "press OnCellPressed 7", "press VideoButtonPressed",
            "press OnBallsPressed", "press OnCellPressed 5", "press VideoButtonPressed");
        Assert.Contains("heart_RED", Balls());

        CompleteLevel1();

        // The trial ends on hexagon, the skin worn before the first trial, and hexagon stays the
        // only owned item.
        Assert.Contains("hexagon_RED", Balls());
        Assert.Equal("hexagon", SaveDataManager.GetString("OWNED_INVENTORY_ITEMS", ""));
    }

    [Fact]
    public void VideoWithoutAdOrConnectionShowsPopupAndGrantsNothing()
    {
        // With no ad loaded the popup says there is no video; offline it says there is no
        // connection, no rewarded ad is requested and the count stays 1/8.
        Run("press OnBallsPressed", "press OnCellPressed 1", "ads none", "press VideoButtonPressed");
        Assert.Contains("popup PopUpNoConnection: No video to show right now. Try again later.", Look());

        Run("ads finish", "offline");
        string output = Run("press VideoButtonPressed");
        Assert.Contains("popup PopUpNoConnection: No internet connection", Look());
        Assert.DoesNotContain("[ad] rewarded", output);
        Assert.Contains("screen CustomiseScreen: 1/8", Look());
    }

    [Fact]
    public void BackAsksForCustomiseInterstitialAndShowsStartScreenAgain()
    {
        Run("press OnBallsPressed");
        Assert.DoesNotContain("SplashScreen", Look());
        // The location check is forced true, so the back press asks for the customise
        // interstitial.
        AdsManager.Instance.SetCanShowIntersitialAtLocationDelegate(location => true);

        string output = Run("press OnBackButtonPressed");

        Assert.Contains("[ad] interstitial interstitial_customise", output);
        Assert.DoesNotContain("CustomiseScreen", Look());
        Assert.Contains("screen SplashScreen: Tap to start | No ads", Look());
    }

    [Fact]
    public void NewSkinBadgesSkinsButtonAndCellUntilRead()
    {
        int mark = m_output.ToString().Length;
        // Completing the level-3 mission badges the start screen and fires exactly six light
        // haptic impacts.
        QuestSystem.Instance.SendQuestObjectiveEvent(ObjectiveEvents.GET_TO_LEVEL_X, new TargetValueMetadata(3));
        Run("wait 0.5");
        Assert.Contains("Tap to start | 1 | New skin | No ads", Look());
        Assert.Equal(6, OutputSince(mark).Split("[haptic] impact light").Length - 1);

        mark = m_output.ToString().Length;
        // After Boot the count stays, but the New skin label and the haptics don't come back.
        Boot();
        Run("wait 0.5");
        Assert.Contains("Tap to start | 1 | No ads", Look());
        Assert.DoesNotContain("impact light", OutputSince(mark));

        // The skins screen repeats the badge count, shows 2/8 unlocked and after 1.2 seconds has
        // scrolled to 0.15.
        Run("press OnBallsPressed", "wait 1.2");
        Assert.Contains("screen CustomiseScreen: 1 | 2/8 | {Selected}", Look());
        Assert.Equal(0.15f, UnityEngine.Object.FindObjectOfType<ScrollRect>().verticalNormalizedPosition, 3);

        Run("press OnBackButtonPressed");
        Assert.Contains("Tap to start | 1 | No ads", Look());

        // Viewing cell 6 reads the notification and equips spade; the badge stays gone after Boot.
        Run("press OnBallsPressed", "press OnCellPressed 6", "press OnBackButtonPressed");
        Assert.Contains("Tap to start | No ads", Look());
        Assert.Contains("spade_RED", Balls());
        Boot();
        Assert.Contains("Tap to start | No ads", Look());
    }

    [Fact]
    public void EachSkinCountsOnceTowardPlayWithXSkins()
    {
        // Two runs with hexagon count once, and the run after cell 1's video changes the skin adds
        // a second, so cell 7 shows 2/5.
        UseQuest("quest_game_overs", ObjectiveEvents.PLAY_WITH_X_SKINS, "Play with {0} skins");
        Run("press OnTapToStartPressed");
        Boot();
        Run("press OnTapToStartPressed");
        Boot();
        Run("press OnBallsPressed", "press OnCellPressed 1", "press VideoButtonPressed", "press OnBackButtonPressed", "press OnTapToStartPressed");
        Boot();

        Run("press OnBallsPressed", "press OnCellPressed 7");

        Assert.Contains("popup PopUpSkin: Play with 5 skins | 2/5 | Mission", Look());
    }

    /// <summary>
    /// The GameObject is inactive while the component is added and Prefabs.Fill runs, so Unity
    /// delays the component's Awake until SetActive(true); Config then binds the theme's product,
    /// its item information and the callback.
    /// </summary>
    private UnlockRequirement Requirement(string clientID, Action<TwoBallsCustomiseCell.CellData> changed)
    {
        GameObject go = new GameObject("UnlockRequirement");
        go.SetActive(false);
        UnlockRequirement requirement = go.AddComponent<UnlockRequirement>();
        Prefabs.Fill(go);
        go.SetActive(true);
        Product product = ProductManager.Instance.GetAllShopProducts("themes").Find(p => p.clientID == clientID);
        requirement.Config(new TwoBallsCustomiseCell.CellData(product, InventoryItemThemeManager.Instance.GetItemInformation(clientID)), changed);
        return requirement;
    }

    /// <summary>
    /// Joins every non-empty Text under the component, in hierarchy order.
    /// </summary>
    private static string Shown(Component c)
    {
        return string.Join(" | ", c.GetComponentsInChildren<Text>().Select(t => t.text).Where(t => t != ""));
    }

    [Fact]
    public void UnlockRequirementCountsVideosAndGivesMissionTrial()
    {
        int changes = 0;
        UnlockRequirement square = Requirement("square", data => changes++);
        Assert.Equal("Watch 2 videos to unlock | 0/2", Shown(square));

        // The first video leaves square locked; the second unlocks and equips it, and each press
        // ran the changed callback, 2 calls in all.
        square.WatchVideoButtonPressed();
        Assert.False(TwoBallsThemeUtils.Instance.IsItemUnlocked(InventoryItemThemeManager.Instance.GetItemInformation("square")));
        square.WatchVideoButtonPressed();
        Assert.Equal(2, changes);
        Assert.True(TwoBallsThemeUtils.Instance.IsItemUnlocked(InventoryItemThemeManager.Instance.GetItemInformation("square")));
        Assert.Contains("square_RED", Balls());

        UnlockRequirement heart = Requirement("heart", data => changes++);
        Assert.Equal("Pass 20 gates | 0/20", Shown(heart));
        // Offline, the mission theme's video shows the connection popup and square stays equipped.
        Run("offline");
        heart.WatchVideoButtonPressed();
        Assert.Contains("popup PopUpNoConnection: No internet connection", Look());
        Assert.Contains("square_RED", Balls());

        Run("online");
        // Online, the video starts the heart trial and switches to the gameplay screen within 0.1
        // seconds.
        heart.WatchVideoButtonPressed();
        Run("wait 0.1");
        Assert.Contains("heart_RED", Balls());
        Assert.Contains("screen GameplayScreen", Look());
        Assert.Equal(1, EventCount("product_free_trial"));
    }
}
