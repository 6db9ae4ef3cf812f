namespace Core
{
    /// <summary>
    /// The game's store product ids; a game overrides the ones it sells.
    /// </summary>
    public class Products
    {
        public virtual string GetNoAdsProduct()
        {
            return null;
        }

        public virtual string GetSubscriptionProductID()
        {
            return null;
        }
    }
}
