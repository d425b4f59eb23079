/*
 * Turns JSON text, decoded with MiniJSON, into the value objects in Vo.cs: the more-app list,
 * install offers with reward settings, the full-screen and share configuration, and a rate URL.
 * Each method takes a raw response string. On missing or malformed input it returns null, an empty
 * value or partly filled data, catching exceptions instead of throwing them. The moreVo and
 * installItem fields only hold the most recently built entry.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class Parse
{
	#region contant value
	private const string APP_URL = "appUrl";
	private const string TITLE = "title";
	private const string DESCRIPTION = "description";
	private const string THUMBNAI_URL = "thumbnailUrl";
	private const string STAR = "star";
	private const string URL = "url";
	private const string NUMBER_LEVEL_PASSED_TO_RATE = "number_level_passed_to_rate";
	private const string MESSAGE = "message";
	private const string ERROR_CODE = "ErrorCode";
	private const string FACEBOOK_SHARE = "facebook_share";
	private const string NAME = "name";
	private const string CAPTION = "caption";
	private const string LINK = "link";
	private const string PICTURE = "picture";
	private const string TWITTER_SHARE = "twiter_share";
	private const string FACEBOOK_INVITE = "facebook_invite";
	private const string RATE_CONDITION = "rate_condition";
	private const string DAILYREWARD = "daily_reward";
	private const string TIME = "time";
	private const string ITEM = "item";
	private const string IST_NAME = "name";
	private const string IST_ICON = "icon";
	private const string IST_URL = "url";
	private const string IST_COIN = "coin";
	private const string RATING = "rating";
	private const string WATCH_VIDEO = "watch_video";
	private const string INSTALL_APPS = "install_apps";
	#endregion

	MoreVo moreVo;
	InstallItem installItem;

	#region Shit
	public Parse ()
	{
	}

	/// <summary>
	/// Returns null for empty input, or when any single entry fails, because one try wraps the
	/// whole loop. Every entry needs all five keys, each holding a JSON string, for the casts to
	/// succeed.
	/// </summary>
	public List<MoreVo> GetMoreApp(string strJson,string packageName)
	{
		if (string.IsNullOrEmpty(strJson)) {
			return null;
		}

		List<MoreVo> listMoreApp = new List<MoreVo> ();

		try {
			IList listApp = (IList)Json.Deserialize (strJson);
			foreach (IDictionary item in listApp) {
				moreVo = new MoreVo ();

				moreVo.appUrl = (string)item [APP_URL];
				moreVo.title = (string)item [TITLE];
				moreVo.description = (string)item [DESCRIPTION];
				moreVo.thumbnailUrl = (string)item [THUMBNAI_URL];
				moreVo.star = (string)item [STAR];

				// Check packagename not add to more app;
				if (!moreVo.appUrl.Contains (packageName)) {
					listMoreApp.Add (moreVo);
				}
			}
		} catch {
			return null;
		}

		return listMoreApp;
	}

	/// <summary>
	/// The rating, video and install sections each have their own try, so a missing or malformed
	/// section leaves the others intact. Values must be JSON strings for the casts to succeed.
	/// Rewards are written into the caller's rewardInfo, and an unparsable coin string sets that
	/// coin to 0, because TryParse assigns 0 on failure.
	/// </summary>
	public List<InstallItem> GetInstallApp(string strJson,ref RewardInfo rewardInfo,ref string stringdebug)
	{
		if (string.IsNullOrEmpty (strJson)) {
			return null;
		}

		List<InstallItem> listApp = new List<InstallItem> ();

		// If the text is not a JSON object, item is null, so every section below throws and is
		// skipped, and the method returns an empty list.
		var item = Json.Deserialize (strJson) as Dictionary<string, object>;

		// Rating
		try {
			Dictionary<string, object> rating = (Dictionary<string, object>)item [RATING];

			if (!rating.ContainsKey (ERROR_CODE)) {
				// Coin
				if (rating.ContainsKey (IST_COIN)) {
					int.TryParse ((string)rating [IST_COIN], out rewardInfo.rate_reward.coin);
				}
				// URL
				if (rating.ContainsKey (URL)) {
					rewardInfo.rate_reward.url = (string)rating [URL];
				}
			}
		} catch {

		}
		// Video
		try {
			Dictionary<string, object> video = (Dictionary<string, object>)item [WATCH_VIDEO];

			if (!video.ContainsKey (ERROR_CODE)) {
				// Coin
				if (video.ContainsKey (IST_COIN)) {
					int.TryParse ((string)video [IST_COIN], out rewardInfo.video_reward.coin);
				}
			}
		} catch {
			
		}

		// Install Apps
		try {
			if (!item.ContainsKey (ERROR_CODE) && item.ContainsKey (INSTALL_APPS)) {
				IList list_install = (IList)item [INSTALL_APPS];

				// Ids are positions in the install_apps array. If one entry fails, the entries
				// added before it are kept and the rest are dropped.
				int i = 0;
				foreach (var _item in list_install) {
					installItem = GetInstallItem ((Dictionary<string, object>)_item, i);

					listApp.Add (installItem);

					i++;
				}
			}
		} catch {
			
		}

		return listApp;
	}

	/// <summary>
	/// All five keys must be present, or the indexer throws into the caller's catch.
	/// </summary>
	private InstallItem GetInstallItem(Dictionary<string,object> item,int id)
	{
		InstallItem _item = new InstallItem ();
		_item.id = id;
		_item.name = (string)item [IST_NAME];
		_item.iconUrl = (string)item [IST_ICON];
		_item.installUrl = (string)item [IST_URL];
		int.TryParse ((string)item [IST_COIN], out _item.coin);
		_item.description = (string)item [DESCRIPTION];

		return _item;
	}

	public DataInfo GetFullScreen (string strJson)
	{
		if (string.IsNullOrEmpty (strJson)) {
			return null;
		}
		
		// dataInfo is constructed before parsing, so an exception returns a partly filled object
		// with defaults rather than null; null comes back only for empty input. Sections are read
		// in order and their keys are indexed without checks. A missing facebook_share key
		// therefore stops parsing there, and the Twitter, invite, rate and daily-reward values
		// keep their defaults.
		DataInfo dataInfo = null;
		try {
			dataInfo = new DataInfo ();

			var obj = Json.Deserialize (strJson) as Dictionary<string, object>;

			// AppUrl
			if (obj.ContainsKey (APP_URL)) {
				dataInfo.appUrl = (string)obj [APP_URL];
			}

			// Thumbnail Url
			if (obj.ContainsKey (THUMBNAI_URL)) {
				dataInfo.thumbnailUrl = (string)obj [THUMBNAI_URL];
			}

			// Faecbook Share
			Dictionary<string, object> facebook_share = (Dictionary<string, object>)obj [FACEBOOK_SHARE];

			if (!facebook_share.ContainsKey (ERROR_CODE)) {
				// name
				if (facebook_share.ContainsKey (NAME)) {
					dataInfo.facebook_share.name = (string)facebook_share [NAME];
				}
				// caption
				if (facebook_share.ContainsKey (CAPTION)) {
					dataInfo.facebook_share.caption = (string)facebook_share [CAPTION];
				}
				// description
				if (facebook_share.ContainsKey (DESCRIPTION)) {
					dataInfo.facebook_share.description = (string)facebook_share [DESCRIPTION];
				}
				// link
				if (facebook_share.ContainsKey (LINK)) {
					dataInfo.facebook_share.link = (string)facebook_share [LINK];
				}
				// pictour
				if (facebook_share.ContainsKey (PICTURE)) {
					dataInfo.facebook_share.picture = (string)facebook_share [PICTURE];
				}
			}

			// Twitter Share
			Dictionary<string, object> twitter_share = (Dictionary<string, object>)obj [TWITTER_SHARE];

			if (!twitter_share.ContainsKey (ERROR_CODE)) {
				// message
				if (twitter_share.ContainsKey (MESSAGE)) {
					dataInfo.twiter_share.message = (string)twitter_share [MESSAGE];
				}
				// pictour
				if (twitter_share.ContainsKey (PICTURE)) {
					dataInfo.twiter_share.picture = (string)twitter_share [PICTURE];
				}
			}

			// Facebook Invite
			Dictionary<string, object> facebook_invite = (Dictionary<string, object>)obj [FACEBOOK_INVITE];

			if (!facebook_invite.ContainsKey (ERROR_CODE)) {
				// message
				if (facebook_invite.ContainsKey (MESSAGE)) {
					dataInfo.facebook_invite.message = (string)facebook_invite [MESSAGE];
				}
			}

			// Number Level Passed to Rate
			Dictionary<string, object> _number_level_passed_to_rate = (Dictionary<string, object>)obj [NUMBER_LEVEL_PASSED_TO_RATE];

			if (!_number_level_passed_to_rate.ContainsKey (ERROR_CODE)) {
				// rate condition
				if (_number_level_passed_to_rate.ContainsKey (RATE_CONDITION)) {
					dataInfo.number_level_passed_to_rate.rate_condition = (string)_number_level_passed_to_rate [RATE_CONDITION];
				}
			}

			// Daily Reward
			Dictionary<string, object> daily_reward = (Dictionary<string, object>)obj [DAILYREWARD];

			if (!daily_reward.ContainsKey (ERROR_CODE)) {
				// time
				if (daily_reward.ContainsKey (TIME)) {
					dataInfo.daily_reward.time = (string)daily_reward [TIME];
				}
			}

		} catch {

		}

		return dataInfo;
	}

	/// <summary>
	/// Returns the "url" value of a JSON object. For empty input, a non-object or a missing key it
	/// returns an empty string.
	/// </summary>
	public string GetRateUrl(string strJson)
	{
		string url = string.Empty;

		if (string.IsNullOrEmpty (strJson)) {
			return url;
		}
		try {
			Dictionary<string, object> dataInfo = Json.Deserialize (strJson) as Dictionary<string, object>;
			if (dataInfo != null) {
				url = (string)dataInfo [URL];
			}
		} catch {

		}

		return url;
	}
	#endregion
}
