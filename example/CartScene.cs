// The coin store (CartController and its popups) as Home, LevelSelect and Play hold it.
using System;
using UnityEngine;
using UnityEngine.UI;
using Booster = Configurations.BoosterItem;

public static partial class Scenes
{
	/// <summary>A popup: hidden until opened, with the Animator that plays OpenCoinPopup / HideCoinPopup.</summary>
	static GameObject Popup(Transform parent, string name, bool active = false)
	{
		// Panel gives the popup a RectTransform under parent. The popup starts inactive unless the
		// caller passes active, so it stays hidden until a script turns it on.
		GameObject popup = Panel(name, parent, active);
		popup.Add<Animator>();
		return popup;
	}

	/// <summary>A free-coin button: child 2 its title, 3 its text, 4 the coins with their text as child 0.</summary>
	static Button FreeCoinButton(Transform parent, string name, CartController cart, string method)
	{
		// Btn puts the button's Image on the button object itself, not on a child. The pictures
		// and labels below are therefore children 0 to 4 (Icon, Frame, Title, Text, Reward), and
		// adding a child before them would shift the indices the summary gives.
		Button button = Btn(parent, name, cart, method);
		Picture(button.transform, "Icon", name + "_icon");
		Picture(button.transform, "Frame");
		Label(button.transform, "Title");
		Label(button.transform, "Text");
		// Amount is the only child of Reward, which makes it child 0 of the coins.
		Label(Picture(button.transform, "Reward", "coin").transform, "Amount");
		return button;
	}

	/// <summary>The store in a scene's canvas, and the menu buttons that open it and the free coins.</summary>
	static CartController Cart(Transform canvas, BoosterManager booster)
	{
		// The root starts inactive, so every popup built under it is hidden along with it.
		GameObject root = Panel("CartController", canvas, false);
		CartController cart = root.Add<CartController>();
		cart.booster = booster;
		// These two menu buttons sit on the canvas outside the inactive root, so they can be
		// clicked while the store is hidden.
		Btn(canvas, "OpenStorePopup", cart, "OpenStorePopup");
		// Each button that opens the free coins passes its own number: 3 from the menu, 2 from the
		// store and 1 from the warning.
		Btn(canvas, "ShowFreeCoinPopup", cart, "ShowFreeCoinPopup", 3);

		Transform store = Popup(root.transform, "StorePopup").transform;
		// There is one price label for each entry of CoinManager.BOOSTER_PRICE. Each label is
		// named after the Booster enum value with the same index; an index with no enum member
		// gives a name ending in the bare number, such as "Price_4".
		cart.ItemPrices = new Text[CoinManager.BOOSTER_PRICE.Length];
		for (int i = 0; i < cart.ItemPrices.Length; i++)
		{
			cart.ItemPrices[i] = Label(store, "Price_" + (Booster)i);
		}
		// In Home and Play these four store labels show the counts. LevelSelect replaces this
		// object after Cart returns.
		cart.boosterTextCount = new BoosterTextCount
		{
			rainbowCount = Label(store, "RainbowCount"),
			superaimCount = Label(store, "SuperAimCount"),
			superswapCount = Label(store, "SuperSwapCount"),
			dragoneggCount = Label(store, "DragonEggCount")
		};
		// Each buy button calls the CartController method that has the same name as the button.
		foreach (string buy in new[] { "BuyRainbow", "BuySuperAim", "BuySuperSwap", "BuyDragon" })
		{
			Btn(store, buy, cart, buy);
		}
		Btn(store, "OpenFreeCoinPopup", cart, "OpenFreeCoinPopup", 2);
		Btn(store, "CloseStorePopup", cart, "CloseStorePopup");
		cart.StorePopup = store.gameObject;

		Transform free = Popup(root.transform, "GetFreeCoinPopup").transform;
		cart.rateApp = FreeCoinButton(free, "rateApp", cart, "GetRewardRateApp");
		cart.watchVideo = FreeCoinButton(free, "watchVideo", cart, "PlayVideo");
		cart.chartboost = FreeCoinButton(free, "chartboost", cart, "PlayChartBoostVideo");
		cart.adcolony = FreeCoinButton(free, "adcolony", cart, "PlayAdColonyVideo");
		// Every Cart call builds its own install list and item prefab, so each scene's store has
		// separate ones.
		InstallAppController install = Panel("InstallAppController", free).Add<InstallAppController>();
		install.ListParent = Panel("InstallAppList", install.transform).transform;
		install.ItemPrefab = InstallItemPrefab();
		Btn(free, "CloseFreeCoinPopup", cart, "CloseFreeCoinPopup");
		cart.GetFreeCoinPopup = free.gameObject;

		Transform warning = Popup(root.transform, "NotEnoughPopup").transform;
		Label(warning, "Message", "Not enough coins");
		Btn(warning, "OpenFreeCoinPopup", cart, "OpenFreeCoinPopup", 1);
		Btn(warning, "CloseWarning", cart, "CloseWarning");
		cart.NotEnoughPopup = warning.gameObject;

		Transform extra = Popup(root.transform, "_10ExtraPopup").transform;
		Picture(extra, "Background", "popup");
		Label(extra, "Title", "Out of bubbles");
		Picture(extra, "Icon", "extra_bubbles");
		Btn(extra, "Buy10Extra", cart, "Buy10Extra");
		Btn(extra, "CloseAddExtraBubble", cart, "CloseAddExtraBubble");
		cart.txtPrice10Extra = Label(extra, "Price");
		Label(extra, "Message");
		cart._10ExtraPopup = extra.gameObject;

		Transform confirm = Popup(root.transform, "ConfirmPopup").transform;
		Label(confirm, "Message", "10 more bubbles!");
		Btn(confirm, "CloseConfirmPopup", cart, "CloseConfirmPopup");
		cart.ConfirmPopup = confirm.gameObject;

		Transform buyBooster = Popup(root.transform, "BuyBoosterPopup").transform;
		cart.icon = Picture(buyBooster, "Icon", "booster");
		cart.price = Label(buyBooster, "Price");
		cart.desc = Label(buyBooster, "Description");
		Btn(buyBooster, "BuyBooster", cart, "BuyBooster");
		Btn(buyBooster, "CloseBuyBoosterPopup", cart, "CloseBuyBoosterPopup");
		cart.BuyBoosterPopup = buyBooster.gameObject;

		// These two coin labels are created last, so each one is the final child of its popup.
		cart.coinNumbers = new[] { Label(store, "Coins"), Label(free, "Coins") };
		return cart;
	}

	/// <summary>An entry of the install-for-coins list: its name, text, coins, icon, loading sign and button.</summary>
	static GameObject InstallItemPrefab()
	{
		// The RectTransform lets copies of the entry be laid out under the UI list parent.
		GameObject prefab = Player.Prefab("InstallAppItem", typeof(RectTransform));
		InstallAppItem item = prefab.Add<InstallAppItem>();
		item.icon = Picture(prefab.transform, "Icon", "app_icon");
		item.appname = Label(prefab.transform, "AppName");
		item.description = Label(prefab.transform, "Description");
		item.coin = Label(prefab.transform, "Coin");
		item.Loading = Picture(prefab.transform, "Loading").gameObject;
		// The install button's target is the InstallAppItem itself, not the controller.
		item.GetButton = Btn(prefab.transform, "InstallNow", item, "InstallNow");
		return prefab;
	}
}
