/*
 * Popup that explains how to unlock a locked theme skin and lets the player watch a rewarded video
 * for it. The customise cell opens it and calls Config, which stores the cell data, unlock type
 * and state callback and then draws either the mission or the video requirement. The video button
 * leads to an ad request. When the ad finishes, the popup either starts a free trial of the skin
 * (mission unlock type) or counts one watched video toward unlocking it (video unlock type). The
 * per-skin watch count is kept in save data under "VIDEO_REWARD_KEY_" plus the item's client ID;
 * the visuals read that count and the reward path writes it.
 */
using Core.Analytics;
using Core.Audio;

using Core.Notifications;
using Core.Utils;
using KangaObjects;
using Quests;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Core.Ads;
using Core.Localisation;

public class PopUpSkin : PopupBase
{
    #region Constants

    public const string PREFAB_NAME = "Prefabs/PopUps/PopUpSkin";

    /// <summary>
    /// Reward IDs sent to the ads manager; the unlock type decides which of the two is used for an
    /// ad request.
    /// </summary>
    private const string REWARD_FOR_UNLOCK = "REWARD_FOR_UNLOCK";
    private const string REWARD_FOR_FREE_TRIAL = "REWARD_FOR_FREE_TRIAL";

    #endregion

    #region Variables

    [SerializeField]
    private Text m_missionRequirement;

    [SerializeField]
    private Text m_missionProgress;

    [SerializeField]
    private Text m_videoButtonText;

    [SerializeField]
    private Image m_displayImage;

    [SerializeField]
    private GameObject m_counterVisual;

    /// <summary>
    /// Supplied by the cell and invoked after each counted video, so the customise screen can
    /// refresh every cell and its unlocked count.
    /// </summary>
    private System.Action<TwoBallsCustomiseCell.CellData> m_stateChangedCallback;

    TwoBallsCustomiseCell.CellData m_data;
    private TwoBallsCustomiseCell.UnlockType m_unlockType;

    #endregion

    #region Config

    /// <summary>
    /// Must be called right after the popup is shown, because every later method reads m_data and
    /// m_unlockType, which are only assigned here.
    /// </summary>
    public void Config(TwoBallsCustomiseCell.CellData data, TwoBallsCustomiseCell.UnlockType unlockType, System.Action<TwoBallsCustomiseCell.CellData> stateChangedCallback)
    {
        m_data = data;
        m_unlockType = unlockType;
        m_stateChangedCallback = stateChangedCallback;

        ConfigVisual();
    }

    #endregion

    #region Visual

    /// <summary>
    /// Called from Config and again after each counted video, so the counter text picks up the new
    /// saved value.
    /// </summary>
    private void ConfigVisual()
    {
        m_displayImage.sprite = m_data.itemAccessor.displayImage;

        if (m_unlockType == TwoBallsCustomiseCell.UnlockType.MISSION)
        {
            MissionVisuals();
        }
        else
        {
            VideoVisuals();
        }
    }

    private void VideoVisuals()
    {
        // Set requirement text
        m_missionRequirement.text = string.Format(TextManager.Get("Customise.VideoRequirement"), m_data.product.extraData.rewardVideoRequirement);

        // Get save data and set video button text
        int numVideoWatched = SaveDataManager.GetInt("VIDEO_REWARD_KEY_", m_data.itemAccessor.clientID, 0);
        m_counterVisual.SetActive(false);
        // Shows watched versus required videos, for example "2/5" after two of five videos.
        m_videoButtonText.text = numVideoWatched + "/" + m_data.product.extraData.rewardVideoRequirement;
    }

    /// <summary>
    /// Finds the quest whose reward is this skin's inventory item. It reads the first target-value
    /// objective of that quest's first sub-quest and shows its target and, for accumulative
    /// objectives, its progress. If the quest, sub-quest or objective is missing, the requirement
    /// texts keep their previous content.
    /// </summary>
    private void MissionVisuals()
    {
        // Set requirement text
        m_videoButtonText.text = TextManager.Get("Customise.MissionRequirementButton");

        InventoryItem item = InventoryItemManager.Instance.GetInventoryItemWithClientID(m_data.itemAccessor.clientID);
        Quest quest = QuestSystem.Instance.GetQuestByRewardResourceCode(item.code, true);
        if (quest != null)
        {
            SubQuest subQuest = quest.GetSubQuest(0);

            if (subQuest != null)
            {
                ObjectiveTargetValue objective = subQuest.GetFirstObjectiveOfType<ObjectiveTargetValue>();
                if (objective != null && m_missionRequirement != null)
                {
                    // The quest name acts as a format string, with the objective's target value
                    // filling the {0} slot.
                    m_missionRequirement.text = string.Format(quest.Name, objective.TargetValue);
                    if (objective.IsAccumulative)
                    {
                        // Accumulated value over target, for example "4/10".
                        m_missionProgress.text = objective.AccumulateValue.ToString() + "/" + objective.TargetValue;
                        m_missionProgress.gameObject.SetActive(true);
                        m_counterVisual.SetActive(true);
                    }
                    else
                    {
                        m_missionProgress.gameObject.SetActive(false);
                        m_counterVisual.SetActive(false);
                    }
                }
            }
        }
    }

