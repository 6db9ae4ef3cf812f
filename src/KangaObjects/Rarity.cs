/*
 * Plain holder for a rarity name, built from an inventory item's rarity string.
 */
namespace KangaObjects
{
    public class Rarity
    {
        public string name;
    }
}
