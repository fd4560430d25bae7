// Stand-in for the Soomla store SDK's local storage (market purchases answer unpaid): balances and
// key-values are kept in a JSON file under Application.persistentDataPath, re-read when that path changes.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Soomla
{
    internal static class StoreStorage
    {
        internal class Data
        {
            public Dictionary<string, int> balances { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> values { get; set; } = new Dictionary<string, string>();
        }

        static Data data;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "SoomlaStore.json");

        internal static Data Current
        {
            get
            {
                var path = FilePath;
                if (data == null || loadedFrom != path)
                {
                    loadedFrom = path;
                    data = File.Exists(path) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(path)) : new Data();
                    Store.SoomlaStore.DropPending();
                }
                return data;
            }
        }

        internal static int GetBalance(string itemId)
        {
            int b;
            return Current.balances.TryGetValue(itemId, out b) ? b : 0;
        }

        internal static void SetBalance(string itemId, int balance)
        {
            Current.balances[itemId] = balance;
            Save();
        }

        internal static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Current));
        }
    }
}
