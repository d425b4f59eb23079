/*
 * Wraps the SPFacebook singleton for login, sharing and app focus handling. Static flags record
 * whether Facebook is initialized and authenticated, and the other methods read them. PostFB posts
 * straight away when authenticated. Otherwise it logs in first and posts again from OnAuthThenPost
 * once login completes.
 */
using UnityEngine;
using System;

public class SocialController{

	public static bool IsAuntificated;
	public static bool IsInitialized;
	public static SocialController instance = null;

	public SocialController () {
		// Handlers are attached before Init runs so that the init-complete callback reaches
		// OnInit.
		SA_Singleton<SPFacebook>.instance.OnInitCompleteAction += OnInit;
		SA_Singleton<SPFacebook>.instance.OnFocusChangedAction += OnFocusChanged;
		
		SA_Singleton<SPFacebook>.instance.Init ();
	}
	
	public void LoginFB(){
		// When login completes, OnAuth sets the static flags from the SDK's IsLoggedIn state.
		SA_Singleton<SPFacebook>.instance.OnAuthCompleteAction += OnAuth;
		SA_Singleton<SPFacebook>.instance.Login ();
	}
	
	public void LogoutFB(){
		SA_Singleton<SPFacebook>.instance.Logout ();
	}
	
	public void PostFB()
	{
		if(IsAuntificated)
		{
			// Removing the handler before adding it keeps at most one subscription, however often
			// PostFB is called.
			SA_Singleton<SPFacebook>.instance.OnPostingCompleteAction -= OnFBPostComplete;
			SA_Singleton<SPFacebook>.instance.OnPostingCompleteAction += OnFBPostComplete;
			// The picture setting is a semicolon-separated list, and one entry is picked at random
			// for each post. Random.Range excludes its upper bound, so "a;b;c" gives an index from
			// 0 to 2.
			string[] pictures = PelneVia.pelneVia.dataInfo.facebook_share.picture.Split(';');
			SA_Singleton<SPFacebook>.instance.Post (
				string.Empty,
				PelneVia.pelneVia.dataInfo.facebook_share.link,
				PelneVia.pelneVia.dataInfo.facebook_share.name,
				PelneVia.pelneVia.dataInfo.facebook_share.caption,
				PelneVia.pelneVia.dataInfo.facebook_share.description,
				pictures[UnityEngine.Random.Range(0,pictures.GetLength(0))],
				string.Empty,
				string.Empty,
				string.Empty
				);
		}else{
			// When not yet authenticated, the code logs in and retries the post from the auth
			// callback.
			SA_Singleton<SPFacebook>.instance.OnAuthCompleteAction -= OnAuthThenPost;
			SA_Singleton<SPFacebook>.instance.OnAuthCompleteAction += OnAuthThenPost;
			SA_Singleton<SPFacebook>.instance.Login ();
		}
	}

	private void OnFBPostComplete(FBResult result) {
		// The success event is sent only when there is no error and the response text is
		// non-empty.
		if(result.Error == null) {
			if(!string.IsNullOrEmpty(result.Text)) {
				PelneVia.pelneVia.SendEvent("Share Facebook Ok", CoinManager.SOCIAL_CATELORY);
			}
		}
	}
	
	public void PostTwitter()
	{
		if(PelneVia.pelneVia.dataInfo.twiter_share != null)
		{
			SPShareUtility.TwitterShare(PelneVia.pelneVia.dataInfo.twiter_share.message,PelneVia.pelneVia.dataInfo.twiter_share.twitterImage);
		}else{
			// With no Twitter share settings, a fixed message is shared with no image.
			SPShareUtility.TwitterShare("Let's play Bubble Dragon");
		}
	}

	void OnAuth(FBResult result){
		IsInitialized = true;
		if(SA_Singleton<SPFacebook>.instance.IsLoggedIn){
			IsAuntificated = true;
		}else{
			IsAuntificated = false;
		} 
	}
	
	/// <summary>
	/// This parameterless overload exists for OnInit, which has no FBResult to pass.
	/// </summary>
	void OnAuth(){
		IsInitialized = true;
		if(SA_Singleton<SPFacebook>.instance.IsLoggedIn){
			IsAuntificated = true;
		}else{
			IsAuntificated = false;
		} 
	}

	void OnAuthThenPost(FBResult result){
		// The handler unsubscribes itself, so one login triggers at most one post. PostFB then
		// takes the authenticated branch because the flag is already set.
		SA_Singleton<SPFacebook>.instance.OnAuthCompleteAction -= OnAuthThenPost;
		if(SA_Singleton<SPFacebook>.instance.IsLoggedIn){
			
			IsAuntificated = true;
			PostFB();
			
		}else{
			
		} 
	}

	void OnInit(){
		// A session that is already logged in at init is marked authenticated without a login
		// prompt.
		if(SA_Singleton<SPFacebook>.instance.IsLoggedIn){
			OnAuth();
		}else{
		}
	}
	
	/// <summary>
	/// Game time is frozen while the app lacks focus and set back to 1 when it returns, overriding
	/// any other timeScale.
	/// </summary>
	void OnFocusChanged(bool focus) {
		if(!focus) {
			Time.timeScale = 0f;
		} else {
			Time.timeScale = 1f;
		}
	}
}
