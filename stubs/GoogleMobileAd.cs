// Plain stand-in for the Google Mobile Ads plug-in (GoogleMobileAd, GoogleMobileAdBanner,
// GADBannerSize, GoogleGender, AndroidMonth): banners are loaded at once and shown or hidden on
// request; a loaded interstitial, when shown, opens and closes through its callbacks. Calls are printed.
using System;
using UnityEngine;

public enum GoogleGender { Unknown, Male, Female }
public enum AndroidMonth { JANUARY = 1, FEBRUARY, MARCH, APRIL, MAY, JUNE, JULY, AUGUST, SEPTEMBER, OCTOBER, NOVEMBER, DECEMBER }
public enum GADBannerSize { BANNER, SMART_BANNER, MEDIUM_RECTANGLE, FULL_BANNER, LEADERBOARD }

public class GoogleMobileAdBanner
{
	public bool ShowOnLoad = true;
	public bool IsLoaded = true;
	public bool IsOnScreen;
	public void Show()
	{
		IsOnScreen = true;
		Player.Print("[AdMob] banner shown");
	}
	public void Hide()
	{
		IsOnScreen = false;
		Player.Print("[AdMob] banner hidden");
	}
}

public static class GoogleMobileAd
{
	public static bool IsInited;
	public static Action OnInterstitialOpened = delegate { };
	public static Action OnInterstitialClosed = delegate { };
	static bool interstitialLoaded;

	public static void Init()
	{
		IsInited = true;
		Player.Print("[AdMob] Init");
	}
	public static void SetGender(GoogleGender gender) { }
	public static void AddKeyword(string keyword) { }
	public static void SetBirthday(int year, AndroidMonth month, int day) { }
	public static void TagForChildDirectedTreatment(bool tag) { }

	public static GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
	{
		Player.Print("[AdMob] CreateAdBanner " + size);
		return new GoogleMobileAdBanner();
	}

	public static void LoadInterstitialAd()
	{
		interstitialLoaded = true;
		Player.Print("[AdMob] interstitial loaded");
	}

	public static void ShowInterstitialAd()
	{
		Player.Print("[AdMob] ShowInterstitialAd");
		if (!interstitialLoaded) return;
		interstitialLoaded = false;
		OnInterstitialOpened();
		OnInterstitialClosed();
	}
}
