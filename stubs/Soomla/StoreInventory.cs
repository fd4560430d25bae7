// Stand-in for the Soomla store SDK's StoreInventory (market purchases answer unpaid): balances by
// item id; BuyItem buys for real with a virtual price, and through SoomlaStore (unpaid) at market.
namespace Soomla.Store
{
    public static class StoreInventory
    {
        public static int GetItemBalance(string itemId) => StoreInfo.GetItemByItemId(itemId).GetBalance();

        public static void GiveItem(string itemId, int amount) => StoreInfo.GetItemByItemId(itemId).Give(amount);

        public static void TakeItem(string itemId, int amount) => StoreInfo.GetItemByItemId(itemId).Take(amount);

        public static void BuyItem(string itemId, string payload)
        {
            var item = StoreInfo.GetItemByItemId(itemId) as PurchasableVirtualItem;
            if (item == null)
                throw new VirtualItemNotFoundException(itemId);
            item.Buy(payload);
        }
    }
}
