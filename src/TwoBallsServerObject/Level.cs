/*
 * Level definition loaded from the server. Each AddMapping call pairs a snake_case key with a
 * field, and the field initializers give the starting values.
 */
using Kanga;
using Kanga.ServerExpressions;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;
using System.Linq.Expressions;
using Kanga.UnityExpressions;

namespace TwoBallsServerObject
{
    [Serializable]
    public class Level : ServerObjectDocument
    {
        public string name = null;
        public string categoryID = null;
		public string levelType = null;
		/// <summary>
		/// Speed, difficulty and behaviour values are stored as floats exactly as the server sends
		/// them; this class does not combine or check them.
		/// </summary>
		public float speedMultiplier = 0f;
        public float difficulty1 = 0f;
        public float difficulty2 = 0f;
        public float difficulty3 = 0f;
		public float difficulty4 = 0f;
		public float difficulty5 = 0f;
        public float behaviourStatic = 0f;
        public float behaviourMoving = 0f;
        public float behaviourRotating = 0f;
        public float behaviourMovingRotating = 0f;
        public int targetLength = 0;
		public int shape = 0;
		public int seed = 0;
		/// <summary>
		/// Stays null unless the mapping supplies a value.
		/// </summary>
		public string[] overrideClientIDs = null;

		public Level() : base() { }

		/// <summary>
		/// The base mappings run first so inherited fields stay mapped alongside these; each key
		/// string has to match the server's field name exactly.
		/// </summary>
		override protected void AddMappings()
		{
			base.AddMappings();
            AddMapping("name", () => name);
            AddMapping("category_id", () => categoryID);
            AddMapping("level_type", () => levelType);
            AddMapping("speed_multiplier", () => speedMultiplier);
            AddMapping("difficulty_1", () => difficulty1);
            AddMapping("difficulty_2", () => difficulty2);
            AddMapping("difficulty_3", () => difficulty3);
            AddMapping("difficulty_4", () => difficulty4);
            AddMapping("difficulty_5", () => difficulty5);
            AddMapping("behaviour_static", () => behaviourStatic);
            AddMapping("behaviour_moving", () => behaviourMoving);
            AddMapping("behaviour_rotating", () => behaviourRotating);
            AddMapping("behaviour_moving_rotating", () => behaviourMovingRotating);
            AddMapping("target_length", () => targetLength);
			AddMapping("seed", () => seed);
			AddMapping("shape", () => shape);
			AddMapping("override_client_ids", () => overrideClientIDs);
        }
	}
}
