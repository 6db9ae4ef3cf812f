/*
 * Static UI events for equipping items and for the XP reward screen. Each Send method raises its
 * event only when there are subscribers, so sending with none does nothing.
 */
using System;

public static class UIEvents
{
    public static event Action<InventoryItemAccessor> ItemEquipped;
    public static event Action XPRewardOpened;
    public static event Action XPRewardClosed;
    public static event Action<string> XPRewardEquip;

    public static void SendItemEquipped(InventoryItemAccessor item)
    {
        if (ItemEquipped != null)
        {
            ItemEquipped(item);
        }
    }

    public static void SendXPRewardOpened()
    {
        if (XPRewardOpened != null)
        {
            XPRewardOpened();
        }
    }

    public static void SendXPRewardClosed()
    {
        if (XPRewardClosed != null)
        {
            XPRewardClosed();
        }
    }

    public static void SendXPRewardEquip(string category)
    {
        if (XPRewardEquip != null)
        {
            XPRewardEquip(category);
        }
    }
}
