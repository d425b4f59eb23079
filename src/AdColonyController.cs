using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// AdColony's V4VC videos, as VungleController does Vungle's: configured at the start, the music
/// pauses while one plays, and a successful one pays the video reward into the coins.
/// </summary>
public class AdColonyController : MonoBehaviour
{
	public static AdColonyController control;
	public Text[] CoinText;
	public string zoneID;
	public string version;
	public string appID;

	void Awake()
	{
		control = this;
	}

	void Start()
	{
		AdColony.OnVideoStarted = OnVideoStarted;
		AdColony.OnVideoFinished = OnVideoFinished;
		AdColony.OnV4VCResult = OnV4VCResult;
		AdColony.Configure(version, appID, zoneID);
	}

	void OnVideoStarted()
	{
		AudioClipManager.instance.PauseMusic();
	}

	void OnVideoFinished(bool adWasShown)
	{
		AudioClipManager.instance.PlayMusic();
	}

	void OnV4VCResult(bool success, string name, int amount)
	{
		if (success)
		{
			PelneVia.pelneVia.VideoAds.AddCoin(PelneVia.pelneVia.rewardInfo.video_reward.coin);
		}
	}
}
