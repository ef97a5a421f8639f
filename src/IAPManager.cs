/*
 * Sells in-game coin and gem packs through Unity IAP and shows their store prices in shop labels.
 * Start first fills the labels from prices cached in GameSetting, OnEnable starts store
 * initialization, and OnInitialized later overwrites the labels with prices read from the store. A
 * shop button calls buyIAPs, which maps the selected button's name to a product ID for
 * BuyProductID. Unity IAP then calls ProcessPurchase, which passes the ID to addCoinGem to grant
 * the reward. The store controller and extension provider are static, so every instance of this
 * class shares them.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class IAPManager : MonoBehaviour, IStoreListener {

	/// <summary>
	/// Set only in OnInitialized; together with m_StoreExtensionProvider it decides IsInitialized,
	/// and OnEnable clears it to force a fresh initialization.
	/// </summary>
	static IStoreController m_StoreController;
	static IExtensionProvider m_StoreExtensionProvider; 

	public static string kProductIDConsumable = "consumable";
	public static string kProductIDNonConsumable = "nonconsumable";
	public static string kProductIDSubscription = "subscription";
	private static string kProductNameAppleSubscription = "com.renvevan.coffeejuicesoda1";
	private static string kProductNameGooglePlaySubscription = "com.renvevan.coffeejuicesoda1";
	/// <summary>
	/// Start and OnInitialized write indices 0 to 5 of both label arrays, so each array needs at
	/// least six elements assigned in the Inspector.
	/// </summary>
	public Text[] arrayCurrencyText;
	public Text[] arrayPriceText;
	private string[] arrayCurrency;
	/// <summary>
	/// OnInitialized fills this with one localized price string per available product, in the order
	/// the store controller lists them, and then reads its first six entries.
	/// </summary>
	private List<string> localPriceArray = new List<string>();


	private string _Currency;

	public Text startPackPrice;

    public static IAPManager instance { get; set; }

    void Awake()
    {
        instance = this;
    }


 

	/// <summary>
	/// Shows cached values before the store answers: GameSetting.localPriceArray entries 3 to 8 go
	/// to price labels 0 to 5, so entry 3 goes to label 0 and entry 8 to label 5. OnInitialized
	/// overwrites these labels when it runs.
	/// </summary>
	void Start(){
		for(int i=0;i<6;i++){
			arrayCurrencyText[i].text = GameSetting.IAP_Currency;
		}


	arrayPriceText[0].text = GameSetting.localPriceArray[3];
	arrayPriceText[1].text = GameSetting.localPriceArray[4];
	arrayPriceText[2].text = GameSetting.localPriceArray[5];
	arrayPriceText[3].text = GameSetting.localPriceArray[6];
	arrayPriceText[4].text = GameSetting.localPriceArray[7];
	arrayPriceText[5].text = GameSetting.localPriceArray[8];

	}





	/// <summary>
	/// Clearing the shared controller makes IsInitialized false, so each enable runs
	/// UnityPurchasing.Initialize again, even if an earlier initialization finished.
	/// </summary>
	void OnEnable() {
		m_StoreController = null;
		InitializePurchasing ();

	}

	/// <summary>
	/// Registers six consumable coin and pack products, one non-consumable starter pack and one
	/// subscription, then starts initialization. The result arrives later in OnInitialized or
	/// OnInitializeFailed.
	/// </summary>
	public void InitializePurchasing() 
	{
		if (IsInitialized())
		{
			return;
		}
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		builder.AddProduct("com.renvevan.coffeejuicesoda1.2500coins", ProductType.Consumable);
		builder.AddProduct("com.renvevan.coffeejuicesoda1.4500coins", ProductType.Consumable);
		builder.AddProduct("com.renvevan.coffeejuicesoda1.10000coins", ProductType.Consumable);
		builder.AddProduct("com.renvevan.coffeejuicesoda1.juniorchefpack", ProductType.Consumable);
		builder.AddProduct("com.renvevan.coffeejuicesoda1.masterchefpack", ProductType.Consumable);
		builder.AddProduct("com.renvevan.coffeejuicesoda1.souschefpack", ProductType.Consumable);

		builder.AddProduct("com.renvevan.coffeejuicesoda1.beststarterpack", ProductType.NonConsumable);

		// The subscription is registered under the generic ID kProductIDSubscription, and the IDs
		// object gives the store-specific ID to use on the Apple App Store and on Google Play.
		builder.AddProduct(kProductIDSubscription, ProductType.Subscription, new IDs{
			{kProductNameAppleSubscription, AppleAppStore.Name},
			{kProductNameGooglePlaySubscription, GooglePlay.Name},
		});

		UnityPurchasing.Initialize(this, builder);
	}



	private bool IsInitialized()
	{
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}
		

	/// <summary>
	/// The name argument is not read. The product comes from the name of EventSystem.current's
	/// selected GameObject, so this must run from a UI click that leaves an object selected. A name
	/// outside the switch buys nothing.
	/// </summary>
	public void buyIAPs(string name){
		SoundManager.instance.SoundButtonClick ();
		Debug.Log("Name of button:::"+EventSystem.current.currentSelectedGameObject.name);
		switch(EventSystem.current.currentSelectedGameObject.name){
		case "500Coins":
			BuyProductID("com.renvevan.coffeejuicesoda1.2500coins");
			break;
		case "3000Coins":
			BuyProductID("com.renvevan.coffeejuicesoda1.4500coins");
			break;
		case "6000Coins":
			BuyProductID("com.renvevan.coffeejuicesoda1.10000coins");
			break;
		case "juniorpack":
			BuyProductID("com.renvevan.coffeejuicesoda1.juniorchefpack");
			break;
		case "masterpack":
			BuyProductID("com.renvevan.coffeejuicesoda1.masterchefpack");
			break;
		case "sounspack":
			BuyProductID("com.renvevan.coffeejuicesoda1.souschefpack");
			break;
		case "btnBuyStarterPack":
			BuyProductID("com.renvevan.coffeejuicesoda1.beststarterpack");
			break;
		default:
			break;
		}
	}
	/// <summary>
	/// Grants fixed amounts directly, with no store transaction and without the buyAnyThing flag
	/// that addCoinGem sets; special2 does the same with 75000 coins and 750 gems.
	/// </summary>
	public void special(){
		GameConstan.AddCoin(25000);
		GameConstan.AddGem(250);
		SoundManager.instance.Sound_BuyIAP ();
	}
	public void special2(){
		GameConstan.AddCoin(75000);
		GameConstan.AddGem(750);
		SoundManager.instance.Sound_BuyIAP ();
	}
	/// <summary>
	/// Grants the reward for a completed product ID, with ProcessPurchase as the caller in this
	/// file. The selected object is looked up only for logging and is null-checked, so this also
	/// works when nothing is selected. An unknown ID grants nothing, but buyAnyThing is still set
	/// to 1 after the switch.
	/// </summary>
	public void addCoinGem(string name){
		GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
		Debug.Log("Name of button:::"+(selected != null ? selected.name : ""));
		switch(name){
		case "com.renvevan.coffeejuicesoda1.2500coins":
			GameConstan.AddCoin(800);
				SoundManager.instance.Sound_BuyIAP ();
			break;
		case "com.renvevan.coffeejuicesoda1.4500coins":
			GameConstan.AddCoin(4500);
				SoundManager.instance.Sound_BuyIAP ();
			break;
		case "com.renvevan.coffeejuicesoda1.10000coins":
			GameConstan.AddCoin(10000);
				SoundManager.instance.Sound_BuyIAP ();
			break;
		case "com.renvevan.coffeejuicesoda1.juniorchefpack":
			GameConstan.AddCoin(50000);
			GameConstan.AddGem(500);
            SoundManager.instance.Sound_BuyIAP();
			break;
		case "com.renvevan.coffeejuicesoda1.masterchefpack":
			GameConstan.AddCoin(110000);
			GameConstan.AddGem(1100);
				SoundManager.instance.Sound_BuyIAP ();
			break;
		case "com.renvevan.coffeejuicesoda1.souschefpack":
			GameConstan.AddCoin(250000);
			GameConstan.AddGem(2500);
				SoundManager.instance.Sound_BuyIAP ();
			break;
		// The starter pack also sets is_buy_starter_pack to 1 in PlayerPrefs, as IAPManagerBuyLife
		// does for the same product.
		case "com.renvevan.coffeejuicesoda1.beststarterpack":
			GameConstan.AddCoin(4000);
			GameConstan.AddGem(25);
			PlayerPrefs.SetInt ("is_buy_starter_pack", 1);
            SoundManager.instance.Sound_BuyIAP();
			break;


		default:
			break;
		}
		PlayerPrefs.SetInt ("buyAnyThing", 1);
	}
	public void BuyProductWithID(string id){
		BuyProductID (id);
	}
	/// <summary>
	/// Buys only when the store is initialized and the product exists and is available; otherwise
	/// it just logs. InitiatePurchase returns at once, and the outcome comes back through
	/// ProcessPurchase or OnPurchaseFailed.
	/// </summary>
	void BuyProductID(string productId)
	{
		if (IsInitialized()) 
		{
			Product product = m_StoreController.products.WithID(productId);

			if (product != null && product.availableToPurchase) 
			{
				Debug.Log (string.Format ("Purchasing product id : '{0}'", product.definition.id));
				m_StoreController.InitiatePurchase (product);
			} 
			else 
			{
				Debug.Log ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		else 
		{
			Debug.Log("BuyProductID FAIL. Not initialized.");
		}
	}

	/// <summary>
	/// A restore call is made only on iPhone and macOS players. The callback reports whether the
	/// restore request succeeded, and restored products arrive through ProcessPurchase like new
	/// purchases.
	/// </summary>
	public void RestorePurchases()
	{
		if (!IsInitialized()) 
		{
			Debug.Log ("RestorePurchases FAIL. Not initialized.");
			return;
		}

		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) 
		{
			Debug.Log ("RestorePurchases started ...");
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions> ();
			apple.RestoreTransactions((result) => {
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		} else {
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}

	/// <summary>
	/// For each available product, the product's currency code overwrites _Currency and its price
	/// is appended to localPriceArray. The last available product therefore decides the currency
	/// shown on all six labels. The price writes below need at least six available products.
	/// </summary>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) 
	{
		Debug.Log("OnInitialized: PASS");

		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;

		foreach (Product pro in controller.products.all) {
			if (pro.availableToPurchase) {
				Debug.Log(string.Join(" LOCAL PRICEEEE::::: ",
					new string[] {
						pro.metadata.localizedTitle,
						pro.metadata.localizedDescription,
						pro.metadata.isoCurrencyCode,
						pro.metadata.localizedPrice.ToString (),
						pro.metadata.localizedPriceString,
						pro.transactionID,
						pro.receipt
					}));
				_Currency =pro.metadata.isoCurrencyCode;
				localPriceArray.Add (pro.metadata.localizedPrice.ToString ());
			}
		}

		for(int i=0;i<6;i++){
			arrayCurrencyText[i].text = _Currency;
		}


		arrayPriceText[0].text =localPriceArray[0];
		arrayPriceText[1].text =localPriceArray[1];
		arrayPriceText[2].text =localPriceArray[2];
		arrayPriceText[3].text =localPriceArray[3];
		arrayPriceText[4].text =localPriceArray[4];
		arrayPriceText[5].text =localPriceArray[5];
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

	/// <summary>
	/// Matches the purchased ID by ordinal comparison and forwards the same string to addCoinGem,
	/// so the reward is granted before this returns. Other IDs are only logged. Returning Complete
	/// tells Unity IAP the transaction is finished.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) 
	{

		if (String.Equals(args.purchasedProduct.definition.id, "com.renvevan.coffeejuicesoda1.5gems", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem("com.renvevan.coffeejuicesoda1.5gems");
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.renvevan.coffeejuicesoda1.45gems", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem("com.renvevan.coffeejuicesoda1.45gems");
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.renvevan.coffeejuicesoda1.100gems", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem("com.renvevan.coffeejuicesoda1.100gems");
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.renvevan.coffeejuicesoda1.2500coins", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem("com.renvevan.coffeejuicesoda1.2500coins");
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.renvevan.coffeejuicesoda1.4500coins", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem("com.renvevan.coffeejuicesoda1.4500coins");
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.renvevan.coffeejuicesoda1.10000coins", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem("com.renvevan.coffeejuicesoda1.10000coins");
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.renvevan.coffeejuicesoda1.juniorchefpack", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem("com.renvevan.coffeejuicesoda1.juniorchefpack");
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.renvevan.coffeejuicesoda1.masterchefpack", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem("com.renvevan.coffeejuicesoda1.masterchefpack");
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.renvevan.coffeejuicesoda1.souschefpack", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
				addCoinGem("com.renvevan.coffeejuicesoda1.souschefpack");
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.renvevan.coffeejuicesoda1.beststarterpack", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem("com.renvevan.coffeejuicesoda1.beststarterpack");
		}
		else
		{
			Debug.Log("Error no product !");
		}
		return PurchaseProcessingResult.Complete;
	}

	/// <summary>
	/// Only logs the store-specific ID and the reason; no reward is granted and no label changes.
	/// </summary>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log (string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}
}
