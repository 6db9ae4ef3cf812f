/*
 * Singleton that passes an inventory transaction's item code to InventoryItemManager.Grant, which
 * records the code as owned.
 */
using Core.Utils;
using KangaObjects;

public class MutationHistoryManager : MonoSingleton<MutationHistoryManager>
{
    public void DoInventoryTransaction(string inventoryItemCode, int amount = 1)
    {
        InventoryItemManager.Instance.Grant(inventoryItemCode);
    }
}
