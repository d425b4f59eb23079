/*
 * These xUnit tests drive the store and free-coin popups by clicking named objects, then check
 * PlayerPrefs keys and on-screen Text values. Each test begins with Run.Start, and most seed a
 * coin balance before entering the home scene. The Player.Wait calls give popups time to settle
 * before the next click. Reloading home with fresh: false checks that purchases and the rating
 * reward persist.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Prefs = UnityEngine.PlayerPrefs;

public class StoreTests
{
	/// <summary>
	/// Writes the balance between Run.Start and ToHome with fresh: false, so home opens with
	/// exactly this many coins.
	/// </summary>
	static void WithCoins(int coins)
	{
		Run.Start();
		Prefs.SetInt("coin", coins);
		Run.ToHome(fresh: false);
	}

	[Fact]
	public void TooFewCoinsShowTheWarningAndChangeNothing()
	{
		WithCoins(0);
		Run.Click("OpenStorePopup");
		Player.Wait(1.5f);
		Run.Click("BuyRainbow");
		Player.Wait(2.5f);
		Assert.True(Run.Find("NotEnoughPopup").activeSelf);
		Assert.Equal(0, Prefs.GetInt("coin"));
		Assert.Equal(0, Prefs.GetInt("rainbow"));
		Run.Click("CloseWarning");
		Player.Wait(2.5f);
		Assert.True(Run.Find("StorePopup").activeSelf);
		// Closing the warning returns to the still-open store, so the state stays SHOPPING.
		Assert.Equal(Configurations.State.SHOPPING, HomeScene.home.state);
		Run.Click("CloseStorePopup");
		Player.Wait(1.5f);
		Assert.Null(Run.Find("CartController"));
		Run.NoException();
	}

	[Fact]
	public void APurchaseTakesItsPriceAndAddsOneThatStaysAfterARestart()
	{
		WithCoins(45);
		Run.Click("OpenStorePopup");
		Player.Wait(1.5f);
		Assert.Equal("40", Run.Find<Text>("Price__10EXTRA").text);
		Run.Click("BuyRainbow");
		Run.Click("BuySuperAim");
		// The 45 seeded coins cover exactly these two items, so the balance lands on zero.
		Assert.Equal(0, Prefs.GetInt("coin"));
		Assert.Equal("1", Run.Find<Text>("RainbowCount").text);
		Assert.Equal("0", Run.Find<Text>("Coins").text);
		Run.ToHome(fresh: false);
		Assert.Equal(1, Prefs.GetInt("rainbow"));
		Assert.Equal(1, Prefs.GetInt("superaim"));
		Run.NoException();
	}

	[Fact]
	public void EachVideoNetworkPaysItsRewardOnceAndRatingPaysOnlyOnce()
	{
		WithCoins(0);
		Run.Click("ShowFreeCoinPopup");
		Player.Wait(1.5f);
		Run.Click("rateApp");
		Assert.True(Run.Logged("[app] OpenURL https://play.google.com/store/apps/details?id=com.example.bubbleshooter"));
		foreach (string network in new[] { "watchVideo", "chartboost", "adcolony" })
		{
			int before = Prefs.GetInt("coin");
			Run.Click(network);
			Assert.Equal(before + 5, Prefs.GetInt("coin"));
		}
		Player.Wait(3f);
		// Three videos pay 5 each, which is 15, so ending at 35 from 0 means rating paid 20.
		Assert.Equal("35", Run.Find<Text>("Coins").text);
		// The rate button no longer accepts a click, and the balance is unchanged.
		Assert.False(Player.Click("rateApp"));
		Assert.Equal(35, Prefs.GetInt("coin"));
		Run.ToHome(fresh: false);
		Run.Click("ShowFreeCoinPopup");
		Player.Wait(1.5f);
		Assert.Null(Run.Find("rateApp"));
		Run.NoException();
	}

	[Fact]
	public void BuyingTenExtraBubblesInPlayGoesOnWithTheLevel()
	{
		Run.Start();
		Prefs.SetInt("coin", 40);
		GameplayController game = Play.Level(1, fresh: false);
		// Lowers the shot count so the coming shot brings up the Buy10Extra offer; buying sets the
		// count to 10, and one more shot leaves 9.
		GameplayController.AddExtraShoot(-19);
		Play.Load(0);
		Play.ShootAt(6, 3);
		Run.Click("Buy10Extra");
		Assert.Equal(10, game.remainingBubble);
		Player.Wait(2.5f);
		Run.Click("CloseConfirmPopup");
		Player.Wait(1.5f);
		Assert.False(game.gameEnded);
		Assert.Null(Run.Find("LoseMenu"));
		Play.ShootAt(2, 2);
		Assert.Equal(9, game.remainingBubble);
		Run.NoException();
	}
}
