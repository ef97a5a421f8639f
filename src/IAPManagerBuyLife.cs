/*
 * Sells the lives upgrade and the starter pack through Unity IAP, using its own static store
 * controller, separate from IAPManager's. Start shows cached prices from GameSetting, OnEnable
 * restarts store initialization, and OnInitialized replaces the labels with store prices. A button
 * click goes through buyIAPs, which checks for an internet connection before calling BuyProductID.
 * ProcessPurchase then calls addCoinGem to grant hearts or coins and gems and to update the scene.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class IAPManagerBuyLife : MonoBehaviour, IStoreListener {

	static IStoreController m_StoreController;
	static IExtensionProvider m_StoreExtensionProvider; 

	public static string kProductIDConsumable = "consumable";
	public static string kProductIDNonConsumable = "nonconsumable";
	public static string kProductIDSubscription = "subscription";
    private static string kProductNameAppleSubscription = "com.renvevan.coffeejuicesoda1";
    private static string kProductNameGooglePlaySubscription = "com.renvevan.coffeejuicesoda1";
    private List<string> localPriceArray = new List<string>();
	private string _Currency;


	/// <summary>
	/// lifePrice and lifeCurrency are checked with Unity's null test before each use, so a scene
	/// may leave them unassigned.
	/// </summary>
	public Text lifePrice;
	public Text lifeCurrency;

	public Text numberLife;
	public GameObject buttonBuy;

	/// <summary>
	/// When assigned, this label shows the starter pack price, and buying the starter pack also
	/// destroys this GameObject.
	/// </summary>
	public Text startPackPrice;

    public static IAPManagerBuyLife instance { get; set; }

    void Awake()
    {
        instance = this;
    }

	/// <summary>
	/// The cached lives price (GameSetting.localPriceArray entry 10) and its currency appear only
	/// when online. The starter pack label is filled either way, as the currency, a space, then
	/// entry 9.
	/// </summary>
	void Start () {
		if ( SkeletonIRVExample.HasInternet()) {
			if (lifeCurrency) {
				lifeCurrency.text = GameSetting.IAP_Currency;
			}
			if (lifePrice) {
				lifePrice.text =GameSetting.localPriceArray[10];
			}
		}
		if (startPackPrice) {
			startPackPrice.text = GameSetting.IAP_Currency + " " + GameSetting.localPriceArray[9];
		}
	}



	/// <summary>
	/// Clearing the static controller makes IsInitialized false, so each enable calls
	/// UnityPurchasing.Initialize again.
	/// </summary>
	void OnEnable() {
		m_StoreController = null;
		InitializePurchasing ();

	}

	public void InitializePurchasing() 
	{
		if (IsInitialized())
		{
			return;
		}
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		builder.AddProduct("com.renvevan.coffeejuicesoda1.upgradelifes", ProductType.NonConsumable);

		builder.AddProduct("com.renvevan.coffeejuicesoda1.beststarterpack", ProductType.NonConsumable);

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
	/// Without internet, a popup is shown and nothing is bought. The name argument is not read; the
	/// product follows the selected button's name.
	/// </summary>
	public void buyIAPs(string name){
		SoundManager.instance.SoundButtonClick ();
		if (SkeletonIRVExample.HasInternet() == false) {
			GameSetting.showNoInternetPopup();
		}else{
			switch(EventSystem.current.currentSelectedGameObject.name){
			case "ButtonBuy":
				BuyProductID("com.renvevan.coffeejuicesoda1.upgradelifes");
				break;
			case "btnBuyStarterPack":
				BuyProductID("com.renvevan.coffeejuicesoda1.beststarterpack");
				break;
				
			default:
				break;
			}
		}

	}
		
	/// <summary>
	/// For the lives upgrade, this adds 5 hearts, sets is_buy_life and BoostShopHeart to 1, hides
	/// buttonBuy and refreshes the top bar when one exists. For the starter pack, it adds 4000
	/// coins and 25 gems and sets is_buy_starter_pack.
	/// </summary>
	public void addCoinGem(string name){
		switch(name){
		case "com.renvevan.coffeejuicesoda1.upgradelifes":
			if (numberLife) {
				numberLife.text = "5";
			}
			buttonBuy.SetActive (false);
			PlayerPrefs.SetInt ("is_buy_life", 1);
			SoundManager.instance.Sound_BuyIAP ();
			PlayerPrefs.SetInt("BoostShopHeart", 1);
			GameConstan.AddHeart(5);
			if (TopBarMap.instance) {
				TopBarMap.instance.updateHeart();
			}
			break;
		case "com.renvevan.coffeejuicesoda1.beststarterpack":
				GameConstan.AddCoin(4000);
				GameConstan.AddGem(25);
				PlayerPrefs.SetInt ("is_buy_starter_pack", 1);
				SoundManager.instance.Sound_BuyIAP ();
                // Destroy takes effect at the end of the frame, so the win or lose handling below
                // still runs in this call.
                if (startPackPrice) {
                    Destroy(this.gameObject);
                }
            // Refreshes whichever end-of-level panel is open: GameWin when the win panel is
            // active, otherwise GameLost.intance.BackMap when the lose panel is active.
            if (GameManage.instance && GameManage.instance._gameWin.activeInHierarchy)
                {
                    GameManage.instance.GameWin();
                }
                else if (GameManage.instance && GameManage.instance._gameLose.activeInHierarchy)
                {
                    GameLost.intance.BackMap();
                }
			break;
		default:
			break;
		}
	}
	public void BuyProductWithID(string id){
		BuyProductID (id);
	}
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
	/// Uses the same scan as IAPManager: the last available product's currency wins, and prices are
	/// appended in the controller's product order. The lives label reads entry 0 and the starter
	/// pack label reads entry 1, so these labels need at least two available products.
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

		if (lifeCurrency) {
			lifeCurrency.text = _Currency;
		}
		if (lifePrice) {
			lifePrice.text =localPriceArray[0];
		}
		if (startPackPrice) {
			startPackPrice.text = _Currency + " " +   localPriceArray[1];
		}
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

	/// <summary>
	/// Only the lives upgrade and the starter pack grant anything; any other ID is logged. Complete
	/// is returned in every case, which finishes the transaction in Unity IAP.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) 
	{

		if (String.Equals(args.purchasedProduct.definition.id, "com.renvevan.coffeejuicesoda1.upgradelifes", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("Success Purchase: Product: '{0}'", args.purchasedProduct.definition.id));
			addCoinGem("com.renvevan.coffeejuicesoda1.upgradelifes");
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

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log (string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}
}
