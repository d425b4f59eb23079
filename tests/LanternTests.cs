/*
 * Checks the lantern bottles: filling them by popping bubbles of their colour, buying a fill
 * through the BuyBooster popup, charging the loaded bubble from a full lantern, and the blasts a
 * charged shot makes alone or combined. Several tests start a run, set a coin balance of 100, and
 * then start level 6 with fresh false so that buying fills is possible. Level 6 is expected to
 * start with the red lantern full. TutorialLanternTests goes through the menus by hand to reach
 * level 7, whose tutorial waits for a coin purchase.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LanternTests
{
	const int Blue = 0, Red = 1;

	/// <summary>
	/// Reads how full a lantern's water image is, from 0 to 1, using the colour prefix in the
	/// object names.
	/// </summary>
	static float Water(string colour) => Run.Find<Image>(colour + "Water").fillAmount;

	[Fact]
	public void ALanternFillsByItsColourAndWhenNotFullOffersItsFill()
	{
		// The level's fills are read the same where a comma is the decimal separator.
		CultureInfo culture = CultureInfo.CurrentCulture;
		// Only the level load runs under the comma culture; the culture is set back before the
		// first assertion.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		Play.Level(5);
		CultureInfo.CurrentCulture = culture;
		Play.Load(Red);
		Play.ShootAt(2, 2);
		// One red pop fills the red lantern halfway, checked to three decimal places, while blue
		// stays empty.
		Assert.Equal(0.5f, Water("red"), 3);
		Assert.Equal(0f, Water("blue"));
		Assert.True(Run.Logged("[sound] sfxLantern1"));
		// Clicking a lantern that is not full opens the buy popup after a second instead of
		// charging the bubble, so its effect id stays 0.
		Run.Click("bottleRed");
		Player.Wait(1f);
		Assert.True(Run.Find("BuyBoosterPopup").activeSelf);
		Assert.Equal(0, Play.Game._loadedBubble.effectID);
		Assert.Null(Run.Find("bottleYellow"));
		Run.NoException();
	}

	[Fact]
	public void AFullLanternChargesTheBubbleAndItsBlastClearsAroundWhereItLands()
	{
		GameplayController game = Play.Level(6);
		Assert.Equal(1f, Water("red"));
		Run.Click("bottleRed");
		Player.Wait(3f);
		// Waiting three seconds lets the charge finish: the loaded bubble takes effect id 1 and
		// the red water drains to 0.
		Assert.Equal(1, game._loadedBubble.effectID);
		Assert.Equal(0f, Water("red"));
		int bubbles = Play.Board.GetBubbleList().Count;
		// The 8-second wait covers the fire animation; the blast must empty the cell above the
		// landing cell and remove more than five bubbles.
		Play.ShootAt(1, 1, 8f);
		Assert.True(Run.Logged("[animator] fire_effect(Clone): Fire"));
		Assert.Null(Play.At(1, 2));
		Assert.True(Play.Board.GetBubbleList().Count < bubbles - 5);
		Run.NoException();
	}

	[Fact]
	public void TwoLanternsCombineIntoTheWaterAndFireBlast()
	{
		Run.Start();
		// This balance of 100 is expected to reach the level because the level's start passes
		// fresh false.
		UnityEngine.PlayerPrefs.SetInt("coin", 100);
		GameplayController game = Play.Level(6, fresh: false);
		Run.Click("bottleBlue");
		Player.Wait(1f);
		Run.Click("BuyBooster");
		Player.Wait(2f);
		Assert.Equal(1f, Water("blue"));
		Run.Click("bottleRed");
		Player.Wait(3f);
		// Red and then blue are charged in turn, which gives effect id 3; one more blue click
		// leaves it at 3.
		Run.Click("bottleBlue");
		Player.Wait(3f);
		Assert.Equal(3, game._loadedBubble.effectID);
		Run.Click("bottleBlue");
		Assert.Equal(3, game._loadedBubble.effectID);
		// The extra blue click left a buy popup open, so it is closed before aiming.
		Run.Click("CloseBuyBoosterPopup");
		Player.Wait(1.5f);
		Play.ShootAt(1, 1, 8f);
		Assert.True(Run.Logged("[animator] water_effect(Clone): Water"));
		// The combined blast must empty all of row 2, columns 0 to 11.
		for (int x = 0; x < 12; x++)
		{
			Assert.Null(Play.At(x, 2));
		}
		Run.NoException();
	}

	[Theory]
	[InlineData("bottleYellow")]
	[InlineData("bottleBlue")]
	public void AThreeLanternBlastOnTheLowestRowsClearsAroundIt(string third)
	{
		Run.Start();
		UnityEngine.PlayerPrefs.SetInt("coin", 100);
		Play.Level(6, fresh: false);
		foreach (string bottle in new[] { "bottleGreen", third })
		{
			Run.Click(bottle);
			Player.Wait(1f);
			Run.Click("BuyBooster");
			Player.Wait(2f);
		}
		// Three shots at column 3, rows 1, 0 and -1, load colours 4, 3 and 4 in turn, stacking
		// bubbles down to the lowest rows.
		for (int y = 1; y >= -1; y--)
		{
			Play.Load(y == 0 ? 3 : 4);
			Play.ShootAt(3, y);
		}
		foreach (string bottle in new[] { "bottleRed", "bottleGreen", third })
		{
			Run.Click(bottle);
			Player.Wait(3f);
		}
		// The charged shot aimed at row -2 must clear the cell at row 0.
		Play.ShootAt(3, -2, 8f);
		Assert.Null(Play.At(3, 0));
		Run.NoException();
	}

	[Fact]
	public void TheTutorialAfterALanternShowsOnceItIsUsed()
	{
		Run.Start();
		UnityEngine.PlayerPrefs.SetInt("coin", 100);
		Play.Level(5, fresh: false);
		Assert.Null(Run.Find("TutorialPanel"));
		Run.Click("bottleRed");
		Player.Wait(1f);
		Run.Click("BuyBooster");
		Player.Wait(2f);
		// The first red click opened the buy popup; this second one, after the purchase filled the
		// lantern, charges the bubble, and the tutorial text follows within 3.5 seconds.
		Run.Click("bottleRed");
		Player.Wait(3.5f);
		Assert.Equal("Fire explodes when it lands!", Run.Find<Text>("TutorialText").text);
		Run.NoException();
	}
}

public class TutorialLanternTests
{
	[Fact]
	public void TheTutorialThatTeachesBuyingAFillPaysTheFirstPurchase()
	{
		Run.Start();
		Player.Wait(4.5f);
		Utilities.PlayerPrefs.SetBool("LevelUnlocked-7", true);
		Run.Click("Play");
		Player.Wait(1f);
		Run.Click("Level7");
		Run.Click("PlayLevel");
		Player.Wait(3f);
		// On level 7 the tutorial is waiting for a coin purchase.
		Assert.True(TutorialController.instance.isWaitingCoin);
		Run.Click("bottleBlue");
		// Clicking the blue bottle sets the saved balance to exactly the blue lantern's cost, and
		// the purchase then spends it to 0.
		Assert.Equal(CoinManager.COST_BLUE_LANTERN, UnityEngine.PlayerPrefs.GetInt("coin"));
		Player.Frame();
		Assert.Null(Run.Find("TutorialPanel"));
		Run.Click("BuyBooster");
		Player.Wait(2f);
		Assert.Equal(1f, Run.Find<UnityEngine.UI.Image>("blueWater").fillAmount);
		Assert.Equal(0, UnityEngine.PlayerPrefs.GetInt("coin"));
		Run.NoException();
	}
}
