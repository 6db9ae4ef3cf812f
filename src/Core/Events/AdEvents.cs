/*
 * Static ad events; each Send method raises its event with the placement or location string only
 * when a handler is attached, so sending with no listeners does nothing.
 */
using System;

namespace Core.Events
{
    public static class AdEvents
    {
        public static event Action<string> RewardAdShown;
        public static event Action<string> InterstitialAdShown;
        public static event Action<string> CrossPromotionAdShown;

        public static void SendRewardAdShown(string placement)
        {
            if (RewardAdShown != null)
            {
                RewardAdShown(placement);
            }
        }

        public static void SendInterstitialAdShown(string location)
        {
            if (InterstitialAdShown != null)
            {
                InterstitialAdShown(location);
            }
        }
    }
}
