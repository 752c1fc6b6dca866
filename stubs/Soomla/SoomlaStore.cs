// Stand-in for the Soomla store (Soomla.Store.SoomlaStore) and its billing: there is no market here,
// so every market purchase is answered as cancelled and a restore brings nothing back.
using System;
using System.Collections;
using UnityEngine;

namespace Soomla.Store
{
    public static class SoomlaStore
    {
        /// <summary>
        /// Reads the catalogue again each time; balances live in PlayerPrefs and are kept.
        /// </summary>
        public static void Initialize(IStoreAssets storeAssets)
        {
            StoreInfo.setStoreAssets(storeAssets);
            StoreEvents.raiseSoomlaStoreInitialized();
        }

        public static void RestoreTransactions()
        {
            SoomlaStoreRunner.later(() =>
            {
                StoreEvents.raiseRestoreTransactionsStarted();
                StoreEvents.raiseRestoreTransactionsFinished(true);
            });
        }

        internal static void buyWithMarket(PurchasableVirtualItem pvi)
        {
            StoreEvents.raiseMarketPurchaseStarted(pvi);
            SoomlaStoreRunner.later(() => StoreEvents.raiseMarketPurchaseCancelled(pvi));
        }
    }

    /// <summary>
    /// Hidden object that lets the billing stand-in answer on a later frame. It goes with the
    /// other objects when the game ends, taking unanswered requests with it, and is made again
    /// when needed.
    /// </summary>
    internal class SoomlaStoreRunner : MonoBehaviour
    {
        private static SoomlaStoreRunner instance;

        static SoomlaStoreRunner()
        {
            UnityHost.Resetting += () => instance = null;
        }

        internal static void later(Action answer)
        {
            if (instance == null)
            {
                GameObject runnerObject = new GameObject("SoomlaStoreRunner");
                runnerObject.hideFlags = HideFlags.HideAndDontSave;
                DontDestroyOnLoad(runnerObject);
                instance = runnerObject.AddComponent<SoomlaStoreRunner>();
            }
            instance.StartCoroutine(answerLater(answer));
        }

        private static IEnumerator answerLater(Action answer)
        {
            yield return null;
            answer();
        }
    }
}
