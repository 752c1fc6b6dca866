/*
 * Opens the store from the main menu and checks balances, category panels, prices, and purchases
 * paid with coins or through store billing. RegisterShop builds SHOPPINGSCENE and the purchase
 * panels by hand. It wires ShopPanelManager's public fields by reflection, so each price Text
 * lands under the category panel its name starts with. StartMenu must run before OpenShop: it
 * registers both scenes, loads MAIN and sets the exact coin balance. Buy buttons are driven
 * through the PurchasePanelManager on the "Buy" object, and results are read from the inventory
 * and the open panels' messages.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using _Enums;
using Soomla.Store;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
    const string Coins = OBVOVANAssets.JHULO_CURRENCY_ITEM_ID;
    /// <summary>
    /// The order matters: ActivePanels returns names in this order, and each name must match a
    /// public ShopPanelManager field for GetField below.
    /// </summary>
    static readonly string[] Panels = { "shopoverall", "coins", "snails", "skips", "shields" };

    /// <summary>
    /// SHOPPINGSCENE: the store panel with the overview and the four category panels (each holding its price texts),
    /// and the object the buy buttons call; and the panels that purchases open.
    /// </summary>
    static void RegisterShop()
    {
        UnityHost.RegisterScene("SHOPPINGSCENE", () =>
        {
            GameObject canvas = new GameObject("ShopCanvas", typeof(Canvas));
            GameObject panel = Child(canvas, "ShopPanel");
            ShopPanelManager shop = panel.AddComponent<ShopPanelManager>();
            foreach (string name in Panels)
            {
                // GetField returns null for a name with no public field, so such a name fails here
                // with an exception.
                typeof(ShopPanelManager).GetField(name).SetValue(shop, Child(panel, name));
            }
            shop.removeAds = Child(shop.shopoverall, "removeAds", typeof(Image));
            // The public Text fields, as the Inspector wires them; "coinsPack200Price" lies in the coins panel.
            foreach (FieldInfo field in typeof(ShopPanelManager).GetFields().Where(f => f.FieldType == typeof(Text)))
            {
                // The "Pack" in the prefix keeps fields such as coinsAvailable out of the category
                // panels, because only pack fields are placed there. Fields matching no prefix go
                // directly under the store panel, so the price test counts only pack prices.
                string category = Panels.FirstOrDefault(p => field.Name.StartsWith(p + "Pack"));
                GameObject parent = category == null ? panel : panel.transform.Find(category).gameObject;
                field.SetValue(shop, Add<Text>(parent, field.Name));
            }
            // The buy buttons call the PurchasePanelManager on this object.
            Child(canvas, "Buy", typeof(PurchasePanelManager));
        });
        RegisterErrorPanel();
        // Both show their message through ErrorPanelManager; the confirm panel's Yes calls buyInApps.
        UnityHost.RegisterResource("levels/PurchaseSuccessfulPanel", MessagePanel("PurchaseSuccessfulPanel"));
        GameObject confirm = MessagePanel("PurchaseConfirmPanel");
        confirm.AddComponent<PurchasePanelManager>();
        UnityHost.RegisterResource("levels/PurchaseConfirmPanel", confirm);
        // The coin offer gets its own PurchasePanelManager to buy the coins it proposes.
        GameObject remaining = UnityHost.Prefab("PurchaseRemaningCoinsPanel");
        PurchaseRemainingCoinsPanel offer = remaining.AddComponent<PurchaseRemainingCoinsPanel>();
        offer.purchaseMgr = remaining.AddComponent<PurchasePanelManager>();
        offer.coinsPriceDisplay = Add<Text>(remaining, "Price");
        offer.coinsRequiredDisplay = Add<Text>(remaining, "Required");
        UnityHost.RegisterResource("levels/PurchaseRemaningCoinsPanel", remaining);
    }

    static GameObject MessagePanel(string name)
    {
        // The first Text child carries the message that Shown reads.
        GameObject panel = UnityHost.Prefab(name);
        panel.AddComponent<ErrorPanelManager>();
        Child(panel, "Text", typeof(Text));
        return panel;
    }

    /// <summary>The menu up in MAIN (store object with EconomyModel and IAPHandler) with this many coins.</summary>
    static void StartMenu(int coins)
    {
        PlayerPrefs.SetInt("launch", 0);
        StartTests.RegisterMain();
        RegisterShop();
        Load("MAIN");
        // Only the difference between the wanted and current balance is given, so the balance ends
        // at coins; with 0 owned and 80 wanted it gives 80.
        StoreInventory.GiveItem(Coins, coins - StoreInventory.GetItemBalance(Coins));
    }

    static ShopPanelManager OpenShop()
    {
        Object.FindObjectOfType<LoadOnClick>().showShoppingPanel();
        UnityHost.Frame();
        // The shop is looked up only after two frames; the tests rely on it being present by then.
        UnityHost.Frame();
        return Object.FindObjectOfType<ShopPanelManager>();
    }

    static PurchasePanelManager BuyButtons()
    {
        return GameObject.Find("Buy").GetComponent<PurchasePanelManager>();
    }

    static string[] ActivePanels(ShopPanelManager shop)
    {
        return Panels.Where(p => shop.transform.Find(p).gameObject.activeSelf).ToArray();
    }

    /// <summary>The message of an open panel made from the prefab, or null.</summary>
    static string Shown(string prefab)
    {
        // Instantiated prefabs carry a "(Clone)" suffix, and GameObject.Find sees only active
        // objects, so a closed panel reads as null.
        GameObject panel = GameObject.Find(prefab + "(Clone)");
        return panel == null ? null : panel.GetComponentInChildren<Text>().text;
    }

    /// <summary>
    /// IsValid is false when no loaded scene has this name, which means the shop has closed.
    /// </summary>
    static bool ShopOpen { get { return SceneManager.GetSceneByName("SHOPPINGSCENE").IsValid(); } }

    // J17

    [Fact]
    public void ShopShowsBalancesAndCategoriesAndBackLeavesThroughTheOverview()
    {
        StartMenu(80);
        // Boosters appear in the shop as shields, in both the panel and the top count.
        StoreInventory.GiveItem("boosters", 2);
        ShopPanelManager shop = OpenShop();
        Assert.Equal(new[] { "shopoverall" }, ActivePanels(shop));
        Assert.Equal("STORE", shop.title.text);
        Assert.Equal("80", shop.coinsAvailable.text);
        Assert.Equal(new[] { "+", "0" }, new[] { shop.snailsAvailable.text, shop.snailsAvailableTop.text });
        Assert.Equal(new[] { "2", "2" }, new[] { shop.shieldsAvailable.text, shop.shieldsAvailableTop.text });
        Assert.Equal("+", shop.skipsAvailable.text);
        Assert.Equal("$0.99", shop.adRemovePrice.text);

        shop.coinsPressed();
        Assert.Equal(new[] { "coins" }, ActivePanels(shop));
        // Back from a category returns to the overview; a second back closes the store within 0.3
        // s and clears showAllShoppingItems.
        shop.backButtonPressed();
        Assert.Equal(new[] { "shopoverall" }, ActivePanels(shop));
        Assert.Equal("STORE", shop.title.text);
        shop.backButtonPressed();
        UnityHost.Run(0.3f);
        Assert.False(ShopOpen);
        Assert.False(Game.showAllShoppingItems);
    }

    /// <summary>Coin packs are sold for money and show "$" prices; the other items show their price in coins.</summary>
    [Theory]
    [InlineData(ShopCategorySelected.COINS, "coinsPressed", "COINS", "$1.99 $2.99 $4.99 $6.99 $20.99 $30.99")]
    [InlineData(ShopCategorySelected.SNAILS, "snailsPressed", "SNAILS", "400 800 1200 1600")]
    [InlineData(ShopCategorySelected.SHIELDS, "shieldsPressed", "SHIELDS", "600 1000 1200 1800")]
    [InlineData(ShopCategorySelected.SKIPS, "skipsPressed", "SKIPS", "800 1200 1400 2000")]
    public void ShopOpenedOnACategoryShowsItsPricesAndBackClosesIt(ShopCategorySelected category, string button,
        string title, string prices)
    {
        StartMenu(80);
        new Utility().showShoppingPanel(category);
        UnityHost.Frame();
        UnityHost.Frame();
        ShopPanelManager shop = Object.FindObjectOfType<ShopPanelManager>();
        // Each panel is named after its enum value in lower case; SNAILS becomes "snails".
        string panel = category.ToString().ToLower();
        Assert.Equal(new[] { panel }, ActivePanels(shop));

        // SendMessage calls the category button's method by name.
        shop.SendMessage(button);
        Assert.Equal(title, shop.title.text);
        // The panel's Text children are joined in hierarchy order, giving its pack prices.
        Assert.Equal(prices, string.Join(" ", shop.transform.Find(panel).GetComponentsInChildren<Text>().Select(t => t.text)));
        shop.backButtonPressed();
        UnityHost.Run(0.3f);
        Assert.False(ShopOpen);
        // Closing resets the selected category to the overview.
        Assert.Equal(ShopCategorySelected.SHOPOVERALL, Game.categorySelected);
    }

    // J18

    [Theory]
    [InlineData("buySnailsPackConfirm", 3, "a pack of 3 snails", "snails", 3, 1200)]
    [InlineData("buyBoostersPackConfirm", 10, "a pack of 10 shields", "boosters", 10, 200)]
    [InlineData("buySkipsPackConfirm", 1, "1 skip", "skips", 1, 1200)]
    public void BuyingWithCoinsAsksFirstThenTakesTheCoinsAndGivesTheItems(string button, int pack, string text,
        string item, int given, int coinsLeft)
    {
        // With 2000 coins, 3 snails cost 800 (leaving 1200), 10 shields cost 1800 (leaving 200)
        // and 1 skip costs 800 (leaving 1200).
        StartMenu(2000);
        ShopPanelManager shop = OpenShop();
        BuyButtons().SendMessage(button, pack);
        Assert.Equal("Would you like to purchase " + text + " ?", Shown("PurchaseConfirmPanel"));
        // Only the confirm panel opens; no coins are taken before Yes.
        Assert.Equal(2000, StoreInventory.GetItemBalance(Coins));

        // Yes spends the coins, and one frame later the balance, the items and the success message
        // are all in place.
        GameObject.Find("PurchaseConfirmPanel(Clone)").GetComponent<PurchasePanelManager>().buyInApps();
        UnityHost.Frame();
        Assert.Equal(coinsLeft, StoreInventory.GetItemBalance(Coins));
        Assert.Equal(given, StoreInventory.GetItemBalance(item));
        Assert.Equal("Your purchase of " + text + " was successful!", Shown("PurchaseSuccessfulPanel"));
        Assert.Null(Shown("PurchaseConfirmPanel"));
        Assert.Equal(coinsLeft.ToString(), shop.coinsAvailable.text);
    }

    /// <summary>Too few coins: nothing is bought and the smallest coin pack that covers the shortfall is offered.</summary>
    [Theory]
    [InlineData(400, "buyBoostersPack", 1, 200, "$1.99")]
    [InlineData(399, "buyBoostersPack", 1, 1000, "$2.99")]
    [InlineData(600, "buySnailsPack", 10, 1000, "$2.99")]
    [InlineData(599, "buySnailsPack", 10, 2000, "$4.99")]
    public void TooFewCoinsOfferTheSmallestCoinPackThatCovers(int coins, string button, int pack, int offered, string price)
    {
        // Each row's shortfall picks the smallest coin pack that covers it. One shield costs 600:
        // 400 coins falls 200 short and gets the 200 pack at $1.99, while 399 falls 201 short and
        // gets the 1000 pack at $2.99. Ten snails cost 1600: 600 coins falls 1000 short and gets
        // the 1000 pack, while 599 falls 1001 short and gets the 2000 pack.
        StartMenu(coins);
        OpenShop();
        BuyButtons().SendMessage(button, pack);
        PurchaseRemainingCoinsPanel offer = Object.FindObjectOfType<PurchaseRemainingCoinsPanel>();
        Assert.Equal("Insufficient coins! Purchase remaining " + offered + "  coins?", offer.coinsRequiredDisplay.text);
        Assert.Equal(price, offer.coinsPriceDisplay.text);
        Assert.Equal(coins, StoreInventory.GetItemBalance(Coins));
        Assert.Equal(0, StoreInventory.GetItemBalance("boosters") + StoreInventory.GetItemBalance("snails"));
        Assert.Null(Shown("PurchaseSuccessfulPanel"));
    }

    // J19

    [Fact]
    public void MoneyPurchasesGoToBillingWhichAnswersUnpaidSoNothingIsGiven()
    {
        StartMenu(80);
        OpenShop();
        List<string> asked = new List<string>();
        List<string> cancelled = new List<string>();
        StoreEvents.OnMarketPurchaseStarted += item => asked.Add(item.ItemId);
        StoreEvents.OnMarketPurchaseCancelled += item => cancelled.Add(item.ItemId);
        PurchasePanelManager buy = BuyButtons();
        // The coin pack and ad removal go straight to billing. With 80 coins, one snail costing
        // 400 leaves a 320 shortfall, so the offer panel proposes the 1000 pack, and buyCoins
        // sends that pack to billing.
        buy.buyCoinsPack(5000);
        buy.removeAds();
        buy.buySnailsPack(1);
        Object.FindObjectOfType<PurchaseRemainingCoinsPanel>().buyCoins();
        // Billing reports each request as started and then cancelled, in the order of the calls.
        // So the coins stay at 80, NO_ADS is not owned, the offer panel closes, and no success or
        // error message appears.
        UnityHost.Run(0.5f);

        string[] expected = { OBVOVANAssets.FIVETHOUSANDCOINS_PACK_PRODUCT_ID, "NO_ADS", OBVOVANAssets.THOUSANDCOINS_PACK_PRODUCT_ID };
        Assert.Equal(expected, asked);
        Assert.Equal(expected, cancelled);
        Assert.Equal(80, StoreInventory.GetItemBalance(Coins));
        Assert.Equal(0, StoreInventory.GetItemBalance("NO_ADS"));
        Assert.Null(Object.FindObjectOfType<PurchaseRemainingCoinsPanel>());
        Assert.Null(Shown("PurchaseSuccessfulPanel"));
        Assert.Null(ErrorMessage());
    }

    [Fact]
    public void RestoreThatBringsNothingBackShowsTheErrorPanel()
    {
        StartMenu(80);
        OpenShop();
        // restore sets restoreInitiated at once; the empty restore shows the error within 0.2 s
        // and clears the flag.
        BuyButtons().restore();
        Assert.True(Game.restoreInitiated);
        UnityHost.Run(0.2f);
        Assert.Equal("Oops! Something went wrong with the Appstore operation. Please try again.", ErrorMessage());
        Assert.False(Game.restoreInitiated);
        Assert.Equal(80, StoreInventory.GetItemBalance(Coins));
    }

    [Fact]
    public void AdsAlreadyRemovedAreDimmedAndNotSoldAgain()
    {
        StartMenu(80);
        StoreInventory.GiveItem("NO_ADS", 1);
        ShopPanelManager shop = OpenShop();
        // Owned ad removal dims its button to alpha 100 of 255.
        Assert.Equal(100, ((Color32)shop.removeAds.GetComponent<Image>().color).a);
        List<string> asked = new List<string>();
        StoreEvents.OnMarketPurchaseStarted += item => asked.Add(item.ItemId);
        BuyButtons().removeAds();
        Assert.Equal("Ads have already been removed", ErrorMessage());
        // Pressing the button shows the error without starting a billing request.
        Assert.Empty(asked);
    }
}
