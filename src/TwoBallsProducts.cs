/*
 * Supplies the no-ads and subscription product IDs that the shared product system asks for, both
 * read from the current game settings.
 */
using Core;
using Core.Analytics;

public class TwoBallsProducts : Products
{
    #region Get Product Stuffs

    public override string GetNoAdsProduct()
    {
        var settings = TwoBallsGameSettingsManager.Instance.GetGameSettings();
        return settings.noAdsClientID;
    }

    public override string GetSubscriptionProductID()
    {
        var settings = TwoBallsGameSettingsManager.Instance.GetGameSettings();
        return settings.subscriptionSettings.productID;
    }

    #endregion
}
