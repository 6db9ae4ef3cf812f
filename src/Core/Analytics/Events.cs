/*
 * Holds the event names the game reports, each a string passed as the first argument of
 * Dispatcher.SendEvent, as MicroMenuWidget does with NO_ADS_PRESSED, COSMETICS_PRESSED and
 * EMAIL_FEEDBACK_CLICKED. The names are grouped by area: ads, purchases, game flow, social
 * sharing, competitions, cosmetics, settings and consent, VIP, missions and AR.
 */
namespace Core.Analytics
{
	/// <summary>
	/// Has no instance members, so callers read every name through the type itself.
	/// </summary>
	public class Events
	{
		/// <summary>
		/// Const strings are copied into each calling assembly when it is compiled, so changing a
		/// value here reaches other assemblies only after they are rebuilt.
		/// </summary>
		public const string FORCE_UPGRADE_SHOWN = "forced_upgrade_popup";
		public const string PUSH_NOTIFICATIONS_ACCEPTED_IOS = "push_notifications_accepted_ios";
		public const string NEW_GAME_INSTALLATION = "new_game_installation";
		public const string SESSION_LENGTH = "session_length";
		public const string UI_SCREEN = "uiscreen";
		public const string UI_BUTTON = "uiselect";
		/// <summary>
		/// The string, not the constant name, is what gets sent, so the mixed casing here and below
		/// (imageOverSizeLimit, adAttribution, AdWatched) stays exactly as written; renaming a
		/// constant keeps the event, while editing its string changes what is reported.
		/// </summary>
		public const string IMAGE_OVER_SIZE_LIMIT = "imageOverSizeLimit";

		/// <summary>
		/// Ad outcomes are named separately per format (interstitial, rewarded, banner, playable),
		/// so an outcome such as a close has its own name for each format.
		/// </summary>
		public const string AD_INTERSTITIAL_DISPLAYED = "ad_interstitial_displayed";
		public const string AD_INTERSTITIAL_SHOW_FAILED = "ad_interstitial_show_failed";
		public const string AD_INTERSTITIAL_NOT_LOADED = "ad_interstitial_not_loaded";
		public const string AD_REWARD_DISPLAYED = "ad_reward_displayed";

		public const string AD_INTERSTITIAL_CLOSED = "ad_interstitial_closed";
		public const string AD_INTERSTITIAL_CLICKED = "ad_interstitial_clicked";
		public const string AD_REWARD_CLOSED = "ad_reward_closed";
		public const string AD_REWARD_REWARDED = "ad_reward_rewarded";
		public const string AD_REWARD_SKIPPED = "ad_reward_skipped";
		public const string AD_REWARD_FAILED = "ad_reward_failed";
		public const string AD_BANNER_CLICKED = "ad_banner_clicked";

        public const string AD_VIDEO_CONTINUE = "ad_video_continue";
        /// <summary>
        /// Sent by MicroMenuWidget.OnNoAdsPressed with a location parameter of home, only after the
        /// connection check passes and before the purchase starts.
        /// </summary>
        public const string NO_ADS_PRESSED = "no_ads_pressed";
        
		public const string AD_PLAYABLE_REWARDED = "ad_playable_rewarded";
		public const string AD_PLAYABLE_FAILED = "ad_playable_failed";
		public const string AD_PLAYABLE_CLOSED = "ad_playable_closed";
		public const string AD_PLAYABLE_DISPLAYED = "ad_playable_displayed";

		public const string AD_ATTRIBUTION = "adAttribution";
		public const string AD_ATTRIBUTION_ANON_PLAYER = "adAttributionAnonPlayer";

		public const string AD_WATCHED = "AdWatched";
		public const string TUTORIAL_PLAYED = "tutorial_played";

		public const string APPSFLYER_PRODUCT_PURCHASED = "appsflyer_product_purchased";
		public const string PURCHASED_PRODUCT = "purchased_product";
		public const string KANGA_PURCHASE_SPEND = "kanga_purchase_spend";

		public const string EVERYPLAY_REPLAY_MOMENT_CLICKED = "replay_moment_clicked";
		public const string EVERYPLAY_MOMENT_SHARED = "replay_moment_shared";

		public const string GAME_OVER = "game_over";
		public const string ADVENTURE_RETRY = "adventure_retry";
		public const string ADVENTURE_HOME = "adventure_home";
		public const string ADVENTURE_NEXT = "adventure_next";
		public const string LEVEL_SKIPPED = "level_skipped";
		public const string ADVENTURE_PRESSED = "adventure_pressed";

