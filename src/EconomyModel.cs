/*
 * Sets up the Soomla store once for the whole run. The first instance survives scene loads; later
 * duplicates remove only this component and leave their GameObject. Start subscribes the store
 * event handlers and initializes the store with OBVOVANAssets. Once the store is initialized, the
 * first-launch reward of 80 jhulo_coins is given if not already owned, and the first currency's
 * balance is logged.
 */
using UnityEngine;
using Soomla;
using Soomla.Store;

public class EconomyModel : MonoBehaviour {
    private static EconomyModel instance = null;
    private Reward firstLaunchReward = null;
    static string TAG = "EconomyModel";

    void Awake() {
        if (instance == null) {
            instance = this;
            DontDestroyOnLoad(gameObject);
        } else {
            Destroy(this);
        }
    }

    // Use this for initialization
    void Start() {
        StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
        StoreEvents.OnCurrencyBalanceChanged += onCurrencyBalanceChanged;
        StoreEvents.OnUnexpectedStoreError += onUnexpectedStoreError;
        firstLaunchReward = new VirtualItemReward("first-launch", "Give Money at first launch", "jhulo_coins", 80);
        SoomlaStore.Initialize(new OBVOVANAssets());
    }

    public void onSoomlaStoreInitialized() {
        SoomlaUtils.LogDebug(TAG, "onSoomlaStoreInitialized");
        if (StoreInfo.Currencies.Count > 0) {
            try {
                if (!firstLaunchReward.Owned) {
                    firstLaunchReward.Give();
                }
                SoomlaUtils.LogDebug(TAG, "Currency balance:" + StoreInventory.GetItemBalance(StoreInfo.Currencies[0].ItemId));
            } catch (VirtualItemNotFoundException e) {
                SoomlaUtils.LogError(TAG, e.Message);
            }
        }
    }
    public void onCurrencyBalanceChanged(VirtualCurrency virtualCurrency, int balance, int amountAdded) {
        SoomlaUtils.LogDebug(TAG, virtualCurrency + " " + balance + " " + amountAdded);
    }
    public void onUnexpectedStoreError(int errorCode) {
        SoomlaUtils.LogError(TAG, "error with code: " + errorCode);
    }
}
