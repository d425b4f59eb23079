/*
 * Drives the booster buttons, the in-level shop, the power meter and level tutorials through Run
 * and Play. Each test clicks named objects, then reads the controller, saved prefs and on-screen
 * text. Stock starts a run and seeds the first four KEYITEM counts, and the test then plays with
 * fresh false so those counts are kept. Assertions follow the order of clicks, since each booster
 * changes the loaded bubble or game state that the next step sees.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BoosterTests
{
	const int Red = 1;

	/// <summary>
	/// Run.Start wipes saved prefs by default, so the counts are set after it; the caller must then
	/// pass fresh false to Play.Level, or they are deleted again.
	/// </summary>
	static void Stock(int count)
	{
		Run.Start();
		foreach (string item in CoinManager.KEYITEM.Take(4)) UnityEngine.PlayerPrefs.SetInt(item, count);
	}

	/// <summary>
	/// Counts active GuideDot objects, so the aim guide can be seen to grow after SuperAim.
	/// </summary>
	static int Dots() => Player.ActiveObjects.Count(o => o.name.StartsWith("GuideDot"));

	[Fact]
	public void EachBoosterIsSpentOnTheLoadedBubbleFromItsSavedCount()
	{
		Stock(1);
		GameplayController game = Play.Level(1, fresh: false);
		// Child 3 of a booster button holds its count text; with one of each stocked it reads 1.
		Assert.Equal("1", Run.Find("SuperAim").transform.GetChild(3).GetComponent<Text>().text);
		int dots = Dots();
		Run.Click("SuperAim");
		Assert.True(game.IsSuperAim);
		// The extra guide dots are counted only after a frame has run.
		Player.Frame();
		Assert.True(Dots() > dots);
		Run.Click("SuperSwap");
		Assert.NotNull(game._postWaitingBubble);
		Run.Click("RainbowBubble");
		Assert.Equal(16, game._loadedBubble.effectID);
		// The shot uses up SuperAim, and the hit is expected to set result to 1.
		Play.ShootAt(2, 2);
		Assert.False(game.IsSuperAim);
		Assert.Equal(1, GameManager.currentInstance.result);
		Run.Click("DragonEgg");
		Assert.Equal(15, game._loadedBubble.effectID);
		Assert.NotNull(Run.Find("Bird"));
		// Each of the four counts started at 1, and one click of each brings it to 0; the count
		// text then shows empty rather than 0.
		Assert.All(CoinManager.KEYITEM.Take(4), item => Assert.Equal(0, UnityEngine.PlayerPrefs.GetInt(item)));
		Assert.Equal("", Run.Find("RainbowBubble").transform.GetChild(3).GetComponent<Text>().text);
		Run.NoException();
	}

	[Fact]
	public void ABoosterWithNoneLeftOpensTheStore()
	{
		// A fresh start has no stocked boosters, so the click opens the store and the loaded
		// bubble keeps effect id 0.
		GameplayController game = Play.Level(1);
		Run.Click("RainbowBubble");
		Assert.True(Run.Find("StorePopup").activeSelf);
		Assert.Equal(0, game._loadedBubble.effectID);
		Run.NoException();
	}

	[Fact]
	public void TheShopSellsEachPowerForItsCoins()
	{
		GameplayController game = Play.Level(1);
		ShopController shop = ShopController.Instance;
		int coins = shop.CurrentCoin;
		Run.Click("ShopButton");
		Player.Wait(0.5f);
		Assert.True(game.gamePaused);
		Run.Click("BTN_Bomb");
		Assert.Equal(1, game._loadedBubble.effectID);
		// The bomb takes 15 coins from both the controller and the saved Coin key; the 20 for
		// extra turns below brings the total to 35.
		Assert.Equal(coins - 15, shop.CurrentCoin);
		Assert.Equal(coins - 15, Utilities.PlayerPrefs.GetInt("Coin"));
		Assert.False(game.gamePaused);
		Run.Click("ShopButton");
		Player.Wait(0.5f);
		Run.Click("BTN_MoreTurn");
		// The level starts with 20 shots, so 25 means the purchase added 5.
		Assert.Equal(25, game.remainingBubble);
		Assert.Equal(coins - 35, shop.CurrentCoin);
		Run.NoException();
	}

	[Fact]
	public void ThePowerMeterFillsAsBubblesPopAndItsPowersWork()
	{
		GameplayController game = Play.Level(1);
		PowerUpController power = game.powerUp;
		Assert.False(Run.Find<Button>("PowerButton").interactable);
		// Starting from 14, the pops from one shot must bring the meter to 20 for the button to
		// enable.
		power.progress = 14;
		Play.ShootAt(2, 2);
		Assert.Equal(20, power.progress);
		Assert.True(Run.Find<Button>("PowerButton").interactable);
		int coins = ShopController.Instance.CurrentCoin;
		Assert.True(coins > 99999);
		Run.Click("PowerButton");
		Run.Click("BtnWild");
		Assert.Equal(16, game._loadedBubble.effectID);
		// Buying the wild power takes 10 from the meter, 20 down to 10.
		Assert.Equal(10, power.progress);
		Assert.False(power.BtnUpgradeArrow.interactable);
		Run.NoException();
	}

	[Fact]
	public void ALevelsTutorialShowsAtItsStartGoesWithATapAndOnlyOnce()
	{
		// Play.Level's tap closes level 3's tutorial panel, but its text stays set.
		Play.Level(3);
		Assert.Null(Run.Find("TutorialPanel"));
		Assert.Equal("Tab here to switch bubbles!", TutorialController.instance.TutorialText.text);
		// A second start that keeps prefs does not show it again: the game is not paused and the
		// text is empty.
		Play.Level(3, fresh: false);
		Assert.False(Play.Game.gamePaused);
		Assert.Equal("", TutorialController.instance.TutorialText.text);
		Play.Level(1);
		Assert.Equal("Tab where you want to throw!", Run.Find<Text>("TutorialText").text);
		// On level 1 the first shot closes the tutorial and uses one of the 20 shots.
		Play.ShootAt(6, 3);
		Assert.Null(Run.Find("TutorialPanel"));
		Assert.Equal(19, Play.Game.remainingBubble);
		Run.NoException();
	}
}
