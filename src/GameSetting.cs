/*
 * Holds a default currency code, a table of price strings indexed as its comment lists, and one
 * no-internet popup made on first need.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameSetting {

	public static string IAP_Currency = "USD";
	// Order: 0 5gems, 1 45gems, 2 100gems, 3 2500coins, 4 4500coins, 5 10000coins, 6 juniorchefpack, 7 masterchefpack, 8 souschefpack, 9 beststarterpack, 10 upgradelifes.
	public static string[] localPriceArray = {"0.99", "2.99", "5.99", "0.49", "1.99", "3.99", "4.99", "9.99", "19.99", "2.49", "1.49"};

	static GameObject noInternetPopup;

	public static void showNoInternetPopup(){
		// The bool test is false before creation and after the popup is destroyed, for example by
		// a scene load, so a new popup is made then.
		if (!noInternetPopup) {
			noInternetPopup = new GameObject ("NoInternetPopup");
			noInternetPopup.AddComponent<Text> ().text = "No internet connection";
		}
		noInternetPopup.SetActive (true);
	}
}
