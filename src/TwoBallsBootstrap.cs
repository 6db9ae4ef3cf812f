/*
 * Game-specific startup that plugs this game's managers into the shared bootstrap. Overrides
 * supply the debugger, ads, server, settings, save, product, player, A/B and banner setup, and
 * extra steps (audio, quests, palette) are appended to the init list. Init subscribes to quest and
 * camera events. Quest completion grants inventory rewards, bumps the new-missions counter and
 * sends an analytics event. Start fetches levels, tracks days played for the play-days objective,
 * pushes the start screen and loads the current level.
 */
using System;
using Core;
using Core.Analytics;
using Core.Debugging;
using Core.GDPR;
using Core.Utils;
using Kanga;
using Kanga.Market;
using UnityEngine;
using Core.Notifications;
using Core.Ads;
using Core.Audio;
using Quests;
using SharedSystems;

public class TwoBallsBootstrap : Bootstrap
{
    #region Variables
    [SerializeField]
    private GameObject m_audioManager;

    [SerializeField]
    private GDPRData m_altGDPRData;

    #endregion

    #region Properties

    /// <summary>
    /// Typed access to the single bootstrap instance through the base class helper.
    /// </summary>
    public static TwoBallsBootstrap Instance { get { return GetTypedInstance<TwoBallsBootstrap>(); } }

    #endregion

    #region Init

    /// <summary>
    /// Calls the base init first, then subscribes the quest activation, quest completion and camera
    /// level-complete handlers.
    /// </summary>
    protected override void Init()
    {
        base.Init();

        Core.Events.QuestEvents.QuestSystemActivated += QuestSystemInitialized;
        Core.Events.QuestEvents.QuestCompleted += QuestCompleted;

        GameEvents.CameraFinishedLevelComplete += HandleCameraFinishedLevelComplete;
    }

    /// <summary>
    /// Does nothing unless the quest system reports itself active; otherwise starts every queued
    /// quest.
    /// </summary>
    private void QuestSystemInitialized()
    {
        if (QuestSystem.Instance.Active)
        {
            QuestSystem questSystem = QuestSystem.Instance;

            int length = questSystem.GetQueuedQuestListCount();
            // Walks the queued quests from the highest index down to 0.
            for (int i = length - 1; i >= 0; i--)
            {
                questSystem.StartQuestByIndex(i);
            }
        }
    }

    protected override void InitDebugger()
    {
        Debugger.Init(typeof(Systems), null);
    }

    protected override void InitAdsCanShowInterstitial()
    {
        AdsManager.Instance.SetCanShowIntersitialAtLocationDelegate(TwoBallsGameSettingsManager.CanShowInterstitialAtLocation);
    }

    protected override void InitServer()
    {
        TwoBallsServer.Instance.Touch();
    }

    protected override void InitGameSettings()
    {
        TwoBallsGameSettingsManager.Instance.Touch();
    }

    protected override void InitSaveDataManager()
    {
        TwoBallsSaveManager.Instance.Touch();
    }

    protected override void InitProductManager()
    {
        ProductManager.Instance.RegisterProducts(new TwoBallsProducts());
    }

    private void InitQuestSystem()
    {
        QuestSystemKanga.Initialize();
    }

    protected override void SetupBannerAdsEnabled()
    {
        AdsManager.Instance.EnableBannerAds(true);
    }

    /// <summary>
    /// Grants each inventory-item reward and raises a local notification for it. It then counts the
    /// mission as newly completed and reports the first reward and the formatted quest name to
    /// analytics. The counter and analytics steps run even when quest is null, in which case empty
    /// names and a zero amount are sent.
    /// </summary>
    private void QuestCompleted(Quest quest)
    {
        if (quest != null)
        {
            foreach (Reward reward in quest.Rewards)
            {
                if (reward.ResourceObjectType == "inventory_item")
                {
                    // Grants exactly one unit of the item, whatever amount the reward itself
                    // lists.
                    MutationHistoryManager.Instance.DoInventoryTransaction(reward.ResourceCode, 1);

                    NotificationRefresher.Instance.SendLocalNotification(reward.ResourceCode, TwoBallsCustomiseCell.INVENTORY);

                    TwoBallsThemeUtils.Instance.UnlockTheme();
                }
            }
        }

        // Quest completed - show missions complete count on customise screen mission
        int missionsCount = SaveDataManager.GetInt(BucketGameplay.NEW_COMPLETED_MISSIONS_COUNT, 0);
        // Increments the new-missions count and raises its flag, which the customise screen
        // mission display reads; for example, three unseen completions leave the count at 3.
        SaveDataManager.SetInt(BucketGameplay.NEW_COMPLETED_MISSIONS_COUNT, missionsCount + 1);
        SaveDataManager.SetBool(BucketGameplay.NEW_COMPLETED_MISSIONS, true);

        // Analytics
        // Track completion of quest as an analytics event
        int rewardAmount = 0;
        string rewardType = string.Empty;
        // Only the first reward is reported to analytics; with no rewards the amount stays 0 and
        // the type stays empty.
        if (quest != null && quest.Rewards != null && quest.Rewards.Length > 0)
        {
            rewardAmount = quest.Rewards[0].Ammount;
            rewardType = quest.Rewards[0].ResourceObjectType + "/" + quest.Rewards[0].ResourceCode;
        }

        // Formats the name with the objective's target value, the same way the skin popup builds
        // its mission text.
        string questName = quest != null ? quest.Name : string.Empty;
        if (quest != null)
        {
            SubQuest subQuest = quest.GetSubQuest(0);

            if (subQuest != null)
            {
                ObjectiveTargetValue objective = subQuest.GetFirstObjectiveOfType<ObjectiveTargetValue>();
                if (objective != null)
                {
                    questName = string.Format(questName, objective.TargetValue);
                }
            }
        }

        var list = new System.Collections.Generic.List<Dispatcher.Param>();
        list.Add(new Dispatcher.Param("mission_id", quest != null ? quest.Id : string.Empty));
        list.Add(new Dispatcher.Param("name", questName));
        list.Add(new Dispatcher.Param("amount", rewardAmount));
        list.Add(new Dispatcher.Param("reward_type", rewardType));

        Dispatcher.SendEvent(Events.MISSION_COMPLETE, list.ToArray());
    }

