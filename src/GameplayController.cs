using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs a level: starts the board, keeps the loaded and waiting bubbles and the shots left, shoots
/// where ArrowController aims, pops and drops what BubbleBoard hands over, counts the score and the
/// saved kids, and announces the win or the loss once.
/// </summary>
public class GameplayController : MonoBehaviour
{
	/// <summary>
	/// The steps of a shot, as State holds them.
	/// </summary>
	public enum Running
	{
		NONE = 0,
		READY = 1,
		POST_HIT = 2,
		POST_SHOOTING = 3,
		PRE_SHOOTING = 4,
		SHOOTING = 5,
		ENDED = 100,
		CHARGED = 101
	}

	public static GameplayController Instance;
	// The play area for a camera at y 0 showing 4.6 units up and down: the walls come from GameplayScaler,
	// the top row of a short board hangs at TopLimit, and the lowest bubble of a tall one rests above BotLimit.
	public static float LeftWall = -2.66f;
	public static float RightWall = 2.66f;
	public static float TopWall = 3.3f;
	public static float TopLimit = 3.3f;
	public static float BotLimit = -1.8f;
	public static float scaleRate = 1f;
	public static float DROP_DELAY_TIME;
	public static bool WAIT_TO_KILL;
	private const float BUBBLE_SPEED = 0.2f;

	public IBubbleBoard _bubbleBoard;
	public GameObject BubblePrefab;
	public Transform PosShootPosition;
	public Transform PosWaitingPosition;
	public Transform PosPostWaitingPosition;
	public GameObject CFP;
	public Text ScoreText;
	public Text BulletText;
	public Text KidText;
	public Bottle bottle;
	public BoosterManager booster;
	public PowerUpController powerUp;
	public ShopController shop;

	public Bubble _loadedBubble;
	public Bubble _postWaitingBubble;
	public Bubble _waitingBubble;
	public List<Bubble> _flyingBubbles = new List<Bubble>();
	public List<Bubble> lstQuestion = new List<Bubble>();
	public List<Bubble> KillList = new List<Bubble>();
	public List<Bubble> DropList = new List<Bubble>();
	public int State;
	public bool IsSuperAim;
	public bool isShooting;
	public bool gameStarted;
	public bool gameEnded;
	public bool gamePaused;
	public int remainingBubble;
	public int score;
	public int shootScoredCount;
	public int shootDropedCount;
	public int AddedShootBubble;
	public int ReduedShootBubble;
	public float waitToFinishTime;
	public float LowestBubblePos;
	public int LowestBubblePosY;
	public bool NeedExecutingBubbleList;
	public bool NeedUpdateQuestionBubble;
	public bool needUpdateArrowPosition;
	public bool needUpdateBullet;