    #endregion

    #region Video 

    public void VideoButtonPressed()
    {
        WatchVideoButtonPressed(m_unlockType);
    }

    /// <summary>
    /// Plays the confirm sound first. It then checks reachability, then whether an ad is available,
    /// and shows a no-connection popup when either check fails.
    /// </summary>
    private void WatchVideoButtonPressed(TwoBallsCustomiseCell.UnlockType unlockType)
    {
        AudioManager.Instance.PlayOneShot(AudioClips.AUDIO_SFX_CONFIRM);

        bool hasInternetConnection = Application.internetReachability != NetworkReachability.NotReachable;
        if (hasInternetConnection)
        {
            // The mission unlock type requests a free-trial reward and the video unlock type
            // requests an unlock reward; the callback later branches on the same m_unlockType.
            string rewardId = unlockType == TwoBallsCustomiseCell.UnlockType.MISSION ? REWARD_FOR_FREE_TRIAL : REWARD_FOR_UNLOCK;
            if (AdsManager.Instance.CanShowUserRequestedAd(rewardId))
            {
                // Can show ad
                AdsManager.Instance.ShowUserRequestedAd(WatchVideoForThemeCallback, rewardId);
            }
            else
            {
                PopupNoConnection popup = PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection");
                popup.Init("PopupNoConnection.NoAdToShow");
            }
        }
        else
        {
            PopupNoConnection popup = PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection");
        }
    }

    /// <summary>
    /// Acts only when the result is Finished; any other result leaves the popup open with nothing
    /// granted or counted.
    /// </summary>
    public void WatchVideoForThemeCallback(AdsManager.VideoResult result)
    {
        bool completedVideo = result == AdsManager.VideoResult.Finished;
        if (completedVideo)
        {
            if (m_unlockType == TwoBallsCustomiseCell.UnlockType.VIDEO)
            {
                TryRewardTheme();
            }
            else
            {
                FreeTrial();
            }
        }
    }

    #endregion 

    #region Unlock/Try Item

    /// <summary>
    /// Equips the skin as a trial and replaces the whole screen stack with the start screen before
    /// the popup closes.
    /// </summary>
    private void FreeTrial()
    {
        // Equip Skin, Change Screen, Close Popup
        TwoBallsThemeUtils.Instance.EquipTryTrialSkin(m_data.itemAccessor.clientID);
        TwoBallsScreenManager.ReplaceAllScreens(ScreenID.START_SCREEN);
        Close();
    }

    /// <summary>
    /// Records this item as the last unlocked one and adds one watched video to its saved count.
    /// Once the count reaches the product's requirement, it grants the item, equips it and closes
    /// the popup. It then notifies the screen and redraws its own counter.
    /// </summary>
    private void TryRewardTheme()
    {
        // Get Inventory Item associated with theme
        InventoryItem invItem = InventoryItemManager.Instance.GetInventoryItemWithClientID(m_data.itemAccessor.clientID);

        // Save last unlocked item
        SaveDataManager.SetString("LAST_INV_ITEM_UNLOCKED_CLIENT_ID", invItem.clientID);

        // Increment video reward counter for this skin
        int videoRewardCounter = 0;
        videoRewardCounter = SaveDataManager.GetInt("VIDEO_REWARD_KEY_", invItem.clientID, 0);

        // With a requirement of 3 and a saved count of 2, the count becomes 3 here, the threshold
        // test passes and the skin is granted.
        videoRewardCounter++;
        // Saved before the threshold check, so a watched video counts even when it is not yet
        // enough to unlock.
        SaveDataManager.SetInt("VIDEO_REWARD_KEY_", invItem.clientID, videoRewardCounter);

        // Grant skin if enough videos have been watched
        if (videoRewardCounter >= m_data.product.extraData.rewardVideoRequirement)
        {
            // Inventory Transaction to reward
            MutationHistoryManager.Instance.DoInventoryTransaction(invItem.code, 1);

            // Unlock and equip theme if enough videos have been watched
            TwoBallsThemeUtils.Instance.EquipItem(m_data.itemAccessor);

            TwoBallsThemeUtils.Instance.UnlockTheme();

            // Close popUp
            Close();
        }

        // Runs whether or not the skin was granted, so the screen's cells and unlocked count
        // reflect the new state.
        if (m_stateChangedCallback != null)
        {
            m_stateChangedCallback(m_data);
        }

        ConfigVisual();
    }

    #endregion

    #region Button Handling

    public void ClosePressed()
    {
        CommonClose();
    }

    private void CommonClose()
    {
        AudioManager.Instance.PlayOneShot(AudioClips.AUDIO_SFX_CONFIRM);
        Close();
    }

    #endregion
}
