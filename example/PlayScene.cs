// The Play scene as its scene file would hold it.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void Play()
	{
		Camera cam = MainCamera();
		// With the camera at y 0, a size of 4.6 shows y from -4.6 to 4.6, which covers the shooter
		// at -3.6 and the top row objects at 4.15.
		cam.orthographicSize = 4.6f;
		cam.gameObject.Add<MovingQueue>();
		GameObject gameplay = Make("Gameplay");
		gameplay.Add<GameplayScaler>().scalePolicy = GameplayScaler.ScalePolicy.BOTH_SIDE;
		Transform canvas = Panel("Canvas", null).transform;

		GameObject scene = Make("GameSceneController");
		// GameplayController, GameSceneController and GameManager share the one
		// GameSceneController object.
		GameplayController play = scene.Add<GameplayController>();
		GameSceneController menus = scene.Add<GameSceneController>();
		GameManager manager = scene.Add<GameManager>();
		manager.kitPos = new Vector3[6];
		for (int i = 0; i < manager.kitPos.Length; i++)
		{
			// For i = 0 to 5, x runs from -1.5 to 1.5 in steps of 0.6 (for example, i = 3 gives
			// 0.3), all at y 4.15 and z -3.
			manager.kitPos[i] = new Vector3(-1.5f + 0.6f * i, 4.15f, -3f);
		}

		// The board and the controller hold the same bubble prefab.
		play.BubblePrefab = BubblePrefab();
		BubbleBoard board = Make("BubbleBoard", gameplay.transform).Add<BubbleBoard>();
		board.BubblePrefab = play.BubblePrefab;
		play._bubbleBoard = board;
		Transform shooter = Make("Shooter", gameplay.transform, 0, -3.6f).transform;
		play.PosShootPosition = shooter;
		ArrowController arrow = shooter.gameObject.Add<ArrowController>();
		arrow.gameplayController = play;
		arrow.arrow = Make("Arrow", shooter).transform;
		arrow.arrow.gameObject.Add<SpriteRenderer>().sprite = Art("arrow");
		// ArrowController places all 12 dots only with super aim; otherwise it shows the first 4
		// (GUIDE_DOTS). The dots are children of Gameplay because DrawGuide sets their world
		// positions directly.
		arrow.dots = new Transform[12];
		for (int i = 0; i < arrow.dots.Length; i++)
		{
			arrow.dots[i] = Make("GuideDot" + i, gameplay.transform).transform;
			arrow.dots[i].gameObject.Add<SpriteRenderer>().sprite = Art("guide_dot");
		}
		// The waiting bubble sits at x -1 and the one after it at x -1.45, both at y -3.9, to the
		// left of the shooter; the barrel below is between them at (-1.2, -4).
		play.PosWaitingPosition = Make("WaitingPosition", gameplay.transform, -1f, -3.9f).transform;
		play.PosPostWaitingPosition = Make("PostWaitingPosition", gameplay.transform, -1.45f, -3.9f).transform;
		GameObject barrel = Make("Barrel", gameplay.transform, -1.2f, -4f);
		barrel.Add<SpriteRenderer>().sprite = Art("barrel");
		// CFP and KitList are scene roots at y 4.15, the height the kit positions use.
		play.CFP = Make("CFP", null, 0, 4.15f);
		Make("KitList", null, 0, 4.15f);
		Make("BabySaved", null, 0, 1f).Add<Animation>();

		// The score starts as "0", while the bullet and kid texts start empty.
		play.ScoreText = Label(canvas, "Score", "0");
		play.BulletText = Label(canvas, "Bullet");
		play.KidText = Label(canvas, "Kids");

		menus.WinMenu = Popup(canvas, "WinMenu");
		menus.WinScoreText = Label(menus.WinMenu.transform, "WinScore");
		// The stars are indexed in order, so Stars[0] is Star1.
		menus.Stars = new[] { Picture(menus.WinMenu.transform, "Star1", "star").gameObject, Picture(menus.WinMenu.transform, "Star2", "star").gameObject, Picture(menus.WinMenu.transform, "Star3", "star").gameObject };
		menus.NextLevelButton = Btn(menus.WinMenu.transform, "NextLevel", menus, "NextLevel").gameObject;
		Btn(menus.WinMenu.transform, "Replay", menus, "Replay");
		Btn(menus.WinMenu.transform, "Home", menus, "Home");
		GameObject squirrel = Make("SquirrelFace", menus.WinMenu.transform, 0, -3f);
		squirrel.Add<SpriteRenderer>().sprite = Art("squirrel_face");
		squirrel.Add<Animator>();
		squirrel.Add<SquirrelFaceController>().targetPosition = menus.WinMenu.transform;
		menus.LoseMenu = Popup(canvas, "LoseMenu");
		Btn(menus.LoseMenu.transform, "Replay", menus, "Replay");
		Btn(menus.LoseMenu.transform, "Home", menus, "Home");
		menus.RateMenu = Popup(canvas, "RateMenu");
		// The handler sits inside WinMenu, and the rate menu's buttons below also target this same
		// handler.
		SocialHandler social = Panel("SocialHandler", menus.WinMenu.transform).Add<SocialHandler>();
		social.BTN_Facebook = Btn(social.transform, "BTN_Facebook", social, "Button_ShareFB");
		social.BTN_Twitter = Btn(social.transform, "BTN_Twitter", social, "Button_ShareTwitter");
		Label(menus.RateMenu.transform, "Message", "Do you like the game? Rate it!");
		Btn(menus.RateMenu.transform, "Button_Rate", social, "Button_Rate");
		Btn(menus.RateMenu.transform, "Button_RateLater", social, "Button_RateLater");

		BoosterManager boosters = Panel("BoosterManager", canvas).Add<BoosterManager>();
		boosters.gamePlayController = play;
		boosters.anim = boosters.gameObject.Add<Animation>();
		// Each booster button's click calls UseBooster with that button's own GameObject.
		boosters.rainBow = BoosterButton(boosters, "RainbowBubble");
		boosters.superAim = BoosterButton(boosters, "SuperAim");
		boosters.superSwap = BoosterButton(boosters, "SuperSwap");
		boosters.dragonBubble = BoosterButton(boosters, "DragonEgg");
		boosters.barrel = barrel;
		// Index 0 is the queue art and index 1 is the same "barrel" art the barrel object shows.
		boosters.sprites = new[] { Art("barrel_queue"), Art("barrel") };
		play.booster = boosters;
		// The BoosterManager exists before Cart is called, so the cart gets it as booster and the
		// manager gets the cart as shop.
		boosters.shop = Cart(canvas, boosters);

		Bottle bottle = Panel("Bottle", canvas).Add<Bottle>();
		bottle.gamePlayController = play;
		bottle.booster = boosters;
		bottle.BoosterIcon = Picture(bottle.transform, "BoosterIcon");
		bottle.lastEffect = Make("LastEffect", bottle.transform, active: false);
		play.bottle = bottle;
		// The lanterns pass types 1 to 4 to UseBottle in this colour order.
		Lantern(bottle, "Red", 1);
		Lantern(bottle, "Blue", 2);
		Lantern(bottle, "Green", 3);
		Lantern(bottle, "Yellow", 4);

		ShopController shop = Panel("ShopController", canvas).Add<ShopController>();
		shop.HUD_CoinCounter = Label(shop.transform, "HUD_CoinCounter");
		shop.ShopButton = Btn(shop.transform, "ShopButton", shop, "ShowShopButtonAction");
		shop.ShopPanel = Panel("ShopPanel", shop.transform, false);
		// The shop and the power-up panel both map 0 to 3 to the same four choices in the same
		// order.
		shop.BTN_Wild = Btn(shop.ShopPanel.transform, "BTN_Wild", shop, "ChoosePower", 0);
		shop.BTN_Bomb = Btn(shop.ShopPanel.transform, "BTN_Bomb", shop, "ChoosePower", 1);
		shop.BTN_ExtendArrowm = Btn(shop.ShopPanel.transform, "BTN_ExtendArrowm", shop, "ChoosePower", 2);
		shop.BTN_MoreTurn = Btn(shop.ShopPanel.transform, "BTN_MoreTurn", shop, "ChoosePower", 3);
		shop.CloseShopButton = Btn(shop.ShopPanel.transform, "CloseShopButton", shop, "CloseShopButtonAction");
		// ShopObject and ShopPoint start at the same spot (2, -3.9), to the right of the shooter.
		shop.ShopObject = Make("ShopObject", gameplay.transform, 2f, -3.9f);
		shop.ShopPoint = Make("ShopPoint", gameplay.transform, 2f, -3.9f);
		shop.CoinDestinationPoint = Make("CoinDestinationPoint", null, 2f, 4.15f);
		// Kind has already given the coin a SpriteRenderer and an Animator.
		shop.CoinPrefab = Kind("coin_clone");
		shop.CoinPrefab.Add<CoinCloneController>();
		shop.CoinPrefab.Add<MovingQueue>();
		play.shop = shop;

		PowerUpController power = Panel("PowerUpController", canvas).Add<PowerUpController>();
		power.PowerFiller = Panel("PowerFiller", power.transform).Add<Slider>();
		// The filler counts up to 20.
		power.PowerFiller.maxValue = 20;
		power.PowerButton = Btn(power.transform, "PowerButton", power, "ShowPowerPanel");
		power.PowerUpSelectPanel = Panel("PowerUpSelectPanel", power.transform, false);
		power.BtnWild = Btn(power.PowerUpSelectPanel.transform, "BtnWild", power, "ChoosePower", 0);
		power.BtnBomb = Btn(power.PowerUpSelectPanel.transform, "BtnBomb", power, "ChoosePower", 1);
		power.BtnUpgradeArrow = Btn(power.PowerUpSelectPanel.transform, "BtnUpgradeArrow", power, "ChoosePower", 2);
		power.BtnMoreTurn = Btn(power.PowerUpSelectPanel.transform, "BtnMoreTurn", power, "ChoosePower", 3);
		Btn(power.PowerUpSelectPanel.transform, "HidePowerPanel", power, "HidePowerPanel");
		play.powerUp = power;

		TutorialController tutorial = Panel("TutorialController", canvas).Add<TutorialController>();
		tutorial.gameplay = play;
		tutorial.TutorialPanel = Panel("TutorialPanel", tutorial.transform, false);
		tutorial.TutorialText = Label(tutorial.TutorialPanel.transform, "TutorialText");
		// The hand picture's transform is what the tutorial moves, not the Image.
		tutorial.TutorialArrow = Picture(tutorial.TutorialPanel.transform, "TutorialArrow", "hand").transform;

		Effect effect = Make("Effect", gameplay.transform, 0, 1f).Add<Effect>();
		effect.board = board;
		// Each length is the time at which that effect's clip ends, for example 0.6 for fire and
		// 1.2 for leaf.
		effect.firePrefab = EffectPrefab("fire_effect", 0.6f);
		effect.waterPrefab = EffectPrefab("water_effect", 0.6f);
		effect.leafPrefab = EffectPrefab("leaf_effect", 1.2f);
		effect.earthPrefab = EffectPrefab("sun_effect", 1f);
		effect.dragonPrefab = EffectPrefab("dragon_burst", 0.8f);
		effect.crystalPrefab = EffectPrefab("crystal", 1f);
		// The bird starts hidden inside Effect.
		effect.bird = Make("Bird", effect.transform, active: false);
		effect.bird.Add<SpriteRenderer>().sprite = Art("eagle");
		effect.bird.Add<Animator>();
	}

	/// <summary>An effect whose clip, at its end, stops its animator and removes it (DisableAnimator).</summary>
	static GameObject EffectPrefab(string name, float length)
	{
		GameObject prefab = Kind(name);
		prefab.Add<DisableAnimator>();
		// Kind already added this Animator, so GetComponent finds it instead of returning null.
		Animator animator = prefab.GetComponent<Animator>();
		// Both events fire at the same time, in the order added: first disableAnimator, then
		// Suicide.
		animator.events.Add((length, "disableAnimator"));
		animator.events.Add((length, "Suicide"));
		return prefab;
	}

	/// <summary>The bubble every board cell and every shot is made from.</summary>
	static GameObject BubblePrefab()
	{
		// Player.Prefab gets no RectTransform here, so the bubble is a world object, not UI.
		GameObject prefab = Player.Prefab("Bubble");
		Bubble bubble = prefab.Add<Bubble>();
		bubble.KillID = 0;
		bubble.movingQueue = prefab.Add<MovingQueue>();
		// The collider has a 0.2 radius, and the kinematic body keeps gravity and collisions from
		// moving the bubble.
		prefab.Add<CircleCollider2D>().radius = 0.2f;
		prefab.Add<Rigidbody2D>().isKinematic = true;
		bubble.bubbleScored = Make("Score", prefab.transform, active: false);
		bubble.bubbleScored.Add<TextMesh>();
		bubble.bubbleScored.Add<MovingQueue>();
		// The combo and kid prefabs are read through BubblePrefabManager._instance. They are the
		// ones BubblePrefabs filled in Splash, so that manager must be reachable when Play is
		// built.
		bubble.ComboPrefab = BubblePrefabManager._instance.ComboPrefab;
		// The combo sprites are indexed 0 to 2: combo, combo_max, combo_drop.
		bubble.ComboSprites = new[] { Art("combo"), Art("combo_max"), Art("combo_drop") };
		bubble.kitPrefab = BubblePrefabManager._instance.KidPrefab;
		bubble.face = Kind("kid_face");
		bubble.face.Add<MovingQueue>();
		bubble.Particle = Player.Prefab("kid_particle");
		bubble.Particle.Add<ParticleSystem>();
		bubble.Particle.Add<ParticleSystemRenderer>();
		bubble.Particle.Add<ParticleSystemItem>();
		return prefab;
	}

	/// <summary>A booster button: child 2 the empty sign, child 3 the count, as BoosterManager reads them.</summary>
	static GameObject BoosterButton(BoosterManager boosters, string name)
	{
		Button button = Btn(boosters.transform, name, null, null);
		// A fresh event drops the null-target listener Btn added, leaving UseBooster as the only
		// call.
		button.onClick = new Button.ButtonClickedEvent();
		button.onClick.AddPersistentListener(boosters, "UseBooster", button.gameObject);
		Picture(button.transform, "Icon", name);
		Picture(button.transform, "Frame");
		// After Icon (0) and Frame (1), Empty is child 2 and Count is child 3.
		Picture(button.transform, "Empty", "plus_sign");
		Label(button.transform, "Count");
		return button.gameObject;
	}

	/// <summary>A lantern of the Bottle: its button, animation, water, effect, particle and light.</summary>
	static void Lantern(Bottle bottle, string colour, int type)
	{
		Button button = Btn(bottle.transform, "bottle" + colour, bottle, "UseBottle", type);
		// Lanterns start hidden.
		button.gameObject.SetActive(false);
		// For "Red" this makes "redWater" with sprite "red_water".
		Image water = Picture(button.transform, colour.ToLower() + "Water", colour.ToLower() + "_water");
		// The water starts empty.
		water.fillAmount = 0;
		GameObject effect = Make(colour.ToLower() + "Effect", bottle.transform, active: false);
		effect.Add<SpriteRenderer>().sprite = Art(colour.ToLower() + "_effect");
		GameObject particle = Make("Particle" + colour, bottle.transform, active: false);
		particle.Add<ParticleSystem>();
		// The cast holds because Panel always creates a RectTransform.
		RectTransform light = (RectTransform)Panel(colour.ToLower() + "Light", button.transform, false).transform;
		Type t = typeof(Bottle);
		string c = colour.ToLower();
		// For "Red" these set bottleRed, redAnim, redWater, redEffect, ParticleRed and redLight.
		// Bottle must have public fields with exactly these names; otherwise GetField returns null
		// and SetValue throws.
		t.GetField("bottle" + colour).SetValue(bottle, button.gameObject);
		// This is the Animation that Btn adds to every button.
		t.GetField(c + "Anim").SetValue(bottle, button.GetComponent<Animation>());
		t.GetField(c + "Water").SetValue(bottle, water);
		t.GetField(c + "Effect").SetValue(bottle, effect);
		t.GetField("Particle" + colour).SetValue(bottle, particle);
		t.GetField(c + "Light").SetValue(bottle, light);
	}
}
