/*
 * Plain data holders filled by Parse and PelneVia and read by the UI scripts. DataInfo and
 * RewardInfo build every nested object in their constructors, so parsing code can assign
 * sub-fields without null checks. Anything the server omits keeps its default.
 */
using UnityEngine;
using System;

/// <summary>
/// Advertise vo.
/// </summary>
[System.Serializable]
public class AdvertiseVo {
	public string thumbnailUrl;
	public string appUrl;
}

/// <summary>
/// More vo.
/// </summary>
[Serializable]
public class MoreVo {
	public string appUrl;
	public string description;
	/// <summary>
	/// Kept as the raw string, which Item.SetItem parses with int.Parse.
	/// </summary>
	public string star;
	public string thumbnailUrl;
	public string title;
}

/// <summary>
/// Intall item.
/// </summary>
[Serializable]
public class InstallItem
{
	public int id;
	public string name;
	public string description;
	public string iconUrl;
	public string installUrl;
	public int coin;
}

public class FacebookShare
{
	public string name{ set; get;}
	public string caption{ set; get;}
	public string description{ set; get;}
	public string link{ set; get;}
	public string picture{ set; get;}

}

[Serializable]
public class TwiterShare
{
	public string message;
	public string picture;
	/// <summary>
	/// Created empty in PelneVia.GetFullScreen and filled in place by the download coroutine.
	/// </summary>
	public Texture2D twitterImage;
}

public class FacebookInvite
{
	public string message{ set; get;}
}
public class NumberLevelPassedToRate
{
	/// <summary>
	/// This default remains when the server sends no rate_condition.
	/// </summary>
	public string rate_condition = "5";
}
public class DailyReward
{
	public string time;
	public string item;
}
[Serializable]
public class RateReward
{
	/// <summary>
	/// Stays empty until a rate URL is parsed or set in PelneVia.GetFreeCoin.
	/// </summary>
	public string url = string.Empty;
	public int coin;
}
public class VideoReward
{
	public int coin;
}
[Serializable]
public class DataInfo
{
	public string thumbnailUrl{ set; get;}
	public string appUrl{ set; get;}
	public FacebookShare facebook_share{ set; get;}
	public TwiterShare twiter_share;
	public FacebookInvite facebook_invite{ set; get;}
	public NumberLevelPassedToRate number_level_passed_to_rate{ set; get;}
	public DailyReward daily_reward{ set; get;}

	public DataInfo()
	{
		facebook_share = new FacebookShare ();
		twiter_share = new TwiterShare ();
		facebook_invite = new FacebookInvite ();
		number_level_passed_to_rate = new NumberLevelPassedToRate ();
		daily_reward = new DailyReward (); 
	}
}
[Serializable]
public class RewardInfo
{
	public RateReward rate_reward;
	public VideoReward video_reward;

	public RewardInfo()
	{
		rate_reward = new RateReward ();
		video_reward = new VideoReward ();
	}
}
