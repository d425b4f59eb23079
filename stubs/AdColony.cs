// Plain stand-in for the AdColony SDK: a zone's V4VC video is available once Configure has named it,
// and showing one raises started, finished and the V4VC result (the reward), in that order. Calls are
// printed.
using System.Collections.Generic;
using UnityEngine;

public static class AdColony
{
	public delegate void VideoStartedDelegate();
	public delegate void VideoFinishedDelegate(bool adWasShown);
	public delegate void V4VCResultDelegate(bool success, string name, int amount);

	public static VideoStartedDelegate OnVideoStarted;
	public static VideoFinishedDelegate OnVideoFinished;
	public static V4VCResultDelegate OnV4VCResult;
	static readonly HashSet<string> zones = new HashSet<string>();

	public static void Configure(string appVersion, string appId, params string[] zoneIds)
	{
		Player.Print("[AdColony] Configure " + appId);
		zones.UnionWith(zoneIds);
	}

	public static bool IsV4VCAvailable(string zoneId) => zoneId != null && zones.Contains(zoneId);

	public static bool ShowV4VC(bool popup, string zoneId)
	{
		Player.Print("[AdColony] ShowV4VC " + zoneId);
		if (!IsV4VCAvailable(zoneId)) return false;
		OnVideoStarted?.Invoke();
		OnVideoFinished?.Invoke(true);
		OnV4VCResult?.Invoke(true, "coins", 1);
		return true;
	}
}