	private List<Kid> kitList = new List<Kid>();
	private bool swapping;
	private bool defeatAnnounced;
	private float cameraY;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		cameraY = Camera.main.transform.position.y;
		_bubbleBoard.InitBubbleBoard();
		MapData map = _bubbleBoard.GetMapData();
		GameManager manager = GameManager.currentInstance;
		manager.targetPanda = map.target;
		manager.bombFill = map.bombFill;
		manager.fireFill = map.fireFill;
		manager.snakeFill = map.snakeFill;
		manager.horzFill = map.horzFill;
		remainingBubble = map.moves;
		needUpdateBullet = true;
		KidText.text = "0/" + map.target;
		_loadedBubble = CreateBubble(map.forcedFirstBubble, PosShootPosition.position);
		if (remainingBubble > 1)
		{
			_waitingBubble = CreateBubble(map.forcedSecondBubble, PosWaitingPosition.position);
		}
		powerUp.UpdatePower();
		PelneVia.pelneVia.ShowBanner();
		PelneVia.pelneVia.RequestInterstitial();
		StartCoroutine(StartLevel());
	}

	IEnumerator StartLevel()
	{
		while (!_bubbleBoard.isDoneLoading())
		{
			yield return null;
		}
		// InitBubbleBoard lifts the camera to the top of the board; it comes down to the play place.
		Transform cam = Camera.main.transform;
		yield return StartCoroutine(cam.GetComponent<MovingQueue>().tweenTo(new Vector3(cam.position.x, cameraY, cam.position.z), 1f));
		bottle.ShowBottles();
		bottle.AppearBottles();
		booster.ShowBooster();
		AudioClipManager.instance.ReadyGo();
		State = (int)Running.READY;
		gameStarted = true;
		TutorialController.instance.ShowTutorial(GlobalData.GetCurrentLevel(), TutorialAppear.levelStart);
	}

	void Update()
	{
		if (needUpdateBullet)
		{
			needUpdateBullet = false;
			BulletText.text = remainingBubble.ToString();
		}
		if (!gameStarted)
		{
			return;
		}
		if (NeedUpdateQuestionBubble)
		{
			NeedUpdateQuestionBubble = false;
			foreach (Bubble b in lstQuestion)
			{
				b.ChangeRandomColor();
			}
			if (lstQuestion.Count > 0)
			{
				AudioClipManager.instance.MorphChange();
			}
		}
		if (NeedExecutingBubbleList && !WAIT_TO_KILL)
		{
			NeedExecutingBubbleList = false;
			PopAll(KillList, false);
			StartCoroutine(DropLater(new List<Bubble>(DropList), DROP_DELAY_TIME));
			KillList.Clear();
			DropList.Clear();
		}
		for (int i = _flyingBubbles.Count - 1; i >= 0; i--)
		{
			// A bubble sent down by a bumper is lost once it leaves the screen.
			Bubble b = _flyingBubbles[i];
			if (b.transform.position.y < PosShootPosition.position.y - 1.5f)
			{
				_flyingBubbles.RemoveAt(i);
				b.isMoving = false;
				Destroy(b.gameObject);
				isShooting = false;
				_bubbleBoard.UpdateWinLose();
			}
		}
		if (State == (int)Running.SHOOTING && _flyingBubbles.Count == 0)
		{
			State = (int)Running.POST_HIT;
		}
		if (State == (int)Running.POST_HIT && !isShooting)
		{
			State = (int)Running.READY;
		}
		if (_postWaitingBubble != null && !swapping)
		{
			_postWaitingBubble.transform.position = PosPostWaitingPosition.position;
		}
	}

	private Bubble CreateBubble(int color, Vector3 position)
	{
		GameObject go = (GameObject)Instantiate(BubblePrefab, position, Quaternion.identity);
		go.transform.localScale = new Vector3(Bubble.BUBBLE_SCALE, Bubble.BUBBLE_SCALE, 1f);
		Bubble b = go.GetComponent<Bubble>();
		b.SetBubbleColor(color);
		return b;
	}

	private int NextColor()
	{
		int color = _bubbleBoard.GetRandomColor();
		return color < 0 ? Random.Range(0, 4) : color;
	}

	/// <summary>
	/// Makes the loaded, waiting and queued bubbles match the shots left.
	/// </summary>
	private void EnsureBubbles()
	{
		if (remainingBubble > 0 && _loadedBubble == null)
		{
			_loadedBubble = CreateBubble(NextColor(), PosShootPosition.position);
		}
		if (remainingBubble > 1 && _waitingBubble == null)
		{
			_waitingBubble = CreateBubble(NextColor(), PosWaitingPosition.position);
		}
		if (remainingBubble > 2 && _postWaitingBubble == null && booster.IsBubbleQueue())
		{
			_postWaitingBubble = CreateBubble(NextColor(), PosPostWaitingPosition.position);
		}
		if (remainingBubble < 3 && _postWaitingBubble != null)
		{
			Destroy(_postWaitingBubble.gameObject);
			_postWaitingBubble = null;
		}
		if (remainingBubble < 2 && _waitingBubble != null)
		{
			Destroy(_waitingBubble.gameObject);
			_waitingBubble = null;
		}
		if (remainingBubble < 1 && _loadedBubble != null)
		{
			Destroy(_loadedBubble.gameObject);
			_loadedBubble = null;
		}
	}

	private bool CanShoot()
	{
		// A tap under one of the store's popups is not a shot.
		return gameStarted && !gameEnded && !gamePaused && !isShooting && !swapping && _loadedBubble != null && !booster.isActiveShop()
			&& State != (int)Running.PRE_SHOOTING && State != (int)Running.SHOOTING;
	}

	public void ShootBubble(float angle)
	{
		if (!CanShoot())
		{
			return;
		}
		State = (int)Running.PRE_SHOOTING;
		Bubble b = _loadedBubble;
		remainingBubble--;
		needUpdateBullet = true;
		bottle.EffectID = 0;
		b.velocity = GetVelocity(angle);
		b.MotionDelegate = DetectWall;
		b.isMoving = true;
		isShooting = true;
		_flyingBubbles.Add(b);
		AudioClipManager.instance.Throw();
		b.StartCoroutine(b.Move());
		State = (int)Running.SHOOTING;
		if (IsSuperAim)
		{
			// The super aim lasts one shot; the board takes its colours back.
			IsSuperAim = false;
			booster.UpdateColor(b.ID, b.ShowingPart.name, 1);
		}

		_loadedBubble = _waitingBubble;
		_waitingBubble = _postWaitingBubble;
		_postWaitingBubble = null;
		if (_loadedBubble != null)
		{
			_loadedBubble.moveTo(PosShootPosition.position, 0.2f);
		}
		if (_waitingBubble != null)
		{
			_waitingBubble.moveTo(PosWaitingPosition.position, 0.2f);
		}
		EnsureBubbles();
	}

	private int DetectWall(Vector3 position, Bubble b)
	{
		if (position.x <= LeftWall + Bubble.BUBBLE_RADIUS / 2f)
		{
			return 1;
		}
		if (position.x >= RightWall - Bubble.BUBBLE_RADIUS / 2f)
		{
			return 2;
		}
		return 0;
	}

	public Vector2 GetVelocity(float angle)
	{
		float rad = angle * Mathf.Deg2Rad;
		return new Vector2(Mathf.Cos(rad), Mathf.Sin(rad)) * BUBBLE_SPEED;
	}

	/// <summary>
	/// A tap on the waiting bubble swaps it with the loaded one; true when the tap was on it.
	/// </summary>
	public bool TapWaitingBubble(Vector3 touch)
	{
		if (_waitingBubble == null || Vector2.Distance(touch, _waitingBubble.transform.position) > Bubble.BUBBLE_RADIUS)
		{
			return false;
		}
		if (CanShoot())
		{
			StartCoroutine(SwapBubbles());
		}
		return true;
	}

	IEnumerator SwapBubbles()
	{
		SetBubbleSwapping(true);
		AudioClipManager.instance.Swap();
		Bubble loaded = _loadedBubble;
		_loadedBubble = _waitingBubble;
		if (_postWaitingBubble != null)
		{
			_waitingBubble = _postWaitingBubble;
			_postWaitingBubble = loaded;
			_postWaitingBubble.moveTo(PosPostWaitingPosition.position, 0.2f);
		}
		else
		{
			_waitingBubble = loaded;
		}
		_loadedBubble.moveTo(PosShootPosition.position, 0.2f);
		_waitingBubble.moveTo(PosWaitingPosition.position, 0.2f);
		yield return new WaitForSeconds(0.25f);
		SetBubbleSwapping(false);
	}

	public void SetBubbleSwapping(bool swapping)
	{
		this.swapping = swapping;
	}

	public List<Bubble> GetQueueBubble()
	{
		List<Bubble> queue = new List<Bubble>();
		if (remainingBubble > 2 && _postWaitingBubble == null)
		{
			Bubble b = CreateBubble(NextColor(), PosPostWaitingPosition.position);
			b.gameObject.SetActive(false);
			queue.Add(b);
		}
		return queue;
	}

	public void UpdateLoadedBubble(int id)
	{
		_loadedBubble.AttachEffectPart(id);
		_loadedBubble.UpdateEffectID(id);
	}

	/// <summary>
	/// The lantern of a bubble colour fills: 0 blue, 1 red, 2 yellow, 3 green. A popped group adds the
	/// level's fill for it; a purchase fills it at once. A lantern the level does not fill stays hidden.
	/// </summary>
	public IEnumerator UpdateBottleStatus(int color, bool isBuy)
	{
		GameManager manager = GameManager.currentInstance;
		Image water;
		RectTransform light;
		float fill;
		switch (color)
		{
			case 0: water = bottle.blueWater; light = bottle.blueLight; fill = manager.horzFill; break;
			case 1: water = bottle.redWater; light = bottle.redLight; fill = manager.bombFill; break;
			case 2: water = bottle.yellowWater; light = bottle.yellowLight; fill = manager.fireFill; break;
			case 3: water = bottle.greenWater; light = bottle.greenLight; fill = manager.snakeFill; break;
			default: yield break;
		}
		if ((fill <= 0 && !isBuy) || water.fillAmount >= 0.999f)
		{
			yield break;
		}
		water.fillAmount = isBuy ? 1f : Mathf.Min(1f, water.fillAmount + fill);
		AudioClipManager.instance.LanternFill();
		if (water.fillAmount >= 0.999f)
		{
			yield return new WaitForSeconds(0.3f);
			AudioClipManager.instance.LanternFull();
			light.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// The powers the shop and the power meter sell: 0 wild (a rainbow bubble), 1 bomb (a fire bubble),
	/// 2 extended aim, 3 more turns.
	/// </summary>
	public void PowerUp(int power)
	{
		switch (power)
		{
			case 0:
				int index = -1;
				GameObject prefab = BubblePrefabManager.GetPrefab(9, ref index);
				_loadedBubble._rainbowPart = Instantiate(prefab) as GameObject;
				_loadedBubble._rainbowPart.transform.position = _loadedBubble.transform.position;
				_loadedBubble._rainbowPart.transform.SetParent(_loadedBubble.ShowingPart.transform, true);
				_loadedBubble.effectID = 16;
				_loadedBubble.ShowingPart.GetComponent<SpriteRenderer>().enabled = false;
				break;
			case 1:
				// As with the red lantern, a bubble takes fire once.
				if (bottle.EffectID % 2 == 0)
				{
					UpdateLoadedBubble(5);
					bottle.EffectID += 1;
				}
				break;
			case 2:
				IsSuperAim = true;
				break;
			case 3:
				AddExtraShoot(5);
				break;
		}
	}

	public void AddBubbleToKillList(Bubble bubble)
	{
		KillList.Add(bubble);
	}

	public void AddBubbleToDropList(Bubble bubble)
	{
		DropList.Add(bubble);
	}

	IEnumerator DropLater(List<Bubble> bubbles, float delay)
	{
		yield return new WaitForSeconds(delay);
		PopAll(bubbles, true);
	}

	/// <summary>
	/// Kills or drops each bubble; the lowest one gets its place, where the combo shows.
	/// </summary>
	private void PopAll(List<Bubble> bubbles, bool drop)
	{
		Bubble lowest = null;
		foreach (Bubble b in bubbles)
		{
			if (lowest == null || b.transform.position.y < lowest.transform.position.y)
			{
				lowest = b;
			}
		}
		List<int> colours = new List<int>();
		foreach (Bubble b in bubbles)
		{
			Vector3 position = b == lowest ? b.transform.position : Vector3.zero;
			StartCoroutine(Finish(b, drop ? b.Drop(position, bubbles.Count) : b.Kill(position, bubbles.Count)));
			if (drop && !colours.Contains(b.ID))
			{
				// Dropped bubbles fill the lantern of their colour too.
				colours.Add(b.ID);
				StartCoroutine(UpdateBottleStatus(b.ID, false));
			}
		}
		powerUp.progress += bubbles.Count;
		powerUp.UpdatePower();
	}

	IEnumerator Finish(Bubble b, IEnumerator pop)
	{
		yield return b.StartCoroutine(pop);
		if (b != null)
		{
			Destroy(b.gameObject);
		}
	}

	public void GiveBubblePoint(int point)
	{
		score += point;
		ScoreText.text = score.ToString();
	}

	/// <summary>
	/// Dropping bubbles scores and pays a coin for each into the shop.
	/// </summary>
	public void GiveComboReward(bool isDrop, int count)
	{
		GiveBubblePoint(count * 10);
		shop.SpawnCoinAt(new Vector3(0f, LowestBubblePos, 0f));
		shop.GiveCoin(count);
	}

	public void AddRecuedPandaBubble()
	{
		GameManager.currentInstance.result++;
		KidText.text = GameManager.currentInstance.result + "/" + GameManager.currentInstance.targetPanda;
	}

	public void AddKitToKitList(Kid kid)
	{
		kitList.Add(kid);
	}

	public IEnumerator ReduceShootTrigger(Vector3 position)
	{
		AudioClipManager.instance.BadBoonLaugh();
		yield return new WaitForSeconds(0.5f);
		AddShots(-2);
		if (!HasAnyChance())
		{
			// The shot's own out-of-shots check ran when it landed.
			_bubbleBoard.UpdateWinLose();
		}
	}

	public IEnumerator AddShootTrigger(Vector3 position)
	{
		yield return new WaitForSeconds(0.5f);
		AddShots(2);
	}

	public static void AddExtraShoot(int count)
	{
		Instance.AddShots(count);
	}

	private void AddShots(int count)
	{
		remainingBubble = Mathf.Max(0, remainingBubble + count);
		needUpdateBullet = true;
		EnsureBubbles();
	}

	public bool HasAnyChance()
	{
		return remainingBubble > 0;
	}

	public void AnnounceVictory()
	{
		if (gameEnded)
		{
			return;
		}
		gameEnded = true;
		State = (int)Running.ENDED;
		Utilities.PlayerPrefs.SetBool("LevelUnlocked-" + (GlobalData.GetCurrentLevel() + 1), true);
		Utilities.PlayerPrefs.Flush();
		// What is left on the board drops, and the shooter's bubbles fly up for their points.
		_bubbleBoard.DropEveryThing();
		NeedExecutingBubbleList = true;
		foreach (Bubble b in new Bubble[] { _loadedBubble, _waitingBubble })
		{
			if (b != null)
			{
				b.StartCoroutine(b.ShootUp(500));
			}
		}
		StartCoroutine(ShowVictory());
	}

	IEnumerator ShowVictory()
	{
		// The last kid's landing completes the level.
		while (!GameManager.currentInstance.isCompleted)
		{
			yield return null;
		}
		foreach (Kid kid in kitList)
		{
			kid.SetParent();
		}
		int stars = 0;
		foreach (int target in _bubbleBoard.GetMapData().targets)
		{
			if (score >= target)
			{
				stars++;
			}
		}
		AudioClipManager.instance.Win();
		GameSceneController.instance.ShowWinMenu(score, stars);
	}

	/// <summary>
	/// Out of shots: the 10-extra-bubbles offer, then the lose menu if it is declined. With shots
	/// left it can only be a death bubble, which ends the level at once.
	/// </summary>
	public void AnnounceDefeated()
	{
		if (gameEnded || defeatAnnounced)
		{
			return;
		}
		defeatAnnounced = true;
		StartCoroutine(Defeat(HasAnyChance()));
	}

	IEnumerator Defeat(bool death)
	{
		if (!death)
		{
			// The last shot's pops may still give shots back (a plus bubble).
			yield return new WaitForSeconds(waitToFinishTime + 1.5f);
			if (!HasAnyChance() && !gameEnded)
			{
				booster.ShowAddExtraBubblePopup();
				while (booster.isActiveShop())
				{
					yield return null;
				}
			}
		}
		defeatAnnounced = false;
		if (!HasAnyChance() || death)
		{
			ShowLoseMenu();
		}
	}

	public void ShowLoseMenu()
	{
		if (gameEnded)
		{
			return;
		}
		gameEnded = true;
		State = (int)Running.ENDED;
		AudioClipManager.instance.Fail();
		GameSceneController.instance.ShowLoseMenu();
	}
}
