/*
 * Singleton that records which item is equipped in each category and finds the inspector-assigned
 * accessor for an item. The equipped clientID is saved under "EQUIPPED_ITEM_" plus the category,
 * so each category holds one item and equipping another item replaces it.
 */
using System;
using System.Collections.Generic;
using Core.Utils;
using UnityEngine;

namespace KangaObjects
{
    public class InventoryItemThemeManager : MonoSingleton<InventoryItemThemeManager>
    {
        private const string EQUIPPED_ITEM = "EQUIPPED_ITEM_";

        [SerializeField]
        private List<InventoryItemAccessor> m_itemAccessors;

        public InventoryItemAccessor GetItemInformation(string clientID)
        {
            // Returns the first accessor with that clientID, or null.
            return m_itemAccessors.Find(a => a.clientID == clientID);
        }

        public InventoryItemAccessor GetItemInformation(InventoryItem item)
        {
            return GetItemInformation(item.clientID);
        }

        public bool IsItemEquipped(InventoryItem item)
        {
            // True only when the clientID saved for the item's category equals this item's
            // clientID.
            return GetEquippedClientID(item.category) == item.clientID;
        }

        public void EquipItem(InventoryItem item, Action equipped = null)
        {
            // Overwrites whatever was saved as equipped for this category.
            SaveDataManager.SetString(EQUIPPED_ITEM + item.category, item.clientID);
        }

        public bool DoesCatagoryExist(string category)
        {
            // True when a non-empty clientID is saved for the category, which is to say after an
            // item in it has been equipped.
            return !string.IsNullOrEmpty(GetEquippedClientID(category));
        }

        public InventoryItemAccessor GetCurrentlyEquippeditemFromCatagory(string category)
        {
            return GetItemInformation(GetEquippedClientID(category));
        }

        private string GetEquippedClientID(string category)
        {
            return SaveDataManager.GetString(EQUIPPED_ITEM + category, string.Empty);
        }
    }
}
