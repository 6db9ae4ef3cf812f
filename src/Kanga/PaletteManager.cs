/*
 * Loads every palette of type TPalette from Server in Init, picks one per level that matches the
 * saved colour-blind setting, and turns hex strings into colours. Each palette type has its own
 * singleton, since the generic base is closed over it.
 */
using System;
using System.Collections.Generic;
using Core.Utils;
using KangaObjects;
using UnityEngine;

namespace Kanga
{
    public class PaletteManager<TPalette> : MonoSingleton<PaletteManager<TPalette>> where TPalette : PaletteBase
    {
        private List<TPalette> m_palettes;

        protected override void Init()
        {
            base.Init();
            m_palettes = Server.Instance.GetObjects<TPalette>();
        }

        public TPalette GetPalette(int levelIndex)
        {
            bool colorBlind = SaveDataManager.GetBool("COLOR_BLIND_ON", false);
            List<TPalette> palettes = m_palettes.FindAll(p => p.colorBlind == colorBlind);
            // Palettes cycle by level: three matches and level 7 give index 1, and with no match
            // it returns null.
            return palettes.Count > 0 ? palettes[levelIndex % palettes.Count] : null;
        }

        public Color GetColorFromHex(string hex, bool useAlpha = true)
        {
            string digits = hex.TrimStart('#');
            // "#FF8000" gives red 1, green 128/255 (about 0.5), blue 0 and alpha 1; an eight-digit
            // string uses its last pair as alpha only when useAlpha is set.
            float alpha = useAlpha && digits.Length == 8 ? Channel(digits, 6) : 1f;
            return new Color(Channel(digits, 0), Channel(digits, 2), Channel(digits, 4), alpha);
        }

        private static float Channel(string digits, int start)
        {
            return Convert.ToInt32(digits.Substring(start, 2), 16) / 255f;
        }
    }
}
