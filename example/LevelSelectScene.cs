// LevelSelect as its scene file would hold it.
using UnityEngine;
using UnityEngine.UI;
using Booster = Configurations.BoosterItem;

public static partial class Scenes
{
	static void LevelSelect()
	{
		Camera cam = MainCamera();
		// The level-select controller lives on the camera object, not on a separate one.
		LevelSelectController select = cam.gameObject.Add<LevelSelectController>();
		Transform canvas = Panel("Canvas", null).transform;
		select.LevelButtons = new Button[GlobalData.LEVEL_COUNT];
		for (int i = 0; i < select.LevelButtons.Length; i++)
		{
			// Button i passes i + 1, so LevelButtons[0] is named "Level1" and asks for level 1.
			select.LevelButtons[i] = Btn(canvas, "Level" + (i + 1), select, "ShowPlayDialog", i + 1);
		}
		Btn(canvas, "BackHome", select, "BackHome");

		select.ConfirmPlayMenu = Panel("ConfirmPlayMenu", canvas, false);
		// The popup is active inside a menu that starts inactive, so turning on ConfirmPlayMenu
		// shows the popup at once.
		Transform popup = Popup(select.ConfirmPlayMenu.transform, "ConfirmPlayPopup", true).transform;
		select.ConfirmPlayPopup = popup.gameObject;
		select.LevelText = Label(popup, "LevelText");
		CartController cart = Cart(canvas, null);
		cart.levelSelectController = select;
		// This order sets BoosterItems indices 0 to 3, which the count mapping below reads by
		// position.
		Booster[] items = { Booster.RAINBOW, Booster.SUPERAIM, Booster.SUPERSWAP, Booster.DRAGONEGG };
		select.BoosterItems = new BoosterItem[items.Length];
		for (int i = 0; i < items.Length; i++)
		{
			BoosterItem b = Panel("Booster_" + items[i], popup).Add<BoosterItem>();
			b.item = items[i];
			b.icon = Picture(b.transform, "Icon");
			b.price = Label(b.transform, "Price");
			b.count = Label(b.transform, "Count");
			// Each buy button passes its own BoosterItem to CartController.BuyBooster.
			Btn(b.transform, "BuyBooster_" + items[i], cart, "BuyBooster", b);
			select.BoosterItems[i] = b;
		}
		// Here a purchase updates the play dialog's counts.
		cart.boosterTextCount = new BoosterTextCount
		{
			rainbowCount = select.BoosterItems[0].count,
			superaimCount = select.BoosterItems[1].count,
			superswapCount = select.BoosterItems[2].count,
			dragoneggCount = select.BoosterItems[3].count
		};
		Btn(popup, "PlayLevel", select, "PlayLevel");
		Btn(popup, "HidePlayDialog", select, "HidePlayDialog");
	}
}
