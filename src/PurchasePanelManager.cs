/*
 * Handles the purchase panel's buttons: each one maps a requested quantity to a store item id,
 * buys it through StoreInventory and then shows a result panel loaded from Resources and parented
 * beside this panel. The skips, boosters and snails buys each have Confirm variants that only
 * record the item type and count on the GameManager singleton and open a confirm panel; buyInApps
 * later reads those values back, runs the matching buy and destroys this panel. When a coin-priced
 * buy throws InsufficientFundsException, buyRemainingCoins picks the smallest coin pack that
 * covers the shortfall and opens a panel offering it. cleanup closes the panel by unloading unused
 * assets and destroying this GameObject.
 */
using System;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using Soomla.Store;

public class PurchasePanelManager : MonoBehaviour
{
    GameObject unlockLevelsPanel;
    /// <summary>
    /// Holds the most recently created error panel; each error method overwrites it.
    /// </summary>
    GameObject errorPanel;
    GameObject buyRemainingCoinsPanel;
    private String type = String.Empty;
    private int value;

	// Use this for initialization
	void Start () {
	
	}

    /// <summary>
    /// A coin-priced item is bought only when the "jhulo_coins" balance is strictly greater than
    /// its price; otherwise the item is treated as a market purchase, which closes the panel on
    /// success or shows the error panel on a UnityException.
    /// </summary>
    private void buyVirtualGood(String itemId)
    {
        int virtualCurrency = -1;
        VirtualItem virtualGood = StoreInfo.GetItemByItemId(itemId);
        if (virtualGood is PurchasableVirtualItem)
        {
            PurchasableVirtualItem pvi = (PurchasableVirtualItem)virtualGood;

            PurchaseType purchaseType = pvi.PurchaseType;

            if (purchaseType is PurchaseWithVirtualItem)
            {
                PurchaseWithVirtualItem pwvi = (PurchaseWithVirtualItem)purchaseType;
                virtualCurrency = pwvi.Amount;
                int balance = StoreInventory.GetItemBalance("jhulo_coins");
                if (balance > virtualCurrency)
                {
                    StoreInventory.BuyItem(itemId);
                }
                else
                {
                    //this should never happen while using panel
                }
            }
            else  //IN APPS
            {
                MarketItem mi = ((PurchaseWithMarket)purchaseType).MarketItem;

                try
                {
                    StoreInventory.BuyItem(itemId);
                    cleanup();
                }
                catch (UnityException e)
                {
                    loadErrorPanel();
                }
            }

        }
    }

    /// <summary>
    /// Starts restoring market transactions, sets restoreInitiated on the GameManager and closes
    /// the panel; a UnityException skips both later steps and leaves the panel open.
    /// </summary>
    public void restore()
    {
        try
        {
            SoomlaStore.RestoreTransactions();
            Singleton<GameManager>.Instance.restoreInitiated = true;
            cleanup();
        }
        catch (UnityException e)
        {
        }
    }

    private void initiatePurchase()
    {
    }

    /// <summary>
    /// Buys the NO_ADS item only while its balance is zero or less; any positive balance shows the
    /// already-removed message instead.
    /// </summary>
    public void removeAds()
    {
        if (StoreInventory.GetItemBalance(OBVOVANAssets.NO_ADS.ItemId) <= 0)
        {
            Debug.Log("SOOMLA/UNITY wants to buy: " + OBVOVANAssets.NO_ADS.Name);
            try 
	        {
                StoreInventory.BuyItem(OBVOVANAssets.NO_ADS.ItemId);	
	        }
	        catch (UnityException e)
	        {
		        loadErrorPanel();	
	        }        
        }
        else
        {
            //ADS reset not possible
            adsRemoveAlreadyPurchased();
        }
    }

    public void cancelPurchase()
    {
        cleanup();
    }
	
	// Update is called once per frame
	public void Update () {
	
	}

