/*
 * Rewards coins for watching Vungle video ads. InitVungle registers the ad callbacks, and
 * StartVideo plays an ad only if one is available. When an ad ends, music resumes, the video
 * reward is added to the saved coin total, and the coin labels count up to the new total in a
 * coroutine.
 */
using UnityEngine;
using System.Collections;

public class VungleController : MonoBehaviour {

	public CartController shop;
	public UnityEngine.UI.Text[] CoinText;

	public string androidAppID;
	public string iosAppID;
	private Coroutine incCoins;

	public VungleController(){

	}

	/// <summary>
	/// Call this once, before StartVideo; each call subscribes the handlers again.
	/// </summary>
	public void InitVungle(){
		Vungle.init(androidAppID, iosAppID);
		Vungle.onAdStartedEvent += adStarted;
		Vungle.onAdEndedEvent += adFinished;
		Vungle.onAdViewedEvent += videoViewed;
		Vungle.onCachedAdAvailableEvent += onCachedAdAvailable;
	}

	public void StartVideo(){
		if(Vungle.isAdvertAvailable())
			Vungle.playAd(true, string.Empty);
	}

	public void adStarted(){
		string txtSend = string.Empty;
		// The level select scene is told apart when labelling analytics events.
		if (Application.loadedLevel != (int)Configurations.Scene.LevelSelect) {
			txtSend = "Free Coins View Video Vungle";
		} else {
			txtSend = "Level View Video Vungle";
		}
		AudioClipManager.instance.PauseMusic ();

		PelneVia.pelneVia.SendEvent (txtSend, CoinManager.VIEWVIDEO_CATELORY);
	}
	
	public void adFinished(){
		string txtSend = string.Empty;
		if (Application.loadedLevel != (int)Configurations.Scene.LevelSelect) {
			txtSend = "Free Coins View Video Vungle OK";
		} else {
			txtSend = "Level View Video Vungle OK";
		}
		AudioClipManager.instance.PlayMusic ();
		// The reward amount is read from PelneVia's reward info.
		AddCoin(PelneVia.pelneVia.rewardInfo.video_reward.coin);
		PelneVia.pelneVia.SendEvent (txtSend, CoinManager.VIEWVIDEO_CATELORY);
	}

	public void videoViewed(double timeWatched, double totalDuration){
	}

	public void onCachedAdAvailable(){
	}

	public void AddCoin(int coin)
	{
		int Coin = PlayerPrefs.GetInt (CoinManager.KEY_COIN, 0);
		PlayerPrefs.SetInt (CoinManager.KEY_COIN, Coin + coin);

		// The labels first show the old total. For example, with 100 saved and a reward of 5, they
		// show 100 and then 101 through 105 in 0.1 s steps after a 0.5 s wait.
		foreach (UnityEngine.UI.Text COIN_TEXT in CoinText) {
			COIN_TEXT.text = Coin.ToString ();
		}

		// Stops any earlier count-up so that two coroutines never write the labels at once.
		if (incCoins != null)
			StopCoroutine (incCoins);
		incCoins = StartCoroutine (IEIncCoins (coin, Coin));
	}

	public void MinusCoin(int coin)
	{
		int Coin = PlayerPrefs.GetInt (CoinManager.KEY_COIN, 0);
		Coin -= coin;
		// Only the saved total changes; the labels are not refreshed here.
		PlayerPrefs.SetInt (CoinManager.KEY_COIN, Coin);
	}

	IEnumerator IEIncCoins(int coins, int start) {
		yield return new WaitForSeconds (0.5f);
		// The labels end at start plus coins; if coins is zero or less, they stay at start.
		for (int i = 0; i < coins; i++) {
			start +=  1;

			foreach (UnityEngine.UI.Text COIN_TEXT in CoinText) {
				COIN_TEXT.text = start.ToString ();
			}

			yield return new WaitForSeconds (0.1f);

		}
	}
	
}
