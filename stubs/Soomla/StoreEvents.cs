// Stand-in for the Soomla store SDK's StoreEvents (market purchases answer unpaid): a market purchase
// ends in OnMarketPurchaseCancelled unless a test completes it.
using System;

namespace Soomla.Store
{
    public static class StoreEvents
    {
        public static event Action<PurchasableVirtualItem, string> OnMarketPurchase;
        public static event Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
        public static event Action<PurchasableVirtualItem, string> OnItemPurchased;
        public static event Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;

        internal static void MarketPurchase(PurchasableVirtualItem item, string payload) => OnMarketPurchase?.Invoke(item, payload);
        internal static void MarketPurchaseCancelled(PurchasableVirtualItem item) => OnMarketPurchaseCancelled?.Invoke(item);
        internal static void ItemPurchased(PurchasableVirtualItem item, string payload) => OnItemPurchased?.Invoke(item, payload);
        internal static void CurrencyBalanceChanged(VirtualCurrency c, int balance, int added) => OnCurrencyBalanceChanged?.Invoke(c, balance, added);
    }
}
