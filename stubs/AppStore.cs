// Stand-in for the platform app store: no purchase is paid, and restore finds only what a test marked bought.
using System;
using System.Collections.Generic;

public static class AppStore
{
    private static readonly HashSet<string> s_purchased = new HashSet<string>();

    public static void MarkPurchased(string productId)
    {
        s_purchased.Add(productId);
    }

    public static void Reset()
    {
        s_purchased.Clear();
    }

    public static bool IsPurchased(string productId)
    {
        return s_purchased.Contains(productId);
    }

    public static bool Purchase(string productId)
    {
        Console.WriteLine("[store] purchase " + productId + ": not paid");
        return false;
    }

    public static List<string> RestorePurchases()
    {
        Console.WriteLine("[store] restore: " + s_purchased.Count + " found");
        return new List<string>(s_purchased);
    }
}
