// Stand-in for the app store's billing behind IAPManager: no money is taken here. A purchase comes back unpaid
// (it fails) unless a test's own call sets StoreStandIn.payNext; paid products are remembered for a restore.
using System.Collections.Generic;
using UnityEngine;

namespace Store
{
    public static class StoreStandIn
    {
        // set by a test: the next purchase is paid (then it falls back to unpaid)
        public static bool payNext;

        // products paid for so far, as the store account would keep them
        public static List<string> owned = new List<string>();

        public static bool Purchase(string productId)
        {
            bool paid = payNext;
            payNext = false;
            if (paid && !owned.Contains(productId))
            {
                owned.Add(productId);
            }
            Debug.Log("[Store] purchase " + productId + ": " + (paid ? "paid" : "unpaid"));
            return paid;
        }

        public static List<string> Restore()
        {
            Debug.Log("[Store] restore: " + string.Join(",", owned));
            return new List<string>(owned);
        }
    }
}
