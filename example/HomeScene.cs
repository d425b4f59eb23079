// HomeScene as its scene file would hold it.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void Home()
	{
		// With the default y, the camera ends up at (0, 0, -10).
		MainCamera();
		Transform canvas = Panel("Canvas", null).transform;
		HomeScene home = Make("HomeScene").Add<HomeScene>();
		// Play is the only scene button; it calls HomeScene.Play with no arguments.
		Btn(canvas, "Play", home, "Play");

		// The title's UpdateTextColor gets its own Text component and the colour components 255,
		// 200, 40.
		UpdateTextColor title = Label(canvas, "GameTitle", "Bubble Shooter").gameObject.Add<UpdateTextColor>();
		title.txt = title.GetComponent<Text>();
		title.r = 255;
		title.g = 200;
		title.b = 40;
		// The left side runs first and creates the FPS panel, so canvas.Find("FPS") on the right
		// side finds it and the text becomes its child.
		Panel("FPS", canvas).Add<fpsdisplay1>().textui = Label(canvas.Find("FPS"), "Text");

		GameAudioSetting audio = Panel("GameAudioSetting", canvas).Add<GameAudioSetting>();
		audio.SFXToggle = Toggle(audio.transform, "SFXToggle", "sound");
		// The toggles' change events are wired in code. Only button clicks go through the
		// persistent listeners.
		audio.SFXToggle.onValueChanged.AddListener(audio.SetSFXEnable);
		audio.MusicToggle = Toggle(audio.transform, "MusicToggle", "music");
		audio.MusicToggle.onValueChanged.AddListener(audio.SetMusicEnable);
		Slider volume = Panel("Volume", audio.transform).Add<Slider>();
		// The listener is added after this, so the starting value of 1 is not passed to
		// GameSetting.SetVolume.
		volume.value = 1f;
		volume.onValueChanged.AddListener(GameSetting.SetVolume);

		VGAdsController ads = Panel("VGAdsController", canvas).Add<VGAdsController>();
		ads.FullScreen = Panel("FullScreen", ads.transform, false);
		Btn(ads.FullScreen.transform, "ClickImageFull", ads, "ClickImageFull");
		Btn(ads.FullScreen.transform, "CloseFullScreen", ads, "CloseFullScreen");
		ads.MoreApp = Panel("MoreApp", ads.transform, false);
		MoreApp more = ads.MoreApp.Add<MoreApp>();
		more.Container = Panel("Container", ads.MoreApp.transform);
		// The list gets two separately built prefabs with the same layout.
		more.ItemPrefab = new[] { MoreAppItem(), MoreAppItem() };
		Btn(ads.MoreApp.transform, "MoreAppHide", ads, "MoreAppHide");
		Btn(canvas, "MoreAppShow", ads, "MoreAppShow");
		Btn(canvas, "ExitOK", ads, "ExitOK");

		// Home has no BoosterManager, so the cart's booster stays null.
		Cart(canvas, null);

		SocialHandler social = Panel("SocialHandler", canvas).Add<SocialHandler>();
		social.BTN_Facebook = Btn(social.transform, "BTN_Facebook", social, "Button_ShareFB");
		social.BTN_Twitter = Btn(social.transform, "BTN_Twitter", social, "Button_ShareTwitter");
		Btn(social.transform, "Button_Invite", social, "Button_Invite");
	}

	/// <summary>An entry of the more-apps list: child 1 is the loading sign Item removes once the thumbnail is in.</summary>
	static GameObject MoreAppItem()
	{
		GameObject prefab = Player.Prefab("MoreAppItem", typeof(RectTransform));
		Item item = prefab.Add<Item>();
		item.image = Picture(prefab.transform, "Thumbnail", "app_thumbnail");
		// Loading is made right after Thumbnail, which makes it child 1 as the summary requires.
		Picture(prefab.transform, "Loading");
		item.Title = Label(prefab.transform, "Title");
		item.Description = Label(prefab.transform, "Description");
		Picture(prefab.transform, "Star", "star");
		// Star is a separate root prefab, not a child of the item; the Star picture above is the
		// one inside the entry.
		item.Star = Player.Prefab("Star", typeof(RectTransform));
		item.Star.Add<Image>().sprite = Art("star");
		Btn(prefab.transform, "ItemClick", item, "ItemClick");
		return prefab;
	}

	/// <summary>An on/off switch: its button flips it, its image shows it.</summary>
	static CustomToggle Toggle(Transform parent, string name, string art)
	{
		// Btn registers a listener with a null target here; the next lines throw that event away.
		Button button = Btn(parent, name, null, null);
		CustomToggle toggle = button.gameObject.Add<CustomToggle>();
		// A fresh event leaves Toggle as the only thing a click calls.
		button.onClick = new Button.ButtonClickedEvent();
		button.onClick.AddPersistentListener(toggle, "Toggle");
		// The image is the one Btn placed on the button; for art "sound", the sprites are
		// "sound_on" and "sound_off".
		toggle.image = button.GetComponent<Image>();
		toggle.onSprite = Art(art + "_on");
		toggle.offSprite = Art(art + "_off");
		return toggle;
	}
}
