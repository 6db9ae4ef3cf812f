/*
 * Server document for an inventory item. The JSON key "client_id" fills clientID, while code,
 * category and rarity use their own names.
 */
using Kanga;

namespace KangaObjects
{
    public class InventoryItem : ServerObjectDocument
    {
        public string code;
        public string clientID;
        public string category;
        public string rarity;

        protected override void AddMappings()
        {
            base.AddMappings();
            AddMapping("code", () => code);
            AddMapping("client_id", () => clientID);
            AddMapping("category", () => category);
            AddMapping("rarity", () => rarity);
        }
    }
}