    /// <summary>
    /// Only the six listed amounts map to an item; any other amount plays the click sound and does
    /// nothing more. Coin packs are bought with an empty second argument.
    /// </summary>
    public void buyCoinsPack(int coins)
    {
        Singleton<GameManager>.Instance.playButtonClick();
        String itemId = null;
        switch (coins)
        {
            case 200:
				itemId = "com.sybedor.swaybods.currency_pack_200";
                break;
            case 1000:
				itemId = "com.sybedor.swaybods.currency_pack_1000";
                break;
            case 2000:
				itemId = "com.sybedor.swaybods.currency_pack_2000";
                break;
            case 5000:
				itemId = "com.sybedor.swaybods.currency_pack_5000";
                break;
            case 20000:
				itemId = "com.sybedor.swaybods.currency_pack_20000";
                break;
            case 50000:
				itemId = "com.sybedor.swaybods.currency_pack_50000";
                break;
        }

        if (itemId != null)
        {
            try
            {
                StoreInventory.BuyItem(itemId, String.Empty);
            }
            catch (UnityException e)
            {
				loadErrorPanel();	
            }
        }
    }

    /// <summary>
    /// Counts 3, 5, 10, 20 and 30 map to life packs; a coin shortfall opens the remaining-coins
    /// offer instead of an error.
    /// </summary>
    public void buyLivesPack(int lives)
    {
        Singleton<GameManager>.Instance.playButtonClick();
        String itemId = null;
        switch (lives)
        {
            case 5:
				itemId = "5_lives_pack";
                break;
            case 10:
				itemId = "10_lives_pack";
                break;
            case 20:
				itemId = "20_lives_pack";
                break;
            case 30:
				itemId = "30_lives_pack";
                break;
			case 3:
				itemId = "3_lives_pack";
                break;
        }

        if (itemId != null)
        {
            try
            {
                StoreInventory.BuyItem(itemId);
            }
            catch (UnityException e)
            {
				loadErrorPanel();
            }
            catch (InsufficientFundsException e) 
	        {
                Debug.Log("InsufficientFundsException");
                buyRemainingCoins(itemId);
	        }
        }

    }
	
	/// <summary>
	/// The shortfall r, the coin price minus the balance, selects the smallest pack of at least r:
	/// a price of 450 with a balance of 100 gives r = 350, which falls in (200, 1000], so 1000 is
	/// offered. An r above 50000 leaves val at 0. An unknown item returns a price of -1, which
	/// takes the else branch.
	/// </summary>
	public void buyRemainingCoins(String itemId) {
		
		int val = 0;
		String displayMM = String.Empty;
		
		int coinsRequired = (int)GetAmountForItem(itemId);
		int curr = StoreInventory.GetItemBalance("jhulo_coins");
		if(curr < coinsRequired) {
			int r = coinsRequired - curr;
			if (r <= 200) {
				val = 200;
				displayMM = getPriceForItem("com.sybedor.swaybods.currency_pack_200");
			} else if(r <= 1000 && r > 200) {
				val = 1000;
				displayMM = getPriceForItem("com.sybedor.swaybods.currency_pack_1000");
			} else if(r <= 2000 && r > 1000) {
				val = 2000;
				displayMM = getPriceForItem("com.sybedor.swaybods.currency_pack_2000");
			} else if(r <= 5000 && r > 2000) {
				val = 5000;
				displayMM = getPriceForItem("com.sybedor.swaybods.currency_pack_5000");
			} else if(r <= 20000 && r > 5000) {
				val = 20000;
				displayMM = getPriceForItem("com.sybedor.swaybods.currency_pack_20000");
			} else if(r <= 50000 && r > 20000) {
				val = 50000;
				displayMM = getPriceForItem("com.sybedor.swaybods.currency_pack_50000");
			}
			createbuyRemainingCoinsPanel(val);
		} else {
			Debug.Log("This shud never happen");
		}
		
	}
	
