// Plain stand-in for the Chartboost SDK (ChartboostSDK.Chartboost, CBLocation): a rewarded video is
// there once it has been cached, and showing one raises displayed, completed (the reward) and
// dismissed, in that order. Calls are printed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	public sealed class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");
		readonly string name;
		CBLocation(string name) { this.name = name; }
		public override string ToString() => name;
	}

	public static class Chartboost
	{
		public static event Action<CBLocation> didDisplayRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action<CBLocation> didDismissRewardedVideo;
		static readonly HashSet<CBLocation> cached = new HashSet<CBLocation>();
		static bool showing;

		public static void cacheRewardedVideo(CBLocation location) => cached.Add(location);
		public static bool hasRewardedVideo(CBLocation location) => cached.Contains(location);
		public static bool isAnyViewVisible() => showing;

		public static void showRewardedVideo(CBLocation location)
		{
			Player.Print("[Chartboost] showRewardedVideo " + location);
			if (!cached.Contains(location)) return;
			showing = true;
			didDisplayRewardedVideo?.Invoke(location);
			didCompleteRewardedVideo?.Invoke(location, 1);
			showing = false;
			didDismissRewardedVideo?.Invoke(location);
		}
	}
}
