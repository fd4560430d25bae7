// Stand-in for the Soomla store SDK's virtual items (market purchases answer unpaid): balances are
// kept for real in the store storage; a pack gives its currency; an item priced in another virtual
// item is bought for real, a market-priced one goes to SoomlaStore, which answers unpaid.
namespace Soomla.Store
{
    public abstract class VirtualItem
    {
        public readonly string Name;
        public readonly string ItemId;

        protected VirtualItem(string name, string itemId)
        {
            Name = name;
            ItemId = itemId;
        }

        public virtual int GetBalance() => StoreStorage.GetBalance(ItemId);

        public virtual void Give(int amount) => ResetBalance(GetBalance() + amount);

        public virtual void Take(int amount) => ResetBalance(System.Math.Max(0, GetBalance() - amount));

        public void ResetBalance(int balance)
        {
            int old = GetBalance();
            StoreStorage.SetBalance(ItemId, balance);
            if (old != balance)
                Changed(balance, balance - old);
        }

        /// <summary>
        /// Only currencies raise a balance event here; Soomla also reports balance changes of goods
        /// through its own good-balance event.
        /// </summary>
        internal void Changed(int balance, int added)
        {
            if (this is VirtualCurrency c)
                StoreEvents.CurrencyBalanceChanged(c, balance, added);
        }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string itemId) : base(name, itemId) { }
    }

    public abstract class PurchaseType { }

    public class PurchaseWithMarket : PurchaseType
    {
        public readonly string ProductId;
        public PurchaseWithMarket(string productId) { ProductId = productId; }
    }

    public class PurchaseWithVirtualItem : PurchaseType
    {
        public readonly string TargetItemId;
        public readonly int Amount;
        public PurchaseWithVirtualItem(string targetItemId, int amount) { TargetItemId = targetItemId; Amount = amount; }
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        public readonly PurchaseType PurchaseType;

        protected PurchasableVirtualItem(string name, string itemId, PurchaseType purchaseType) : base(name, itemId)
        {
            PurchaseType = purchaseType;
        }

        public void Buy(string payload)
        {
            if (PurchaseType is PurchaseWithMarket)
            {
                SoomlaStore.BuyMarketItem(this, payload);
                return;
            }
            var price = (PurchaseWithVirtualItem)PurchaseType;
            var target = StoreInfo.GetItemByItemId(price.TargetItemId);
            if (target.GetBalance() < price.Amount)
                throw new InsufficientFundsException(price.TargetItemId);
            target.Take(price.Amount);
            Give(1);
            StoreEvents.ItemPurchased(this, payload);
        }
    }

    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        public readonly int CurrencyAmount;
        public readonly string CurrencyItemId;

        public VirtualCurrencyPack(string name, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
            : base(name, itemId, purchaseType)
        {
            CurrencyAmount = currencyAmount;
            CurrencyItemId = currencyItemId;
        }

        public override void Give(int amount) => StoreInfo.GetItemByItemId(CurrencyItemId).Give(CurrencyAmount * amount);

        public override void Take(int amount) => StoreInfo.GetItemByItemId(CurrencyItemId).Take(CurrencyAmount * amount);
    }

    public class SingleUseVG : PurchasableVirtualItem
    {
        public SingleUseVG(string name, string itemId, PurchaseType purchaseType) : base(name, itemId, purchaseType) { }
    }

    public class VirtualItemNotFoundException : System.Exception
    {
        public VirtualItemNotFoundException(string itemId) : base("Virtual item not found: " + itemId) { }
    }

    public class InsufficientFundsException : System.Exception
    {
        public InsufficientFundsException(string itemId) : base("Not enough " + itemId) { }
    }
}
