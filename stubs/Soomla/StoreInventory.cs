// Stand-in for the Soomla store's inventory (Soomla.Store.StoreInventory): balances are kept in PlayerPrefs.
using System;
using UnityEngine;

namespace Soomla.Store
{
    public static class StoreInventory
    {
        public static int GetItemBalance(string itemId)
        {
            StoreInfo.GetItemByItemId(itemId);
            return PlayerPrefs.GetInt(balanceKey(itemId), 0);
        }

        /// <summary>
        /// A pack adds its contents to its good or currency; a lifetime good becomes 1.
        /// </summary>
        public static void GiveItem(string itemId, int amount)
        {
            VirtualItem item = StoreInfo.GetItemByItemId(itemId);
            if (item is SingleUsePackVG)
            {
                SingleUsePackVG pack = (SingleUsePackVG)item;
                GiveItem(pack.GoodItemId, pack.GoodAmount * amount);
            }
            else if (item is VirtualCurrencyPack)
            {
                VirtualCurrencyPack pack = (VirtualCurrencyPack)item;
                GiveItem(pack.CurrencyItemId, pack.CurrencyAmount * amount);
            }
            else if (item is LifetimeVG)
            {
                setBalance(item, 1, 1 - GetItemBalance(itemId));
            }
            else
            {
                setBalance(item, GetItemBalance(itemId) + amount, amount);
            }
        }

        public static void TakeItem(string itemId, int amount)
        {
            VirtualItem item = StoreInfo.GetItemByItemId(itemId);
            int balance = GetItemBalance(itemId);
            int newBalance = Math.Max(0, balance - amount);
            setBalance(item, newBalance, newBalance - balance);
        }

        public static void BuyItem(string itemId)
        {
            BuyItem(itemId, string.Empty);
        }

        /// <summary>
        /// An item priced in a virtual item is paid for at once; a market item goes to billing,
        /// which answers unpaid.
        /// </summary>
        public static void BuyItem(string itemId, string payload)
        {
            PurchasableVirtualItem pvi = (PurchasableVirtualItem)StoreInfo.GetItemByItemId(itemId);
            // Unlike Soomla, this stub does not check whether a lifetime good is already owned, so
            // buying one again takes the price a second time; Soomla refuses that purchase.
            if (pvi.PurchaseType is PurchaseWithVirtualItem)
            {
                PurchaseWithVirtualItem price = (PurchaseWithVirtualItem)pvi.PurchaseType;
                if (GetItemBalance(price.TargetItemId) < price.Amount)
                {
                    throw new InsufficientFundsException(itemId);
                }
                StoreEvents.raiseItemPurchaseStarted(pvi);
                TakeItem(price.TargetItemId, price.Amount);
                GiveItem(itemId, 1);
                StoreEvents.raiseItemPurchased(pvi, payload);
            }
            else
            {
                SoomlaStore.buyWithMarket(pvi);
            }
        }

        private static string balanceKey(string itemId)
        {
            return "soomla.balance." + itemId;
        }

        private static void setBalance(VirtualItem item, int balance, int amountAdded)
        {
            PlayerPrefs.SetInt(balanceKey(item.ItemId), balance);
            PlayerPrefs.Save();
            if (item is VirtualCurrency)
            {
                StoreEvents.raiseCurrencyBalanceChanged((VirtualCurrency)item, balance, amountAdded);
            }
            else if (item is VirtualGood)
            {
                StoreEvents.raiseGoodBalanceChanged((VirtualGood)item, balance, amountAdded);
            }
        }
    }
}
