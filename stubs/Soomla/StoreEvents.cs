// Stand-in for the Soomla store's events (Soomla.Store.StoreEvents), written from the game's handlers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
    public static class StoreEvents
    {
        /// <summary>
        /// Only the events that have a raise method below can fire, because a C# event can be
        /// invoked only inside its own class. OnMarketPurchase, OnBillingSupported and the refund,
        /// equip and upgrade events never fire in this stub, although the Soomla store raises them.
        /// </summary>
        public static event Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
        public static event Action<PurchasableVirtualItem> OnMarketRefund;
        public static event Action<PurchasableVirtualItem, string> OnItemPurchased;
        public static event Action<EquippableVG> OnGoodEquipped;
        public static event Action<EquippableVG> OnGoodUnEquipped;
        public static event Action<VirtualGood, UpgradeVG> OnGoodUpgrade;
        public static event Action OnBillingSupported;
        public static event Action OnBillingNotSupported;
        public static event Action<PurchasableVirtualItem> OnMarketPurchaseStarted;
        public static event Action<PurchasableVirtualItem> OnItemPurchaseStarted;
        public static event Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
        public static event Action<VirtualGood, int, int> OnGoodBalanceChanged;
        public static event Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
        public static event Action OnRestoreTransactionsStarted;
        public static event Action<bool> OnRestoreTransactionsFinished;
        public static event Action<List<MarketItem>> OnMarketItemsRefreshFinished;
        public static event Action OnSoomlaStoreInitialized;
        public static event Action<int> OnUnexpectedStoreError;
        public static event Action OnIabServiceStarted;
        public static event Action OnIabServiceStopped;

        static StoreEvents()
        {
            UnityHost.Resetting += clear;
        }

        // Subscribers of the ended game are dropped with it.
        private static void clear()
        {
            OnMarketPurchase = null;
            OnMarketRefund = null;
            OnItemPurchased = null;
            OnGoodEquipped = null;
            OnGoodUnEquipped = null;
            OnGoodUpgrade = null;
            OnBillingSupported = null;
            OnBillingNotSupported = null;
            OnMarketPurchaseStarted = null;
            OnItemPurchaseStarted = null;
            OnCurrencyBalanceChanged = null;
            OnGoodBalanceChanged = null;
            OnMarketPurchaseCancelled = null;
            OnRestoreTransactionsStarted = null;
            OnRestoreTransactionsFinished = null;
            OnMarketItemsRefreshFinished = null;
            OnSoomlaStoreInitialized = null;
            OnUnexpectedStoreError = null;
            OnIabServiceStarted = null;
            OnIabServiceStopped = null;
        }

        internal static void raiseSoomlaStoreInitialized()
        {
            OnSoomlaStoreInitialized?.Invoke();
        }

        internal static void raiseCurrencyBalanceChanged(VirtualCurrency currency, int balance, int amountAdded)
        {
            OnCurrencyBalanceChanged?.Invoke(currency, balance, amountAdded);
        }

        internal static void raiseGoodBalanceChanged(VirtualGood good, int balance, int amountAdded)
        {
            OnGoodBalanceChanged?.Invoke(good, balance, amountAdded);
        }

        internal static void raiseItemPurchaseStarted(PurchasableVirtualItem pvi)
        {
            OnItemPurchaseStarted?.Invoke(pvi);
        }

        internal static void raiseItemPurchased(PurchasableVirtualItem pvi, string payload)
        {
            OnItemPurchased?.Invoke(pvi, payload);
        }

        internal static void raiseMarketPurchaseStarted(PurchasableVirtualItem pvi)
        {
            OnMarketPurchaseStarted?.Invoke(pvi);
        }

        internal static void raiseMarketPurchaseCancelled(PurchasableVirtualItem pvi)
        {
            OnMarketPurchaseCancelled?.Invoke(pvi);
        }

        internal static void raiseRestoreTransactionsStarted()
        {
            OnRestoreTransactionsStarted?.Invoke();
        }

        internal static void raiseRestoreTransactionsFinished(bool success)
        {
            OnRestoreTransactionsFinished?.Invoke(success);
        }
    }
}
