/*
 * Defines the game's store catalogue for Soomla: one coin currency, six coin packs bought with
 * real money, a lifetime no-ads item bought through the market, and single-use lives, snails,
 * boosters and skips, each with packs priced in coins. The string constants tie the objects
 * together. Every pack names the good it fills by item id, and every coin price names the currency
 * by item id, so a mismatched string breaks the link. The static objects are built once, when the
 * class is first used. The IStoreAssets methods return those same shared objects in a new array on
 * each call.
 */
using Soomla.Store;
using UnityEngine;

/// <summary>
/// Only the interface methods are instance members, so every instance hands out the same static
/// objects.
/// </summary>
public class OBVOVANAssets : IStoreAssets
{
    /** Static Final Members **/
    public const string JHULO_CURRENCY_ITEM_ID = "jhulo_coins";

    /// <summary>
    /// Each coin pack uses one string as both its store item id and its market product id.
    /// PurchaseRemainingCoinsPanel repeats these literals when it looks up prices.
    /// </summary>
    public const string TWOHUNDCOINS_PACK_PRODUCT_ID = "com.sybedor.swaybods.currency_pack_200";
    public const string THOUSANDCOINS_PACK_PRODUCT_ID = "com.sybedor.swaybods.currency_pack_1000";
    public const string TWOTHOUSANDCOINS_PACK_PRODUCT_ID = "com.sybedor.swaybods.currency_pack_2000";
    public const string FIVETHOUSANDCOINS_PACK_PRODUCT_ID = "com.sybedor.swaybods.currency_pack_5000";
    public const string TWENTYTHOUSANDCOINS_PACK_PRODUCT_ID = "com.sybedor.swaybods.currency_pack_20000";
    public const string FIFTYTHOUSANDCOINS_PACK_PRODUCT_ID = "com.sybedor.swaybods.currency_pack_50000";
    /// <summary>
    /// Market product id of the no-ads item; its store item id is the separate literal NO_ADS.
    /// </summary>
    public const string NO_ADS_LIFETIME_PRODUCT_ID = "com.sybedor.swaybods.remove_ads";

    /// <summary>
    /// Item ids of the four single-use goods. Each pack below passes one of these as the good it
    /// fills, so it must equal the id given to that good.
    /// </summary>
    public const string LIVES_ITEM_ID = "lives";
    public const string SNAIL_ITEM_ID = "snails";
    public const string BOOSTER_ITEM_ID = "boosters";
    public const string SKIP_ITEM_ID = "skips";

    /// <summary>
    /// Item ids of the packs. These are bought with coins rather than through the market, so no
    /// market listing uses them.
    /// </summary>
    public const string THREE_LIVES_PACK_PRODUCT_ID = "3_lives_pack";
    public const string FIVE_LIVES_PACK_PRODUCT_ID = "5_lives_pack";
    public const string TEN_LIVES_PACK_PRODUCT_ID = "10_lives_pack";
    public const string TWENTY_LIVES_PACK_PRODUCT_ID = "20_lives_pack";
    public const string THIRTY_LIVES_PACK_PRODUCT_ID = "30_lives_pack";

    public const string THREE_SNAILS_PACK_PRODUCT_ID = "3_snails_pack";
    public const string FIVE_SNAILS_PACK_PRODUCT_ID = "5_snails_pack";
    public const string TEN_SNAILS_PACK_PRODUCT_ID = "10_snails_pack";

    public const string THREE_BOOSTERS_PACK_PRODUCT_ID = "3_boosters_pack";
    public const string FIVE_BOOSTERS_PACK_PRODUCT_ID = "5_boosters_pack";
    public const string TEN_BOOSTERS_PACK_PRODUCT_ID = "10_boosters_pack";

    public const string THREE_SKIPS_PACK_PRODUCT_ID = "3_skips_pack";
    public const string FIVE_SKIPS_PACK_PRODUCT_ID = "5_skips_pack";
    public const string TEN_SKIPS_PACK_PRODUCT_ID = "10_skips_pack";
    

