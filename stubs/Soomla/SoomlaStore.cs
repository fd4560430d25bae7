// Stand-in for the Soomla store SDK's SoomlaStore: billing is not rebuilt. A market purchase stays
// pending until the end of the frame and is then cancelled (unpaid); only a test's own call to
// CompletePurchase pays it, giving the item and raising OnMarketPurchase.
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
    public static class SoomlaStore
    {
        class Pending
        {
            public PurchasableVirtualItem item;
            public string payload;
        }

        static readonly List<Pending> pending = new List<Pending>();

        public static bool Initialized { get; private set; }

        public static void Initialize(IStoreAssets assets)
        {
            StoreInfo.SetAssets(assets);
            Initialized = true;
        }

        internal static void BuyMarketItem(PurchasableVirtualItem item, string payload)
        {
            var p = new Pending { item = item, payload = payload };
            pending.Add(p);
            EngineLoop.AtEndOfFrame(() =>
            {
                if (pending.Remove(p))
                    StoreEvents.MarketPurchaseCancelled(item);
            });
        }

        internal static void DropPending() => pending.Clear();

        public static bool CompletePurchase(string itemId)
        {
            var p = pending.Find(x => x.item.ItemId == itemId);
            if (p == null)
                return false;
            pending.Remove(p);
            p.item.Give(1);
            StoreEvents.MarketPurchase(p.item, p.payload);
            return true;
        }
    }
}