	/// <summary>
	/// Sends the coin amount to the prefab's TheStart through SendMessage, then parents it to this
	/// panel's parent with worldPositionStays false, so it keeps its prefab layout and outlives
	/// this panel's cleanup.
	/// </summary>
	public void createbuyRemainingCoinsPanel(int coinsRequired) {
        buyRemainingCoinsPanel = Instantiate(Resources.Load("levels/PurchaseRemaningCoinsPanel", typeof(GameObject))) as GameObject;
        if (!buyRemainingCoinsPanel)
        {
            Debug.Log("PurchaseRemaningCoinsPanel NOT created");
        }
        else
        {
            buyRemainingCoinsPanel.SendMessage("TheStart", coinsRequired);
            buyRemainingCoinsPanel.transform.SetParent (this.transform.parent, false);
        }
	}
	
    /// <summary>
    /// Returns the coin amount for items priced in virtual currency, the market price in micros for
    /// market items (0.99 becomes 990000), and -1 for an item that is not purchasable.
    /// </summary>
    public long GetAmountForItem(string itemID)
    {
        long returnValue = -1;

        VirtualItem virtualGood = StoreInfo.GetItemByItemId(itemID);
        if (virtualGood is PurchasableVirtualItem)
        {
            PurchasableVirtualItem pvi = (PurchasableVirtualItem)virtualGood;
            PurchaseType purchaseType = pvi.PurchaseType;

            if (purchaseType is PurchaseWithVirtualItem)
            {
                PurchaseWithVirtualItem pwvi = (PurchaseWithVirtualItem)purchaseType;
                returnValue = pwvi.Amount;
            }
            else
            {
                MarketItem mi = ((PurchaseWithMarket)purchaseType).MarketItem;
                returnValue = mi.MarketPriceMicros;
            }
        }
        return returnValue;
    }

    /// <summary>
    /// Builds the text of a market item's price. The casts assume a market-priced item. It prefers
    /// the localized price string and falls back to Price formatted as "0.00", for example 1.99.
    /// </summary>
    public string getPriceForItem(String itemid)
    {
        VirtualItem i = StoreInfo.GetItemByItemId(itemid);
        PurchasableVirtualItem pvi = (PurchasableVirtualItem)i;
        PurchaseType pt = pvi.PurchaseType;
        MarketItem mi = ((PurchaseWithMarket)pt).MarketItem;
        
        string price = mi.MarketPriceAndCurrency;
        if (string.IsNullOrEmpty(price))
        {
            price = mi.Price.ToString("0.00");
        }

        string isocode = mi.MarketCurrencyCode;

        // When a currency code is present, it is prefixed if the price text lacks it: code "EUR"
        // with price "1.99" gives "EUR 1.99". A null code returns the price unchanged.
        string final = isocode;
        string toDisplay = "$0.99";
        if (final != null)
        {
            toDisplay = price;
            if (!toDisplay.Contains(final))
            {
                toDisplay = final + " " + price;
            }

            toDisplay = toDisplay.Trim();
            // When the code has length 0, the trimmed text gets a "$" prefix only if it equals one
            // of the six listed prices.
            if (final.Length == 0)
            {
                if (toDisplay.CompareTo("1.99") == 0 || toDisplay.CompareTo("2.99") == 0 || toDisplay.CompareTo("4.99") == 0 || toDisplay.CompareTo("6.99") == 0 || toDisplay.CompareTo("20.99") == 0 || toDisplay.CompareTo("30.99") == 0)
                    toDisplay = "$" + price;
            }
        }
        else
        {
            toDisplay = price;
        }
        return toDisplay;
    }

    /// <summary>
    /// The success panel opens right after BuyItem returns. Count 1 maps to the single "skips"
    /// item, and unlisted counts do nothing after the click sound.
    /// </summary>
    public void buySkipsPack(int skips)
    {
        Singleton<GameManager>.Instance.playButtonClick();
        String itemId = null;
        String stext = String.Empty;
        switch (skips)
        {
            case 3:
                //3 Skips - SKIPS
                itemId = "3_skips_pack";
                stext = "a pack of 3 skips";
                break;
            case 5:
                //5 Skips - SKIPS
                itemId = "5_skips_pack";
                stext = "a pack of 5 skips";
                break;
            case 10:
                //10 Skips - SKIPS
                itemId = "10_skips_pack";
                stext = "a pack of 10 skips";
                break;
            case 1:
                //1 Skip - SKIPS
                itemId = "skips";
                stext = "1 skip";
                break;
        }

        if (itemId != null)
        {
            try
            {
                StoreInventory.BuyItem(itemId);
                String msgValue = "Your purchase of " + stext + " was successful!";
                loadPurchaseSuccessPanel(msgValue);
            }
            catch (UnityException e)
            {
				loadErrorPanel();
            }
            catch (InsufficientFundsException e)
            {
                buyRemainingCoins(itemId);
            }
        }
    }

