using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Unity's part, as the shop's scene would do it: the objects and labels, the store's catalogue, and the button clicks.
public static class Scene {

	const string P = "com.renvevan.coffeejuicesoda1.";

	public static GameObject shop;

	// Opens the coin shop ("coins") or the life shop ("life"); the store answers on the next frame.
	public static MonoBehaviour Open(string name) {
		Host.RunFrame(); // the scene before finishes its pending frame (a store's answer) before it is unloaded
		SceneManager.LoadScene("Shop");
		new GameObject("EventSystem").AddComponent<EventSystem>();
		SoundManager sound = new GameObject("SoundManager").AddComponent<SoundManager>();
		sound.audioSource = sound.gameObject.AddComponent<AudioSource>();
		sound.buttonClick = new AudioClip { name = "buttonClick" };
		sound.buyIAP = new AudioClip { name = "buyIAP" };
		TopBarMap topBar = new GameObject("TopBarMap").AddComponent<TopBarMap>();
		topBar.heartText = Label("Hearts");

		Store.currency = "EUR";
		Store.catalogue = new Dictionary<string, decimal> {
			{P + "2500coins", 0.89m}, {P + "4500coins", 1.79m}, {P + "10000coins", 3.59m}, {P + "juniorchefpack", 4.49m},
			{P + "masterchefpack", 8.99m}, {P + "souschefpack", 17.99m}, {P + "beststarterpack", 2.29m}, {P + "upgradelifes", 1.29m},
		};

		shop = new GameObject(name == "coins" ? "IAPManager" : "IAPManagerBuyLife");
		shop.SetActive(false);
		MonoBehaviour manager;
		if (name == "coins") {
			IAPManager coins = shop.AddComponent<IAPManager>();
			coins.arrayCurrencyText = Enumerable.Range(0, 6).Select(i => Label("Currency" + i)).ToArray();
			coins.arrayPriceText = Enumerable.Range(0, 6).Select(i => Label("Price" + i)).ToArray();
			manager = coins;
		} else {
			IAPManagerBuyLife life = shop.AddComponent<IAPManagerBuyLife>();
			life.lifeCurrency = Label("LifeCurrency");
			life.lifePrice = Label("LifePrice");
			life.numberLife = Label("Lives");
			life.buttonBuy = new GameObject("ButtonBuy");
			life.startPackPrice = Label("StarterPackPrice");
			manager = life;
		}
		shop.SetActive(true);
		return manager;
	}

	static Text Label(string name) {
		return new GameObject(name).AddComponent<Text>();
	}

	// As the button's OnClick does: special, special2 and restore call those methods; any other button is selected and calls buyIAPs.
	public static void Click(string button) {
		if (button == "restore") {
			shop.SendMessage("RestorePurchases");
		} else if (button.StartsWith("special")) {
			shop.SendMessage(button);
		} else {
			EventSystem.current.SetSelectedGameObject(GameObject.Find(button) ?? new GameObject(button));
			shop.SendMessage("buyIAPs", button);
		}
	}

	public static void PrintLabels(string when) {
		Console.WriteLine("-- " + when);
		foreach (Text label in UnityEngine.Object.FindObjectsOfType<Text>()) Console.WriteLine(label.name + ": " + label.text);
	}
}
