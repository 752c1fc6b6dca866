/*
 * Drives the store panel. On start it pauses background music, shows the sub-panel for the
 * category held by the GameManager singleton, and fills balance and price labels from the Soomla
 * store inventory. While the store reports it is initialized, balance labels are refreshed every
 * frame. If the store was not ready when init ran, Update repeats that setup later and sets
 * initComplete. Category buttons swap the visible panel and fill pack prices, and the back button
 * returns to the overall panel or slides the panel out and unloads the shopping scene. Destroying
 * the panel resets the selected category and may resume game music.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using _Enums;
using _Constants;
using UnityEngine.UI;
using Soomla.Store;

public class ShopPanelManager : MonoBehaviour
{
    /// <summary>
    /// Roots of the five sub-panels; init, the deferred setup in Update and each button handler
    /// leave just one of them active.
    /// </summary>
    public GameObject shopoverall;
    public GameObject snails;
    public GameObject coins;
    public GameObject skips;
    public GameObject shields;

    public Text title;

    /// <summary>
    /// The snail, shield and skip labels without the Top suffix show + when the balance is zero or
    /// below, while the matching Top labels always show the raw number.
    /// </summary>
    public Text coinsAvailable;
    public Text livesAvailable;
    public Text skipsAvailable;
    public Text snailsAvailable;
    public Text shieldsAvailable;

    public Text skipsAvailableTop;
    public Text snailsAvailableTop;
    public Text shieldsAvailableTop;

    /// <summary>
    /// Coin pack labels get formatted market price strings from coinsPressed; the skip, snail and
    /// shield pack labels below get raw amounts from GetAmountForItem.
    /// </summary>
    public Text coinsPack200Price;
    public Text coinsPack1000Price;
    public Text coinsPack2000Price;
    public Text coinsPack5000Price;
    public Text coinsPack20000Price;
    public Text coinsPack50000Price;

    public Text skipsPackPrice_1;
    public Text skipsPackPrice_3;
    public Text skipsPackPrice_5;
    public Text skipsPackPrice_10;

    public Text snailsPackPrice_1;
    public Text snailsPackPrice_3;
    public Text snailsPackPrice_5;
    public Text snailsPackPrice_10;

    public Text shieldsPackPrice_1;
    public Text shieldsPackPrice_3;
    public Text shieldsPackPrice_5;
    public Text shieldsPackPrice_10;

    public Text adRemovePrice;

    public GameObject removeAds;

    /// <summary>
    /// Set once the store-dependent part of setup has run, so the deferred block in Update runs at
    /// most once and never after init has already finished it.
    /// </summary>
    bool initComplete = false;

	// Use this for initialization
	void Start () {
        // Pauses background music with the given value; OnDestroy resumes it only when the play
        // scene is loaded.
        Singleton<GameManager>.Instance.pauseBackMusic(1.07f);
        init();
        // Slides the panel in from x = -700 over 0.7 s; hideShoppingPanel moves it back to the
        // same x when closing.
        iTween.MoveFrom(this.gameObject, iTween.Hash("x", -700f, "time", 0.7f));
    }

    public void init()
    {
        // Nothing is shown or filled unless all five panels are assigned. initComplete then stays
        // false, and Update later does the store part once the store is initialized.
        if (snails != null && shields != null && coins != null && shopoverall != null && skips != null)
        {
            if (snails != null)
            {
                snails.active = false;
            }
            if (coins != null)
            {
                coins.active = false;
            }
            if (skips != null)
            {
                skips.active = false;
            }
            if (shields != null)
            {
                shields.active = false;
            }
            if (shopoverall != null)
            {
                shopoverall.active = false;
            }
            // Any category value without its own case, including SHOPOVERALL which OnDestroy
            // restores, falls through to the overall panel.
            switch (Singleton<GameManager>.Instance.categorySelected)
            {
                case ShopCategorySelected.COINS:
                    coins.active = true;
                    break;
                case ShopCategorySelected.SKIPS:
                    skips.active = true;
                    break;
                case ShopCategorySelected.SHIELDS:
                    shields.active = true;
                    break;
                case ShopCategorySelected.SNAILS:
                    snails.active = true;
                    break;
                default:
                    shopoverall.active = true;
                    break;
            }
            // Opening straight onto a category shows its panel under the STORE title, since only
            // the pressed handlers set category titles and fill pack prices.
            title.text = "STORE";
            // Balances and prices need the initialized store. Without it, this part is skipped and
            // initComplete stays false, so Update repeats it once the flag turns true.
            if (Singleton<GameManager>.Instance.storeInitialized)
            {
                // The coin label reads the currency balance, and the shield labels read the item
                // called boosters.
                int balance = StoreInventory.GetItemBalance("jhulo_coins");
                coinsAvailable.text = balance.ToString();

                int snailbalance = StoreInventory.GetItemBalance("snails");
                snailsAvailableTop.text = snailbalance.ToString();
                // Example: a balance of 3 shows 3 on both labels; a balance of 0 shows 0 on the
                // Top label and + on the button label.
                if (snailbalance > 0)
                {
                    snailsAvailable.text = snailbalance.ToString();
                }
                else
                {
                    snailsAvailable.text = "+";
                }

                int boosterbalance = StoreInventory.GetItemBalance("boosters");
                shieldsAvailableTop.text = boosterbalance.ToString();
                if (boosterbalance > 0)
                {
                    shieldsAvailable.text = boosterbalance.ToString();
                }
                else
                {
                    shieldsAvailable.text = "+";
                }

                int skipsbalance = StoreInventory.GetItemBalance("skips");
                skipsAvailableTop.text = skipsbalance.ToString();
                if (skipsbalance > 0)
                {
                    skipsAvailable.text = skipsbalance.ToString();
                }
                else
                {
                    skipsAvailable.text = "+";
                }

                adRemovePrice.text = getPriceForItem("NO_ADS");
                // If the ad-removal item is owned (balance above zero), the button image is tinted
                // white at alpha 100 of 255, making it look dimmed.
                if (StoreInventory.GetItemBalance(OBVOVANAssets.NO_ADS.ItemId) > 0)
                {
                    removeAds.GetComponent<Image>().color = new Color32(255, 255, 255, 100);
                }
                initComplete = true;
            }
        }
    }

    /// <summary>
    /// Returns an item's cost as text. An item bought with another virtual item gives that item's
    /// amount. Any other purchase type is read as a market purchase and gives the price in micros.
    /// Anything that is not a PurchasableVirtualItem gives -1. Example: 50 coins gives "50"; a
    /// market price of 0.99 gives "990000".
    /// </summary>
    public string GetAmountForItem(string itemID)
    {
        long amount = -1;

        VirtualItem vi = StoreInfo.GetItemByItemId(itemID);
        if (vi is PurchasableVirtualItem)
        {
            var pvi = (PurchasableVirtualItem)vi;
            var pt = pvi.PurchaseType;
            if (pt is PurchaseWithVirtualItem)
            {
                var pvit = (PurchaseWithVirtualItem)pt;
                amount = pvit.Amount;
            }
            else
            {
                var price = ((PurchaseWithMarket)pt).MarketItem;
                amount = price.MarketPriceMicros;
            }
        }
        return amount.ToString();
    }

    /// <summary>
    /// Builds a display price from the market item: the store's localized price string, or the raw
    /// price with two decimals if that string is empty. The currency code is prefixed when the code
    /// is non-null and not already in the text. The casts assume a PurchasableVirtualItem bought
    /// through the market.
    /// </summary>
    private string getPriceForItem(string itemid)
    {
        var vi = StoreInfo.GetItemByItemId(itemid);
        var pvi = (PurchasableVirtualItem)vi;
        var pt = pvi.PurchaseType;
        var price = ((PurchaseWithMarket)pt).MarketItem;
        string priceToShow = price.MarketPriceAndCurrency;
        if (string.IsNullOrEmpty(priceToShow))
        {
            // Uses the current culture's number format; example: a price of 1.5 becomes "1.50".
            priceToShow = price.Price.ToString("0.00");
        }
        string currencyToShow = price.MarketCurrencyCode;
        string priceText;
        if (currencyToShow != null)
        {
            priceText = priceToShow;
            // Example: code USD with text "$0.99" gives "USD $0.99", while text "USD 0.99" already
            // contains the code and stays as is.
            if (!priceText.Contains(currencyToShow))
            {
                priceText = currencyToShow + " " + priceToShow;
            }
            priceText = priceText.Trim();
            // With an empty code, Contains is true for any text, so nothing is prefixed. The
            // listed bare values then get a dollar sign, e.g. "0.99" becomes "$0.99", while any
            // other bare number is shown with no symbol.
            if (currencyToShow.Length == 0)
            {
                if (priceText.CompareTo("1.99") == 0 ||
                    priceText.CompareTo("2.99") == 0 ||
                    priceText.CompareTo("4.99") == 0 ||
                    priceText.CompareTo("6.99") == 0 ||
                    priceText.CompareTo("0.99") == 0 ||
                    priceText.CompareTo("20.99") == 0 ||
                    priceText.CompareTo("30.99") == 0)
                {
                    priceText = "$" + priceToShow;
                }
            }
        }
        else
        {
            // A null currency code leaves the price text as it is, without trimming.
            priceText = priceToShow;
        }
        return priceText;
    }

	// Update is called once per frame
	void Update () {
        // Repeats init's balance-label logic every frame while the store is initialized, so
        // balances changed while the panel is open appear without reopening it.
        if (Singleton<GameManager>.Instance.storeInitialized)
        {
            int balance = StoreInventory.GetItemBalance("jhulo_coins");
                coinsAvailable.text = balance.ToString();

                int snailbalance = StoreInventory.GetItemBalance("snails");
                snailsAvailableTop.text = snailbalance.ToString();
                if (snailbalance > 0)
                {
                    snailsAvailable.text = snailbalance.ToString();
                }
                else
                {
                    snailsAvailable.text = "+";
                }

                int boosterbalance = StoreInventory.GetItemBalance("boosters");
                shieldsAvailableTop.text = boosterbalance.ToString();
                if (boosterbalance > 0)
                {
                    shieldsAvailable.text = boosterbalance.ToString();
                }
                else
                {
                    shieldsAvailable.text = "+";
                }

                int skipsbalance = StoreInventory.GetItemBalance("skips");
                skipsAvailableTop.text = skipsbalance.ToString();
                if (skipsbalance > 0)
                {
                    skipsAvailable.text = skipsbalance.ToString();
                }
                else
                {
                    skipsAvailable.text = "+";
                }
        }
        // Runs the panel setup once the store is ready if init ran before that; unlike init, it
        // marks setup complete even when a panel is missing.
        if (!initComplete && Singleton<GameManager>.Instance.storeInitialized)
        {
            if (snails != null && shields != null && coins != null && shopoverall != null && skips != null)
            {
                if (snails != null)
                {
                    snails.active = false;
                }
                if (coins != null)
                {
                    coins.active = false;
                }
                if (skips != null)
                {
                    skips.active = false;
                }
                if (shields != null)
                {
                    shields.active = false;
                }
                if (shopoverall != null)
                {
                    shopoverall.active = false;
                }
                switch (Singleton<GameManager>.Instance.categorySelected)
                {
                    case ShopCategorySelected.COINS:
                        coins.active = true;
                        break;
                    case ShopCategorySelected.SKIPS:
                        skips.active = true;
                        break;
                    case ShopCategorySelected.SHIELDS:
                        shields.active = true;
                        break;
                    case ShopCategorySelected.SNAILS:
                        snails.active = true;
                        break;
                    default:
                        shopoverall.active = true;
                        break;
                }
            }
            // The ad price and the owned-item dimming run here even when the panel switch above
            // was skipped.
            adRemovePrice.text = getPriceForItem("NO_ADS");
            if (StoreInventory.GetItemBalance(OBVOVANAssets.NO_ADS.ItemId) > 0)
            {
                removeAds.GetComponent<Image>().color = new Color32(255, 255, 255, 100);
            }

            initComplete = true;
        }
	}

    /// <summary>
    /// Restores SHOPOVERALL so the next opening starts on the overall panel. Music resumes only
    /// when a scene named PLAYSCENE is valid and loaded, and GetSceneByName returns an invalid
    /// scene when none by that name is loaded.
    /// </summary>
    private void OnDestroy()
    {
        Singleton<GameManager>.Instance.categorySelected = ShopCategorySelected.SHOPOVERALL;
        Scene aScene = SceneManager.GetSceneByName("PLAYSCENE");
        if (aScene.IsValid())
        {
            if (aScene.isLoaded)
            {
                Singleton<GameManager>.Instance.resumeBackMusic();
            }
        }
    }

    /// <summary>
    /// Each press refills the six coin price labels with formatted market prices, unlike the other
    /// categories, which show raw amounts.
    /// </summary>
    public void coinsPressed()
    {
        Singleton<GameManager>.Instance.playButtonClick();
        shopoverall.active = false;
        snails.active = false;
        shields.active = false;
        skips.active = false;
        title.text = "COINS";
        coins.active = true;

        coinsPack200Price.text = getPriceForItem("com.sybedor.swaybods.currency_pack_200");
        coinsPack1000Price.text = getPriceForItem("com.sybedor.swaybods.currency_pack_1000");
        coinsPack2000Price.text = getPriceForItem("com.sybedor.swaybods.currency_pack_2000");
        coinsPack5000Price.text = getPriceForItem("com.sybedor.swaybods.currency_pack_5000");
        coinsPack20000Price.text = getPriceForItem("com.sybedor.swaybods.currency_pack_20000");
        coinsPack50000Price.text = getPriceForItem("com.sybedor.swaybods.currency_pack_50000");
    }

    /// <summary>
    /// The single-snail label uses the base snails item and the others use pack items, each shown
    /// as a virtual-currency amount or market micros.
    /// </summary>
    public void snailsPressed()
    {
        Singleton<GameManager>.Instance.playButtonClick();
        shopoverall.active = false;
        coins.active = false;
        shields.active = false;
        skips.active = false;
        title.text = "SNAILS";
        snails.active = true;

        snailsPackPrice_1.text = GetAmountForItem("snails");
        snailsPackPrice_3.text = GetAmountForItem("3_snails_pack");
        snailsPackPrice_5.text = GetAmountForItem("5_snails_pack");
        snailsPackPrice_10.text = GetAmountForItem("10_snails_pack");

    }

    /// <summary>
    /// Same pattern as snailsPressed, using the skips item and skip pack IDs.
    /// </summary>
    public void skipsPressed()
    {
        Singleton<GameManager>.Instance.playButtonClick();
        shopoverall.active = false;
        snails.active = false;
        shields.active = false;
        coins.active = false;
        title.text = "SKIPS";
        skips.active = true;

        skipsPackPrice_1.text = GetAmountForItem("skips");
        skipsPackPrice_3.text = GetAmountForItem("3_skips_pack");
        skipsPackPrice_5.text = GetAmountForItem("5_skips_pack");
        skipsPackPrice_10.text = GetAmountForItem("10_skips_pack");
    }

    /// <summary>
    /// Same pattern for shields, whose labels read the boosters item and booster pack IDs.
    /// </summary>
    public void shieldsPressed()
    {
        Singleton<GameManager>.Instance.playButtonClick();
        shopoverall.active = false;
        snails.active = false;
        coins.active = false;
        skips.active = false;
        title.text = "SHIELDS";
        shields.active = true;

        shieldsPackPrice_1.text = GetAmountForItem("boosters");
        shieldsPackPrice_3.text = GetAmountForItem("3_boosters_pack");
        shieldsPackPrice_5.text = GetAmountForItem("5_boosters_pack");
        shieldsPackPrice_10.text = GetAmountForItem("10_boosters_pack");
    }

    /// <summary>
    /// Starts a 0.7 s slide back to x = -700 and unloads the scene after 0.2 s, while that slide is
    /// still running.
    /// </summary>
    public void hideShoppingPanel()
    {
        iTween.MoveTo(this.gameObject, iTween.Hash("x", -700f, "time", 0.7f));
        // Invoke looks the method up by this name, so renaming unloadShoppingScene needs this
        // string changed too.
        Invoke("unloadShoppingScene", 0.2f);
    }

    /// <summary>
    /// Clears showAllShoppingItems, which backButtonPressed checks to choose between returning to
    /// the overall panel and closing the store.
    /// </summary>
    private void unloadShoppingScene()
    {
        SceneManager.UnloadScene("SHOPPINGSCENE");
        Singleton<GameManager>.Instance.showAllShoppingItems = false;
    }

    /// <summary>
    /// Back from the overall panel closes the store. Back from a category returns to the overall
    /// panel when showAllShoppingItems is set and closes the store otherwise. Example: opened on
    /// coins with the flag false, back closes the store.
    /// </summary>
    public void backButtonPressed()
    {
        Singleton<GameManager>.Instance.playButtonClick();
        if (shopoverall.active)
        {
            hideShoppingPanel();
        }
        else
        {
            if (!Singleton<GameManager>.Instance.showAllShoppingItems)
            {
                hideShoppingPanel();
            }
            else
            {
                // Only the category panels that are currently active are switched off before the
                // overall panel is shown.
                if (snails.active)
                {
                    snails.active = false;
                }
                if (coins.active)
                {
                    coins.active = false;
                }
                if (skips.active)
                {
                    skips.active = false;
                }
                if (shields.active)
                {
                    shields.active = false;
                }
                shopoverall.active = true;
                title.text = "STORE";
            }
        }
    }
}
