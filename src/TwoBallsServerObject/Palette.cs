/*
 * Colour palette object: five hex colour strings mapped from snake_case keys on top of the base
 * palette mappings. StartBlock turns startFinish into a Color through GetColorFromHex.
 */
using Kanga;
using Kanga.ServerExpressions;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;
using System.Linq.Expressions;
using Kanga.UnityExpressions;
using KangaObjects;

namespace TwoBallsServerObject
{
	[Serializable]
	public class Palette : PaletteBase
	{
        public string background = null;
        public string block = null;
		public string playerRed = null;
		public string playerBlue = null;
        public string startFinish = null;

		public Palette() : base() { }

		override protected void AddMappings()
		{
			base.AddMappings();
            AddMapping("background", () => background);
            AddMapping("block", () => block);
            AddMapping("player_red", () => playerRed);
            AddMapping("player_blue", () => playerBlue);
            AddMapping("start_finish", () => startFinish);
			
		}
	}
}
