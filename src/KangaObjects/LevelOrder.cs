/*
 * Server document that reads the "levels" JSON array into a string array, keeping id and type as
 * well.
 */
using Kanga;

namespace KangaObjects
{
    public class LevelOrder : ServerObjectDocument
    {
        public string[] levels;

        protected override void AddMappings()
        {
            base.AddMappings();
            AddMapping("levels", () => levels);
        }
    }
}
