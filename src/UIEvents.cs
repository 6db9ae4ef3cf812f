using System;

public static class UIEvents
{
    public static event Action<InventoryItemAccessor> ItemEquipped;
    public static event Action XPRewardOpened;
    public static event Action XPRewardClosed;
    public static event Action<string> XPRewardEquip;

    public static void SendItemEquipped(InventoryItemAccessor item)
    {
        ItemEquipped?.Invoke(item);
    }

    public static void SendXPRewardOpened()
    {
        XPRewardOpened?.Invoke();
    }

    public static void SendXPRewardClosed()
    {
        XPRewardClosed?.Invoke();
    }

    public static void SendXPRewardEquip(string category)
    {
        XPRewardEquip?.Invoke(category);
    }
}
