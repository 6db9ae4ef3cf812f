/*
 * Checks the start screen's menus on a save past the first-time flow: the settings panel and its
 * toggles, the store and feedback buttons, and their offline popups. It also covers the
 * notification badge, the standalone audio components and the push notifications set on pause.
 * Several tests boot again to show that a choice outlives a restart. Assertions read the output
 * Run returns and the screen text from Look.
 */
using System;
using Core;
using Core.Notifications;
using Core.Utils;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every test begins from this booted state.
    /// </summary>
    public MenuTests()
    {
        SaveDataManager.SetBool("FTUE_COMPLETE", true);
        Boot();
    }

    [Fact]
    public void SettingsPanelOpensAndCloses()
    {
        Run("press OnSettingsPressed");
        // The open panel lists its four toggles in this order, all at their defaults.
        Assert.Contains("Haptics on | Sound on | Music on | Colour blind off", Look());

        Run("press OnClosedPressed");
        Assert.DoesNotContain("Sound on", Look());
        // Closing leaves the outro tag in the description instead of the toggles.
        Assert.Contains("{MenuSettingsOutro}", Look());
    }

    [Fact]
    public void TogglesSwitchAndAreKeptBetweenRuns()
    {
        Run("press OnSettingsPressed");
        // With sound switched off first, the following presses make no [sound] output.
        string output = Run("press OnSoundTogglePressed", "press OnMusicTogglePressed", "press OnHapticPressed");
        Assert.DoesNotContain("[sound]", output);
        Assert.Contains("Haptics off | Sound off | Music off | Colour blind off", Look());
        // Switching the colour-blind toggle changes the background colour as well as the label.
        Assert.Contains("background #1B1B2F", Look());

        Run("press OnColorBlindTogglePressed");
        Assert.Contains("Colour blind on", Look());
        Assert.Contains("background #222222", Look());

        // After Boot all four choices still hold.
        Boot();
        Run("press OnSettingsPressed");
        Assert.Contains("Haptics off | Sound off | Music off | Colour blind on", Look());
        Assert.Contains("background #222222", Look());
        // Haptics stay silent through a whole level, and level 2 draws its own background.
        Assert.DoesNotContain("[haptic]", CompleteLevel1());
        Assert.Contains("level 2 | height 0.00 | distance 0.00 | rotation 0 | background #101820", Look());

        Run("press OnSettingsPressed");
        // Turning everything back on brings back the button sound, and level 2 uses the normal
        // palette background again.
        output = Run("press OnSoundTogglePressed", "press OnMusicTogglePressed", "press OnHapticPressed", "press OnColorBlindTogglePressed");
        Assert.Contains("[sound] button_positive", output);
        Assert.Contains("Haptics on | Sound on | Music on | Colour blind off", Look());
        Assert.Contains("background #0F3057", Look());
    }

    [Fact]
    public void HapticToggleShowsOnlyWhereDeviceHasHaptics()
    {
        // IsSupported is static, so finally restores it and later tests still see a device with
        // haptics.
        HapticDevice.IsSupported = false;
        try
        {
            Boot();
            Run("press OnSettingsPressed");
            Assert.Contains("Tap to start | Sound on | Music on", Look());
            Assert.DoesNotContain("Haptics", Look());
        }
        finally
        {
            HapticDevice.IsSupported = true;
        }
    }

    [Fact]
    public void NoAdsPurchaseAnsweredUnpaidKeepsButton()
    {
        // The store answers not paid, so no banner change follows and the No ads button stays.
        string output = Run("press OnNoAdsPressed");

        Assert.Contains("[store] purchase no_ads: not paid", output);
        Assert.DoesNotContain("banner off", output);
        Assert.Contains("No ads | Settings", Look());
        Assert.Equal(1, EventCount("no_ads_pressed"));
    }

    [Fact]
    public void RestoreTurnsAdsOffOnlyWhenNoAdsComesBack()
    {
        // Restore reports every product it finds but turns the banner off only when no_ads is
        // among them.
        Assert.Contains("[store] restore: 0 found", Run("press OnRestorePurchasesPressed"));

        AppStore.MarkPurchased("twoballs_vip_weekly");
        string output = Run("press OnRestorePurchasesPressed");
        Assert.Contains("[store] restore: 1 found", output);
        Assert.DoesNotContain("banner off", output);

        AppStore.MarkPurchased("no_ads");
        Assert.Contains("[ad] banner off", Run("press OnRestorePurchasesPressed"));
    }

    [Fact]
    public void FeedbackOpensMailtoLinkWithPlayerID()
    {
        // The expected link's body ends with the player id from PlayerHandler, then a newline.
        string output = Run("press OnEmailPressed");

        Assert.Contains("[url] mailto:feedback@twoballs.example?subject=Two%20Balls%20feedback&body=Tell%20us%20what%20you%20think%3A%0A%0A%0APlayer%20ID%3A%20"
            + PlayerHandler.Instance.GetPlayerID() + Environment.NewLine, output);
        Assert.Equal(1, EventCount("email_feedback_clicked"));
    }

    [Fact]
    public void OnlineActionsShowNoConnectionPopupWhenOffline()
    {
        string output = Run("offline", "press OnNoAdsPressed", "press OnRestorePurchasesPressed", "press OnEmailPressed");

        // Splitting on the popup path gives one more piece than there are popups, so 3 means each
        // of the three actions opened it once, and none reached the store or a link.
        Assert.Equal(3, output.Split("[popup] Prefabs/PopUps/PopUpNoConnection").Length - 1);
        Assert.DoesNotContain("[store]", output);
        Assert.DoesNotContain("[url]", output);
        Assert.Contains("popup PopUpNoConnection: No internet connection", Look());
    }

    [Fact]
    public void BadgeIsRebuiltFromUnreadNotificationsWhenMenuIsEnabled()
    {
        // Two unread inventory notifications give a badge of 2 and the New skin label.
        NotificationRefresher.Instance.SendLocalNotification("spade", TwoBallsCustomiseCell.INVENTORY);
        NotificationRefresher.Instance.SendLocalNotification("ring", TwoBallsCustomiseCell.INVENTORY);
        Assert.Contains("Tap to start | 2 | New skin | No ads", Look());

        // Opening the skins screen and going back without reading keeps the count but drops the
        // New skin label.
        Run("press OnBallsPressed", "press OnBackButtonPressed");
        Assert.Contains("Tap to start | 2 | No ads", Look());

        // Viewing cell 7 reads one notification, and the count of 1 survives a Boot.
        Run("press OnBallsPressed", "press OnCellPressed 7", "press ClosePressed", "press OnBackButtonPressed");
        Assert.Contains("Tap to start | 1 | No ads", Look());

        Boot();
        Assert.Contains("Tap to start | 1 | No ads", Look());
    }

    [Fact]
    public void ToggleAudioMuteIsKeptBetweenRuns()
    {
        // A ToggleAudio press mutes sound, so the settings button makes no [sound] output.
        new GameObject("Mute").AddComponent<ToggleAudio>().OnTogglePressed();
        Assert.DoesNotContain("[sound]", Run("press OnSettingsPressed"));

        // After Boot the mute still holds; a second press unmutes it and the button sound returns.
        Boot();
        ToggleAudio toggle = new GameObject("Mute").AddComponent<ToggleAudio>();
        Assert.DoesNotContain("[sound]", Run("press OnMusicTogglePressed"));
        toggle.OnTogglePressed();
        Assert.Contains("[sound] button_positive", Run("press OnMusicTogglePressed"));
    }

    [Fact]
    public void FadeAudioFadesItsSourceIn()
    {
        GameObject music = new GameObject("Music");
        AudioSource source = music.AddComponent<AudioSource>();
        music.AddComponent<FadeAudio>();
        // FadeAudio starts its source silent, is near half volume after 2 seconds and at full
        // volume by 5.
        Assert.Equal(0f, source.volume);

        Run("wait 2");
        Assert.Equal(0.5f, source.volume, 1);
        Run("wait 3");
        Assert.Equal(1f, source.volume);
    }

    [Fact]
    public void PauseSchedulesPushNotificationsAndResumeCancelsThem()
    {
        // Pausing schedules two local notifications, one day (86400000 ms) and three days
        // (259200000 ms) out; resuming cancels both and empties the scheduled list.
        string output = Run("pause");
        Assert.Contains("[notification] in 86400000 ms: Two Balls - Your balls are waiting. Come back and climb!", output);
        Assert.Contains("[notification] in 259200000 ms: New skins - Missions are waiting to unlock new skins.", output);
        Assert.Equal(2, LocalPushNotification.Scheduled.Count);

        Assert.Contains("[notification] cancel all", Run("resume"));
        Assert.Empty(LocalPushNotification.Scheduled);
    }
}
