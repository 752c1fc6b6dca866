/*
 * Drives a popup that offers a coin pack when the player lacks coins. TheStart records the pack
 * size and fills in the price and message texts. buyCoins passes that size to
 * PurchasePanelManager, and then the popup destroys itself. TheStart must run before buyCoins, or
 * the stored amount is still 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseRemainingCoinsPanel : MonoBehaviour
{
    public Sprite coins200, coins1000, coins2000, coins5000, coins20000, coins50000;
    private int coinsToBeBought;
    public Text coinsPriceDisplay, coinsRequiredDisplay;

    public PurchasePanelManager purchaseMgr;
    
    /// <summary>
    /// Only 200, 1000, 2000, 5000, 20000 and 50000 match a case. Any other amount leaves the price
    /// text empty and the sprite at coins200, but the message still shows the amount. For example,
    /// 5000 picks coins5000, asks for the currency_pack_5000 price and shows Purchase remaining
    /// 5000 coins.
    /// </summary>
    private void TheStart(int coins)
    {
        Sprite spriteForCoins = coins200;
        coinsToBeBought = coins;
        string priceForItem = string.Empty;
        // These product id literals must stay identical to the coin pack constants in OBVOVANAssets,
        // or no price is found.
        switch (coins)
        {
            case 200:
                spriteForCoins = coins200;
                priceForItem = purchaseMgr.getPriceForItem("com.sybedor.swaybods.currency_pack_200");
                break;
            case 1000:
                spriteForCoins = coins1000;
                priceForItem = purchaseMgr.getPriceForItem("com.sybedor.swaybods.currency_pack_1000");
                break;
            case 2000:
                spriteForCoins = coins2000;
                priceForItem = purchaseMgr.getPriceForItem("com.sybedor.swaybods.currency_pack_2000");
                break;
            case 5000:
                spriteForCoins = coins5000;
                priceForItem = purchaseMgr.getPriceForItem("com.sybedor.swaybods.currency_pack_5000");
                break;
            case 20000:
                spriteForCoins = coins20000;
                priceForItem = purchaseMgr.getPriceForItem("com.sybedor.swaybods.currency_pack_20000");
                break;
            case 50000:
                spriteForCoins = coins50000;
                priceForItem = purchaseMgr.getPriceForItem("com.sybedor.swaybods.currency_pack_50000");
                break;
        }
        Debug.Log("coins = " + coins);
        Debug.Log("spriteForCoins = " + spriteForCoins);
        coinsPriceDisplay.text = priceForItem;
        coinsRequiredDisplay.text = "Insufficient coins! Purchase remaining " + coins + "  coins?";
    }

    public void buyCoins()
    {
        purchaseMgr.buyCoinsPack(coinsToBeBought);
        // The purchase call comes first, so the request is handed off before the panel is torn
        // down.
        cleanup();
    }

    public void cleanup()
    {
        Destroy(gameObject);
        // Frees assets that are no longer referenced once the popup is gone, such as its sprites
        // if nothing else holds them.
        Resources.UnloadUnusedAssets();
    }
}
