/*
 * Game settings object that extends the base settings with a client id and three nested sections
 * for gameplay, player and game-over tuning. Each section is its own server object, mapped by
 * camelCase keys matching the field names. The field initializers give the starting values.
 */
using Kanga;
using Kanga.ServerExpressions;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;
using Kanga.UnityExpressions;
using KangaObjects;
namespace TwoBallsServerObject
{
    [Serializable]
    public class TwoBallsGameSettings : GameSettings
    {
		public string noAdsClientID = null;
    	public GamePlaySettings gameplaySettings;
		public PlayerSettings playerSettings;
		public GameOverSettings gameOverSettings;

		public TwoBallsGameSettings() : base() { }

		/// <summary>
		/// The base mappings run first so inherited settings, such as the ad and push notification
		/// data used by the settings manager, are still read.
		/// </summary>
		override protected void AddMappings()
		{
			base.AddMappings();
			AddMapping ("noAdsClientID", () => noAdsClientID);
			AddMapping ("gameplaySettings", () => gameplaySettings);
			AddMapping ("playerSettings", () => playerSettings);
			AddMapping ("gameOverSettings", () => gameOverSettings);
		}

        [Serializable]
        public class GameOverSettings : ServerObjectBase
        {
            /// <summary>
            /// Starts at 5; the other game-over values start at zero, false or empty.
            /// </summary>
            public long reviveCountdown = 5;
            public float reviveDistance = 0;
            public float showSkipButtonDelay = 0;
            public bool autoHomeAfterCountdownFinish = false;
            public bool quickRestart = false;
            public bool oneLastChanceFill = false;
            public float oneLastChanceFillDuration = 0;
            /// <summary>
            /// Starts at 1; SplashScreen resets the separate saved use counter to 0 on every start.
            /// </summary>
            public int numberOfOneLastChancePerLevel = 1;
            public string gameOverText = string.Empty;
            public int oneLastChanceDisplayPercent = 0;

            override protected void AddMappings()
            {
                AddMapping("reviveCountdown", () => reviveCountdown);
                AddMapping("reviveDistance", () => reviveDistance);
                AddMapping("showSkipButtonDelay", () => showSkipButtonDelay);
                AddMapping("autoHomeAfterCountdownFinish", () => autoHomeAfterCountdownFinish);
                AddMapping("quickRestart", () => quickRestart);
                AddMapping("oneLastChanceFillDuration", () => oneLastChanceFillDuration);
                AddMapping("oneLastChanceFill", () => oneLastChanceFill);
                AddMapping("numberOfOneLastChancePerLevel", () => numberOfOneLastChancePerLevel);
                AddMapping("gameOverText", () => gameOverText);
                AddMapping("oneLastChanceDisplayPercent", () => oneLastChanceDisplayPercent);
            }
        }
        [Serializable]
        public class GamePlaySettings : ServerObjectBase
        {
            public float gameSpeedModifier;

            override protected void AddMappings()
            {
                AddMapping("gameSpeedModifier", () => gameSpeedModifier);
            }
        }
		[Serializable]
		public class PlayerSettings : ServerObjectBase
		{
			public float colliderRadius;

			override protected void AddMappings()
			{
				AddMapping("colliderRadius", () => colliderRadius);
			}
		}

		/// <summary>
		/// Always returns true, so any incoming settings object counts as newer whatever it
		/// contains.
		/// </summary>
		override public bool IsNewer (ServerObjectBase serverObjectBase)
		{
			return true;
		}
    }
}