    /// <summary>
    /// Runs the purchase recorded by the last Confirm call. An unmatched type buys nothing, but
    /// cleanup still closes the panel. Panels opened by the buy are parented to this panel's
    /// parent, so they stay after this object is destroyed.
    /// </summary>
    public void buyInApps()
    {
        String itemType = Singleton<GameManager>.Instance.purchaseItemType;
        int itemValue = Singleton<GameManager>.Instance.purchaseItemValue;

        if (string.Compare(itemType, "snails") == 0)         //Snails
        {
            buySnailsPack(itemValue);
        }

        if (string.Compare(itemType, "boosters") == 0)         //Boosters
        {
            buyBoostersPack(itemValue);
        }

        if (string.Compare(itemType, "skips") == 0)		//Skips
        {
            buySkipsPack(itemValue);
        }
        cleanup();
    }

    /// <summary>
    /// Records the type and count on the GameManager before the switch, so even an unlisted count
    /// is stored. No purchase happens here; buyInApps performs it later from the recorded values.
    /// </summary>
    public void buySkipsPackConfirm(int skips)
    {
        Singleton<GameManager>.Instance.playButtonClick();
        String itemId = null;
        String stext = String.Empty;
        //For buyInApps
        Singleton<GameManager>.Instance.purchaseItemType = "skips";
        Singleton<GameManager>.Instance.purchaseItemValue = skips;
        switch (skips)
        {
            case 3:
                //3 Skips - SKIPS
                itemId = "3_skips_pack";
                stext = "a pack of 3 skips";
                break;
            case 5:
                //5 Skips - SKIPS
                itemId = "5_skips_pack";
                stext = "a pack of 5 skips";
                break;
            case 10:
                //10 Skips - SKIPS
                itemId = "10_skips_pack";
                stext = "a pack of 10 skips";
                break;
            case 1:
                //1 Skip - SKIPS
                itemId = "skips";
                stext = "1 skip";
                break;
        }

        if (itemId != null)
        {
            try
            {
                String msgValue1 = "Would you like to purchase " + stext + " ?";
                loadPurchaseConfirmPanel(msgValue1);
            }
            catch (UnityException e)
            {
				loadErrorPanel();
            }
            catch (InsufficientFundsException e)
            {
                buyRemainingCoins(itemId);
            }
        }
    }

    /// <summary>
    /// Uses the same flow as buySkipsPack, with booster item ids and "shield" wording in the
    /// success message.
    /// </summary>
    public void buyBoostersPack(int boosters)
    {
        Singleton<GameManager>.Instance.playButtonClick();
        String itemId = null;
        String stext = String.Empty;
        switch (boosters)
        {
            case 3:
                //3 Boosters - BOOSTERS
                itemId = "3_boosters_pack";
                stext = "a pack of 3 shields";
                break;
            case 5:
                //5 Boosters - BOOSTERS
                itemId = "5_boosters_pack";
                stext = "a pack of 5 shields";
                break;
            case 10:
                //10 Boosters - BOOSTERS
                itemId = "10_boosters_pack";
                stext = "a pack of 10 shields";
                break;
            case 1:
                //1 Boosters - BOOSTERS
                itemId = "boosters";
                stext = "1 shield";
                break;
        }

        if (itemId != null)
        {
            try
            {
                StoreInventory.BuyItem(itemId);
                String msgValue = "Your purchase of " + stext + " was successful!";
                loadPurchaseSuccessPanel(msgValue);
            }
            catch (UnityException e)
            {
				loadErrorPanel();
            }
            catch (InsufficientFundsException e) 
	        {
                buyRemainingCoins(itemId);
	        }
        }
    }

