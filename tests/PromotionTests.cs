/*
 * Covers the home-screen promotions, the install-for-coins list, sharing, the rate popup after a
 * win and the ads around a level, judged mostly by lines in Player.Log. HomeWithLevel2 unlocks
 * level 2 between a wiping start and a start that keeps prefs. WinLevel2 plays level 2 with two
 * aimed shots, so a second call with fresh false runs on the prefs saved by the first.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Prefs = UnityEngine.PlayerPrefs;

public class PromotionTests
{
	/// <summary>
	/// Counts active objects with exactly this name, such as the clones a list panel makes.
	/// </summary>
	static int Listed(string name) => Player.ActiveObjects.Count(o => o.name == name);

	static void HomeWithLevel2()
	{
		Run.Start();
		Utilities.PlayerPrefs.SetBool("LevelUnlocked-2", true);
		// The promo is absent while level 2 is locked, so the unlock is set between the wiping
		// start and the start that keeps it.
		Run.ToHome(fresh: false);
	}

	[Fact]
	public void HomeShowsThePromoOnceARunAndItsClickOpensTheApp()
	{
		HomeWithLevel2();
		// The full-screen image is expected to be 240 pixels wide once loaded, with home in the
		// FULLSCREEN state.
		Assert.Equal(240, Run.Find<Image>("ClickImageFull").sprite.texture.width);
		Assert.Equal(Configurations.State.FULLSCREEN, HomeScene.home.state);
		Run.Click("ClickImageFull");
		Assert.True(Run.Logged("[app] OpenURL market://details?id=com.example.puzzlegarden"));
		// The promo closes a frame after its click and home goes back to NOTHING; coming back from
		// LevelSelect in the same run does not show it again.
		Player.Frame();
		Assert.Null(Run.Find("FullScreen"));
		Assert.Equal(Configurations.State.NOTHING, HomeScene.home.state);
		Run.Click("Play");
		Player.Wait(1f);
		Run.Click("BackHome");
		Player.Wait(1f);
		Assert.Null(Run.Find("FullScreen"));
		Run.NoException();
	}

	[Fact]
	public void WithLevel2LockedThereIsNoPromo()
	{
		Run.ToHome();
		Assert.Null(Run.Find("FullScreen"));
	}

	[Fact]
	public void MoreAppsListsTheServicesAppsButThisOneAndHidingRestoresTheMusic()
	{
		Run.ToHome();
		Run.Click("MoreAppShow");
		// Opening More Apps pauses the music at once; the list fills after a second.
		Assert.False(AudioClipManager.instance.musicSource.isPlaying);
		Player.Wait(1f);
		// Three items are listed, with the title cut short and ending in an ellipsis.
		Assert.Equal(3, Listed("MoreAppItem(Clone)"));
		Assert.Equal("Puzzle Garden A...", Run.Find<Text>("Title").text);
		Assert.Null(Run.Find("Loading"));
		Run.Click("ItemClick");
		Assert.True(Run.Logged("[app] OpenURL market://details?id=com.example.puzzlegarden"));
		Run.Click("MoreAppHide");
		Assert.Null(Run.Find("MoreApp"));
		Assert.True(AudioClipManager.instance.musicSource.isPlaying);
		Assert.Equal(Configurations.State.NOTHING, HomeScene.home.state);
		Run.NoException();
	}

	[Fact]
	public void AMoreAppsAnswerThatCannotBeReadShowsAnEmptyPanel()
	{
		Run.Start();
		// With the more-apps address pointed at an answer of another shape, the panel opens with
		// no items.
		PelneVia.pelneVia.urlMoreApp = "file:///promotion/fullscreen.json";
		Player.Wait(4.5f);
		Run.Click("MoreAppShow");
		Player.Wait(1f);
		Assert.Equal(0, Listed("MoreAppItem(Clone)"));
		Run.NoException();
	}

	[Fact]
	public void InstallingAnAppPaysItsCoinsOnceAndIsNotOfferedAgain()
	{
		Run.ToHome();
		Run.Click("ShowFreeCoinPopup");
		Player.Wait(1.5f);
		Assert.Equal(3, Listed("InstallAppItem(Clone)"));
		Run.Click("InstallNow");
		// Installing pays 10 coins into a fresh balance. After a start that keeps prefs, the
		// installed app is no longer offered, leaving two of the three.
		Assert.Equal(10, Prefs.GetInt("coin"));
		Assert.True(Run.Logged("[app] OpenURL market://details?id=com.example.puzzlegarden"));
		Run.ToHome(fresh: false);
		Run.Click("ShowFreeCoinPopup");
		Player.Wait(1.5f);
		Assert.Equal(2, Listed("InstallAppItem(Clone)"));
		Assert.DoesNotContain(Player.ActiveObjects, o => o.name == "AppName" && o.GetComponent<Text>().text == "Puzzle Garden Adventures");
		Run.NoException();
	}

	[Fact]
	public void SharingLogsInPostsAndSendsItsEvents()
	{
		Run.ToHome();
		// The Facebook share logs in, posts and sends an analytics event, each checked by its log
		// line.
		Run.Click("BTN_Facebook");
		Assert.True(Run.Logged("[Facebook] Login"));
		Assert.True(Run.Logged("[Facebook] Post \"Bubble Shooter\""));
		Assert.True(Run.Logged("[analytics] event Social / Click / \"Share Facebook Ok\""));
		Run.Click("BTN_Twitter");
		// The Twitter share is expected to carry a 120x63 picture.
		Assert.True(Run.Logged("[Twitter] share \"Saving kids in Bubble Shooter!\" with a picture 120x63"));
		Run.Click("Button_Invite");
		Assert.True(Run.Logged("[GameSlyce] invite friends"));
		Assert.True(Run.Logged("[analytics] event Social / Click / \"Invite Facebook Friend\""));
		Run.NoException();
	}

	static void WinLevel2(bool fresh)
	{
		// Red at 2,2, then blue at 9,2 with a six-second wait for the level to end.
		Play.Level(2, fresh);
		Play.Load(1);
		Play.ShootAt(2, 2);
		Play.Load(0);
		Play.ShootAt(9, 2, 6f);
	}

	[Fact]
	public void TheRatePopupComesAfterTheLevelsTheServiceNamesAndRatingIsRemembered()
	{
		WinLevel2(fresh: true);
		Assert.True(Play.Game.gameEnded);
		// On a fresh run the rate popup appears after this win. Rating opens the store page,
		// closes the popup and saves Rated, so a second win shows only the win menu.
		Assert.True(Run.Find("RateMenu").activeSelf);
		Run.Click("Button_Rate");
		Assert.True(Run.Logged("[app] OpenURL https://play.google.com/store/apps/details?id=com.example.bubbleshooter"));
		Assert.Null(Run.Find("RateMenu"));
		Assert.True(Utilities.PlayerPrefs.GetBool("Rated"));
		WinLevel2(fresh: false);
		Assert.NotNull(Run.Find("WinMenu"));
		Assert.Null(Run.Find("RateMenu"));
		Run.NoException();
	}

	[Fact]
	public void PlayShowsTheBannerAndALevelEndShowsTheInterstitialWithTheMusicPaused()
	{
		Run.ToHome();
		Assert.True(Run.Logged("[AdMob] banner hidden"));
		Play.Level(7);
		Assert.True(Run.Logged("[AdMob] banner shown"));
		Assert.True(Run.Logged("[AdMob] interstitial loaded"));
		// Log lines are read from this point on, so only those written by the ending shot are
		// searched.
		int from = Player.Log.Count;
		Play.ShootAt(5, 2);
		var end = Player.Log.Skip(from).ToList();
		int shown = end.IndexOf("[AdMob] ShowInterstitialAd");
		Assert.True(shown > 0);
		// The interstitial must be followed at once by the music pausing and then playing again.
		Assert.Equal("[music] pause menuMusic", end[shown + 1]);
		Assert.Equal("[music] play menuMusic", end[shown + 2]);
		Run.NoException();
	}
}
