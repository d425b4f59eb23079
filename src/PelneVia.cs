/*
 * A persistent singleton that, on Start, sends server requests for full-screen and share data and
 * for the more-app list, and builds reward settings. It also initialises AdMob, Vungle and Google
 * Analytics, and offers ad, rate and analytics calls to other scripts. Responses are parsed with
 * Parse into public fields such as dataInfo, MoreApp and InstallApp, which other classes read
 * through the static pelneVia. finishLoadedAds is bumped as each request and image download
 * completes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class PelneVia : MonoBehaviour {
	#region Info
	public string APPID_ANDROID;
	public string APPID_IOS;
	public string APPID_WP;
	#endregion

	#region Request URL
	public string urlFreeScreen = "";
	public string urlMoreApp = "";
	private const string urlRate = "";
	private const string urlGetFreeCoin = "";
	#endregion

	#region public
	public DataInfo dataInfo;
	public RewardInfo rewardInfo;

	public string packageName;
	#endregion

	#region static
	public static PelneVia pelneVia;
	#endregion

	#region private
	public int finishLoadedAds = 0;
	#endregion

	private string appId;
	private Coroutine moreAppRequest;

	public string RateURL;

	#region list
	public List<MoreVo> MoreApp;
	public List<InstallItem> InstallApp;
	public List<Sprite> IconInstallAppList;
	#endregion

	public Texture2D FullSceenImage;

	public GoogleAnalyticsV3 GA;

	#region unknow
	private const float INTERSTITIAL_DELAY = 2f;
	public bool _isInterstitialshow = false;
	#endregion

	public string VERSION_CODE = "1";
	public string VERSION_NAME = "1.0";
	public string UUID = "000000000000000";
	public string MERCHANTID = "1";

	#region Admobi

	public TextAnchor textAnchor = TextAnchor.LowerCenter;
	public GADBannerSize bannerSize = GADBannerSize.BANNER;

	private GoogleMobileAdBanner banner;

	#endregion

	#region Vungle
	public VungleController VideoAds;

	private int ShowCount = 0;
	#endregion
	#region built-in

	/// <summary>
	/// The first instance survives scene loads and becomes pelneVia, and any later copy destroys
	/// its own object.
	/// </summary>
	private void Awake () {
		// Role about singleton
		if (pelneVia == null) {
			DontDestroyOnLoad (this.gameObject);
			pelneVia = this;
		} else if (pelneVia != this) {
			Destroy (this.gameObject);
		}
	}

	private void Start () {

		PlatformDependent ();
		StartCoroutine (GetFullScreen ());
		// The handle is stored before GetFreeCoin starts, because GetFreeCoin runs up to its first
		// yield at once and waits on this handle.
		moreAppRequest = StartCoroutine (GetMoreApp ());
		StartCoroutine (GetFreeCoin ());

		InitAdmob ();
		VideoAds.InitVungle ();

		try {
			GA.StartSession ();
		} catch {

		}
		if (SocialController.instance == null) {
			SocialController.instance = new SocialController ();
		}
	}
	#endregion

	#region main function
	private void PlatformDependent () {
		appId = APPID_ANDROID;
	}

	IEnumerator GetFullScreen () {
		WWWForm form = new WWWForm ();

		form.AddField ("appId", appId);
		form.AddField ("uuid", UUID);
		form.AddField ("merchantId", MERCHANTID);
		form.AddField ("versionCode", VERSION_CODE);
		form.AddField ("versionName", VERSION_NAME);
		form.AddField ("screenWidth", Screen.width.ToString ());
		form.AddField ("screenHigh", Screen.height.ToString ());
		// The stored daily-reward time is sent with the request and is replaced with the server's
		// value after a successful parse.
		form.AddField ("time" ,PlayerPrefs.GetString("timereward"));
		Debug.Log (PlayerPrefs.GetString ("timereward"));

		WWW www = new WWW (urlFreeScreen, form);

		yield return www;

		// Each completed step adds to this counter. The steps are the response itself, then the
		// thumbnail download or a +1 when there is none, plus the Twitter image download when a
		// picture is set or a +1 when dataInfo is null. A failed request adds 2 more at once.
		finishLoadedAds += 1;

		if (www.error == null) {
			Parse parse = new Parse ();
			dataInfo = parse.GetFullScreen (www.text);

			if (dataInfo != null && !string.IsNullOrEmpty (dataInfo.thumbnailUrl)) {
				try {
					StartCoroutine (IELoadImageFullScreen (dataInfo.thumbnailUrl));
				} catch {
					finishLoadedAds += 1;
				}
			} else {
				finishLoadedAds += 1;
			}

			if (dataInfo != null) {
				if (dataInfo.twiter_share != null && !string.IsNullOrEmpty (dataInfo.twiter_share.picture)) {
					var urls = dataInfo.twiter_share.picture.Split (';');

					dataInfo.twiter_share.twitterImage = new Texture2D (1, 1, TextureFormat.RGB24, false);

					// picture may hold several URLs separated by ';', and one is chosen at random
					// (the integer Range excludes its upper bound), so "a.png;b.png" yields either
					// URL. The texture is created first so that dataInfo keeps the reference the
					// download later fills.
					var url = urls [UnityEngine.Random.Range (0, urls.Length)];
					StartCoroutine (IELoadImageAndAddToList (url, dataInfo.twiter_share.twitterImage));
				}
				PlayerPrefs.SetString ("timereward",dataInfo.daily_reward.time);
			} else {
				finishLoadedAds += 1;
			}

		} else {
			finishLoadedAds += 1;
			finishLoadedAds += 1;
		}
	}

	/// <summary>
	/// Only URLs whose last dot is four characters from the end, such as "x.png", are kept. A URL
	/// like "x.jpeg", or one with no dot, is replaced with an empty string before the request.
	/// </summary>
	private IEnumerator IELoadImageFullScreen (string URL) {
		if (URL.LastIndexOf ('.') != URL.Length - 4) {
			URL = string.Empty;
		}
		WWW imgurl = new WWW (URL);

		yield return imgurl;

		finishLoadedAds += 1;

		if (imgurl.error == null) {
			// The 1×1 size is only initial, because LoadImage resizes the texture to the
			// downloaded image.
			FullSceenImage = new Texture2D (1, 1, TextureFormat.ATC_RGB4, false);
			FullSceenImage.LoadImage (imgurl.bytes);
		} else {
			Debug.Log (imgurl.error);
		}
		imgurl.Dispose ();
	}



	IEnumerator IELoadImageAndAddToList (string URL, Texture2D destination) {
		if (URL.LastIndexOf ('.') != URL.Length - 4) {
			URL = string.Empty;
		}
		WWW imgurl = new WWW (URL);

		yield return imgurl;
		
		if (imgurl.error == null) {
			destination.LoadImage (imgurl.bytes);
			finishLoadedAds += 1;
		} else {
			Debug.Log (imgurl.error);
			finishLoadedAds += 1;
		}
		imgurl.Dispose ();
	}

	IEnumerator GetMoreApp ()
	{
		WWWForm form = new WWWForm ();
		form.AddField ("appId", appId);
		form.AddField ("screenWidth", Screen.width.ToString ());
		form.AddField ("screenHigh", Screen.height.ToString ());

		WWW www = new WWW (urlMoreApp, form);
		
		yield return www;

		finishLoadedAds += 1;
		
		if (www.error == null) {
			Parse parse = new Parse();
			var jsonReturn = www.text;

			// MoreApp is only assigned when the request succeeds, and a parse failure gives an
			// empty list instead of null.
			MoreApp = parse.GetMoreApp(jsonReturn,packageName) ?? new List<MoreVo> ();
		}
	}

	IEnumerator GetRateUrl()
	{
		WWWForm form = new WWWForm ();
		form.AddField ("appId", appId);

		WWW www = new WWW (urlRate, form);

		yield return www;

		if (www.error == null) {
			Parse parse = new Parse ();
			RateURL = parse.GetRateUrl (www.text);
		}
	}
	#endregion

	/// <summary>
	/// Sets fixed reward defaults (20 coins for rating, 5 for a video) and waits for the more-app
	/// coroutine to finish. It then converts each MoreVo into an InstallItem worth 10 coins.
	/// MoreApp must be non-null by then, which holds only if that request succeeded.
	/// </summary>
	IEnumerator GetFreeCoin ()
	{
		#region Temp

		rewardInfo = new RewardInfo();

		rewardInfo.rate_reward.coin = 20;
		rewardInfo.rate_reward.url = "https://play.google.com/store/apps/details?id=" + packageName;

		rewardInfo.video_reward.coin = 5;
		#endregion

		yield return moreAppRequest;

		InstallApp = new List<InstallItem>();
		for (int i = 0; i < MoreApp.Count; i++) {
			MoreVo voObj = MoreApp [i];
			InstallItem item = new InstallItem ();

			item.id = i;

			item.name = voObj.title;
			item.description = voObj.description;
			item.iconUrl = voObj.thumbnailUrl;
			item.installUrl = voObj.appUrl;

			item.coin = 10;

			InstallApp.Add (item);
		}

		// One null slot per install item keeps the IconInstallAppList indices aligned with
		// InstallItem.id. The list is appended to, not cleared.
		for (int i = 0; i < InstallApp.Count; i++) {
			IconInstallAppList.Add (null);
		}
	}

	public void Rate(){
		Application.OpenURL ("https://play.google.com/store/apps/details?id=" + packageName);
	}

	#region Google Admob

	private void InitAdmob(){
		if (!GoogleMobileAd.IsInited) {
			GoogleMobileAd.Init();
		}

		GoogleMobileAd.SetGender (GoogleGender.Male);
		GoogleMobileAd.AddKeyword ("game");
		GoogleMobileAd.SetBirthday (1989, AndroidMonth.MARCH, 18);
		GoogleMobileAd.TagForChildDirectedTreatment(false);

		// These callbacks pause the music while an interstitial is open and resume it when the
		// interstitial closes.
		GoogleMobileAd.OnInterstitialOpened = OnInterstitialOpened;
		GoogleMobileAd.OnInterstitialClosed = OnInterstitialClosed;

		RequestBanner ();

	}

	public void RequestBanner(){
		try {
				banner = GoogleMobileAd.CreateAdBanner(textAnchor, bannerSize);
				// ShowOnLoad is false so the banner stays hidden until ShowBanner, which only
				// shows it once it has loaded.
				banner.ShowOnLoad = false;
		} catch {
		}
	}

	public void RequestInterstitial(){
		try {
			if (!_isInterstitialshow){
				GoogleMobileAd.LoadInterstitialAd();
			}
		} catch {
		}
	}

	public void ShowInterstitial(){
		try {
			Debug.Log ("ShowInterstitial ");
			GoogleMobileAd.ShowInterstitialAd();
			_isInterstitialshow = false;

			ShowCount ++;
		} catch {
		}
	}

	public void ShowBanner(){
		Debug.Log ("ShowBanner");
		try {
			if (banner.IsLoaded){
				banner.ShowOnLoad = true;
				banner.Show ();

				Debug.Log ("ShowBanner: 437 Show OK");
			} else {
				Debug.Log ("ShowBanner: 441 banner not loaded");
			}
		} catch (Exception ex) {
			Debug.Log ("ShowBanner: 446 Exception: " + ex.Message);
		}
	}

	public void HideBanner(){
		Debug.Log ("HideBanner");
		try {
			if (banner.IsLoaded || banner.IsOnScreen){
				banner.ShowOnLoad = false;
				banner.Hide ();
			}
		} catch {
		}
	}

	public void OnInterstitialClosed(){
		AudioClipManager.instance.PlayMusic ();
	}

	public void OnInterstitialOpened(){
		AudioClipManager.instance.PauseMusic ();
	}
	#endregion

	/// <summary>
	/// Logs an analytics event with action "Click", the given category and label, and value 1. Any
	/// exception is swallowed.
	/// </summary>
	public void SendEvent(string label, string category = CoinManager.SOCIAL_CATELORY){
		try {
			GA.LogEvent (new EventHitBuilder ()
				.SetEventAction ("Click")
				.SetEventCategory (category)
				.SetEventLabel (label)
				.SetEventValue (1)
				.Validate ());
		} catch {

		}
	}
}
