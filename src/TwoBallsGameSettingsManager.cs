/*
 * Holds the typed game settings and gates interstitial ads on timing. Ad events record
 * epoch-millisecond timestamps of the last interstitial or cross-promotion and of the last reward
 * ad. The checks compare those against cooldowns from the ad settings. Location checks need both
 * the global gate and a matching location entry. On pause it schedules the configured local push
 * notifications, and on resume it cancels them all.
 */
using Core;
using Core.Events;
using Core.Localisation;
using Core.Utils;
using Kanga;
using KangaObjects;
using TwoBallsServerObject;
using UnityEngine;

public class TwoBallsGameSettingsManager : GameSettingsManager
{
    public const string INTERSTITAL_GAMEOVER = "interstitial_gameover";
    public const string INTERSTITAL_CUSTOMISE = "interstitial_customise";
    public static TwoBallsGameSettingsManager Instance
    {
        get
        {
            return GetTypedInstance<TwoBallsGameSettingsManager>();
        }
    }


    protected override void Initialize()
    {
        // Event subscriptions are made here and are never removed in this class.
        m_gameSettings = new TwoBallsGameSettings();
        AdEvents.RewardAdShown += HandleUpdateLastRewardAdTime;
        AdEvents.InterstitialAdShown += UpdateLastInterstialAdTime;
        AdEvents.CrossPromotionAdShown += UpdateLastInterstialAdTime;
    }

    public TwoBallsGameSettings GetGameSettings()
    {
        return (TwoBallsGameSettings)base.GetGameSettings();
    }

    public static bool CanShowAnyInterstitial()
    {
        TwoBallsGameSettings settings = Instance.GetGameSettings();
        TwoBallsGameSettings.AdSettings adSettings = settings.adSettings;
        long currentTime = Date.GetEpochTimeMills();
        // Milliseconds since app start, compared against the start-delay settings in the same
        // unit.
        long currentTimeSinceStart = (long)(Time.realtimeSinceStartup * 1000);
        int numBoots = UseStatsManager.Instance.GetNumberOfBoots();

        // Past the start delay, the first boot must also pass the first-time delay. For example,
        // with delays of 30000 and 90000, 60000 ms passes on a second boot but fails on the first.
        bool hasExceededInterstitialStartDelay = currentTimeSinceStart > adSettings.interstitialStartDelay && (numBoots > 1 || currentTimeSinceStart > adSettings.firstTimeInterstitialStartDelay);
        // Both timestamps start at 0, so before any ad the difference is the whole epoch time and
        // these cooldown checks pass.
        bool hasExceededRewardAdInterstitialDelay = currentTime - s_timeSinceLastRewardAd > adSettings.rewardAdInterstitialCooldown;
        bool hasExceeededGlobalInterstitialDelay = (currentTime - s_timeSinceLastInterstitial) > adSettings.interstitialGlobalCoolDown;
        return hasExceededInterstitialStartDelay && hasExceededRewardAdInterstitialDelay && hasExceeededGlobalInterstitialDelay;
    }

    public static bool CanShowInterstitialAtLocation(string location)
    {
        if (CanShowAnyInterstitial())
        {
            TwoBallsGameSettings settings = Instance.GetGameSettings();
            TwoBallsGameSettings.AdSettings adSettings = settings.adSettings;

            // The first entry whose location matches decides; a location with no entry returns
            // false.
            for (int i = 0; i < adSettings.interstitialLocationSettings.Length; i++)
            {
                if (adSettings.interstitialLocationSettings[i].location == location)
                {
                    return adSettings.interstitialLocationSettings[i].canShow;
                }
            }
        }
        return false;
    }

    static private long s_timeSinceLastInterstitial = 0;
    /// <summary>
    /// Cross-promotion shows also call this, so they restart the global interstitial cooldown.
    /// </summary>
    private void UpdateLastInterstialAdTime(string location)
    {
        s_timeSinceLastInterstitial = Date.GetEpochTimeMills();
    }

    static private long s_timeSinceLastRewardAd = 0;
    static public void HandleUpdateLastRewardAdTime(string location)
    {
        s_timeSinceLastRewardAd = Date.GetEpochTimeMills();
    }

    public void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            if (m_gameSettings != null && m_gameSettings.pushNotificationInfos != null)
            {
                // Each notification's title and message are localisation keys resolved through
                // TextManager when it is scheduled.
                for (int i = 0; i < m_gameSettings.pushNotificationInfos.Length; i++)
                {
                    GameSettings.PushNotificationInfo pushNotificationInfo = m_gameSettings.pushNotificationInfos[i];
                    LocalPushNotification.SendLocalPushNotification(pushNotificationInfo.timeInMilliSeconds, TextManager.Get(pushNotificationInfo.title), TextManager.Get(pushNotificationInfo.message));
                }
            }
        }
        else
        {
            LocalPushNotification.CancelAllLocalNotifications();
        }
    }
}
