/*
 * Drives a small menu with a settings panel of sound, music, haptics and colour-blind toggles, a
 * no-ads purchase button, a feedback email link and a skins button that badges new inventory
 * notifications. Awake subscribes to product, inventory and local-notification events, and
 * OnDestroy unsubscribes from the same three. Each enable zeroes the notification count and asks
 * NotificationRefresher to refresh local notifications, and those delivered through
 * AddLocalNotification rebuild the badge via HandleAddLocalNotification. Toggle handlers flip a
 * stored setting and then mirror it into a pair of on/off objects, and the handlers that need the
 * network stop with a no-connection popup when the device is offline.
 */
using Core.Ads;
using Core.Analytics;
using Core.Audio;
using System;
using System.Collections;
using UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Core.Notifications;
using Core.Utils;
using Core.Events;
using Kanga.Market;
using KangaObjects;
using Core.Localisation;

public class MicroMenuWidget : BaseBehaviour
{
    /// <summary>
    /// Location that HandleAddLocalNotification treats as an inventory notification; any other
    /// location clears the badge instead.
    /// </summary>
    private const string INVENTORY = "inventory";

    /// <summary>
    /// Clip names played through the three UIAnimator fields: menu clips on m_menuAnimator,
    /// settings clips on m_optionsAnimator and skin-button clips on m_skinButtonAnimator.
    /// </summary>
    private const string ANIM_MENUINTRO = "MenuIntro";
    private const string ANIM_MENUOUTRO = "MenuOutro";
    private const string ANIM_MENUSETTINGS = "MenuSettings";
    private const string ANIM_MENUSETTINGSOUTRO = "MenuSettingsOutro";
    private const string ANIM_SETTINGSINTRO = "SettingsIntro";
    private const string ANIM_SETTINGSOUTRO = "SettingsOutro";
    private const string ANIM_SKINSBUTTONIDLE = "SkinsButtonIdle";
    private const string ANIM_SKINBUTTONJIGGLE = "SkinButtonJiggle";
    private const string ANIM_SKINBUTTONBUBBLE = "SkinButtonBubble";

    [SerializeField]
    private UIAnimator m_menuAnimator;

    [SerializeField]
    private UIAnimator m_optionsAnimator;

    [SerializeField]
    private GameObject m_buttonNoAds;

    [SerializeField]
    private Text m_restorePurchasesButtonText;

    [SerializeField]
    private GameObject m_audioToggleOn;

    [SerializeField]
    private GameObject m_audioToggleOff;

    [SerializeField]
    private GameObject m_musicToggleOn;

    [SerializeField]
    private GameObject m_musicToggleOff;

    /// <summary>
    /// Configure sets this pair only when the device supports haptics; otherwise it hides the whole
    /// m_hapticToggle object.
    /// </summary>
    [SerializeField]
    private GameObject m_hapticToggleOff;

    [SerializeField]
    private GameObject m_hapticToggleOn;

    [SerializeField]
    private GameObject m_hapticToggle;

    [SerializeField]
    private GameObject m_colorBlindOn;

    [SerializeField]
    private GameObject m_colorBlindOff;

    [SerializeField]
    private GameObject m_settingsButton;

    [SerializeField]
    private GameObject m_settingsObject;

    /// <summary>
    /// Shown only for an item not yet marked seen, while the bubble shows whenever the count is
    /// above zero.
    /// </summary>
    [SerializeField]
    private GameObject m_notifcationPopUp;

    [SerializeField]
    private GameObject m_notificationBubble;

    [SerializeField]
    private Text m_notificationBubbleCount;

    [SerializeField]
    private UIAnimator m_skinButtonAnimator;

    [SerializeField]
    private Button m_restorePurchasesButton;

    /// <summary>
    /// Inventory notifications received since the last reset; zeroed on every enable.
    /// </summary>
    private int m_notificationNumberCount;