		public const string FACEBOOK_LOGIN_SUCCESS = "facebook_login_success";
		public const string FACEBOOK_LOGIN_FAIL = "facebook_login_fail";
		public const string MOMENT_SHARED = "moment_shared";
		public const string AMBIENT_VIDEO_CLICK = "ambient_video_clicked";
		/// <summary>
		/// The constant name and its string differ here, so search for the string value when
		/// tracing this event in reported data.
		/// </summary>
		public const string BANNER_ADD_CLICK = "ellavio_banner_clicked";
		public const string ELLAVIO_INTERSITIAL_DISPLAYED = "ellavio_intersitial_displayed";
		public const string ELLAVIO_INTERSITIAL_CLICKED = "ellavio_intersitial_clicked";
		public const string ELLAVIO_INTERSITIAL_CLOSED = "ellavio_intersitial_closed";
		public const string NATIVE_RATEAPP_SHOW = "native_rateapp_show";
        public const string RATE_US_PRESSED = "rate_us_pressed";

		public const string COMPETITION_ACKNOWLEDGED = "competition_acknowledged";
		public const string COMPETITION_PICKED_TEAM = "competition_picked_team";
		public const string COMPETITION_STATS_PRESSED = "competition_stats_pressed";
        public const string COMPETITION_PRIZE_CLAIMED = "competition_prize_claimed";
        public const string COMPETITION_PERSONAL_GOAL_ACHIEVED = "competition_personal_goal_achieved";
        public const string DOUBLE_XP_DISPLAYED = "double_xp_displayed";
        public const string DOUBLE_XP_ACCEPTED = "double_xp_accepted";
        public const string PRIZE_AWARDED = "prize_awarded";
        public const string PRIZE_REROLL = "prize_reroll";

        /// <summary>
        /// Sent without parameters by MicroMenuWidget.OnBallsPressed after the shop screen is
        /// pushed.
        /// </summary>
        public const string COSMETICS_PRESSED = "cosmetics_pressed";
        public const string COSMETICS_CHANGED = "costmetics_changed";
        public const string VIDEO_TO_LEVEL_UP_OFFERED = "video_to_level_up_offered";
		public const string VIDEO_TO_LEVEL_UP_ACCEPTED = "video_to_level_up_accepted";
		public const string SPECIAL_OFFER_POPUP = "special_offer_popup";
		public const string FREE_PRIZE_COLLECTED = "free_prize_collected";
		public const string ITEM_EQUIPPED = "item_equipped";
        /// <summary>
        /// Sent by MicroMenuWidget.CreateFeedbackEmail right after Application.OpenURL is called
        /// with the mailto link.
        /// </summary>
        public const string EMAIL_FEEDBACK_CLICKED = "email_feedback_clicked";
        public const string FACEBOOK_CLICKED = "facebook_clicked";
        public const string TWITTER_CLICKED = "twitter_clicked";
        public const string SOUND_TOGGLED = "sound_toggled";
        public const string HAPTIC_TOGGLED = "haptic_toggled";
        public const string GDPR_POPUP_SHOWN = "gdpr_popup_shown";
        public const string GDPR_LINK_PRESSED = "gdpr_link_pressed";
        public const string GDPR_NO_THANKS_PRESSED = "gdpr_no_thanks_pressed";
        public const string GDPR_I_AGREE_OK_PRESSED = "gdpr_I_agree_ok_pressed";

        public const string VIP_PRESSED = "vip_pressed";
        public const string VIP_SHOWN = "vip_shown";

        public const string MISSION_SWAP = "mission_swap";
        public const string MISSION_COMPLETE = "mission_complete";
        public const string MULTI_PRIZE_AWARDED = "multi_prize_awarded";

        public const string TRAVEL_TO_WORLD = "travel_to_world";

        /// <summary>
        /// These three are static fields rather than constants, so their values are read at run
        /// time and they can't be used where a compile-time constant is required, such as a switch
        /// case label.
        /// </summary>
        public static string PRODUCT_FREE_TRIAL = "product_free_trial";
		public static string ONE_LAST_CHANCE = "one_last_chance";
        public static string TWISTY_GAME_OVER_STATS = "twisty_game_over_stats";

        public const string AR_GAME_OVER_STATS = "ar_game_over_stats";
        public const string AR_GAME_STARTED = "ar_game_started";
        public const string AR_PRESSED = "ar_pressed";
        public const string AR_NEXT_OPTION = "ar_next_option";
        public const string AR_LOST_CONNECTION = "ar_lost_connection";
    }
}