    /** Virtual Goods **/

    public static VirtualGood LIVES = new SingleUseVG(
        "Lives", "A life", "lives", new PurchaseWithVirtualItem(JHULO_CURRENCY_ITEM_ID, 20)
        );

    /// <summary>
    /// LIVES passes the literal lives as its item id, which equals LIVES_ITEM_ID, so these packs
    /// resolve to that good. Buying this pack adds 3 lives for 80 coins.
    /// </summary>
    public static VirtualGood THREE_LIVES_PACK = new SingleUsePackVG(LIVES_ITEM_ID, 3, "3 Lives Pack", "A pack of 3 Lives", THREE_LIVES_PACK_PRODUCT_ID,
        new PurchaseWithVirtualItem(JHULO_CURRENCY_ITEM_ID, 80)
        );

    public static VirtualGood THIRTY_LIVES_PACK = new SingleUsePackVG(LIVES_ITEM_ID, 30, "30 Lives Pack", "A pack of 30 Lives", THIRTY_LIVES_PACK_PRODUCT_ID,
        new PurchaseWithVirtualItem(JHULO_CURRENCY_ITEM_ID, 800)
    );

    public static VirtualGood FIVE_LIVES_PACK = new SingleUsePackVG(LIVES_ITEM_ID, 5, "5 Lives Pack", "A pack of 5 Lives", FIVE_LIVES_PACK_PRODUCT_ID,
        new PurchaseWithVirtualItem(JHULO_CURRENCY_ITEM_ID, 200)
        );

    public static VirtualGood TEN_LIVES_PACK = new SingleUsePackVG(LIVES_ITEM_ID, 10, "10 Lives Pack", "A pack of 10 Lives", TEN_LIVES_PACK_PRODUCT_ID,
        new PurchaseWithVirtualItem(JHULO_CURRENCY_ITEM_ID, 400)
        );

    public static VirtualGood TWENTY_LIVES_PACK = new SingleUsePackVG(LIVES_ITEM_ID, 20, "20 Lives Pack", "A pack of 20 Lives", TWENTY_LIVES_PACK_PRODUCT_ID,
        new PurchaseWithVirtualItem(JHULO_CURRENCY_ITEM_ID, 600)
        );

    /// <summary>
    /// A single snail costs 400 coins, while the packs lower the unit price: 10 for 1600 is 160
    /// each, and 3 for 800 is about 267 each.
    /// </summary>
    public static VirtualGood SNAIL = new SingleUseVG(
            "Snail", 
            "Use Snail to reduce the speed of the spheres!", SNAIL_ITEM_ID,
        new PurchaseWithVirtualItem(JHULO_CURRENCY_ITEM_ID, 400)
    );

    public static VirtualGood THREE_SNAILS_PACK = new SingleUsePackVG(SNAIL_ITEM_ID, 3, "3 Snails Pack", "A pack of 3 Snails", THREE_SNAILS_PACK_PRODUCT_ID,
        new PurchaseWithVirtualItem(JHULO_CURRENCY_ITEM_ID, 800)
        );

    public static VirtualGood FIVE_SNAILS_PACK = new SingleUsePackVG(SNAIL_ITEM_ID, 5, "5 Snails Pack", "A pack of 5 Snails", FIVE_SNAILS_PACK_PRODUCT_ID,
        new PurchaseWithVirtualItem(JHULO_CURRENCY_ITEM_ID, 1200)
        );

    public static VirtualGood TEN_SNAILS_PACK = new SingleUsePackVG(SNAIL_ITEM_ID, 10, "10 Snails Pack", "A pack of 10 Snails", TEN_SNAILS_PACK_PRODUCT_ID,
        new PurchaseWithVirtualItem(JHULO_CURRENCY_ITEM_ID, 1600)
        );

    /// <summary>
    /// A single booster costs 600 coins; the 10-pack at 1800 works out to 180 each.
    /// </summary>
    public static VirtualGood BOOSTER = new SingleUseVG(
            "Booster", "Collision Proof Booster", BOOSTER_ITEM_ID,
            new PurchaseWithVirtualItem(JHULO_CURRENCY_ITEM_ID, 600)
    );

