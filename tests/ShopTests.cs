/*
 * Runs the coin and life shops end to end through Scene, the purchasing and engine code, checking
 * labels, PlayerPrefs totals and console log text. All of that state is static and shared, so
 * tests run one at a time. Each test object captures the console, clears the purchase flags and
 * the payment switch, and records the totals at its start, so Granted checks only what that test
 * added. Store answers arrive only on Host.RunFrame, so a test shows cached prices or store prices
 * by skipping or running that frame.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test opens a shop through example/'s Scene, as the example does, and reads the labels, the stored currency and the log.
public class ShopTests {

	const string P = "com.renvevan.coffeejuicesoda1.";
	StringWriter log = new StringWriter();
	/// <summary>
	/// PlayerPrefs keeps totals from earlier tests, so these starting values are the baseline
	/// instead of zero.
	/// </summary>
	int coins = PlayerPrefs.GetInt(GameConstan.COIN), gems = PlayerPrefs.GetInt(GameConstan.GEM), hearts = PlayerPrefs.GetInt(GameConstan.HEART);

	public ShopTests() {
		Console.SetOut(log);
		// With the invariant culture, decimal prices print with a dot, as in "EUR 2.29", which the
		// price assertions expect.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Store.pays = false;
		// Android makes AddProduct pick Google Play ids and makes restore report that it is not
		// supported, until a test switches to iPhone.
		Application.platform = RuntimePlatform.Android;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		// Some assertions expect these flags to be 0 before a click, and an earlier test may have
		// set them to 1.
		foreach (string key in new[] { "is_buy_starter_pack", "buyAnyThing", "is_buy_life", "BoostShopHeart" }) PlayerPrefs.SetInt(key, 0);
	}

	/// <summary>
	/// A worked case: coins 1000 at the start and 5000 now passes for coinsAdded 4000.
	/// </summary>
	void Granted(int coinsAdded, int gemsAdded, int heartsAdded = 0) {
		Assert.Equal(coinsAdded, PlayerPrefs.GetInt(GameConstan.COIN) - coins);
		Assert.Equal(gemsAdded, PlayerPrefs.GetInt(GameConstan.GEM) - gems);
		Assert.Equal(heartsAdded, PlayerPrefs.GetInt(GameConstan.HEART) - hearts);
	}

	/// <summary>
	/// Open runs a frame before loading and the new shop then asks the store, so this second frame
	/// is the one that delivers the answer.
	/// </summary>
	static T OpenAnswered<T>(string name) where T : MonoBehaviour {
		T shop = (T)Scene.Open(name);
		Host.RunFrame();
		return shop;
	}

	[Fact]
	public void CoinShopOpensWithCachedCurrencyAndPrices() {
		IAPManager shop = (IAPManager)Scene.Open("coins");
		Assert.All(shop.arrayCurrencyText, t => Assert.Equal("USD", t.text));
		Assert.Equal(new[] { "0.49", "1.99", "3.99", "4.99", "9.99", "19.99" }, shop.arrayPriceText.Select(t => t.text));
	}

	[Fact]
	public void CoinShopShowsTheStoresCurrencyAndPrices() {
		IAPManager shop = OpenAnswered<IAPManager>("coins");
		Assert.All(shop.arrayCurrencyText, t => Assert.Equal("EUR", t.text));
		Assert.Equal(new[] { "0.89", "1.79", "3.59", "4.49", "8.99", "17.99" }, shop.arrayPriceText.Select(t => t.text));
	}

	[Fact]
	public void StoreWithNoPricedProductFailsAndCachedPricesStay() {
		// Open assigns a new catalogue each time, so clearing it here leaves every product
		// unpriced for this answer only; the cached 19.99 stays.
		IAPManager shop = (IAPManager)Scene.Open("coins");
		Store.catalogue.Clear();
		Host.RunFrame();
		Assert.Contains("OnInitializeFailed InitializationFailureReason:NoProductsAvailable", log.ToString());
		Assert.Equal("19.99", shop.arrayPriceText[5].text);
	}

	[Theory]
	[InlineData("500Coins", 800, 0)]
	[InlineData("3000Coins", 4500, 0)]
	[InlineData("6000Coins", 10000, 0)]
	[InlineData("juniorpack", 50000, 500)]
	[InlineData("masterpack", 110000, 1100)]
	[InlineData("sounspack", 250000, 2500)]
	[InlineData("btnBuyStarterPack", 4000, 25)]
	public void PaidButtonGrantsItsPack(string button, int coinsAdded, int gemsAdded) {
		OpenAnswered<IAPManager>("coins");
		Store.pays = true;
		Scene.Click(button);
		Granted(coinsAdded, gemsAdded);
		Assert.Equal(button == "btnBuyStarterPack" ? 1 : 0, PlayerPrefs.GetInt("is_buy_starter_pack"));
		Assert.Equal(1, PlayerPrefs.GetInt("buyAnyThing"));
		Assert.Contains("PlayOneShot: buttonClick", log.ToString());
		Assert.Contains("PlayOneShot: buyIAP", log.ToString());
	}

	[Fact]
	public void UnpaidPurchaseFailsAndGrantsNothing() {
		OpenAnswered<IAPManager>("coins");
		Scene.Click("juniorpack");
		Assert.Contains("OnPurchaseFailed: FAIL. Product: '" + P + "juniorchefpack', PurchaseFailureReason: PaymentDeclined", log.ToString());
		Granted(0, 0);
		Assert.Equal(0, PlayerPrefs.GetInt("buyAnyThing"));
	}

	[Fact]
	public void RefusedPurchasesBuyNothing() {
		IAPManager shop = (IAPManager)Scene.Open("coins");
		Store.pays = true;
		shop.BuyProductWithID(P + "2500coins");
		Assert.Contains("BuyProductID FAIL. Not initialized.", log.ToString());
		Store.catalogue.Remove(P + "4500coins");
		Host.RunFrame();
		shop.BuyProductWithID(P + "4500coins");
		Assert.Contains("BuyProductID: FAIL. Not purchasing product", log.ToString());
		Scene.Click("unknownButton");
		Assert.DoesNotContain("Purchasing product id", log.ToString());
		shop.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = new Product { definition = new ProductDefinition { id = P + "unknown" } } });
		Assert.Contains("Error no product !", log.ToString());
		Granted(0, 0);
	}

	[Fact]
	public void SpecialOffersGrantCoinsAndGems() {
		Scene.Open("coins");
		Scene.Click("special");
		Granted(25000, 250);
		Scene.Click("special2");
		Granted(100000, 1000);
		Assert.Contains("PlayOneShot: buyIAP", log.ToString());
	}

	[Theory]
	[InlineData("coins")]
	[InlineData("life")]
	public void RestoreHandsBackBoughtStarterPackOnAppleOnly(string name) {
		Scene.Open(name);
		Scene.Click("restore");
		Assert.Contains("RestorePurchases FAIL. Not initialized.", log.ToString());
		Host.RunFrame();
		Store.pays = true;
		Scene.Click("btnBuyStarterPack");
		OpenAnswered<MonoBehaviour>(name);
		Scene.Click("restore");
		Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = Android", log.ToString());
		Granted(4000, 25);
		Application.platform = RuntimePlatform.IPhonePlayer;
		Scene.Click("restore");
		Assert.Contains("RestorePurchases continuing: True", log.ToString());
		Granted(8000, 50);
	}

	[Fact]
	public void LifeShopOpensWithCachedPricesWhenOnline() {
		IAPManagerBuyLife shop = (IAPManagerBuyLife)Scene.Open("life");
		Assert.Equal("USD", shop.lifeCurrency.text);
		Assert.Equal("1.49", shop.lifePrice.text);
		Assert.Equal("USD 2.49", shop.startPackPrice.text);
		Application.internetReachability = NetworkReachability.NotReachable;
		shop = (IAPManagerBuyLife)Scene.Open("life");
		Assert.Null(shop.lifePrice.text);
		Assert.Equal("USD 2.49", shop.startPackPrice.text);
	}

	[Fact]
	public void LifeShopShowsTheStoresCurrencyAndPrices() {
		IAPManagerBuyLife shop = OpenAnswered<IAPManagerBuyLife>("life");
		Assert.Equal("EUR", shop.lifeCurrency.text);
		Assert.Equal("1.29", shop.lifePrice.text);
		Assert.Equal("EUR 2.29", shop.startPackPrice.text);
	}

	[Fact]
	public void LifeShopOfflineShowsNoInternetPopupAndBuysNothing() {
		OpenAnswered<IAPManagerBuyLife>("life");
		Store.pays = true;
		Application.internetReachability = NetworkReachability.NotReachable;
		Scene.Click("ButtonBuy");
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<Text>(), t => t.name == "NoInternetPopup");
		Assert.Contains("PlayOneShot: buttonClick", log.ToString());
		Assert.DoesNotContain("Purchasing product id", log.ToString());
	}

	[Fact]
	public void BoughtLivesAreAddedAndShown() {
		IAPManagerBuyLife shop = OpenAnswered<IAPManagerBuyLife>("life");
		Store.pays = true;
		Scene.Click("ButtonBuy");
		Assert.Contains("Purchasing product id : '" + P + "upgradelifes'", log.ToString());
		Assert.Equal("5", shop.numberLife.text);
		Assert.False(shop.buttonBuy.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("is_buy_life"));
		Assert.Equal(1, PlayerPrefs.GetInt("BoostShopHeart"));
		Granted(0, 0, 5);
		Assert.Equal(PlayerPrefs.GetInt(GameConstan.HEART).ToString(), TopBarMap.instance.heartText.text);
		Assert.Contains("PlayOneShot: buyIAP", log.ToString());
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void StarterPackOfferGrantsAndLeavesTheLevelScreen(bool won) {
		IAPManagerBuyLife shop = OpenAnswered<IAPManagerBuyLife>("life");
		GameManage level = new GameObject("GameManage").AddComponent<GameManage>();
		level._gameWin = new GameObject("GameWin");
		level._gameLose = new GameObject("GameLose");
		(won ? level._gameLose : level._gameWin).SetActive(false);
		new GameObject("GameLost").AddComponent<GameLost>();
		Store.pays = true;
		Scene.Click("btnBuyStarterPack");
		Assert.Contains("Purchasing product id : '" + P + "beststarterpack'", log.ToString());
		Granted(4000, 25);
		Assert.Equal(1, PlayerPrefs.GetInt("is_buy_starter_pack"));
		Assert.Contains("PlayOneShot: buyIAP", log.ToString());
		Assert.False(shop);
		Assert.Equal(won, level._gameWin.activeSelf);
		Assert.Equal(!won, log.ToString().Contains("LoadScene: Map"));
	}
}
