/*
 * Raises InventoryFetched with whether the fetch succeeded, only when a handler is attached.
 */
using System;

namespace Kanga.Market
{
    public static class InventoryEvents
    {
        public static event Action<bool> InventoryFetched;

        public static void SendInventoryFetched(bool success)
        {
            if (InventoryFetched != null)
            {
                InventoryFetched(success);
            }
        }
    }
}
