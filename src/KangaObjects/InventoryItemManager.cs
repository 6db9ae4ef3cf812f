/*
 * Singleton holding the server's inventory items and the codes of the items the player owns. Items
 * come from the server in Init. Ownership is saved as one comma-joined string under
 * OWNED_INVENTORY_ITEMS, and Grant appends to it and saves again.
 */
using System;
using System.Collections.Generic;
using Core.Utils;
using Kanga;
using Kanga.Market;

namespace KangaObjects
{
    public class InventoryItemManager : MonoSingleton<InventoryItemManager>
    {
        private const string OWNED_INVENTORY_ITEMS = "OWNED_INVENTORY_ITEMS";

        private List<InventoryItem> m_items;
        private List<string> m_ownedCodes;

        protected override void Init()
        {
            base.Init();
            m_items = Server.Instance.GetObjects<InventoryItem>();
            string owned = SaveDataManager.GetString(OWNED_INVENTORY_ITEMS, string.Empty);
            // An empty or missing value gives an empty list, and "a,,b" gives a and b. Because the
            // codes are joined by commas, a code that contains a comma comes back as two codes on
            // the next load.
            m_ownedCodes = new List<string>(owned.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            InventoryEvents.SendInventoryFetched(true);
        }

        public List<InventoryItem> GetInventoryItems()
        {
            return m_items;
        }

        public InventoryItem GetInventoryItem(string code)
        {
            // Returns the first item with that code, or null when there is none.
            return m_items.Find(i => i.code == code);
        }

        public InventoryItem GetInventoryItemWithClientID(string clientID)
        {
            return m_items.Find(i => i.clientID == clientID);
        }

        public bool GetPlayerOwnsInventoryItem(InventoryItem item)
        {
            // Ownership is decided by code, not by clientID.
            return m_ownedCodes.Contains(item.code);
        }

        public Rarity GetInventoryItemRarietyWithClientID(string clientID)
        {
            // clientID must belong to a loaded item; otherwise the lookup gives null and
            // dereferencing it throws.
            return new Rarity { name = GetInventoryItemWithClientID(clientID).rarity };
        }

        public void Grant(string code)
        {
            // An owned code is neither added again nor saved again, yet the event below still
            // fires. For example, with "a,b" owned, Grant("c") saves "a,b,c".
            if (!m_ownedCodes.Contains(code))
            {
                m_ownedCodes.Add(code);
                SaveDataManager.SetString(OWNED_INVENTORY_ITEMS, string.Join(",", m_ownedCodes));
            }
            InventoryEvents.SendInventoryFetched(true);
        }
    }
}
