/*
 * Server document that adds a colorBlind flag read from "color_blind", keeping id and type as
 * well.
 */
using Kanga;

namespace KangaObjects
{
    public class PaletteBase : ServerObjectDocument
    {
        public bool colorBlind;

        protected override void AddMappings()
        {
            base.AddMappings();
            AddMapping("color_blind", () => colorBlind);
        }
    }
}
