/*
 * Takes every inventory item and keeps those the player does not own whose theme information has
 * category "themes". It returns one of them at random, or null when none are left.
 * NumberOfItemsLeftToUnlock counts the list built by the same filter.
 */
using System.Collections.Generic;
using Core.Utils;
using KangaObjects;
using UnityEngine;

namespace Core.XP
{
    /// <summary>
    /// Picks the reward for an XP level-up: a theme the player does not own yet.
    /// </summary>
    public class XPManager : MonoSingleton<XPManager>
    {
        private const string CATEGORY_THEMES = "themes";

        public InventoryItem CalculateItemToUnlock(string clientIDToSkip = null, bool arg2 = false)
        {
            List<InventoryItem> items = GetItemsLeftToUnlock();
            items.RemoveAll(item => item.clientID == clientIDToSkip);
            // Random.Range with int bounds excludes the upper one: with three themes left and one
            // skipped, it picks index 0 or 1.
            return items.Count > 0 ? items[Random.Range(0, items.Count)] : null;
        }

        public int NumberOfItemsLeftToUnlock()
        {
            return GetItemsLeftToUnlock().Count;
        }

        public int GetLevel()
        {
            // The saved level is zero-based: nothing saved gives level 1, and a saved 4 gives 5.
            return SaveDataManager.GetInt(BucketProgress.CURRENT_LEVEL, 0) + 1;
        }

        private List<InventoryItem> GetItemsLeftToUnlock()
        {
            InventoryItemManager itemManager = InventoryItemManager.Instance;
            return itemManager.GetInventoryItems().FindAll(item => !itemManager.GetPlayerOwnsInventoryItem(item) && IsTheme(item));
        }

        private static bool IsTheme(InventoryItem item)
        {
            InventoryItemAccessor info = InventoryItemThemeManager.Instance.GetItemInformation(item);
            return info != null && info.category == CATEGORY_THEMES;
        }
    }
}
