// Plain stand-in for the Vungle video ad SDK: an ad is available once init has been called, and
// playing one raises started, viewed (to its end) and ended, in that order. Calls are printed.
using System;
using UnityEngine;

public static class Vungle
{
	public static event Action onAdStartedEvent;
	public static event Action onAdEndedEvent;
	public static event Action<double, double> onAdViewedEvent;
	public static event Action onCachedAdAvailableEvent;
	static bool initialised;

	public static void init(string androidAppId, string iosAppId)
	{
		Player.Print("[Vungle] init " + androidAppId);
		initialised = true;
	}

	public static bool isAdvertAvailable() => initialised;

	public static void playAd(bool incentivized, string user)
	{
		Player.Print("[Vungle] playAd");
		if (!initialised) return;
		onAdStartedEvent?.Invoke();
		onAdViewedEvent?.Invoke(30, 30);
		onAdEndedEvent?.Invoke();
		onCachedAdAvailableEvent?.Invoke();
	}
}
