/*
 * Plays rewarded videos and interstitials through AdNetwork and turns its outcome into a
 * VideoResult. Every finished rewarded video, and every interstitial actually shown, is reported
 * through AdEvents. An optional per-location delegate and the no-ads purchase can both block
 * interstitials, and the purchase also keeps the banner hidden.
 */
using System;
using Core.Events;
using Core.Utils;

namespace Core.Ads
{
    /// <summary>
    /// Rewarded videos and interstitials through the ad network. Interstitials are refused once
    /// no-ads is bought or when the location delegate says no.
    /// </summary>
    public class AdsManager : MonoSingleton<AdsManager>
    {
        public enum VideoResult
        {
            Finished = 0,
            Skipped = 1,
            Failed = 2
        }

        private Func<string, bool> m_canShowInterstitialAtLocation;

        public bool CanShowUserRequestedAd(string placement)
        {
            return AdNetwork.HasAd();
        }

        public void ShowUserRequestedAd(Action<VideoResult> callback, string placement)
        {
            AdNetwork.Mode mode = AdNetwork.Show("rewarded", placement);
            // Finish maps to Finished and Skip to Skipped. Every other mode, None included, counts
            // as Failed.
            VideoResult result = mode == AdNetwork.Mode.Finish ? VideoResult.Finished : mode == AdNetwork.Mode.Skip ? VideoResult.Skipped : VideoResult.Failed;
            if (result == VideoResult.Finished)
            {
                AdEvents.SendRewardAdShown(placement);
            }
            // The callback always runs, before the method returns.
            callback(result);
        }

        public bool TryToShowInterstitial(string location)
        {
            // A no-ads purchase wins over the delegate. With no delegate set, every location is
            // allowed.
            if (ProductManager.Instance.HasPurchasedNoAds() || (m_canShowInterstitialAtLocation != null && !m_canShowInterstitialAtLocation(location)))
            {
                return false;
            }
            if (AdNetwork.Show("interstitial", location) == AdNetwork.Mode.None)
            {
                return false;
            }
            AdEvents.SendInterstitialAdShown(location);
            return true;
        }

        public void SetCanShowIntersitialAtLocationDelegate(Func<string, bool> canShowAtLocation)
        {
            m_canShowInterstitialAtLocation = canShowAtLocation;
        }

        public void OnPurchasedNoAds()
        {
            EnableBannerAds(false);
        }

        public void EnableBannerAds(bool enable)
        {
            // The banner appears only when it is asked for and no-ads has not been bought.
            AdNetwork.ShowBanner(enable && !ProductManager.Instance.HasPurchasedNoAds());
        }
    }
}
