/*
 * Tests of the debug page and the XP reward and XP bar screens, driven through the GameTest
 * helpers and read back through Text components, analytics events, saved counters and inventory
 * state. OpenReward pushes an XPRewardScreen, hands it a close callback that sets m_closed, and
 * presses unlock, and the tests then press reroll, equip or close and check what was granted,
 * equipped, shown and reported. Ad results are steered with the "ads skip" and "ads finish"
 * commands, and number_of_prize_unlocks is preset where the screen should ask for an ad to equip.
 */
using System.Linq;
using Core.Utils;
using Kanga;
using KangaObjects;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DebugTests : GameTest
{
    XPRewardScreen m_reward;
    /// <summary>
    /// Set only by the close callback given to Config in OpenReward, so it proves the reward screen
    /// reported closing.
    /// </summary>
    bool m_closed;

    static GameSettings.XPSystemSettings XPSettings
    {
        get { return GameSettingsManager.Instance.GetGameSettings().xpSystemSettings; }
    }

    static InventoryItem Item(string clientID)
    {
        return InventoryItemManager.Instance.GetInventoryItemWithClientID(clientID);
    }

    /// <summary>
    /// Takes the first Text with that name and gives null when none exists or it is inactive in the
    /// hierarchy, so Assert.Null means the element is hidden.
    /// </summary>
    static string Shown(string name)
    {
        Text text = Object.FindObjectsOfType<Text>().FirstOrDefault(t => t.name == name);
        return text != null && text.gameObject.activeInHierarchy ? text.text : null;
    }

    /// <summary>
    /// A null item leaves the choice to the screen, as RerollNeedsTwoItemsLeft relies on; the short
    /// wait comes before unlock is pressed to reveal the prize.
    /// </summary>
    string OpenReward(InventoryItem item = null, bool free = false)
    {
        m_reward = (XPRewardScreen)ScreenManager.Instance.PushScreen("Screens/XPRewardScreen", false);
        m_reward.Config(() => m_closed = true, item, free);
        return Run("wait 0.1", "press OnUnlockItemPressed");
    }

    [Fact]
    public void DebugPageShowsGroupAndMortalMakesBallsPassWrongGates()
    {
        SaveDataManager.SetBool("FTUE_COMPLETE", true);
        SaveDataManager.SetInt("CURRENT_LEVEL", 1);
        Boot();
        Assert.Contains("debug TwoBalls: Mortal | Client AB Group: HEXAGON", Look());
        // The invincibility switch is static, so the finally block clicks Immortal again even when
        // an assertion fails, and the last assert proves it was switched off.
        try
        {
            Run("click Mortal");
            Assert.Contains(Object.FindObjectsOfType<EllavioDebugButton>(), b => b.Label == "Immortal");

            // After 26 seconds with no game_over, the bar still on 2 | 3 and the rotator above 25
            // show the balls went on through gates that would end the run.
            Run("press OnTapToStartPressed", "wait 26");

            Assert.Equal(0, EventCount("game_over"));
            Assert.Contains("screen GameplayScreen: 2 | 3", Look());
            Assert.True(LevelManager.Instance.GetPlayer().GetRotatorPosition().y > 25f);
        }
        finally
        {
            Run("click Immortal");
        }
        Assert.False(TwoBallsDebugPage.PlayerInvincible);
    }

    [Fact]
    public void GoToLevelLoadsTypedLevelOnStartScreen()
    {
        // Typing 3 gives level index 2 (checked below), a bar of 3 | 4 and a level reset to height
        // 0.
        string look = Run("type Go To Level 3", "look");
        Assert.Contains("screen SplashScreen: Tap to start | 3 | 4", look);
        Assert.Contains("level 3 | height 0.00 | distance 0.00 | rotation 0 | background #2D132C", look);

        // Input that is not a number leaves the level at index 2.
        Run("type Go To Level x");
        Assert.Equal(2, LevelManager.Instance.GetCurrentLevelIndex());
        Assert.Contains("screen GameplayScreen: 3 | 4", Run("press OnTapToStartPressed", "look"));
    }

    [Fact]
    public void ServerRequiringUpdateShowsForceUpgradePopup()
    {
        Assert.DoesNotContain("ForceUpgradePopup", Look());
        // A min_version of 2.0 is above Application.version, which the stub sets to 1.0.
        UseServerData(data => data["min_version"] = "2.0");
        Assert.Contains("popup ForceUpgradePopup: A new version is available. Please update.", Look());
    }

    [Fact]
    public void XPRewardRevealsOpensAndClosingGrantsWithoutEquipping()
    {
        OpenReward(Item("stars"));

        Assert.Equal("Stars", Shown("Name"));
        Assert.Equal("Common skin", Shown("Chance"));
        Assert.NotNull(Shown("Reroll"));
        // With no earlier prize unlocks the Later button stays hidden; it appears once
        // number_of_prize_unlocks is 2.
        Assert.Null(Shown("Later"));
        Run("press OnClosePressed");

        Assert.True(m_closed);
        // Closing grants the item without equipping it, counts one unlock and reports
        // prize_awarded with equip 0.
        Assert.True(InventoryItemManager.Instance.GetPlayerOwnsInventoryItem(Item("stars")));
        Assert.False(InventoryItemThemeManager.Instance.IsItemEquipped(Item("stars")));
        Assert.Equal(1L, SaveDataManager.GetLong("number_of_prize_unlocks", 0));
        var awarded = Assert.Single(AnalyticsBackend.Events, e => e.name == "prize_awarded");
        Assert.Equal("stars", awarded.parameters["product_id"]);
        Assert.Equal(0, awarded.parameters["equip"]);
    }

    [Fact]
    public void RerollGivesAnotherItemThroughAdThenEquipIsFreeAndReported()
    {
        SaveDataManager.SetLong("number_of_prize_unlocks", 2);
        OpenReward();
        string before = Shown("Name");

        // Reroll goes through a rewarded ad named RewardReroll, and after it the Reroll and Video
        // elements are hidden.
        string output = Run("press OnRerollPressed", "wait 0.6");
        Assert.Contains("[ad] rewarded RewardReroll: finish", output);
        Assert.NotEqual(before, Shown("Name"));
        Assert.Null(Shown("Reroll"));
        Assert.Null(Shown("Video"));

        // Equipping the rerolled item plays no further ad and prize_reroll is reported with equip
        // 1.
        Assert.DoesNotContain("[ad]", Run("press OnEquipPressed"));
        var reroll = Assert.Single(AnalyticsBackend.Events, e => e.name == "prize_reroll");
        InventoryItem item = Item((string)reroll.parameters["product_id_new"]);
        Assert.NotEqual(reroll.parameters["product_id_old"], reroll.parameters["product_id_new"]);
        Assert.Equal(1, reroll.parameters["equip"]);
        Assert.True(InventoryItemThemeManager.Instance.IsItemEquipped(item));
        Assert.True(m_closed);
    }

    [Fact]
    public void RerollNeedsTwoItemsLeft()
    {
        // Granting every item but ring leaves only one to win, so the prize must be Ring and
        // reroll is hidden, since it needs two items left.
        foreach (InventoryItem item in InventoryItemManager.Instance.GetInventoryItems().Where(i => i.clientID != "ring"))
        {
            InventoryItemManager.Instance.Grant(item.code);
        }

        OpenReward();

        Assert.Equal("Ring", Shown("Name"));
        Assert.Null(Shown("Reroll"));
    }

    [Fact]
    public void EquipAsksForAdOnceLaterIsOfferedUnlessFreeOrNoAds()
    {
        SaveDataManager.SetLong("number_of_prize_unlocks", 2);
        OpenReward(Item("stars"));
        Assert.NotNull(Shown("Later"));
        Assert.NotNull(Shown("Video"));

        // A skipped ad leaves the item unequipped, yet closing still grants it.
        string output = Run("ads skip", "press OnEquipPressed");
        Assert.Contains("[ad] rewarded customise_screen_equip_reward_ad: skip", output);
        Assert.False(InventoryItemThemeManager.Instance.IsItemEquipped(Item("stars")));
        Run("press OnClosePressed", "wait 0.1");
        Assert.True(m_closed);
        Assert.True(InventoryItemManager.Instance.GetPlayerOwnsInventoryItem(Item("stars")));

        Run("ads finish");
        // With free set, equip needs no ad.
        OpenReward(Item("square"), true);
        Assert.DoesNotContain("[ad]", Run("press OnEquipPressed"));
        Assert.True(InventoryItemThemeManager.Instance.IsItemEquipped(Item("square")));

        // After the no-ads purchase the Video element is hidden and equip plays no ad.
        AppStore.MarkPurchased(TwoBallsGameSettingsManager.Instance.GetGameSettings().noAdsClientID);
        OpenReward(Item("diamond"));
        Assert.Null(Shown("Video"));
        Assert.DoesNotContain("[ad]", Run("press OnEquipPressed"));
        Assert.True(InventoryItemThemeManager.Instance.IsItemEquipped(Item("diamond")));
    }

    [Fact]
    public void XPBarFollowsItsScreenWhenXPSystemIsOn()
    {
        // With xpSystemOn still off the screen shows no XPLevel text.
        ScreenManager.Instance.PushScreen("Screens/XPBarScreen", false);
        Run("wait 0.1");
        Assert.Null(Shown("XPLevel"));

        XPSettings.xpSystemOn = true;
        // Saved level 3 shows XP level 4.
        SaveDataManager.SetInt("CURRENT_LEVEL", 3);
        XPBarScreen screen = (XPBarScreen)ScreenManager.Instance.PushScreen("Screens/XPBarScreen", false);
        Run("wait 0.1");
        XPBar bar = Object.FindObjectOfType<XPBar>();
        // The bar is moved under the canvas, not under its screen, so it has to follow the
        // screen's active state itself.
        Assert.Equal(ScreenManager.Instance.GetCanvas().transform, bar.transform.parent);
        Assert.Equal("4", Shown("XPLevel"));

        // HideXPBar(true) keeps the bar hidden even after the screen is enabled again; with
        // HideXPBar(false) it is hidden while the screen is inactive and shown once the screen is
        // active.
        screen.HideXPBar(true);
        screen.gameObject.SetActive(false);
        screen.gameObject.SetActive(true);
        Assert.Null(Shown("XPLevel"));
        screen.HideXPBar(false);
        screen.gameObject.SetActive(false);
        Assert.Null(Shown("XPLevel"));
        screen.gameObject.SetActive(true);
        Assert.Equal("4", Shown("XPLevel"));
    }
}
