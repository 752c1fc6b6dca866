// Stand-in for the Soomla store's catalogue (Soomla.Store.StoreInfo), filled from the game's IStoreAssets.
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
    public static class StoreInfo
    {
        /// <summary>
        /// Only currencies are listed here. Soomla's StoreInfo also keeps lists of goods and
        /// currency packs, which in this stub can be found only by ID.
        /// </summary>
        public static List<VirtualCurrency> Currencies = new List<VirtualCurrency>();

        private static Dictionary<string, VirtualItem> items = new Dictionary<string, VirtualItem>();

        static StoreInfo()
        {
            UnityHost.Resetting += clear;
        }

        private static void clear()
        {
            Currencies = new List<VirtualCurrency>();
            items = new Dictionary<string, VirtualItem>();
        }

        public static VirtualItem GetItemByItemId(string itemId)
        {
            VirtualItem item;
            if (itemId == null || !items.TryGetValue(itemId, out item))
            {
                throw new VirtualItemNotFoundException(itemId);
            }
            return item;
        }

        // Only what the assets list is known; categories group nothing here.
        internal static void setStoreAssets(IStoreAssets storeAssets)
        {
            clear();
            foreach (VirtualCurrency currency in storeAssets.GetCurrencies())
            {
                Currencies.Add(currency);
                items[currency.ItemId] = currency;
            }
            foreach (VirtualCurrencyPack pack in storeAssets.GetCurrencyPacks())
            {
                items[pack.ItemId] = pack;
            }
            foreach (VirtualGood good in storeAssets.GetGoods())
            {
                items[good.ItemId] = good;
            }
        }
    }
}
