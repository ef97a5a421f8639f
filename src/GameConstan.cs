/*
 * Keeps the coin, gem and heart totals in PlayerPrefs under three fixed keys; each Add method
 * reads a total, adds the number to it and writes it back.
 */
using UnityEngine;

public class GameConstan {

	public const string COIN = "coin";
	public const string GEM = "gem";
	public const string HEART = "heart";

	public static void AddCoin(int number){
		PlayerPrefs.SetInt (COIN, PlayerPrefs.GetInt (COIN) + number);
	}
	public static void AddGem(int number){
		PlayerPrefs.SetInt (GEM, PlayerPrefs.GetInt (GEM) + number);
	}
	public static void AddHeart(int number){
		PlayerPrefs.SetInt (HEART, PlayerPrefs.GetInt (HEART) + number);
	}
}
