/*
 * Server document for a shop product. It holds a client id, a category, a sort order, the
 * inventory item codes linked to the product and a nested extra data object.
 */
using Kanga;

namespace KangaObjects
{
    public class Product : ServerObjectDocument
    {
        public string clientID;
        public string category;
        public int order;
        public ExtraData extraData;
        private string[] m_inventoryItemCodes;

        protected override void AddMappings()
        {
            base.AddMappings();
            AddMapping("client_id", () => clientID);
            AddMapping("category", () => category);
            AddMapping("order", () => order);
            // A private field can be mapped because Populate sets it through reflection; it stays
            // null when the key is absent.
            AddMapping("inventory_item_codes", () => m_inventoryItemCodes);
            AddMapping("extra_data", () => extraData);
        }

        public string[] GetInventoryItemCodes()
        {
            // Returns the stored array itself, so any change a caller makes shows in the product.
            return m_inventoryItemCodes;
        }

        /// <summary>
        /// Created from the "extra_data" JSON object when that key is present.
        /// </summary>
        public class ExtraData : ServerObjectBase
        {
            public int rewardVideoRequirement;

            protected override void AddMappings()
            {
                AddMapping("reward_video_requirement", () => rewardVideoRequirement);
            }
        }
    }
}