    #endregion

    #region Camera

    private void HandleCameraFinishedLevelComplete()
    {
        ApplyBackgroundColorFromPalette();
    }

    #endregion

    #region Protected Methods

    protected override void CheckProjectEnableSlowDeviceCheck()
    {
        base.CheckProjectEnableSlowDeviceCheck();
    }

    /// <summary>
    /// Appends audio, quest and palette setup to the base init list in this order.
    /// </summary>
    protected override void AmmendInitList()
    {
        m_initList.Add(InitAudioManager);
        m_initList.Add(InitQuestSystem);

        m_initList.Add(InitPaletteManager);
    }

    private void InitLevelServer()
    {
        LevelManager.Instance.FetchLevels();
    }

    #endregion

    #region Player Handling

    protected override void InitPlayerHandler()
    {
        TwoBallsPlayerHandler.Instance.Touch();
    }

    #endregion

    #region Client AB

    protected override void InitClientAB()
    {
        DefaultThemeClientAB.Instance.Touch();
    }

    #endregion

    #region Inventory Items

    private void InitSkiddyCarThemeUtils()
    {
        TwoBallsThemeUtils.Instance.Touch();
    }

    #endregion

    #region Audio

    /// <summary>
    /// Creates the audio manager from the serialized prefab.
    /// </summary>
    private void InitAudioManager()
    {
        Instantiate(m_audioManager);  // creates an audio manager out of prefab
    }

    #endregion

    #region Palette Management

    private void InitPaletteManager()
    {
        TwoBallsPaletteManager.Instance.Touch();

        ApplyBackgroundColorFromPalette();
    }

    /// <summary>
    /// Looks up the palette for the current level index and applies its hex background color to the
    /// main camera. It runs during palette init and again whenever the camera finishes a
    /// level-complete sequence. When there is no palette for that index, the camera color is left
    /// unchanged.
    /// </summary>
    public void ApplyBackgroundColorFromPalette()
    {
        int currentLevelIndex = LevelManager.Instance.GetCurrentLevelIndex();
        TwoBallsServerObject.Palette currentPalette = TwoBallsPaletteManager.Instance.GetPalette(currentLevelIndex);
        if (currentPalette != null)
        {
            Camera.main.backgroundColor = TwoBallsPaletteManager.Instance.GetColorFromHex(currentPalette.background);
        }
    }

    #endregion

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Runs after the base start, and the order matters: the level fetch and the days-played check
    /// run before the start screen is pushed and the current level is loaded.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        InitSkiddyCarThemeUtils();
        InitLevelServer();

        RateAppManager.Instance.SetPopupScreen(ScreenID.GAMEPLAY_SCREEN);

        CheckNumberOfDaysPlayed();

        TwoBallsScreenManager.PushScreen(ScreenID.START_SCREEN); //Pushes Start Screen Anyway

        LevelManager.Instance.LoadCurrentLevel();
    }

    #region QuestSetting

    // used for checking how long has the game been around
    private void CheckNumberOfDaysPlayed()
    {
        // A stored value of 0 means no day has been recorded yet, so the first session sets the
        // count to 1.
        int numberOfDaysPlayed = SaveDataManager.GetInt(BucketProgress.NUMBER_OF_DAYS_PLAYED, 0);
        if (numberOfDaysPlayed == 0)
        {
            SetQuestData(1);
        }
        else
        {
            // Check for day change
            long lastDayPlayed = SaveDataManager.GetLong(BucketProgress.LAST_DAY_PLAYED, Core.Utils.Date.GetEpochTimeMills());
            // When no last-played time is stored, the default is the current time, so the day
            // difference is 0 and nothing is counted.
            DateTime lastPlayedDate = TimeUtils.GetDateTimeFromEpochTime(lastDayPlayed).Date;
            DateTime currentDate = System.DateTime.Now.Date;

            // Compares calendar dates, not elapsed hours: last played at 23:50 and opened again at
            // 00:10 the next day gives a difference of 1 and counts as a new day.
            if ((currentDate - lastPlayedDate).Days >= 1)
            {
                SetQuestData(numberOfDaysPlayed + 1);
            }
        }
    }

    /// <summary>
    /// Saves the new day count and the current time as the last played time, then sends one
    /// play-days objective event.
    /// </summary>
    private void SetQuestData(int daysPlayed)
    {
        SaveDataManager.SetInt(BucketProgress.NUMBER_OF_DAYS_PLAYED, daysPlayed);
        SaveDataManager.SetLong(BucketProgress.LAST_DAY_PLAYED, Core.Utils.Date.GetEpochTimeMills());
        QuestSystem.Instance.SendQuestObjectiveEvent(ObjectiveEvents.PLAY_X_DAYS, new TargetValueMetadata(1));
    }

    #endregion
}