    public static VirtualGood THREE_BOOSTERS_PACK = new SingleUsePackVG(BOOSTER_ITEM_ID, 3, "3 Boosters Pack", "A pack of 3 Boosters", THREE_BOOSTERS_PACK_PRODUCT_ID,
        new PurchaseWithVirtualItem(JHULO_CURRENCY_ITEM_ID, 1000)
        );

    public static VirtualGood FIVE_BOOSTERS_PACK = new SingleUsePackVG(BOOSTER_ITEM_ID, 5, "5 Boosters Pack", "A pack of 5 Boosters", FIVE_BOOSTERS_PACK_PRODUCT_ID,
        new PurchaseWithVirtualItem(JHULO_CURRENCY_ITEM_ID, 1200)
        );

    public static VirtualGood TEN_BOOSTERS_PACK = new SingleUsePackVG(BOOSTER_ITEM_ID, 10, "10 Boosters Pack", "A pack of 10 Boosters", TEN_BOOSTERS_PACK_PRODUCT_ID,
        new PurchaseWithVirtualItem(JHULO_CURRENCY_ITEM_ID, 1800)
        );

    /// <summary>
    /// A single skip costs 800 coins; the 10-pack at 2000 works out to 200 each.
    /// </summary>
    public static VirtualGood SKIP = new SingleUseVG(
            "Skip", "Skip a level", SKIP_ITEM_ID,
            new PurchaseWithVirtualItem(JHULO_CURRENCY_ITEM_ID, 800)
        );

    public static VirtualGood THREE_SKIPS_PACK = new SingleUsePackVG(SKIP_ITEM_ID, 3, "3 Skips Pack", "A pack of 3 Skips", THREE_SKIPS_PACK_PRODUCT_ID,
        new PurchaseWithVirtualItem(JHULO_CURRENCY_ITEM_ID, 1200)
        );

    public static VirtualGood FIVE_SKIPS_PACK = new SingleUsePackVG(SKIP_ITEM_ID, 5, "5 Skips Pack", "A pack of 5 Skips", FIVE_SKIPS_PACK_PRODUCT_ID,
        new PurchaseWithVirtualItem(JHULO_CURRENCY_ITEM_ID, 1400)
        );

    public static VirtualGood TEN_SKIPS_PACK = new SingleUsePackVG(SKIP_ITEM_ID, 10, "10 Skips Pack", "A pack of 10 Skips", TEN_SKIPS_PACK_PRODUCT_ID,
        new PurchaseWithVirtualItem(JHULO_CURRENCY_ITEM_ID, 2000)
        );

    /// <summary>
    /// A lifetime good stays owned once bought instead of being used up. It is the only good here
    /// paid through the market rather than with coins.
    /// </summary>
    public static VirtualGood NO_ADS = new LifetimeVG("No Ads", "No More Ads!", "NO_ADS", new PurchaseWithMarket(NO_ADS_LIFETIME_PRODUCT_ID, 0.99));
    /** Virtual Currencies **/

    public static VirtualCurrency JHULO_CURRENCY = new VirtualCurrency(
            "Jhulo Coin", string.Empty, JHULO_CURRENCY_ITEM_ID
    );

    /** Virtual Currency Packs **/

    public static VirtualCurrencyPack TWOHUNDCOINS_PACK = new VirtualCurrencyPack(
            "200 Coins", "Pack of 200 Coins", TWOHUNDCOINS_PACK_PRODUCT_ID,
            200, JHULO_CURRENCY_ITEM_ID,
            new PurchaseWithMarket(TWOHUNDCOINS_PACK_PRODUCT_ID, 1.99)
    );

