/*
 * Handles the social and rating buttons in the UI. Start creates the shared SocialController if
 * none exists yet. Each handler forwards to the controller or other game services and logs an
 * analytics event.
 */
using UnityEngine;
using UnityEngine.UI;

public class SocialHandler : MonoBehaviour {
	public Button BTN_Facebook;
	public Button BTN_Twitter;
	public static SocialHandler instance;
	void Start () {
		instance = this;
		// The check reuses an existing controller, so reloading the scene doesn't subscribe to the
		// SDK a second time.
		if(SocialController.instance==null){
			SocialController.instance = new SocialController ();
		}
	}

	public void Button_Invite () {
		PelneVia.pelneVia.SendEvent("Invite Facebook Friend",CoinManager.SOCIAL_CATELORY);
		GameSlyce.InviteHandler.instance.StartInviting();
	}
	public void PrepairShareButtons(){
	}
	public void Button_ShareFB(){
		SocialController.instance.PostFB();
		// This event records the button press. The successful post is logged separately in the
		// controller's completion handler.
		PelneVia.pelneVia.SendEvent("Share Facebook",CoinManager.SOCIAL_CATELORY);
	}
	public void Button_ShareTwitter(){
		SocialController.instance.PostTwitter();
		PelneVia.pelneVia.SendEvent("Share Twiter",CoinManager.SOCIAL_CATELORY);
	}
	public void Button_Rate(){
		PelneVia.pelneVia.Rate();
		GameSceneController.instance.HideRateMenu();
		// The Rated flag is flushed at once so it persists even if the app closes soon after.
		Utilities.PlayerPrefs.SetBool("Rated",true);
		Utilities.PlayerPrefs.Flush();
		PelneVia.pelneVia.SendEvent("popup-rating",CoinManager.SOCIAL_CATELORY);
	}
	public void Button_RateLater(){
		GameSceneController.instance.HideRateMenu();
	}
}
