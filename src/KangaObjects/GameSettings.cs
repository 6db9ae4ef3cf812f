/*
 * Server settings document that bundles ad, XP, push notification and subscription settings. Each
 * nested class derives from ServerObjectBase, so Populate creates and fills it from the matching
 * JSON object. pushNotificationInfos is filled element by element from a JSON array. The nested
 * classes map only their own keys, while GameSettings calls base.AddMappings to keep "id" and
 * "type".
 */
using Kanga;

namespace KangaObjects
{
    public class GameSettings : ServerObjectDocument
    {
        public AdSettings adSettings;
        public XPSystemSettings xpSystemSettings;
        public PushNotificationInfo[] pushNotificationInfos;
        public SubscriptionSettings subscriptionSettings;

        protected override void AddMappings()
        {
            // Without this call the "id" and "type" mappings from ServerObjectDocument would be
            // lost and those fields never filled.
            base.AddMappings();
            AddMapping("adSettings", () => adSettings);
            AddMapping("xpSystemSettings", () => xpSystemSettings);
            AddMapping("pushNotificationInfos", () => pushNotificationInfos);
            AddMapping("subscriptionSettings", () => subscriptionSettings);
        }

        /// <summary>
        /// Derives from ServerObjectBase rather than ServerObjectDocument, so it carries no id or
        /// type; its implicit parameterless constructor lets Populate create it.
        /// </summary>
        public class AdSettings : ServerObjectBase
        {
            public long interstitialStartDelay;
            public long firstTimeInterstitialStartDelay;
            public long rewardAdInterstitialCooldown;
            public long interstitialGlobalCoolDown;
            /// <summary>
            /// Each JSON element becomes an InterstitialLocationSetting filled from its own
            /// "location" and "canShow" keys. A null or non-object element makes the cast to
            /// JObject throw during Populate.
            /// </summary>
            public InterstitialLocationSetting[] interstitialLocationSettings;
            public bool noAdsGivesOneLastChanceFree;

            protected override void AddMappings()
            {
                AddMapping("interstitialStartDelay", () => interstitialStartDelay);
                AddMapping("firstTimeInterstitialStartDelay", () => firstTimeInterstitialStartDelay);
                AddMapping("rewardAdInterstitialCooldown", () => rewardAdInterstitialCooldown);
                AddMapping("interstitialGlobalCoolDown", () => interstitialGlobalCoolDown);
                AddMapping("interstitialLocationSettings", () => interstitialLocationSettings);
                AddMapping("noAdsGivesOneLastChanceFree", () => noAdsGivesOneLastChanceFree);
            }
        }

        public class InterstitialLocationSetting : ServerObjectBase
        {
            public string location;
            public bool canShow;

            protected override void AddMappings()
            {
                AddMapping("location", () => location);
                AddMapping("canShow", () => canShow);
            }
        }

        /// <summary>
        /// One entry of the pushNotificationInfos array, created for each JSON element.
        /// </summary>
        public class PushNotificationInfo : ServerObjectBase
        {
            public long timeInMilliSeconds;
            public string title;
            public string message;

            protected override void AddMappings()
            {
                AddMapping("timeInMilliSeconds", () => timeInMilliSeconds);
                AddMapping("title", () => title);
                AddMapping("message", () => message);
            }
        }

        public class SubscriptionSettings : ServerObjectBase
        {
            public string productID;

            protected override void AddMappings()
            {
                AddMapping("productID", () => productID);
            }
        }

        public class XPSystemSettings : ServerObjectBase
        {
            public bool xpSystemOn;
            public bool watchVideoToEquip;
            public bool twoStageUnlockReroll;
            public int delayLaterButtonForXLevels;

            protected override void AddMappings()
            {
                AddMapping("xpSystemOn", () => xpSystemOn);
                AddMapping("watchVideoToEquip", () => watchVideoToEquip);
                AddMapping("twoStageUnlockReroll", () => twoStageUnlockReroll);
                AddMapping("delayLaterButtonForXLevels", () => delayLaterButtonForXLevels);
            }
        }
    }
}
