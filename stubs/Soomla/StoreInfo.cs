// Stand-in for the Soomla store SDK's StoreInfo and IStoreAssets (market purchases answer unpaid):
// the items the game defines, looked up by id.
using System.Collections.Generic;

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        VirtualCurrency[] GetCurrencies();
        VirtualCurrencyPack[] GetCurrencyPacks();
        PurchasableVirtualItem[] GetGoods();
    }

    public static class StoreInfo
    {
        static readonly Dictionary<string, VirtualItem> items = new Dictionary<string, VirtualItem>();

        internal static void SetAssets(IStoreAssets assets)
        {
            items.Clear();
            foreach (var c in assets.GetCurrencies())
                items[c.ItemId] = c;
            foreach (var p in assets.GetCurrencyPacks())
                items[p.ItemId] = p;
            foreach (var g in assets.GetGoods())
                items[g.ItemId] = g;
        }

        internal static bool Has(string itemId) => itemId != null && items.ContainsKey(itemId);

        public static VirtualItem GetItemByItemId(string itemId)
        {
            VirtualItem item;
            if (itemId == null || !items.TryGetValue(itemId, out item))
                throw new VirtualItemNotFoundException(itemId);
            return item;
        }
    }
}
