/*
 * Shows how one customise-cell item is unlocked and runs the rewarded-video path for it. Config
 * stores the cell data and a callback. ConfigState then picks video mode when the product asks for
 * one or more videos, and mission mode otherwise. SetRequirement fills the texts either from a
 * saved per-item video count or from the quest that rewards the item. The button shows a rewarded
 * ad, and a finished ad either counts one video toward the unlock or starts a free trial.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Utils;
using System;
using Core.Localisation;
using TMPro;
using Quests;
using KangaObjects;
using Kanga;
using Core.Ads;
using Kanga.Market;
using Core.Audio;

public class UnlockRequirement : MonoBehaviour
{
	[SerializeField]
	private Text m_videoRequirement;
	[SerializeField]
	private Text m_videosTotal;
	[SerializeField]
	private Text m_missionRequirement;
	[SerializeField]
	private Text m_missionProgress;
	[SerializeField]
	private GameObject m_videoUnlock;
	[SerializeField]
	private GameObject m_videoButton;
	[SerializeField]
	private GameObject m_missionUnlock;
	[SerializeField]
	private GameObject m_completeTick;
	[SerializeField]
	private GameObject m_freeTrial;
	
	/// <summary>
	/// Set only by Config, which must run before any button press or ad callback reads it.
	/// </summary>
	private TwoBallsCustomiseCell.CellData m_cellData;
	private UnlockType m_unlockType;

	public enum UnlockType
	{
		MISSION,
		VIDEO
	}
	
	private const string REWARD_FOR_UNLOCK ="REWARD_FOR_UNLOCK";
	private const string REWARD_FOR_FREE_TRIAL ="REWARD_FOR_FREE_TRIAL";
		
	private Action<TwoBallsCustomiseCell.CellData> m_stateChangedCallback;
	
	public void Config(TwoBallsCustomiseCell.CellData data, Action<TwoBallsCustomiseCell.CellData> stateChangedCallback)
	{
		m_cellData = data;
		m_stateChangedCallback = stateChangedCallback;
		
		ConfigState();
	}
	
	private void ConfigState()
	{
		// A requirement of 0 or less means mission mode; for example 0 gives MISSION and 3 gives
		// VIDEO.
		if (m_cellData.product.extraData.rewardVideoRequirement >= 1)
		{
			m_unlockType = UnlockType.VIDEO;
		}
		else
		{
			m_unlockType = UnlockType.MISSION;
		} 
		
		m_missionUnlock.gameObject.SetActive(m_unlockType == UnlockType.MISSION);
		m_videoUnlock.SetActive(m_unlockType == UnlockType.VIDEO);
		
		SetRequirement();
	}
	
	private void SetRequirement()
	{
		if (m_unlockType == UnlockType.VIDEO)
		{
			m_videoRequirement.text = string.Format(TextManager.Get("Customise.VideoRequirement"), m_cellData.product.extraData.rewardVideoRequirement);
			
			// The watched count is saved per item under this key plus the item's client ID, and
			// TryRewardTheme increments it.
			int videosWatched = SaveDataManager.GetInt("VIDEO_REWARD_KEY_", m_cellData.itemAccessor.clientID);
			// For example, 1 watched of 3 shows "1/3" and keeps the video button, while 3 of 3
			// hides the counter and shows the tick.
			if (videosWatched < m_cellData.product.extraData.rewardVideoRequirement)
			{
				m_videosTotal.gameObject.SetActive(true);
				m_videosTotal.text = videosWatched + "/" + m_cellData.product.extraData.rewardVideoRequirement;
				
				m_completeTick.SetActive(false);
				m_videoButton.SetActive(true);
			}
			else
			{
				m_videosTotal.gameObject.SetActive(false);
				
				m_completeTick.SetActive(true);
				m_videoButton.SetActive(true);
				m_videoButton.SetActive(false);
			}
		}
		else
		{
			KangaObjects.InventoryItem item = InventoryItemManager.Instance.GetInventoryItemWithClientID(m_cellData.itemAccessor.clientID);
			// The quest is found by the item's code, and only sub-quest 0 and its first
			// target-value objective are read.
			Quest quest = QuestSystem.Instance.GetQuestByRewardResourceCode(item.code, true);
			if (quest != null)
			{
				SubQuest subQuest = quest.GetSubQuest(0);
				if(subQuest != null)
				{
					ObjectiveTargetValue objective = subQuest.GetFirstObjectiveOfType<ObjectiveTargetValue>();
					if(objective != null && m_missionRequirement != null)
					{
						// The quest name serves as the format string, with the objective's target
						// value filled in.
						m_missionRequirement.text = string.Format(quest.Name,objective.TargetValue);
						m_missionProgress.text = objective.AccumulateValue.ToString() + "/" + objective.TargetValue;
						m_missionProgress.gameObject.SetActive(true);
						
						// A completed quest shows the tick, while an open one offers the free
						// trial through the video button.
						if(quest.IsComplete)
						{
							m_missionProgress.gameObject.SetActive(false);
							m_completeTick.SetActive(true);
							m_freeTrial.SetActive(false);
						}
						else
						{
							m_completeTick.SetActive(false);
							m_freeTrial.SetActive(true);
						}
					}	
				}
			}
			else
			{
				// With no quest rewarding the item, the mission panel is forced on and the item
				// shows as already available: default text, tick, no progress and no trial.
				m_missionUnlock.SetActive(true);
				m_videoUnlock.SetActive(false);
				m_missionRequirement.text = TextManager.Get("CustomiseScreen.Default");
				m_completeTick.SetActive(true);
				m_missionProgress.gameObject.SetActive(false);
				m_freeTrial.SetActive(false);
			}
			
		}
	}
	
	public void WatchVideoButtonPressed()
	{
		AudioManager.Instance.PlayOneShot(AudioClips.BUTTON_POSITIVE,AudioVolume.SFX);
		WatchVideoButtonPressed(m_unlockType);
	}
	
	private void WatchVideoButtonPressed(UnlockType unlockType)
	{
		bool internetReachable = Application.internetReachability != NetworkReachability.NotReachable;
		if (internetReachable)
		{
			// Video mode earns toward the unlock, while mission mode's ad buys a free trial, so
			// each uses its own reward key.
			string rewardKey = unlockType == UnlockType.VIDEO? REWARD_FOR_UNLOCK : REWARD_FOR_FREE_TRIAL;
			
			if(AdsManager.Instance.CanShowUserRequestedAd(rewardKey))
			{
				AdsManager.Instance.ShowUserRequestedAd(WatchVideoForThemeCallback, rewardKey);
			}
			else
			{
				// Online but with no ad to show, the no-connection popup gets the no-ad message
				// instead of its default text.
				var popupNoConnection = PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection", null);
				popupNoConnection.Init("PopupNoConnection.NoAdToShow");
			}
		}
		else
		{
			PopupNoConnection popupNoConnection = PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection", null);
		}
	}
	
	public void WatchVideoForThemeCallback(AdsManager.VideoResult result)
	{
		// Only a finished ad grants anything; any other result falls through the switch and
		// changes nothing.
		switch (result)
		{
		case AdsManager.VideoResult.Finished:
			if (m_unlockType == UnlockType.VIDEO)
			{
				TryRewardTheme();
			}
			else
			{
				FreeTrial();
			}
			break;
		}
	}
	
	/// <summary>
	/// Equips the item as a trial skin and replaces every screen with gameplay, which leaves the
	/// customise screen behind.
	/// </summary>
	private void FreeTrial()
	{	
		//send analytics
		UIEvents.SendItemEquipped(m_cellData.itemAccessor );
		TwoBallsThemeUtils.Instance.EquipTryTrialSkin(m_cellData.itemAccessor.clientID);
		//close whole game screen
		TwoBallsScreenManager.ReplaceAllScreens(ScreenID.GAMEPLAY_SCREEN);
	}
	
	private void TryRewardTheme()
	{
		KangaObjects.InventoryItem itemToUnlock = InventoryItemManager.Instance.GetInventoryItemWithClientID(m_cellData.itemAccessor.clientID);
		SaveDataManager.SetString("LAST_INV_ITEM_UNLOCKED_CLIENT_ID", itemToUnlock.clientID);
		
		// Counts go up one per finished ad and are saved at once, so progress survives leaving the
		// screen.
		int videosWatched = 0;
		videosWatched = SaveDataManager.GetInt("VIDEO_REWARD_KEY_", itemToUnlock.clientID);
		videosWatched++;
		SaveDataManager.SetInt("VIDEO_REWARD_KEY_", itemToUnlock.clientID, videosWatched);
		
		// For example, with a requirement of 2 the first finished ad only saves 1; the second
		// saves 2, grants one unit of the item, equips it and unlocks the theme.
		if(videosWatched >= m_cellData.product.extraData.rewardVideoRequirement)
		{
			MutationHistoryManager.Instance.DoInventoryTransaction(itemToUnlock.code, 1);
			TwoBallsThemeUtils.Instance.EquipItem(m_cellData.itemAccessor);
			TwoBallsThemeUtils.Instance.UnlockTheme();
		}
		// Runs after every finished video ad, whether or not the threshold was reached, so the
		// owner can refresh the cell's state.
		m_stateChangedCallback(m_cellData);
	}
}
