/*
 * Drives the gameplay screen's end-of-level UI, reacting to the static GameEvents GameOver,
 * LevelComplete and CameraRestarted events it subscribes to in Awake. A game over waits one
 * second, shows the failed panel with the rounded progress percent, updates fail counters, then
 * either offers a one-last-chance revive (a fill timer or an intro timer plus a delayed skip
 * button) or restarts or leaves. A revive is granted free, after a finished rewarded ad, or
 * without an ad when none can show, and it replaces this screen with a fresh one that starts its
 * countdown. A level complete plays an intro, counts a challenge, runs the camera transition,
 * reloads the level and returns to the start screen.
 */
using System.Collections;
using Core.Ads;
using Core.Audio;
using Core.Localisation;
using Core.Utils;
using Kanga.Market;
using Quests;
using TMPro;
using TwoBallsServerObject;
using UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameplayScreen : UI.Screen
{
	/// <summary>
	/// OneLastChanceFilled replays the flash while the count is at most this, so the flash plays
	/// three times (once from the fill, then at counts 1 and 2) before the watch-ad loop starts at
	/// count 3.
	/// </summary>
	const int MAX_FLASH_COUNT = 2;

	const float GAME_OVER_DELAY = 1.0f;
	/// <summary>
	/// Milliseconds, like the settings value; divided by 1000 it gives 3 seconds, used when
	/// settings or gameOverSettings is null.
	/// </summary>
	const float ONE_LAST_CHANCE_FILL_DURATION_BACK_UP = 3000f;

	/// <summary>
	/// Same placement key for the availability check and for showing the rewarded ad.
	/// </summary>
	const string REWARD_ONE_LAST_CHANCE = "one_last_chance";

	#region Animations

	const string ANIM_INTRO = "Intro";
	const string ANIM_DEFAULT = "Default";
	const string ANIM_FAILEDINTRO = "FailedIntro";

	const string ANIM_ONELASTCHANCEINTRO = "OneLastChanceIntro";
	const string ANIM_ONELASTCHANCEINTRODELAYSKIP = "OneLastChanceIntroDelaySkip";
	const string ANIM_FILLONELASTCHANCEINTRO = "FillOneLastChanceIntro";

	const string ANIM_FILLFLASH = "FillFlash";
	const string ANIM_WATCHADLOOP = "WatchAdLoop";

	#endregion

	[SerializeField] private LevelBar m_levelBarPrefab;
	[SerializeField] private GameObject m_levelComplete;
	[SerializeField] private GameObject m_levelFailed;
	[SerializeField] private GameObject m_countdown;
	[SerializeField] private UIAnimator m_completeAnimator;
	[SerializeField] private UIAnimator m_gameOverAnim;

	[Header("Retry")]
	[SerializeField] private GameObject m_retryIcon;
	[SerializeField] private Text m_retryText;

	[SerializeField] private GameObject m_skipParent;
	[SerializeField] private Image m_fillImage;
	[SerializeField] private UIAnimator m_fillGroupAnim;
	[SerializeField] private Text m_perentText;

	private int m_filledFlashCount;
	/// <summary>
	/// Set once per instance; a revive builds a new screen instance through ReplaceScreen, whose
	/// flag starts false again.
	/// </summary>
	private bool m_isGameOver;

	private LevelBar m_levelBar;

	protected override void Awake()
	{
		base.Awake();
		// Static events, so OnDestroy must remove these same handlers or the destroyed screen
		// would keep receiving them.
		GameEvents.GameOver += GameOver;
		GameEvents.LevelComplete += LevelComplete;
		GameEvents.CameraRestarted += HandleCameraRestarted;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		GameEvents.GameOver -= GameOver;
		GameEvents.LevelComplete -= LevelComplete;
		GameEvents.CameraRestarted -= HandleCameraRestarted;
	}

	protected override void Start()
	{
		base.Start();
		// Level index is zero-based, so index 0 shows "1" on the bar.
		m_levelBar = Instantiate(m_levelBarPrefab, transform);
		m_levelBar.Configure(LevelManager.Instance.GetCurrentLevelIndex() + 1);
	}

	public void Revive()
	{
		m_countdown.SetActive(true);
	}

	private void HandleCameraRestarted()
	{
		GameEvents.SendLevelStartedEvent();
	}

	private bool IsFillOneLastChance()
	{
		TwoBallsGameSettings settings = TwoBallsGameSettingsManager.Instance.GetGameSettings();
		if (settings != null &&
			settings.gameOverSettings != null &&
			settings.gameOverSettings.oneLastChanceFill)
		{
			return true;
		}
		return false;
	}

	private float OneLastChanceFillDuration()
	{
		TwoBallsGameSettings settings = TwoBallsGameSettingsManager.Instance.GetGameSettings();
		if (settings != null &&
			settings.gameOverSettings != null)
		{
			// Settings hold milliseconds, e.g. 2500 becomes 2.5 seconds.
			return settings.gameOverSettings.oneLastChanceFillDuration / 1000f;
		}

		return ONE_LAST_CHANCE_FILL_DURATION_BACK_UP / 1000f;
	}

	#region Fail State

	IEnumerator ShowGameOverAfterDelay()
	{
		yield return new WaitForSeconds(GAME_OVER_DELAY);

		// Distance factor times 100, e.g. 0.456 gives 45.6, shown as 46.
		float finishPercent = LevelManager.Instance.GetPlayerDistanceMovedFactor() * 100f;
		m_perentText.text = string.Format(TextManager.Get("LevelBar.Percent"), Mathf.RoundToInt(finishPercent));

		m_levelFailed.SetActive(true);

		int numberOfOneLastChanceUsed = SaveDataManager.GetInt(BucketProgress.NUMBER_OF_ONE_LAST_CHANCE_USED, 0);

		// With no recorded one-last-chance use, the death feeds both game-over quests and the
		// persisted CURRENT_LEVEL_FAILS counter; after a use, only the one-last-chance analytic
		// event is sent.
		if (numberOfOneLastChanceUsed == 0)
		{
			ObjectiveEvents.GameOverCountPerLevel++;

			QuestSystem.Instance.SendQuestObjectiveEvent(ObjectiveEvents.GET_X_GAMEOVERS_IN_A_LEVEL, new TargetValueMetadata(ObjectiveEvents.GameOverCountPerLevel));
			QuestSystem.Instance.SendQuestObjectiveEvent(ObjectiveEvents.GET_X_GAMEOVERS, new TargetValueMetadata(1));

			int fails = SaveDataManager.GetInt("CURRENT_LEVEL_FAILS", 0);
			fails++;
			SaveDataManager.SetInt("CURRENT_LEVEL_FAILS", fails);
		}
		else
		{
			LevelManager.Instance.SendOneLastChanceAnalyticEvent();
		}

		TwoBallsGameSettings settings = TwoBallsGameSettingsManager.Instance.GetGameSettings();

		bool oneLastChanceAval = IsOneLastChanceAvailable();

		// Skip button delay in milliseconds converted to seconds for ShowSkipButtonAfterDelay.
		float delaySkipAB = settings.gameOverSettings.showSkipButtonDelay / 1000f;

		if (oneLastChanceAval)
		{
			// Fill mode runs its own coroutine, which ends by pressing one-last-chance
			// automatically; timer mode waits for the intro animation to end and then calls
			// HandleTimerFinished.
			if (IsFillOneLastChance())
			{
				m_gameOverAnim.PlayAnimation(ANIM_FILLONELASTCHANCEINTRO);
				StartCoroutine(OneLastChanceFill(OneLastChanceFillDuration()));
			}
			else
			{
				m_gameOverAnim.PlayAnimation(ANIM_ONELASTCHANCEINTRO, HandleTimerFinished);
			}
			StartCoroutine(ShowSkipButtonAfterDelay(delaySkipAB));
		}
		else
		{
			m_skipParent.SetActive(false);
			// With no offer and quickRestart set, the screen leaves at once through
			// ContinuePressed, which also plays the positive button sound.
			if (settings.gameOverSettings.quickRestart)
			{
				ContinuePressed();
			}
			else
			{
				m_gameOverAnim.PlayAnimation(ANIM_FAILEDINTRO);
			}
		}

		// An empty gameOverText shows only the retry icon; otherwise the text is a TextManager key
		// looked up for display.
		if (settings != null && string.IsNullOrEmpty(settings.gameOverSettings.gameOverText))
		{
			m_retryIcon.SetActive(true);
			m_retryText.gameObject.SetActive(false);
		}
		else
		{
			m_retryIcon.SetActive(false);
			m_retryText.text = TextManager.Get(settings.gameOverSettings.gameOverText);
		}
	}

	/// <summary>
	/// Each dead ball sends GameOver; only the first call of this screen's life shows the fail UI.
	/// </summary>
	internal void GameOver()
	{
		if (!m_isGameOver)
		{
			m_isGameOver = true;
			// The fail UI appears after GAME_OVER_DELAY, not on the frame of death.
			StartCoroutine(ShowGameOverAfterDelay());
		}
	}

	IEnumerator ShowSkipButtonAfterDelay(float time)
	{
		// Hidden first so the button stays off for the whole delay.
		m_skipParent.SetActive(false);
		yield return new WaitForSeconds(time);
		m_skipParent.SetActive(true);
	}

	private bool IsAutoHomeAfterRevive()
	{
		TwoBallsGameSettings settings = TwoBallsGameSettingsManager.Instance.GetGameSettings();

		if (settings != null && settings.gameOverSettings != null)
		{
			return settings.gameOverSettings.autoHomeAfterCountdownFinish;
		}

		return false;
	}

	private void HandleTimerFinished()
	{
		// The revive timer ran out without a choice: either leave automatically or fall back to
		// the plain failed intro.
		if (IsAutoHomeAfterRevive())
		{
			LeaveGameOver();
		}
		else
		{
			m_gameOverAnim.PlayAnimation(ANIM_FAILEDINTRO);
			m_retryText.gameObject.SetActive(false);
		}
	}

	#endregion Fail State

	#region Complete State

	void LevelComplete()
	{
		// The active panel acts as a guard, so a repeated LevelComplete while it shows is ignored.
		if (!m_levelComplete.activeSelf)
		{
			m_countdown.SetActive(false);
			AudioManager.Instance.PlayOneShot(AudioClips.LEVEL_COMPLETE, AudioVolume.SFX, 1);
			m_levelComplete.SetActive(true);

			// MoveOnFromLevelComplete runs when the intro animation finishes.
			m_completeAnimator.PlayAnimation(ANIM_INTRO, MoveOnFromLevelComplete);

			SetChallengeComplete();
		}
	}

	void SetChallengeComplete()
	{
		// Persisted count grows by one per completion and is passed to the menu trigger, e.g.
		// stored 4 becomes 5.
		int totalChallenges = SaveDataManager.GetInt(BucketProgress.CHALLENGES_COMPLETED, 0);
		totalChallenges++;
		SaveDataManager.SetInt(BucketProgress.CHALLENGES_COMPLETED, totalChallenges);

		MenuObserver.Instance.FireTrigger(MenuObserver.Triggers.COMPLETED_CHALLENGE, totalChallenges);
	}

	void MoveOnFromLevelComplete()
	{
		TwoBallsThemeUtils.Instance.TryUnequipFreeTrialSkin();

		CameraTracker camTracker = Camera.main.GetComponent<CameraTracker>();
		camTracker.DoLevelCompleteTransition();

		StartCoroutine(WaitForReCreateLevel());
	}

	IEnumerator WaitForReCreateLevel()
	{
		// Gives the camera transition started in MoveOnFromLevelComplete 0.3 seconds before the
		// level is reloaded and the transition is marked finished.
		yield return new WaitForSeconds(0.3f);

		LevelManager.Instance.LoadCurrentLevel();

		CameraTracker camTracker = Camera.main.GetComponent<CameraTracker>();
		camTracker.LevelCompleteTransitionFinished();

		TwoBallsScreenManager.ReplaceAllScreens(ScreenID.START_SCREEN);
	}

	public void OnNextLevelPressed()
	{
	}

	IEnumerator DelayStart()
	{
		yield return new WaitForSeconds(0.1f);
		// Send start event once animator is off
		GameEvents.SendLevelStartedEvent();
	}

	#endregion Complete State

	#region General

	#region One Last Chance

	public static bool IsOneLastChanceAvailable()
	{
		// Checks in order: FTUE done, rounded progress strictly above oneLastChanceDisplayPercent,
		// uses below the per-level limit, internet reachable, rewarded ad ready; e.g. with a
		// percent of 30, factor 0.304 rounds to 30 and fails, 0.306 rounds to 31 and passes.
		bool ftueComplete = SaveDataManager.GetBool(BucketGameplay.FTUE_COMPLETE, false);

		if (!ftueComplete)
		{
			return false;
		}

		TwoBallsGameSettings settings = TwoBallsGameSettingsManager.Instance.GetGameSettings();
		float distTravelled = LevelManager.Instance.GetPlayerDistanceMovedFactor() * 100f;

		int roundedDist = Mathf.RoundToInt(distTravelled);

		if (settings != null && settings.gameOverSettings != null && roundedDist <= settings.gameOverSettings.oneLastChanceDisplayPercent)
		{
			return false;
		}

		bool showOneLastChance = false;

		int maxNumOneLastChanceUses = settings.gameOverSettings.numberOfOneLastChancePerLevel;

		int useCount = SaveDataManager.GetInt(BucketProgress.NUMBER_OF_ONE_LAST_CHANCE_USED, 0);

		// With a limit of 1, a use count of 0 leaves the limit open and a count of 1 closes it.
		bool limitReached = true;

		if (useCount < maxNumOneLastChanceUses)
			limitReached = false;

		bool isAdAvailable = AdsManager.Instance.CanShowUserRequestedAd(REWARD_ONE_LAST_CHANCE);
		bool isInternet = (Application.internetReachability != NetworkReachability.NotReachable);

		if (isInternet && isAdAvailable && !limitReached)
		{
			showOneLastChance = true;
		}

		return showOneLastChance;
	}

	private void OneLastChanceCallback(AdsManager.VideoResult result)
	{
		// Only a finished video grants the revive; any other result leaves the game-over screen as
		// it is.
		if (result != AdsManager.VideoResult.Finished)
			return;

		GiveOneLastChance();
	}

	private void GiveOneLastChance()
	{
		// The incremented count is what IsOneLastChanceAvailable and the fail bookkeeping in
		// ShowGameOverAfterDelay read afterwards.
		int useCount = SaveDataManager.GetInt(BucketProgress.NUMBER_OF_ONE_LAST_CHANCE_USED, 0);
		useCount++;
		SaveDataManager.SetInt(BucketProgress.NUMBER_OF_ONE_LAST_CHANCE_USED, useCount);

		QuestSystem.Instance.SendQuestObjectiveEvent(ObjectiveEvents.USE_X_REVIVES, new TargetValueMetadata(1));
		GameEvents.SendReviveEvent();

		// The replacement is a new GameplayScreen instance; its Revive turns on the countdown.
		var onLastChanceScreen = (GameplayScreen)TwoBallsScreenManager.ReplaceScreen(ScreenID.GAMEPLAY_SCREEN, false);
		onLastChanceScreen.Revive();
	}

	private bool ShouldOneLastChanceBeFree()
	{
		TwoBallsGameSettings settings = TwoBallsGameSettingsManager.Instance.GetGameSettings();

		if (settings != null && settings.adSettings != null)
		{
			bool noAdsGivesOneLastChanceFree = settings.adSettings.noAdsGivesOneLastChanceFree;
			bool hasNoAds = ProductManager.Instance.HasPurchasedNoAds();

			// Free only when the setting is on and the no-ads purchase is owned.
			return noAdsGivesOneLastChanceFree && hasNoAds;
		}

		return false;
	}

	#endregion One Last Chance

	public void OnOneLastChancePressed()
	{
		AudioManager.Instance.PlayOneShot(AudioClips.BUTTON_POSITIVE, AudioVolume.SFX, 1);

		// Order matters: the free path skips the internet check; with internet but no ad ready,
		// the revive is still given; without internet only the popup shows.
		if (ShouldOneLastChanceBeFree())
		{
			GiveOneLastChance();
			return;
		}

		bool isInternet = (Application.internetReachability != NetworkReachability.NotReachable);

		if (isInternet)
		{
			if (AdsManager.Instance.CanShowUserRequestedAd(REWARD_ONE_LAST_CHANCE))
			{
				AdsManager.Instance.ShowUserRequestedAd(OneLastChanceCallback, REWARD_ONE_LAST_CHANCE);
			}
			else
			{
				GiveOneLastChance();
			}
		}
		else
		{
			PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection", null);
		}
	}

	public void OnNoThanksPressed()
	{
		AudioManager.Instance.PlayOneShot(AudioClips.BUTTON_NEGATIVE, AudioVolume.SFX, 1);
		LeaveGameOver();
	}

	private void LeaveGameOver()
	{
		AnalyticHelper.Reset();

		// After a shown interstitial the start screen is used even when quickRestart is set;
		// otherwise quickRestart starts a fresh gameplay screen.
		if (AdsManager.Instance.TryToShowInterstitial(TwoBallsGameSettingsManager.INTERSTITAL_GAMEOVER))
		{
			TwoBallsScreenManager.ReplaceAllScreens(ScreenID.START_SCREEN);
		}
		else
		{
			TwoBallsGameSettings settings = TwoBallsGameSettingsManager.Instance.GetGameSettings();
			if (settings.gameOverSettings.quickRestart)
			{
				TwoBallsScreenManager.ReplaceAllScreens(ScreenID.GAMEPLAY_SCREEN);
			}
			else
			{
				TwoBallsScreenManager.ReplaceAllScreens(ScreenID.START_SCREEN);
			}
		}

		// Runs after the screen replacement on every path.
		LevelManager.Instance.DoLevelFailedTransition();
	}

	public void ContinuePressed()
	{
		AudioManager.Instance.PlayOneShot(AudioClips.BUTTON_POSITIVE, AudioVolume.SFX, 1);
		LeaveGameOver();
	}

	public void OnSkipPressed()
	{
		AudioManager.Instance.PlayOneShot(AudioClips.BUTTON_NEGATIVE, AudioVolume.SFX, 1);
		LeaveGameOver();
	}

	IEnumerator OneLastChanceFill(float duration)
	{
		float delta = 0f;

		// Duration is in seconds; the loop runs while delta is at most the duration, so the last
		// frame draws a full fill, and a duration of 0 fills in one frame because Clamp01 caps the
		// ratio.
		while (delta <= duration)
		{
			delta += Time.deltaTime;
			float percent = Mathf.Clamp01(delta / duration);
			m_fillImage.fillAmount = percent;

			yield return null;
		}

		// Starts the flash chain counted by m_filledFlashCount.
		m_fillGroupAnim.PlayAnimation(ANIM_FILLFLASH, OneLastChanceFilled);
	}

	private void OneLastChanceFilled()
	{
		m_filledFlashCount++;

		if (m_filledFlashCount <= MAX_FLASH_COUNT)
		{
			m_fillGroupAnim.PlayAnimation(ANIM_FILLFLASH, OneLastChanceFilled);
		}
		else
		{
			m_fillGroupAnim.PlayAnimation(ANIM_WATCHADLOOP);
			TryShowOneLastChanceFilled();
		}
	}

	private void TryShowOneLastChanceFilled()
	{
		// A completed fill acts as if the player pressed the one-last-chance button, with its
		// sound and ad flow.
		OnOneLastChancePressed();
	}

	#endregion General
}
