// The game's scenes as their scene files would hold them, built in code: the objects the scripts find
// or are handed, each script's inspector fields, the child layout the scripts read, and blank
// placeholder art and sounds named after what they stand for.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>Registers the scenes in build order; their indices are Configurations.Scene's values.</summary>
	public static void Register()
	{
		// Registration order gives the indices 0 to 4, so Player.LoadScene(0) in Program starts
		// with Splash.
		Player.RegisterScene("Splash", Splash);
		Player.RegisterScene("HomeScene", Home);
		Player.RegisterScene("LevelSelect", LevelSelect);
		Player.RegisterScene("TransitionScene", Transition);
		Player.RegisterScene("Play", Play);
	}

	// ---- helpers: what the editor would do ----
	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, bool active = true)
	{
		GameObject go = new GameObject(name);
		// Passing false keeps local values, so the x and y set next are relative to parent, or
		// world values when parent is null.
		go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, 0);
		// Activity is set last, after the position, so an inactive object is still placed.
		go.SetActive(active);
		return go;
	}

	static GameObject Panel(string name, Transform parent, bool active = true)
	{
		// Unlike Make, Panel sets no position.
		GameObject go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// This extension method is possible because Scenes is a static class; it lets the builders
	/// chain calls such as Make(...).Add&lt;T&gt;().
	/// </summary>
	static T Add<T>(this GameObject go) where T : Component => go.AddComponent<T>();

	/// <summary>
	/// Only the sprite's name is set, and the caller chooses it.
	/// </summary>
	static Sprite Art(string name) => new Sprite { name = name };

	static Text Label(Transform parent, string name, string text = "")
	{
		Text t = Panel(name, parent).Add<Text>();
		t.text = text;
		return t;
	}

	static Image Picture(Transform parent, string name, string sprite = null)
	{
		Image image = Panel(name, parent).Add<Image>();
		// With no sprite given, the art takes the object's name; for example, Picture(t, "Frame")
		// shows "Frame".
		image.sprite = Art(sprite ?? name);
		return image;
	}

	/// <summary>A button whose onClick calls target's method with args, as the inspector wires it.</summary>
	static Button Btn(Transform parent, string name, UnityEngine.Object target, string method, params object[] args)
	{
		GameObject go = Panel(name, parent);
		// Every button's art has the same name as the button.
		go.Add<Image>().sprite = Art(name);
		Button button = go.Add<Button>();
		// Every button gets an Animation, which Lantern later reads with GetComponent.
		go.Add<Animation>();
		// Toggle and BoosterButton pass a null target and method here, then replace onClick.
		button.onClick.AddPersistentListener(target, method, args);
		return button;
	}

	static Camera MainCamera(float y = 0)
	{
		GameObject go = Make("Main Camera", null, 0, y);
		// The tag lets Camera.main, which ArrowController uses, find this camera.
		go.tag = "MainCamera";
		// Make placed the camera at z 0, and this moves it to z -10 so objects at z 0 or higher
		// are in front of it.
		go.transform.position = new Vector3(0, y, -10);
		return go.Add<Camera>();
	}

	/// <summary>Fills every AudioClip field of a script with a blank clip named after the field.</summary>
	static void Clips(object script, Func<string, int> arraySize)
	{
		// GetFields() with no flags returns only public fields; private clip fields are left
		// unset.
		foreach (FieldInfo f in script.GetType().GetFields())
		{
			if (f.FieldType == typeof(AudioClip)) f.SetValue(script, new AudioClip { name = f.Name });
			else if (f.FieldType == typeof(AudioClip[]))
			{
				// arraySize chooses the length from the field name, and the clips are named field
				// plus index, such as "sfxCombo0".
				AudioClip[] clips = new AudioClip[arraySize(f.Name)];
				for (int i = 0; i < clips.Length; i++) clips[i] = new AudioClip { name = f.Name + i };
				f.SetValue(script, clips);
			}
		}
	}

	// ---- the first scene: the splash and the objects that live across scenes ----
	static void Splash()
	{
		MainCamera();
		GameObject splash = Make("LoadingController");
		splash.Add<LoadingController>();
		splash.Add<SpriteRenderer>().sprite = Art("splash");

		GameObject service = Make("PelneVia");
		PelneVia pelneVia = service.Add<PelneVia>();
		pelneVia.APPID_ANDROID = "bubble-android";
		pelneVia.packageName = "com.example.bubbleshooter";
		pelneVia.urlFreeScreen = "file:///promotion/fullscreen.json";
		pelneVia.urlMoreApp = "file:///promotion/moreapps.json";
		pelneVia.VideoAds = service.Add<VungleController>();
		pelneVia.VideoAds.androidAppID = "vungle-bubble";
		pelneVia.GA = service.Add<GoogleAnalyticsV3>();
		service.Add<ChartBoostController>();
		AdColonyController adColony = service.Add<AdColonyController>();
		adColony.appID = "adcolony-bubble";
		adColony.version = "1.0";
		adColony.zoneID = "adcolony-zone";

		GameObject audio = Make("AudioClipManager");
		AudioClipManager clips = audio.Add<AudioClipManager>();
		// sfxEffect gets 6 clips, sfxCombo 4, sfxLantern 3 and sfxBg 1; any other AudioClip[]
		// field gets 2.
		Clips(clips, field => field == "sfxEffect" ? 6 : field == "sfxCombo" ? 4 : field == "sfxLantern" ? 3 : field == "sfxBg" ? 1 : 2);
		clips.soundSource = audio.Add<AudioSource>();
		clips.musicSource = audio.Add<AudioSource>();
		// Clips ran first, so menuMusic is already set when the looping music source takes it.
		clips.musicSource.clip = clips.menuMusic;
		clips.musicSource.loop = true;

		GameObject art = Make("BubblePrefabManager");
		BubblePrefabs(art.Add<BubblePrefabManager>());
		SpriteManager sprites = art.Add<SpriteManager>();
		sprites.BubbleSprites = new[] { Art("bubble_blue"), Art("bubble_red"), Art("bubble_yellow"), Art("bubble_green"), Art("bubble_purple") };
		// helps gets one sprite for each entry of the component's descs, named "help_" plus
		// BoosterItem value i.
		sprites.helps = new Sprite[sprites.descs.Length];
		for (int i = 0; i < sprites.helps.Length; i++) sprites.helps[i] = Art("help_" + (Configurations.BoosterItem)i);
	}

	/// <summary>A prefab of a bubble kind: its sprite, named by kind, and its animator.</summary>
	static GameObject Kind(string name)
	{
		// Player.Prefab gives no RectTransform, so kinds are world objects.
		GameObject prefab = Player.Prefab(name);
		prefab.Add<SpriteRenderer>().sprite = Art(name);
		prefab.Add<Animator>();
		return prefab;
	}

	static void BubblePrefabs(BubblePrefabManager m)
	{
		// The colours are in the same order as SpriteManager.BubbleSprites in Splash, so index 0
		// is blue in both.
		m.NormalBubblePrefabs = Array.ConvertAll(new[] { "blue", "red", "yellow", "green", "purple" }, colour =>
		{
			GameObject prefab = Kind("bubble_" + colour);
			prefab.Add<Render>();
			return prefab;
		});
		m.firePrefab = Kind("fire");
		m.waterPrefab = Kind("water");
		m.leafPrefab = Skeleton("leaf");
		m.sunPrefab = Skeleton("sun");
		m.rainbowPrefab = Kind("rainbow");
		m.metalPrefab = Kind("metal");
		m.spikePrefab = Kind("spike");
		m.icePrefab = Kind("ice");
		m.SpecialPrefabs = new[] { Kind("special_0"), Kind("special_1"), Kind("death") };
		m.dragonEgg = Kind("dragon_egg");
		m.dragonEffect = Kind("dragon");
		m.chain16Prefab = Kind("chain_16");
		m.chain35Prefab = Kind("chain_35");
		m.chain38Prefab = Kind("chain_38");
		m.lock19Prefab = Kind("lock_19");
		m.lock44Prefab = Kind("lock_44");
		m.lock47Prefab = Kind("lock_47");
		m.BumperPrefabs = Array.ConvertAll(new[] { "bumper_22", "bumper_23", "bumper_41" }, name =>
		{
			GameObject bumper = Kind(name);
			// Bumpers use the same 0.2 collider radius as the bubble prefab.
			bumper.Add<CircleCollider2D>().radius = 0.2f;
			Make(name + "_left", bumper.transform).Add<SpriteRenderer>().sprite = Art(name + "_left");
			Make(name + "_right", bumper.transform).Add<SpriteRenderer>().sprite = Art(name + "_right");
			return bumper;
		});
		m.Question = Kind("question");
		m.DogPrefab = Kind("badboon");
		m.PlusPrefab = Kind("plus");
		m.CoinPrefab = Kind("coin");
		m.KidPrefab = Player.Prefab("kid");
		Kid kid = m.KidPrefab.Add<Kid>();
		kid.Children = new SkeletonAnimation[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject skeleton = Make("kid_skeleton" + i, m.KidPrefab.transform);
			// Only the first of the two skeletons starts with its MeshRenderer enabled.
			skeleton.Add<MeshRenderer>().enabled = i == 0;
			kid.Children[i] = skeleton.Add<SkeletonAnimation>();
		}
		m.ComboPrefab = Player.Prefab("combo");
		m.ComboPrefab.Add<MovingQueue>();
		// The combo text is child 0 and the icon is child 1.
		Make("combo_text", m.ComboPrefab.transform).Add<TextMesh>();
		Make("combo_icon", m.ComboPrefab.transform).Add<SpriteRenderer>();
		m.scoredTextPrefab = Player.Prefab("scored_text");
		m.scoredTextPrefab.Add<TextMesh>();
	}

	/// <summary>A Spine-drawn part (leaf, sun): its mesh, and its animator on the first child.</summary>
	static GameObject Skeleton(string name)
	{
		GameObject prefab = Player.Prefab(name);
		prefab.Add<MeshRenderer>();
		prefab.Add<SpriteRenderer>().sprite = Art(name);
		// Here the animator is on the first child, not on the prefab as Kind puts it.
		GameObject anim = Make(name + "_anim", prefab.transform);
		anim.Add<SpriteRenderer>().sprite = Art(name + "_anim");
		anim.Add<Animator>();
		return prefab;
	}

	// ---- TransitionScene ----
	static void Transition()
	{
		MainCamera();
		LoadingSceneController loader = Make("LoadingSceneController").Add<LoadingSceneController>();
		GameObject canvas = Panel("LoadingCanvas", null);
		// The loader gets the canvas, its bar and its text. The bar takes its art name from its
		// object name.
		loader.loadingCanvas = canvas;
		loader.LoadingBar = Picture(canvas.transform, "LoadingBar");
		loader.ProgressText = Label(canvas.transform, "ProgressText", "Loading...");
	}
}
