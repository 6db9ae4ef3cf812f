using System.Collections.Generic;
using Core.Utils;
using KangaObjects;

public class MutationHistoryManager : MonoSingleton<MutationHistoryManager>
{
    private List<KeyValuePair<string, int>> m_history = new List<KeyValuePair<string, int>>();

    public void DoInventoryTransaction(string inventoryItemCode, int amount = 1)
    {
        m_history.Add(new KeyValuePair<string, int>(inventoryItemCode, amount));
        InventoryItemManager.Instance.Grant(inventoryItemCode);
    }
}