    /// <summary>
    /// A completed market purchase adds the pack's amount to the jhulo_coins balance; this pack
    /// adds 1000 for the 2.99 market item.
    /// </summary>
    public static VirtualCurrencyPack THOUSANDCOINS_PACK = new VirtualCurrencyPack(
            "1000 Coins", "Pack of 1000 Coins", THOUSANDCOINS_PACK_PRODUCT_ID,
            1000, JHULO_CURRENCY_ITEM_ID,
            new PurchaseWithMarket(THOUSANDCOINS_PACK_PRODUCT_ID, 2.99)
    );

    public static VirtualCurrencyPack TWOTHOUSANDCOINS_PACK = new VirtualCurrencyPack(
            "2000 Coins", "Pack of 2000 Coins", TWOTHOUSANDCOINS_PACK_PRODUCT_ID,
            2000, JHULO_CURRENCY_ITEM_ID,
            new PurchaseWithMarket(TWOTHOUSANDCOINS_PACK_PRODUCT_ID, 4.99)
    );

    public static VirtualCurrencyPack FIVETHOUSANDCOINS_PACK = new VirtualCurrencyPack(
            "5000 Coins", "Pack of 5000 Coins", FIVETHOUSANDCOINS_PACK_PRODUCT_ID,
            5000, JHULO_CURRENCY_ITEM_ID,
            new PurchaseWithMarket(FIVETHOUSANDCOINS_PACK_PRODUCT_ID, 6.99)
    );

    public static VirtualCurrencyPack TWENTYTHOUSANDCOINS_PACK = new VirtualCurrencyPack(
        "20000 Coins", "Pack of 20000 Coins", TWENTYTHOUSANDCOINS_PACK_PRODUCT_ID,
        20000, JHULO_CURRENCY_ITEM_ID,
        new PurchaseWithMarket(TWENTYTHOUSANDCOINS_PACK_PRODUCT_ID, 20.99)
    );

    public static VirtualCurrencyPack FIFTYTHOUSANDCOINS_PACK = new VirtualCurrencyPack(
            "50000 Coins", "Pack of 50000 Coins", FIFTYTHOUSANDCOINS_PACK_PRODUCT_ID,
            50000, JHULO_CURRENCY_ITEM_ID,
            new PurchaseWithMarket(FIFTYTHOUSANDCOINS_PACK_PRODUCT_ID, 30.99)
    );

    /** IStoreAssets **/

    public int GetVersion()
    {
        // Soomla compares this number with the one it stored earlier to decide whether to refresh
        // its saved item metadata, so raise it after changing any item here.
        return 10;
    }

    public VirtualCurrency[] GetCurrencies()
    {
        // The only currency; every coin price and every coin pack refers to it through
        // JHULO_CURRENCY_ITEM_ID.
        return new VirtualCurrency[] { JHULO_CURRENCY };
    }

    public VirtualCurrencyPack[] GetCurrencyPacks()
    {
        // Returns all six coin packs; each credits the same single currency.
        return new VirtualCurrencyPack[] {
            TWOHUNDCOINS_PACK,
            THOUSANDCOINS_PACK,
            TWOTHOUSANDCOINS_PACK,
            FIVETHOUSANDCOINS_PACK,
            TWENTYTHOUSANDCOINS_PACK,
            FIFTYTHOUSANDCOINS_PACK
        };
    }

    public VirtualGood[] GetGoods()
    {
        // Returns thirteen goods: the no-ads item, then snail, booster and skip, each followed by
        // its three packs.
        return new VirtualGood[] {
            NO_ADS,

            SNAIL,
            THREE_SNAILS_PACK,
            FIVE_SNAILS_PACK,
            TEN_SNAILS_PACK,

            BOOSTER,
            THREE_BOOSTERS_PACK,
            FIVE_BOOSTERS_PACK,
            TEN_BOOSTERS_PACK,

            SKIP,
            THREE_SKIPS_PACK,
            FIVE_SKIPS_PACK,
            TEN_SKIPS_PACK
        };
    }

    public VirtualCategory[] GetCategories()
    {
        // No categories are defined, so no good is placed in one.
        return new VirtualCategory[] {};
    }
}
