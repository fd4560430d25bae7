// Stand-in for the Soomla store SDK's KeyValueStorage (market purchases answer unpaid). As in the SDK,
// the store balances live in the same storage, so Purge clears them too.
using System.Collections.Generic;
using System.Linq;

namespace Soomla
{
    public static class KeyValueStorage
    {
        public static string GetValue(string key)
        {
            string v;
            return StoreStorage.Current.values.TryGetValue(key, out v) ? v : null;
        }

        public static void SetValue(string key, string val)
        {
            StoreStorage.Current.values[key] = val;
            StoreStorage.Save();
        }

        public static void Purge()
        {
            var had = StoreStorage.Current.balances.Where(p => p.Value != 0).Select(p => p.Key).ToList();
            StoreStorage.Current.balances.Clear();
            StoreStorage.Current.values.Clear();
            StoreStorage.Save();
            foreach (var id in had)
                if (Store.StoreInfo.Has(id))
                    Store.StoreInfo.GetItemByItemId(id).Changed(0, 0);
        }
    }
}
