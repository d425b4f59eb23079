// Plain stand-in for the social plug-in (SA_Singleton, SPFacebook, FBResult, SPShareUtility): Facebook
// initialises, logs in and posts, answering through the callbacks the scripts register; the Twitter
// share is printed.
using System;
using UnityEngine;

public class SA_Singleton<T> where T : new()
{
	static T single;
	public static T instance => single == null ? single = new T() : single;
}

public class FBResult
{
	public string Error;
	public string Text;
}

public class SPFacebook
{
	public event Action OnInitCompleteAction;
	public event Action<bool> OnFocusChangedAction;
	public event Action<FBResult> OnAuthCompleteAction;
	public event Action<FBResult> OnPostingCompleteAction;
	public bool IsLoggedIn;

	public void Init()
	{
		Player.Print("[Facebook] Init");
		OnInitCompleteAction?.Invoke();
	}

	public void Login()
	{
		// Login succeeds at once, with no dialog, and reports success before it returns, whereas a
		// real Facebook login completes only after the user answers Facebook's dialog.
		IsLoggedIn = true;
		Player.Print("[Facebook] Login");
		OnAuthCompleteAction?.Invoke(new FBResult { Text = "{\"logged_in\":true}" });
	}

	public void Logout()
	{
		IsLoggedIn = false;
		Player.Print("[Facebook] Logout");
	}

	public void Post(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string actionName, string actionLink, string reference)
	{
		Player.Print("[Facebook] Post \"" + linkName + "\" " + link + " picture " + picture);
		OnPostingCompleteAction?.Invoke(IsLoggedIn ? new FBResult { Text = "{\"id\":\"1\"}" } : new FBResult { Error = "not logged in" });
	}
}

public static class SPShareUtility
{
	public static void TwitterShare(string status, Texture2D texture = null) => Player.Print("[Twitter] share \"" + status + "\"" + (texture != null ? " with a picture " + texture.width + "x" + texture.height : ""));
}