    /// <summary>
    /// Records "boosters" and the count for buyInApps, then asks for confirmation only.
    /// </summary>
    public void buyBoostersPackConfirm(int boosters)
    {
        Singleton<GameManager>.Instance.playButtonClick();
        String itemId = null;
        String stext = String.Empty;
        //For buyInApps
        Singleton<GameManager>.Instance.purchaseItemType = "boosters";
        Singleton<GameManager>.Instance.purchaseItemValue = boosters;
        switch (boosters)
        {
            case 3:
                //3 Boosters - BOOSTERS
                itemId = "3_boosters_pack";
                stext = "a pack of 3 shields";
                break;
            case 5:
                //5 Boosters - BOOSTERS
                itemId = "5_boosters_pack";
                stext = "a pack of 5 shields";
                break;
            case 10:
                //10 Boosters - BOOSTERS
                itemId = "10_boosters_pack";
                stext = "a pack of 10 shields";
                break;
            case 1:
                //1 Boosters - BOOSTERS
                itemId = "boosters";
                stext = "1 shield";
                break;
        }

        if (itemId != null)
        {
            try
            {
                String msgValue1 = "Would you like to purchase " + stext + " ?";
                loadPurchaseConfirmPanel(msgValue1);
            }
            catch (UnityException e)
            {
				loadErrorPanel();
            }
            catch (InsufficientFundsException e) 
	        {
                buyRemainingCoins(itemId);
	        }
        }
    }

    /// <summary>
    /// Uses the same flow as buySkipsPack, with snail item ids and the "snail" message text.
    /// </summary>
    public void buySnailsPack(int snails)
    {
        Singleton<GameManager>.Instance.playButtonClick();
        String itemId = null;
        String stext = String.Empty;
        switch (snails)
        {
            case 3:
                //3 Snails - SNAILS
                itemId = "3_snails_pack";
                stext = "a pack of 3 snails";
                break;
            case 5:
                //5 Snails - SNAILS
                itemId = "5_snails_pack";
                stext = "a pack of 5 snails";
                break;
            case 10:
                //10 Snails - SNAILS
                itemId = "10_snails_pack";
                stext = "a pack of 10 snails";
                break;
            case 1:
                //1 Snails - SNAILS
                itemId = "snails";
                stext = "1 snail";
                break;
        }

        if (itemId != null)
        {
            try
            {
                StoreInventory.BuyItem(itemId);
                String msgValue = "Your purchase of " + stext + " was successful!";
                loadPurchaseSuccessPanel(msgValue);
            }
            catch (UnityException e)
            {
				loadErrorPanel();
            }
            catch (InsufficientFundsException e) 
	        {
                buyRemainingCoins(itemId);
	        }
        }
    }

    /// <summary>
    /// Records "snails" and the count for buyInApps, then shows only the confirm panel.
    /// </summary>
    public void buySnailsPackConfirm(int snails)
    {
        Singleton<GameManager>.Instance.playButtonClick();
        String itemId = null;
        String stext = String.Empty;
        //For buyInApps
        Singleton<GameManager>.Instance.purchaseItemType = "snails";
        Singleton<GameManager>.Instance.purchaseItemValue = snails;
        switch (snails)
        {
            case 3:
                //3 Snails - SNAILS
                itemId = "3_snails_pack";
                stext = "a pack of 3 snails";
                break;
            case 5:
                //5 Snails - SNAILS
                itemId = "5_snails_pack";
                stext = "a pack of 5 snails";
                break;
            case 10:
                //10 Snails - SNAILS
                itemId = "10_snails_pack";
                stext = "a pack of 10 snails";
                break;
            case 1:
                //1 Snails - SNAILS
                itemId = "snails";
                stext = "1 snail";
                break;
        }

        if (itemId != null)
        {
            try
            {
                String msgValue = "Would you like to purchase " + stext + " ?";
                loadPurchaseConfirmPanel(msgValue);
            }
            catch (UnityException e)
            {
				loadErrorPanel();
            }
            catch (InsufficientFundsException e) 
	        {
                buyRemainingCoins(itemId);
	        }
        }
    }