    /// <summary>
    /// UpdateNoAdsButton runs once here so the button matches the current purchase state without
    /// waiting for the next fetch event.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        MarketEvents.ProductsFetched += UpdateNoAdsButton;
        InventoryEvents.InventoryFetched += HandleFetchedInventory;
        NotificationEvents.AddLocalNotification += HandleAddLocalNotification;
        ResetNotificationCount();
        UpdateNoAdsButton();
    }

    /// <summary>
    /// Inventory notifications add one to the count, may show the new-item popup and replay the
    /// skin button clips; any other location sets the button to idle and hides popup and bubble but
    /// leaves the count as it is.
    /// </summary>
    private void HandleAddLocalNotification(string item, string location)
    {
        if (location == INVENTORY)
        {
            m_notificationNumberCount++;
            ConfigureMission(item);
            SetCountText();
        }
        else
        {
            m_skinButtonAnimator.PlayAnimation(ANIM_SKINSBUTTONIDLE);
            m_notifcationPopUp.SetActive(false);
            m_notificationBubble.SetActive(false);
        }
    }

    private void ResetNotificationCount()
    {
        m_notifcationPopUp.SetActive(false);
        m_notificationBubble.SetActive(false);
        m_notificationNumberCount = 0;
        SetCountText();
    }

    /// <summary>
    /// A count of zero only hides popup and bubble and leaves the old number in the text; showing
    /// them is done by ConfigureMission.
    /// </summary>
    private void SetCountText()
    {
        if (m_notificationNumberCount > 0)
        {
            m_notificationBubbleCount.text = m_notificationNumberCount.ToString();
        }
        else
        {
            m_notifcationPopUp.SetActive(false);
            m_notificationBubble.SetActive(false);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        MarketEvents.ProductsFetched -= UpdateNoAdsButton;
        InventoryEvents.InventoryFetched -= HandleFetchedInventory;
        NotificationEvents.AddLocalNotification -= HandleAddLocalNotification;
    }

    /// <summary>
    /// Configure runs once, here, so the toggles show the stored settings; the settings panel
    /// starts inactive, which OnSettingsPressed needs before it will open it.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        Configure();

        m_optionsAnimator.gameObject.SetActive(false);
        m_restorePurchasesButton.gameObject.SetActive(false);
    }

    private void ResetMissionIcons()
    {
        m_skinButtonAnimator.PlayAnimation(ANIM_SKINSBUTTONIDLE);
        m_notifcationPopUp.SetActive(false);
        m_notificationBubble.SetActive(false);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // The count is zeroed before the refresh so notifications it delivers are counted from
        // zero, not added to the previous total.
        ResetNotificationCount();
        ResetMissionIcons();
        NotificationRefresher.Instance.RefreshLocalNotifications();
    }

    protected override void OnReEnable()
    {
        base.OnReEnable();
        ResetNotificationCount();
        NotificationRefresher.Instance.RefreshLocalNotifications();
        // Unlike OnEnable, this runs after the refresh, so any notification delivered during the
        // refresh has its popup and bubble hidden again while the count it added stays.
        ResetMissionIcons();
    }

    private void Configure()
    {
        m_audioToggleOn.SetActive(AudioManager.Instance.SFXEnabled);
        m_audioToggleOff.SetActive(!AudioManager.Instance.SFXEnabled);

        m_musicToggleOn.SetActive(AudioManager.Instance.MusicEnabled);
        m_musicToggleOff.SetActive(!AudioManager.Instance.MusicEnabled);

        //Only shows this button if this device supports haptcis
        if (HapticFeedbackManager.Instance.DeviceSupportsHaptic())
        {
            m_hapticToggleOff.SetActive(!HapticFeedbackManager.Instance.HapticEnabled);
            m_hapticToggleOn.SetActive(HapticFeedbackManager.Instance.HapticEnabled);
            m_hapticToggle.SetActive(true);
        }
        else
        {
            m_hapticToggle.SetActive(false);
        }

        // Same key OnColorBlindTogglePressed writes; false when it has never been saved.
        bool colorblindOn = SaveDataManager.GetBool("COLOR_BLIND_ON", false);
        m_colorBlindOn.SetActive(colorblindOn);
        m_colorBlindOff.SetActive(!colorblindOn);
    }

    /// <summary>
    /// Callers raise the count first, so the bubble shows for every inventory notification. The
    /// first arrival of a non-empty item triggers haptics, marks it seen and shows the popup; item
    /// x arriving again, or an empty item, shows the bubble without them.
    /// </summary>
    private void ConfigureMission(string item = "")
    {
        if (m_notificationNumberCount > 0)
        {
            m_notificationBubble.SetActive(true);
            bool seen = SaveDataManager.GetBool(BucketGameplay.NEW_NOTIFICATION_SEEN, item, false);
            if(!seen && !string.IsNullOrEmpty(item))
            {
                StartCoroutine(TriggerHapticsForNewSkinUnlocked());
                SaveDataManager.SetBool(BucketGameplay.NEW_NOTIFICATION_SEEN, item, true);
                m_notifcationPopUp.SetActive(true);
            }
            else
            {
                m_notifcationPopUp.SetActive(false);
            }
        }

        // The bubble clip plays on every call and the jiggle clip starts from its completion
        // callback.
        m_skinButtonAnimator.PlayAnimation(ANIM_SKINBUTTONBUBBLE, () =>
        {
            m_skinButtonAnimator.PlayAnimation(ANIM_SKINBUTTONJIGGLE);
        }, 0);
    }

    /// <summary>
    /// Six light impacts 0.05 seconds apart, about 0.3 seconds in all, run as a coroutine so the
    /// caller doesn't wait.
    /// </summary>
    private IEnumerator TriggerHapticsForNewSkinUnlocked()
    {
        for (int i = 0; i < 6; i++)
        {
            HapticFeedbackManager.LIGHT_IMPACT_HAPTIC.Trigger();
            yield return new WaitForSeconds(0.05f);
        }
    }

    public void OnClosedPressed()
    {
        AudioManager.Instance.Play(AudioClips.BUTTON_NEGATIVE, AudioVolume.SFX);
        // The panel is deactivated only once its outro finishes, so pressing settings during the
        // outro is ignored by the active check in OnSettingsPressed.
        m_optionsAnimator.PlayAnimation(ANIM_SETTINGSOUTRO, () =>
        {
            m_optionsAnimator.gameObject.SetActive(false);
            m_menuAnimator.PlayAnimation(ANIM_MENUSETTINGSOUTRO);
        });
    }

    public void OnNoAdsPressed()
    {
        AudioManager.Instance.PlayOneShot(AudioClips.BUTTON_POSITIVE, AudioVolume.SFX);

        bool connected = Application.internetReachability != NetworkReachability.NotReachable;
        if (!connected)
        {
            PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection", null);
            return;
        }

        // The event is sent after the connection check, so offline presses are not reported.
        Dispatcher.SendEvent(Events.NO_ADS_PRESSED, "location", "home");

        ProductManager.Instance.BuyNoAds(NoAdsFinished);
    }

    public void OnBallsPressed()
    {
        SaveDataManager.SetInt(BucketGameplay.NEW_COMPLETED_MISSIONS_COUNT, 0);
        AudioManager.Instance.PlayOneShot(AudioClips.BUTTON_POSITIVE, AudioVolume.SFX);
 
        TwoBallsScreenManager.PushScreen(ScreenID.SHOP_SCREEN, false);
        Dispatcher.SendEvent(Events.COSMETICS_PRESSED);
    }

    /// <summary>
    /// Presses while the panel is active are ignored so the intro can't be started twice; the panel
    /// is activated only after the menu clip completes.
    /// </summary>
    public void OnSettingsPressed()
    {
        if (!m_optionsAnimator.gameObject.activeInHierarchy)
        {
            AudioManager.Instance.PlayOneShot(AudioClips.BUTTON_POSITIVE, AudioVolume.SFX);
            m_menuAnimator.PlayAnimation(ANIM_MENUSETTINGS, () =>
            {
                m_optionsAnimator.gameObject.SetActive(true);
                m_optionsAnimator.PlayAnimation(ANIM_SETTINGSINTRO);
            });
        }
    }

    public void OnHapticPressed()
    {
        // HapticEnabled is read back after setting it, so the icons and the positive or negative
        // sound follow the value the manager actually stored.
        HapticFeedbackManager.Instance.SetHapticEnable(
            !HapticFeedbackManager.Instance.HapticEnabled);
        m_hapticToggleOff.SetActive(!HapticFeedbackManager.Instance.HapticEnabled);
        m_hapticToggleOn.SetActive(HapticFeedbackManager.Instance.HapticEnabled);

        AudioManager.Instance.PlayOneShot(
            HapticFeedbackManager.Instance.HapticEnabled ? AudioClips.BUTTON_POSITIVE : AudioClips.BUTTON_NEGATIVE, AudioVolume.SFX);
    }

    public void OnSoundTogglePressed()
    {
        AudioManager.Instance.SetSFXEnable(!AudioManager.Instance.SFXEnabled);
        m_audioToggleOn.SetActive(AudioManager.Instance.SFXEnabled);
        m_audioToggleOff.SetActive(!AudioManager.Instance.SFXEnabled);

        AudioManager.Instance.PlayOneShot(AudioManager.Instance.SFXEnabled ? AudioClips.BUTTON_POSITIVE : AudioClips.BUTTON_NEGATIVE, AudioVolume.SFX);
    }

    public void OnMusicTogglePressed()
    {
        AudioManager.Instance.SetMusicEnable(!AudioManager.Instance.MusicEnabled);
        m_musicToggleOn.SetActive(AudioManager.Instance.MusicEnabled);
        m_musicToggleOff.SetActive(!AudioManager.Instance.MusicEnabled);

        AudioManager.Instance.PlayOneShot(AudioManager.Instance.MusicEnabled ? AudioClips.BUTTON_POSITIVE : AudioClips.BUTTON_NEGATIVE, AudioVolume.SFX);
    }

    public void OnColorBlindTogglePressed()
    {
        AudioManager.Instance.PlayOneShot(AudioClips.BUTTON_POSITIVE, AudioVolume.SFX);

        bool colorblindOn = SaveDataManager.GetBool("COLOR_BLIND_ON", false);

        colorblindOn = !colorblindOn;
        SaveDataManager.SetBool("COLOR_BLIND_ON", colorblindOn);

        m_colorBlindOn.SetActive(colorblindOn);
        m_colorBlindOff.SetActive(!colorblindOn);

        // The level and background are reloaded so the changed colour-blind setting shows at once.
        LevelManager.Instance.LoadCurrentLevel();
        TwoBallsBootstrap.Instance.ApplyBackgroundColorFromPalette();
    }

    public void OnRestorePurchasesPressed()
    {
        AudioManager.Instance.PlayOneShot(AudioClips.BUTTON_POSITIVE, AudioVolume.SFX);

        bool connected = Application.internetReachability != NetworkReachability.NotReachable;
        if (!connected)
        {
            PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection", null);
            return;
        }
        ProductManager.Instance.RestorePurchases(PurchasesRestored);
    }

    public void OnEmailPressed()
    {
        AudioManager.Instance.PlayOneShot(AudioClips.BUTTON_POSITIVE, AudioVolume.SFX);

        bool connected = Application.internetReachability != NetworkReachability.NotReachable;
        if (!connected)
        {
            PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection", null);
            return;
        }
        CreateFeedbackEmail();
    }

    /// <summary>
    /// The recipient and subject are built from the game name and the body from the player ID
    /// through localised format strings; subject and body are escaped before being joined into the
    /// mailto link.
    /// </summary>
    private void CreateFeedbackEmail()
    {
        string playerId = PlayerHandler.Instance.GetPlayerID();
        string gameName = TextManager.Get("Generic.GameName");
        string recipient = string.Format(TextManager.Get("Feedback.EmailRecipient"), gameName);
        string subject = MyEscapeURL(string.Format(TextManager.Get("Feedback.EmailSubject"), gameName));
        string body = MyEscapeURL(string.Format(TextManager.Get("Feedback.EmailBody"), playerId));
        string mailto = "mailto:" + recipient + "?subject=" + subject + "&body=" + body;

        Application.OpenURL(mailto);
        Dispatcher.SendEvent(Events.EMAIL_FEEDBACK_CLICKED);
    }

    private string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    /// <summary>
    /// Only a successful restore that includes no-ads notifies AdsManager; this method doesn't
    /// change m_buttonNoAds, which changes only in UpdateNoAdsButton and NoAdsFinished.
    /// </summary>
    private void PurchasesRestored(Product product, ProductManager.PurchaseResult result)
    {
        if (result == ProductManager.PurchaseResult.SUCCESS)
        {
            if (ProductManager.Instance.HasPurchasedNoAds())
            {
                AdsManager.Instance.OnPurchasedNoAds();
            }
        }
    }

    /// <summary>
    /// The success flag is ignored; the button is refreshed on every inventory fetch.
    /// </summary>
    private void HandleFetchedInventory(bool success)
    {
        UpdateNoAdsButton();
    }

    private void UpdateNoAdsButton()
    {
        // Visible only while no-ads has not been purchased.
        m_buttonNoAds.SetActive(!ProductManager.Instance.HasPurchasedNoAds());
    }

    private void NoAdsFinished(Product product, ProductManager.PurchaseResult result)
    {
        // Any result other than SUCCESS leaves ads and the button as they are.
        if (result != ProductManager.PurchaseResult.SUCCESS)
        {
            return;
        }

        AdsManager.Instance.OnPurchasedNoAds();
        m_buttonNoAds.SetActive(false);
    }
}
