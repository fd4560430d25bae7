/*
 * Runs the Money wallet on a SOOMLA store set up before each test with one virtual currency per
 * Money id and no packs or goods. One test checks how a spend draws on the balances and is refused
 * when short. The other checks that balances are read back only under the persistent data path
 * they were written under.
 */
using System;
using System.IO;
using Soomla.Store;
using Xunit;

// Money keeps its balances in the store's four currencies; until ShopDescription is in the build the
// test defines them itself.
public class StoreTests : EngineTest
{
    class Currencies : IStoreAssets
    {
        public VirtualCurrency[] GetCurrencies() => Array.ConvertAll(new[] { Money.CommonId, Money.PremiumId, Money.CommonBoughtId, Money.PremiumBoughtId }, id => new VirtualCurrency(id, id));
        public VirtualCurrencyPack[] GetCurrencyPacks() => new VirtualCurrencyPack[0];
        public PurchasableVirtualItem[] GetGoods() => new PurchasableVirtualItem[0];
    }

    public StoreTests()
    {
        SoomlaStore.Initialize(new Currencies());
    }

    [Fact]
    public void MoneySpendsInGamePartFirstAndRefusesWhenShort()
    {
        // The asserts below imply 150 common and 5 premium in all. Spending 120 leaves 30 common
        // and empties the in-game part.
        Money.ResetBalance(0, 5, 50, 100);

        Assert.True(new Money(120, 0).SpendIt(Money.SpendType.Styling));
        var fund = Money.Balance();
        Assert.Equal(30, fund.common);
        Assert.Equal(0, fund.common_ingame_part);
        Assert.Equal(5, fund.premium);

        // With 30 common, 40 is refused, and 6 premium is refused against 5. The last check shows
        // neither refused spend changed the balance.
        Assert.False(new Money(40, 0).SpendIt(Money.SpendType.Styling));
        Assert.False(new Money(10, 6).SpendIt(Money.SpendType.RestoreUndeground));
        Assert.Equal(new Money(30, 5), Money.Balance());
    }

    [Fact]
    public void MoneyBalancesPersistAcrossReRead()
    {
        Money.AddIt(new Money(250, 7));
        // Under a fresh folder Balance reads an empty wallet. So the 250 and 7 just added are tied
        // to the data path.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(dataPath, "other"));
        Assert.Equal(new Money(), Money.Balance());

        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
        var fund = Money.Balance();
        Assert.Equal(new Money(250, 7), fund);
        Assert.Equal(250, fund.common_ingame_part);
    }
}