    /// <summary>
    /// Unity defers Destroy until the end of the current frame, so code that runs after cleanup in
    /// the same call still executes.
    /// </summary>
    private void cleanup() {                                            //Called by cancel button in purchase panel
        Resources.UnloadUnusedAssets();
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Shows an error panel with the already-removed message and leaves this panel open, unlike the
    /// two methods below, which also call cleanup.
    /// </summary>
    private void adsRemoveAlreadyPurchased()
    {
        errorPanel = Instantiate(Resources.Load("levels/ErrorPanel", typeof(GameObject))) as GameObject;
        if (!errorPanel)
        {
            Debug.Log("errorPanel NOT created");
        }
        else
        {
            errorPanel.SendMessage("TheStart", "Ads have already been removed");
            errorPanel.transform.SetParent(this.transform.parent, false);
        }
    }

    /// <summary>
    /// Shows the given message in an error panel, then closes this panel.
    /// </summary>
    private void purchaseAlreadyRestored(string msg)
    {
        errorPanel = Instantiate(Resources.Load("levels/ErrorPanel", typeof(GameObject))) as GameObject;
        if (!errorPanel)
        {
            Debug.Log("errorPanel NOT created");
        }
        else
        {
            errorPanel.SendMessage("TheStart", msg);
            errorPanel.transform.SetParent(this.transform.parent, false);
        }
        cleanup();
    }

    /// <summary>
    /// Shows the already-unlocked message, then closes this panel.
    /// </summary>
    private void levelsAlreadyPurchased()
    {
        errorPanel = Instantiate(Resources.Load("levels/ErrorPanel", typeof(GameObject))) as GameObject;
        if (!errorPanel)
        {
            Debug.Log("errorPanel NOT created");
        }
        else
        {
            errorPanel.SendMessage("TheStart", "Additional 50 Levels have already been unlocked");
            errorPanel.transform.SetParent(this.transform.parent, false);
        }
        cleanup();
    }

    /// <summary>
    /// Passes the message to the panel's TheStart and parents the panel beside this one; a failed
    /// load only logs.
    /// </summary>
    private void loadPurchaseSuccessPanel(string msg)
    {
        GameObject purchaseSuccessfulPanel;
        purchaseSuccessfulPanel = Instantiate(Resources.Load("levels/PurchaseSuccessfulPanel", typeof(GameObject))) as GameObject;
        if (!purchaseSuccessfulPanel)
        {
            Debug.Log("purchasePanel NOT created");
        }
        else
        {
            purchaseSuccessfulPanel.SendMessage("TheStart", msg);
            purchaseSuccessfulPanel.transform.SetParent(this.transform.parent, false);
        }
    }

    private void loadPurchaseConfirmPanel(String msg)
    {
        GameObject purchaseConfirmPanel;
        purchaseConfirmPanel = Instantiate(Resources.Load("levels/PurchaseConfirmPanel", typeof(GameObject))) as GameObject;
        if (!purchaseConfirmPanel)
        {
            Debug.Log("purchaseConfirmPanel NOT created");
        }
        else
        {
            purchaseConfirmPanel.SendMessage("TheStart", msg);
            purchaseConfirmPanel.transform.SetParent(this.transform.parent, false);
        }
    }

    /// <summary>
    /// Shows a generic retry message; this panel stays open so the user can try again.
    /// </summary>
    private void loadErrorPanel()
    {
        errorPanel = Instantiate(Resources.Load("levels/ErrorPanel", typeof(GameObject))) as GameObject;
        if (!errorPanel)
        {
            Debug.Log("errorPanel NOT created");
        }
        else
        {
            errorPanel.SendMessage("TheStart", "Oops! Something went wrong. Please try again");
            errorPanel.transform.SetParent(this.transform.parent, false);
        }
    }
	
	public void unlockLevels() {
	}
}
