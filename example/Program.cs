using System;
using System.Linq;
using UnityEngine;

// The start: opens a shop ("coins" or "life") and clicks the buttons named after it.
if (args.Length == 0 || (args[0] != "coins" && args[0] != "life")) {
	Console.WriteLine("usage: dotnet run --project example -- coins|life [button ...]");
	return 1;
}
Scene.Open(args[0]);
Scene.PrintLabels("opened");
Host.RunFrame();
Scene.PrintLabels("store answered");
foreach (string button in args.Skip(1)) {
	Console.WriteLine("-- click " + button);
	Scene.Click(button);
}
Scene.PrintLabels("after the clicks");
Console.WriteLine("coins " + PlayerPrefs.GetInt(GameConstan.COIN) + ", gems " + PlayerPrefs.GetInt(GameConstan.GEM) + ", hearts " + PlayerPrefs.GetInt(GameConstan.HEART));
return 0;
