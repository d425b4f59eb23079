/*
 * Runs the home screen's full-screen promo and more-apps panel by switching HomeScene.home.state
 * between FULLSCREEN, MOREAPP and NOTHING. Start shows the promo only if the level-2 unlock flag
 * is saved, and it always hides the banner. The static isFirstTime flag limits the promo to one
 * showing per app run. MoreAppShow saves the current state so that MoreAppHide can restore it.
 */
using UnityEngine;
using Configurations;

public class VGAdsController : MonoBehaviour {
	public enum HomeState
	{
		NOTHING,
		FULLSCREEN,
		MOREAPP
	}

	/// <summary>
	/// Static, so it keeps its value across scene reloads until the app restarts.
	/// </summary>
	public static bool isFirstTime = true;
	public GameObject FullScreen;
	public GameObject MoreApp;
	public State LastState;

	private Sprite sprite;

	private void Start () {
		bool unlocked = Utilities.PlayerPrefs.GetBool ("LevelUnlocked-" + 2, false);
		if(unlocked == true)
		{
			ShowFullScreen();
		}
		PelneVia.pelneVia.HideBanner ();
	}

	private void Update () {}

	void ShowFullScreen()
	{
		if(isFirstTime == true && PelneVia.pelneVia.FullSceenImage != null)
		{
			isFirstTime = false;
			HomeScene.home.state = Configurations.State.FULLSCREEN;
			// Builds a sprite that covers the whole downloaded texture, with its pivot at the
			// centre.
			sprite = Sprite.Create(PelneVia.pelneVia.FullSceenImage,new Rect(0, 0, PelneVia.pelneVia.FullSceenImage.width, PelneVia.pelneVia.FullSceenImage.height), new Vector2(0.5f, 0.5f));
			FullScreen.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = sprite;
			FullScreen.SetActive(true);
			PelneVia.pelneVia.GA.LogScreen("Home FullScreen");
		}
	}
	public void ClickImageFull()
	{
		PelneVia.pelneVia.SendEvent("Click FullScreen","Advertisment");
		Application.OpenURL(PelneVia.pelneVia.dataInfo.appUrl);
		CloseFullScreen ();
	}
	public void CloseFullScreen()
	{
		// Frees the texture, the sprite made from it, and the panel object together.
		Destroy (PelneVia.pelneVia.FullSceenImage);
		Destroy (sprite);
		Destroy (FullScreen);
		HomeScene.home.state = Configurations.State.NOTHING;
	}
	public void MoreAppShow()
	{
		LastState = HomeScene.home.state;
		HomeScene.home.state = Configurations.State.MOREAPP;
		MoreApp.SetActive (true);
		MoreApp.GetComponent<MoreApp> ().ShowMoreApp ();

		AudioClipManager.instance.PauseMusic ();
	}
	public void MoreAppHide()
	{
		HomeScene.home.state = LastState;
		MoreApp.GetComponent<MoreApp> ().HideMoreApp ();

		AudioClipManager.instance.PlayMusic ();
	}
	public void ExitOK()
	{
		Application.Quit ();
	}
}
