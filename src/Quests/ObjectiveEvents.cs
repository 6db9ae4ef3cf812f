/*
 * String keys that name quest objective and trigger events, plus one shared static counter.
 * TwoBallsThemeUtils sends PLAY_WITH_X_SKINS and UNLOCK_X_SKINS to the quest system.
 */
namespace Quests
{
	public class ObjectiveEvents
	{
        public const string PLAY_X_DAYS = "PlayXDays";
		public const string SUCCESSFULLY_GO_THROUGH_X_COLORED_GATES = "SuccessfullyGoThroughXColouredGates";
        public const string GET_TO_LEVEL_X = "GetToLevelX";
        public const string GET_X_GAMEOVERS = "GetXGameOvers";
        /// <summary>
        /// The only member that is not a constant: a static counter that starts at 0 and is changed
        /// outside this class.
        /// </summary>
        public static int GameOverCountPerLevel = 0;
        public const string GET_X_GAMEOVERS_IN_A_LEVEL = "GetXGameOversInALevel";
        public const string PLAY_WITH_X_SKINS = "PlayWithXSkins";
        public const string USE_X_REVIVES = "UseXRevives";
        public const string UNLOCK_X_SKINS = "UnlockXSkins";
        public const string HIT_X_MOVING_OBJECTS = "HitXMovingObjects";
        public const string HIT_X_ROTATING_OBJECTS = "HitXRotatingObjects";
        /// <summary>
        /// The string value, not the constant's name, is the key other code matches.
        /// </summary>
        public const string TIME_FINISHED = "TimerFinished";
		public const string TEST_OBJECTIVE = "TestObjective";
	}
	
	/// <summary>
	/// Keys for triggers, kept apart from the objective keys.
	/// </summary>
	public class TriggerEvents
	{
		public const string QUEST_COMPLETE = "QuestComplete";
	}
}
