/*
 * Single grid cell on the customise screen for one theme skin. Config stores the skin's product
 * and accessor plus a pressed callback, works out the locked, unlocked or equipped state and plays
 * the matching animation. It also attaches an inventory notification when the cell has a
 * notification widget. Pressing the cell clears that notification and either equips an unlocked
 * skin or opens the unlock popup for a locked one. It always calls the callback so the screen can
 * refresh.
 */
using Core.Ads;
using Core.Analytics;
using Core.Audio;
using Core.Notifications;
using Core.Utils;
using KangaObjects;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class TwoBallsCustomiseCell : BaseBehaviour
{
    #region Constants

    /// <summary>
    /// Notification category shared with the local notification sent when a quest grants an
    /// inventory item.
    /// </summary>
    public const string INVENTORY = "inventory";

    // Animations
    private const string ANIM_LOCKED = "Locked";
    private const string ANIM_SELECTED = "Selected";
    private const string ANIM_UNLOCKED = "Unlocked";
    #endregion

    #region Types

    /// <summary>
    /// Pairs a shop product with the inventory accessor for one of its items; the screen builds one
    /// per displayed theme item.
    /// </summary>
    public class CellData
    {
        public Product product;
        public InventoryItemAccessor itemAccessor;

        public CellData(Product prod, InventoryItemAccessor accessor)
        {
            product = prod;
            itemAccessor = accessor;
        }
    }

    public enum CellState
    {
        LOCKED,
        UNLOCKED,
        EQUIPPED
    }

    /// <summary>
    /// Chosen from the product's video requirement in ConfigState and passed to the unlock popup.
    /// </summary>
    public enum UnlockType
    {
        MISSION,
        VIDEO
    }

    #endregion

    #region Variables

    [SerializeField]
    private Image m_displayImage;

    [SerializeField]
    private UIAnimator m_anim;

    /// <summary>
    /// The screen's refresh method; it is also handed to the popup as its state-changed callback.
    /// </summary>
    private System.Action<CellData> m_pressedCallback;
    private CellData m_cellData;
    private CellState m_cellState;
    private UnlockType m_unlockType;

    // Notifications
    private Notification[] m_notifications;
    /// <summary>
    /// Null when the cell has no notification widget, and set back to null once the cell is
    /// pressed.
    /// </summary>
    private NotificationWidget m_notificationWidget;

    #endregion

    #region Config

    /// <summary>
    /// Refresh must run before IsCellUnlocked or IsCellEquipped is read, since the state is only
    /// computed there.
    /// </summary>
    public void Config(System.Action<CellData> pressedCallback, CellData data)
    {
        m_cellData = data;
        m_pressedCallback = pressedCallback;

        Refresh();

        SetNotificationWidget();
    }

    private void SetNotificationWidget()
    {
        // Notification Widget is set if there is one attached to the cell bundle
        m_notificationWidget = GetComponentInChildren<NotificationWidget>();

        // The notification is keyed by the product's client ID under the inventory category.
        if (m_notificationWidget != null)
        {
            m_notifications = new Notification[] { new Notification(m_cellData.product.clientID, INVENTORY) };
            m_notificationWidget.Configure(m_notifications, false);
        }
    }

    #endregion

    #region Set Up Visuals

    /// <summary>
    /// Recomputes the state from the theme utilities and replays the state animation; the screen
    /// calls it on every cell after any press or reward.
    /// </summary>
    public void Refresh()
    {
        ConfigState();
        ConfigVisuals();
    }

    #endregion

    #region Public Methods

    public bool IsCellUnlocked()
    {
        return m_cellState != CellState.LOCKED;
    }

    public CellData GetCellData()
    {
        return m_cellData;
    }

    public bool HasNotification()
    {
        return m_notificationWidget != null && m_notificationWidget.IsShowingNotification();
    }

    public bool IsCellEquipped()
    {
        return m_cellState == CellState.EQUIPPED;
    }

    #endregion

    #region Config State

    /// <summary>
    /// Equipped is only considered for unlocked items, so a locked item is always LOCKED.
    /// </summary>
    private void ConfigState()
    {
        bool unlocked = TwoBallsThemeUtils.Instance.IsItemUnlocked(m_cellData.itemAccessor);
        bool equipped = TwoBallsThemeUtils.Instance.IsItemEquipped(m_cellData.itemAccessor);

        if (unlocked)
        {
            m_cellState = equipped ? CellState.EQUIPPED : CellState.UNLOCKED;
        }
        else
        {
            m_cellState = CellState.LOCKED;
        }

        // Set to Unlock on Mission if no Required Watch Video Amount
        if (m_cellData.product.extraData.rewardVideoRequirement >= 1)
        {
            // Any requirement of 1 or more makes this a video unlock; 0 or less falls back to a
            // mission unlock.
            m_unlockType = UnlockType.VIDEO;
        }
        else
        {
            m_unlockType = UnlockType.MISSION;
        }
    }

    #endregion

    #region Visuals

    public void ConfigVisuals()
    {
        m_displayImage.sprite = m_cellData.itemAccessor.displayImage;

        switch (m_cellState)
        {
            case CellState.LOCKED:
                SetLocked();
                break;

            case CellState.UNLOCKED:
                SetUnlocked();
                break;

            case CellState.EQUIPPED:
                SetEquipped();
                break;

            default:
                break;
        }
    }

    private void SetLocked()
    {
        m_anim.PlayAnimation(ANIM_LOCKED);
    }

    private void SetUnlocked()
    {
        m_anim.PlayAnimation(ANIM_UNLOCKED);
    }

    private void SetEquipped()
    {
        m_anim.PlayAnimation(ANIM_SELECTED);
    }

    #endregion

    #region Button Pressed

    /// <summary>
    /// The notification is marked read and its widget destroyed before the state is handled, so a
    /// pressed cell stops counting as having a notification.
    /// </summary>
    public void OnCellPressed()
    {
        NotificationRefresher.Instance.SetNotificationsRead(m_notifications);

        // Destroy NotificationWidget
        if (m_notificationWidget != null)
        {
            Destroy(m_notificationWidget.gameObject);
            m_notificationWidget = null;
        }

        // An equipped cell takes no action here but still triggers the callback below.
        switch (m_cellState)
        {
            case CellState.UNLOCKED:
                // Equip Theme
                TwoBallsThemeUtils.Instance.EquipItem(m_cellData.itemAccessor);
                break;

            // Opens the popup with this cell's unlock type and hands on the screen callback, so a
            // reward earned in the popup refreshes the screen.
            case CellState.LOCKED:
                // Show unlock requirements popUp
                PopUpSkin popUp = PopupBase.ShowPopup<PopUpSkin>(PopUpSkin.PREFAB_NAME);
                popUp.Config(m_cellData, m_unlockType, m_pressedCallback);
                break;

            default:
                break;
        }

        m_pressedCallback(m_cellData);  // update UI on customise screen
        AudioManager.Instance.Play(AudioClips.BUTTON_POSITIVE);
    }

    #endregion
}
