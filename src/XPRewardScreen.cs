/*
 * Runs the gift-box reward sequence of the XP system. Config picks the item (the given one, or one
 * chosen by XPManager), fills in its name, image and rarity text, and plays the reveal.
 * m_isUnlockAnimPlaying blocks the buttons while an animation runs, and the animator callbacks
 * clear it. Opening the box leads either to a two-step flow (reroll or no thanks first) or to a
 * one-step flow (equip, later, maybe reroll). Closing and equipping both grant the item, bump a
 * saved prize counter, send analytics and play the exit animation, whose end calls the close
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Localisation;
using Core.Utils;
using Core.XP;
using KangaObjects;
using Kanga.Market;
using Core.Analytics;
using Core.Ads;
using Core.Audio;
using Kanga;

public class XPRewardScreen : UI.Screen
{
	public const string INVENTORY = "inventory";
	private const string REWARD_REROLL = "RewardReroll";
	private const string REWARD_SCREEN_EQUIP_REWARD_AD = "customise_screen_equip_reward_ad";
	private const string ANIM_DEFAULT = "Default";

	/// <summary>
	/// Each of these arrays is indexed by (int)m_boxColour, so entry 0 is the yellow box and entry
	/// 1 the pink one. A new BoxColours value needs an entry in all four arrays.
	/// </summary>
	private string[] ANIM_XPREWARDSEQUENCEREVEAL = {"XPRewardSequenceReveal","PinkXPRewardSequenceReveal"};
	private string[] ANIM_XPBOXATTRACTLOOP = {"XPBoxAttractLoop","PinkXPBoxAttractLoop"};
	private string[] ANIM_REWARDOPEN = {"RewardOpen","PinkRewardOpen"};
	private string[] ANIM_XPREWARDSEQUENCEEXIT = {"XPRewardSequenceExit","PinkXPRewardSequenceExit"};

	private const string AUDIO_REROLL_PRESSED = "AUDIO_XP_REROLL";
	private const string AUDIO_EQUIP_PRESSED = "AUDIO_XP_CUSTOMIZE_ITEM_EQUIPPED";
	private const string AUDIO_BACK = "AUDIO_XP_AUDIO_BACK";
	private const string AUDIO_SELECT = "AUDIO_SFX_CONFIRM";
	private const string AUDIO_NO_THANKS = "AUDIO_NO_THANKS";
	private const string GIFT_BOX_FALLS = "GIFT_BOX_FALLS";
	private const string GIFT_BOX_SQUEEZE = "GIFT_BOX_SQUEEZE";
	private const string GIFT_BOX_OPEN = "GIFT_BOX_OPEN";

	[SerializeField]
	private Text m_cupName;
	[SerializeField]
	private Image m_cupImage;
	[SerializeField]
	private Text m_chanceText;
	[SerializeField]
	private GameObject m_rerollButton;
	[SerializeField]
	private GameObject m_laterButton;
	[SerializeField]
	protected GameObject m_noThanksButton;
	[SerializeField]
	private GameObject m_equipButton;
	[SerializeField]
	private GameObject m_equipButtonVideoIcon;
	[SerializeField]
	private GameObject m_buttonsGroup;
	protected System.Action m_closeCallback;

	private KangaObjects.InventoryItem m_item;
	private InventoryItemAccessor	m_itemInfo;
	/// <summary>
	/// m_rerolled limits the screen to one reroll, and m_hasOpened stops the box opening twice
	/// until a reroll clears it.
	/// </summary>
	private bool           m_rerolled;
	private bool           m_didEquip;
	private bool           m_isUnlockAnimPlaying;
	private bool           m_hasOpened;

	/// <summary>
	/// Set by TryShowLaterButton; it also decides whether equipping can ask for a video and is
	/// reported in analytics.
	/// </summary>
	private bool m_wasEquipLaterShown;
	private bool m_watchVideoToEquip;
	private bool m_shouldEquipBeFree;
	private bool m_shouldShowReollButton;

	public enum BoxColours
	{
		YELLOW = 0,
		PINK = 1,
	}

	/// <summary>
	/// Defaults to YELLOW, so SetBoxColour has to be called before Config for the reveal to use
	/// another colour.
	/// </summary>
	protected BoxColours m_boxColour;
	private const float DELAY_AFTER_REROLL_BUTTON_PRESSED = 0.5f;

	/// <summary>
	/// Holds the pre-reroll item ID for the reroll event sent on close.
	/// </summary>
	private string m_oldClientIDOfReward = string.Empty;

	protected override void Start()
	{
		base.Start();
	}
		
	public virtual void Config(System.Action closeScreenCallBack, KangaObjects.InventoryItem itemToGivePlayer = null, bool shouldEquipBeFree = false, bool showRerollButton = true)
	{
		GameSettings gameSettings = GameSettingsManager.Instance.GetGameSettings();
		GameSettings.XPSystemSettings xpSystemSettings = gameSettings.xpSystemSettings;

		m_watchVideoToEquip = xpSystemSettings.watchVideoToEquip;
		m_shouldEquipBeFree = shouldEquipBeFree;
		// The free flag is set just above, so the icon is decided before the item is known;
		// ConfigPopUp checks it again.
		TryShowVideoEquipIcon();

		m_closeCallback = closeScreenCallBack;
		m_shouldShowReollButton = showRerollButton;

		AudioManager.Instance.PlayOneShot(GIFT_BOX_FALLS, AudioVolume.SFX);

		UIEvents.SendXPRewardOpened();

		if (itemToGivePlayer == null)
		{
			m_item = XPManager.Instance.CalculateItemToUnlock();
		}
		else
		{
			m_item = itemToGivePlayer;
		}


		// When no item is picked, the texts are left unchanged but the reveal still plays.
		if (m_item != null)
		{
			m_itemInfo = InventoryItemThemeManager.Instance.GetItemInformation(m_item);

			ConfigPopUp(shouldEquipBeFree);
		}

		// The reveal's end runs IntroAnimFinished, which starts the attract loop and clears the
		// flag set below, unblocking the buttons.
		m_uiAnimator.PlayAnimation(ANIM_XPREWARDSEQUENCEREVEAL[(int)m_boxColour], IntroAnimFinished);
		m_isUnlockAnimPlaying = true;
	}

	public virtual void SetBoxColour (BoxColours boxColour)
	{
		m_boxColour = boxColour;
	}

	private void TryShowLaterButton()
	{
		GameSettings gameSettings = GameSettingsManager.Instance.GetGameSettings();
		GameSettings.XPSystemSettings xpSystemSettings = gameSettings.xpSystemSettings;
		long numberOfPrizeUnlocks = SaveDataManager.GetLong("number_of_prize_unlocks", 0 );
		// For example, with delayLaterButtonForXLevels at 3, Later stays hidden while the saved
		// count is 0, 1 or 2 and shows from the fourth prize. While it is hidden the Equip video
		// icon is hidden too, because OnEquipPressed only asks for a video once Later was shown.
		if(numberOfPrizeUnlocks >= xpSystemSettings.delayLaterButtonForXLevels)
		{
			SetLaterButtonActive(true);
			m_wasEquipLaterShown = true;
		}
		else
		{
			SetLaterButtonActive(false);
			m_wasEquipLaterShown = false;
			if(m_equipButtonVideoIcon != null)
			{
				m_equipButtonVideoIcon.SetActive(false);
			}
		}
	}

	private void SetLaterButtonActive(bool active)
	{
		if(m_laterButton != null)
		{
			m_laterButton.SetActive(active);
		}
	}

	private void TryShowVideoEquipIcon()
	{
		if(m_equipButtonVideoIcon != null)
		{
			// The icon shows only when settings ask for a video, this reward isn't free and no-ads
			// hasn't been bought.
			if(m_watchVideoToEquip && !m_shouldEquipBeFree)
			{
				bool hasPurchasedNoAds = ProductManager.Instance.HasPurchasedNoAds();
				if(hasPurchasedNoAds )
					m_equipButtonVideoIcon.SetActive(false);
				else
					m_equipButtonVideoIcon.SetActive(true);
			}
			else
			{
				m_equipButtonVideoIcon.SetActive(false);
			}
		}
	}
		
	private void ConfigPopUp(bool shouldEquipBeFree)
	{
		m_shouldEquipBeFree = shouldEquipBeFree;
		m_cupImage.sprite = m_itemInfo.displayImage;
		m_cupName.text = TextManager.Get(m_itemInfo.localisationKey);

		var productRarity = InventoryItemManager.Instance.GetInventoryItemRarietyWithClientID(m_itemInfo.clientID);
		string chanceText = string.Format(TextManager.Get("XPRewardScreen.RarityItem"), TextManager.Get(productRarity.name), TextManager.Get(m_itemInfo.categoryLocalisationKey));
	
		m_chanceText.text = chanceText;
		TryShowVideoEquipIcon();
	}

	public void OnRerollPressed()
	{
		bool internetConnection = Application.internetReachability != NetworkReachability.NotReachable;
		if(!internetConnection)
		{
			PopupNoConnection popupNoConnection = PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection", null);
			return;
		}

		// Only one reroll per screen, and none while an animation runs.
		if (!m_rerolled && !m_isUnlockAnimPlaying)
		{
			AudioManager.Instance.PlayOneShot( AUDIO_REROLL_PRESSED, AudioVolume.SFX );
			m_rerolled = true;
			// Cleared so that the re-revealed box can be opened again.
			m_hasOpened = false;
			// ShowRerollAd runs DELAY_AFTER_REROLL_BUTTON_PRESSED seconds after the press.
			Invoke(ShowRerollAd, DELAY_AFTER_REROLL_BUTTON_PRESSED);
		}
	}
	 

	void ShowRerollAd()
	{
		AdsManager.Instance.ShowUserRequestedAd(OnAdFinished,REWARD_REROLL);
	}

	void OnAdFinished(AdsManager.VideoResult result)
	{
		switch(result)
		{
			case AdsManager.VideoResult.Finished:
			
				m_oldClientIDOfReward = m_item.clientID;
				string idToSkip =m_item.clientID;
				// The current item's ID is passed as the one to skip in the new pick.
				m_item = XPManager.Instance.CalculateItemToUnlock(idToSkip, true);


				m_itemInfo = InventoryItemThemeManager.Instance.GetItemInformation(m_item);
			
				// A rerolled item is configured as free to equip, so OnEquipPressed never asks for
				// a video for it.
				ConfigPopUp(true);
				m_isUnlockAnimPlaying = false;
				// No completion callback is given here, so the attract loop isn't restarted; the
				// flag was already cleared above.
				m_uiAnimator.PlayAnimation(ANIM_XPREWARDSEQUENCEREVEAL[(int)m_boxColour]);
				
				break;
			
			default:
				
				// Any other result gives the reroll back and unblocks the buttons. Because
				// m_hasOpened stays cleared, opening the box again re-runs InitButtons, which can
				// offer the reroll once more.
				m_rerolled = false;
				m_isUnlockAnimPlaying = false;
				break;
		}
		
		// The reroll button is hidden whatever the ad result was.
		m_rerollButton.SetActive(false);

	}

	// Checks if the reward can still be re rolled, if so it shows reroll button
	private bool TryShowReRoll()
	{
		if(!m_shouldShowReollButton)
		{
			m_rerollButton.SetActive(false);
			return false ;
		}
			

		int unlockRemaining = XPManager.Instance.NumberOfItemsLeftToUnlock();
		bool internetReachable = Application.internetReachability != NetworkReachability.NotReachable;

		// More than one item must remain because a reroll skips the current one; with exactly one
		// left, no reroll is offered.
		if(unlockRemaining > 1 && !m_rerolled && internetReachable )
		{
			bool shouldShowReroll = false;
			shouldShowReroll = AdsManager.Instance.CanShowUserRequestedAd(REWARD_REROLL);
			m_rerollButton.SetActive(shouldShowReroll);
			return shouldShowReroll;
		}
		else
		{
			m_rerollButton.SetActive(false);
			return false;
		}
	}

	private void InitButtons()
	{
		GameSettings gameSettings = GameSettingsManager.Instance.GetGameSettings();
		GameSettings.XPSystemSettings xpSystemSettings = gameSettings.xpSystemSettings;

		// The two-step flow is used only when the setting is on and a reroll ad can really be
		// shown; otherwise the one-step flow follows.
		if(xpSystemSettings.twoStageUnlockReroll)
		{
			bool reRollAvailable = TryShowReRoll();
			if(reRollAvailable )
			{
				SetButtonsToTwoScreenFlow();
				return;
			}
		}
			
		// get back to default flow if reroll disabled or unavailable
		SetButtonsToOneScreenFlow();

	}

	private void SetButtonsToOneScreenFlow()
	{
		if( m_noThanksButton != null )
		{
			m_noThanksButton.SetActive(false);
		}

		TryShowLaterButton();

		if( m_equipButton != null )
		{
			m_equipButton.SetActive(true);
		}

		// In the one-step flow the reroll button still appears next to Equip when a reroll is
		// possible.
		TryShowReRoll();

		if( m_buttonsGroup != null )
		{
			m_buttonsGroup.SetActive(true);
		}
	}

	private void SetButtonsToTwoScreenFlow()
	{
		m_noThanksButton.SetActive(true);
		m_equipButton.SetActive(false);
		m_laterButton.SetActive(false);
	}

	public void OnUnlockItemPressed()
	{
		if(!m_isUnlockAnimPlaying && !m_hasOpened)
		{
			AudioManager.Instance.PlayOneShot( GIFT_BOX_SQUEEZE, AudioVolume.SFX );
			m_hasOpened = true;
			m_isUnlockAnimPlaying = true;
			// RewardOpenLoop runs at the end of the open animation and unblocks the buttons.
			m_uiAnimator.PlayAnimation(ANIM_REWARDOPEN[(int)m_boxColour], RewardOpenLoop);
			
			// Buttons are laid out at press time, but they stay blocked until the open animation
			// ends.
			InitButtons();
		}
	}
	
	private void SendRewardAnalytics(string clientID, bool equip,bool wasLaterShown)
	{
		GameSettings gameSettings = GameSettingsManager.Instance.GetGameSettings();
		GameSettings.XPSystemSettings xpSystemSettings = gameSettings.xpSystemSettings;

		// The five params are XP level, product ID, equip as 0 or 1, whether Later was shown as 0
		// or 1, and the unlock style.
		var analyticsParams = new Dispatcher.Param[5];
		analyticsParams[0] = new Dispatcher.Param{name = "xp_level", value = XPManager.Instance.GetLevel()};
		analyticsParams[1] = new Dispatcher.Param{name = "product_id", value = clientID};  
		analyticsParams[2] = new Dispatcher.Param{name = "equip", value = equip ? 1 : 0};
		analyticsParams[3] = new Dispatcher.Param{name = "later_shown", value = wasLaterShown ? 1 : 0};

		string unlockStyle = "default";
		if(xpSystemSettings.twoStageUnlockReroll)
			unlockStyle = "two_step";
		analyticsParams[4] = new Dispatcher.Param{name = "unlock_offered", value = unlockStyle};
		Dispatcher.SendEvent(Events.PRIZE_AWARDED, analyticsParams);
	}

	private void SendRerollAnalyticEvents(string clientIDOld,string clientIDNew, bool equip)
	{
		GameSettings gameSettings = GameSettingsManager.Instance.GetGameSettings();
		GameSettings.XPSystemSettings xpSystemSettings = gameSettings.xpSystemSettings;

		var analyticsParams = new Dispatcher.Param[4];
		analyticsParams[0] = new Dispatcher.Param{name = "product_id_new", value = clientIDNew};  
		analyticsParams[1] = new Dispatcher.Param{name = "product_id_old", value = clientIDOld};
		analyticsParams[2] = new Dispatcher.Param{name = "equip", value = equip ? 1 : 0};
		string unlockStyle = "default";
		if(xpSystemSettings.twoStageUnlockReroll)
			unlockStyle = "two_step";
		analyticsParams[3] = new Dispatcher.Param{name = "unlock_offered", value = unlockStyle};
		
		Dispatcher.SendEvent(Events.PRIZE_REROLL, analyticsParams);		
	}

	public void OnNoThanksPressed()
	{
		// Leaves the two-step flow: the reroll is dropped and the one-step Equip and Later buttons
		// appear.
		if(!m_isUnlockAnimPlaying)
		{
			AudioManager.Instance.PlayOneShot( AUDIO_NO_THANKS, AudioVolume.SFX );
			m_rerollButton.SetActive(false);
			m_noThanksButton.SetActive(false);
			TryShowLaterButton();
			m_equipButton.SetActive(true);
			m_buttonsGroup.SetActive(true);
		}
	}

	public void OnClosePressed()
	{
		if (!m_isUnlockAnimPlaying)
		{
			m_isUnlockAnimPlaying = true;
			AudioManager.Instance.PlayOneShot( AUDIO_BACK, AudioVolume.SFX );
			// Closing still grants the item; it is only reported as not equipped.
			m_didEquip = false;

			SendRewardAnalytics(m_itemInfo.clientID, m_didEquip,m_wasEquipLaterShown);
			MutationHistoryManager.Instance.DoInventoryTransaction( m_item.code, 1 );
			// TryShowLaterButton reads this counter on later prize screens.
			IncNumberOfPrizeUnlocks();
			Core.Notifications.NotificationRefresher.Instance.SendLocalNotification(m_item.clientID, INVENTORY);

			m_uiAnimator.PlayAnimation(ANIM_XPREWARDSEQUENCEEXIT[(int)m_boxColour], CloseCallback);
		}
	}

	private void IncNumberOfPrizeUnlocks()
	{
		long unlocks = SaveDataManager.GetLong("number_of_prize_unlocks", 0);
		unlocks ++;
		SaveDataManager.SetLong("number_of_prize_unlocks", unlocks );
	}

	private void CloseCallback()
	{
		UIEvents.SendXPRewardClosed();

		// The reroll event is sent once, at close, so it can report whether the rerolled item was
		// equipped.
		if(m_rerolled)
		{
			SendRerollAnalyticEvents(m_oldClientIDOfReward, m_item.clientID, m_didEquip );
		}
		if(m_closeCallback != null)
		{
			m_closeCallback();
		}
	}

	public void OnEquipPressed()
	{
		if (!m_isUnlockAnimPlaying)
		{
			m_isUnlockAnimPlaying = true;
			AudioManager.Instance.PlayOneShot(AUDIO_EQUIP_PRESSED, AudioVolume.SFX);

			bool hasPurchasedNoAds = false;
			hasPurchasedNoAds = ProductManager.Instance.HasPurchasedNoAds();

			bool internetReachable = Application.internetReachability != NetworkReachability.NotReachable;

			// m_didEquip is still false here; EquipItem sends a second prize event with equip set
			// to 1.
			SendRewardAnalytics(m_itemInfo.clientID, m_didEquip, m_wasEquipLaterShown);

			// A video is asked for only when settings require it, Later was shown, no-ads isn't
			// owned, the device is online, an ad can be shown and the reward isn't free. In every
			// other case the item is equipped directly.
			if(m_watchVideoToEquip  && m_wasEquipLaterShown && !hasPurchasedNoAds && internetReachable)
			{
				if(AdsManager.Instance.CanShowUserRequestedAd(REWARD_SCREEN_EQUIP_REWARD_AD) && !m_shouldEquipBeFree )
				{
					AdsManager.Instance.ShowUserRequestedAd(OnVideoToEquipAdFinished, REWARD_SCREEN_EQUIP_REWARD_AD);
				}
				else
				{
					EquipItem();
				}
			}
			else
			{
				EquipItem();
			}
		}
	}

	void OnVideoToEquipAdFinished(AdsManager.VideoResult result)
	{
		switch(result)
		{
			case AdsManager.VideoResult.Finished:
				EquipItem();
				break;
			
			// A skipped ad frees the screen again, so the player can close or press Equip again.
			// Any other result, for example a failure, equips anyway.
			case AdsManager.VideoResult.Skipped:
				m_isUnlockAnimPlaying = false;
				break;
			
			default:
				EquipItem();
				break;
		}
	}

	private void EquipItem()
	{
		m_didEquip = true;

		SendRewardAnalytics(m_itemInfo.clientID, m_didEquip,m_wasEquipLaterShown);

		// The item is granted before it is equipped, as in OnClosePressed.
		MutationHistoryManager.Instance.DoInventoryTransaction( m_item.code, 1 );
		IncNumberOfPrizeUnlocks();
		InventoryItemThemeManager.Instance.EquipItem( m_item, null );

		// The exit animation ends in CloseCallback, which sends the reroll event and runs the
		// close callback.
		m_uiAnimator.PlayAnimation(ANIM_XPREWARDSEQUENCEEXIT[(int)m_boxColour], CloseCallback);

		string category= m_itemInfo.category;
		UIEvents.SendXPRewardEquip( category );
		Dispatcher.SendEvent( Events.COSMETICS_CHANGED, "location", "game" );
	}

	public void RewardOpenLoop()
	{
		// Called at the end of the open animation; the buttons set up by InitButtons become usable
		// from here.
		m_isUnlockAnimPlaying = false;
	}

	public void IntroAnimFinished()
	{
		// The attract loop starts without a callback, so nothing else runs when it ends.
		m_uiAnimator.PlayAnimation(ANIM_XPBOXATTRACTLOOP[(int)m_boxColour]);
		m_isUnlockAnimPlaying = false;	
	}
}
