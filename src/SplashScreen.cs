/*
 * Runs the home screen. On start it zeroes the saved count of one-last-chance uses, tries the boot
 * cross-promotion interstitial and resets analytics. It then adds a level bar showing the current
 * level and, when allowed, an ambient cross-promotion. The special offer is skipped on the first
 * Start in the process, because a static flag only turns true after that call. The start button
 * plays a sound, swaps to the gameplay screen and raises the level-started event.
 */
using Core.Audio;
using Core.Utils;
using Kanga;
using Kanga.Market;
using UI;
using UnityEngine;

public class SplashScreen : UI.Screen
{
    public const string CROSS_PROMOLOCATION = "home_screen";
    /// <summary>
    /// Static, so it outlives screen instances: false only during the first Start since launch,
    /// true on every later return to this screen.
    /// </summary>
    private static bool s_specialOfferDoneFirstBoot = false;

    [SerializeField]
    private LevelBar m_levelBarPrefab;

    [SerializeField]
    private GameObject m_crossPromoAmbientContainer;

    [SerializeField]
    private GameObject m_crossPromoAmbientModel;

    [SerializeField]
    private GameObject m_menuBar;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        SaveDataManager.SetInt(BucketProgress.NUMBER_OF_ONE_LAST_CHANCE_USED, 0);
        CrossPromotionInterstitialPopup.TryShowBootPromotionInterstitial();

        AnalyticHelper.Reset();
        if(s_specialOfferDoneFirstBoot)
        {
            SpecialOfferManager.Instance.TryShowSpecialOfferAtLocation("location_home_screen", false);
        }

        LevelBar levelBar = Instantiate(m_levelBarPrefab, transform);
        // The level index is zero-based and the bar shows a one-based number: index 0 displays as
        // 1.
        levelBar.Configure(LevelManager.Instance.GetCurrentLevelIndex() + 1);
        GenerateCrossPromotion();

        s_specialOfferDoneFirstBoot = true;
        // The menu bar stays hidden until the first-time-user flow is saved as complete; a missing
        // key reads as false.
        m_menuBar.SetActive(SaveDataManager.GetBool(BucketGameplay.FTUE_COMPLETE, false));
    }

    public void OnTapToStartPressed()
    {
        TwoBallsThemeUtils.Instance.GameStartedThemeCheck();
        AudioManager.Instance.PlayOneShot(AudioClips.START_PRESSED, AudioVolume.SFX);
        TwoBallsScreenManager.ReplaceScreen(ScreenID.GAMEPLAY_SCREEN, false);
        GameEvents.SendLevelStartedEvent();
    }

    private void GenerateCrossPromotion()
    {
        bool canShowCrossPromo = CrossPromotionManager.Instance.CanShowCrossPromotionAtLocation(CrossPromotionLocations.AMBIENT);
        // When a model is assigned, the container must also be set, because its transform parents
        // the new instance.
        if (m_crossPromoAmbientModel != null && canShowCrossPromo)
        {
            GameObject go = Instantiate(m_crossPromoAmbientModel, m_crossPromoAmbientContainer.transform);
            CrossPromotionAmbient crossPromoAmbient = go.GetComponent<CrossPromotionAmbient>();
            crossPromoAmbient.Init(CrossPromotionLocations.AMBIENT, CROSS_PROMOLOCATION);
        }
    }
}
