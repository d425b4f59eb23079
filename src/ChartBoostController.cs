using UnityEngine;
using UnityEngine.UI;
using ChartboostSDK;

/// <summary>
/// Chartboost's rewarded videos, as VungleController does Vungle's: the music pauses while one shows,
/// and a completed video pays the video reward into the coins.
/// </summary>
public class ChartBoostController : MonoBehaviour
{
	public static ChartBoostController control;
	public Text[] CoinText;

	void Awake()
	{
		control = this;
		Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
		Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
		Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
	}

	public bool isAnyViewVisible()
	{
		return Chartboost.isAnyViewVisible();
	}

	void didDisplayRewardedVideo(CBLocation location)
	{
		AudioClipManager.instance.PauseMusic();
	}

	void didCompleteRewardedVideo(CBLocation location, int reward)
	{
		PelneVia.pelneVia.VideoAds.AddCoin(PelneVia.pelneVia.rewardInfo.video_reward.coin);
	}

	void didDismissRewardedVideo(CBLocation location)
	{
		AudioClipManager.instance.PlayMusic();
	}
}
