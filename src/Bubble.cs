/*
 * Drives one bubble piece in a Unity bubble game: it builds the bubble's visuals, moves it when
 * fired, and plays its removal with scoring, sounds and effects. SetBubbleColor instantiates
 * prefabs from BubblePrefabManager, with ShowingPart under the bubble and AccessoryPart under
 * ShowingPart, and records the ID, subID, dataValue, Lock and Bounce state that the later methods
 * read. While isMoving is true, Move steps the bubble each frame and uses the motion delegate to
 * bounce it off side walls. Kill and Drop get points from CalculatePoint, which also fills the
 * popup strings, report them to the GameplayController, and run sound and effect sequences keyed
 * on the effectID that UpdateEffectID builds up. DisconnectBubble removes this bubble from its
 * neighbours' links and may start Defrost on frozen neighbours.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bubble : MonoBehaviour
{
	/// <summary>
	/// Cached in Awake. s_transform follows ShowingPart and is reassigned whenever ShowingPart
	/// changes, in SetBubbleColor, Defrost and UnLock.
	/// </summary>
	private Transform m_transform;

	private Transform s_transform;

	private Transform a_transform;

	/// <summary>
	/// Secondary type value. For ID 26 it holds 26, and for lock or chain bubbles it holds the
	/// accessory's type, which UnLock copies into ID.
	/// </summary>
	public int dataValue = -1;

	/// <summary>
	/// Grid coordinates passed to the Effect calls in Kill and the sun helpers. They stay -1 until
	/// other code sets them.
	/// </summary>
	public int _positionX = -1;

	public int _positionY = -1;

	public bool isVisited;

	public bool isAddedToContainer;

	public GameObject ShowingPart;

	public GameObject AccessoryPart;

	/// <summary>
	/// SetBubbleColor points all four part fields at ShowingPart, so hiding one hides the main
	/// visual unless AttachEffectPart has replaced it with its own child.
	/// </summary>
	public GameObject firePart;

	public GameObject vinePart;

	public GameObject sunPart;

	public GameObject waterPart;

	private GameObject rainbowPart;

	private GameObject dragonPart;

	public GameObject bubbleScorePrefab;

	public GameObject ComboPrefab;

	public Sprite[] ComboSprites;

	public GameObject kitPrefab;

	public int ID;

	public int special;

	public int subID;

	public int counterID;

	public Bubble touchedBubble;

	/// <summary>
	/// Sum of the flags 1, 2, 4 and 8 that UpdateEffectID adds. Kill selects its effect sequence
	/// from this sum.
	/// </summary>
	public int effectID;

	/// <summary>
	/// DisconnectBubble defrosts neighbours only when this is 0, so the default of -1 blocks
	/// defrosting until it is set.
	/// </summary>
	public int KillID = -1;

	public Animator anim;

	/// <summary>
	/// Set to 1 by SetBubbleColor for ID 12 and cleared by Defrost.
	/// </summary>
	public int FrostedState;

	/// <summary>
	/// 0 means no lock. IsLock and IsChain set it to 1, 2 or 3 as a side effect of being called,
	/// and UnLock resets it to 0.
	/// </summary>
	public int Lock;

	/// <summary>
	/// Set to 1 for the same nine IDs that IsABounce checks. Drop reads it to pick the pop sound.
	/// </summary>
	public int Bounce;

	public bool markedToKill;

	public bool isInSpecialList;

	public bool isBounced;

	public bool isForceKill;

	/// <summary>
	/// Links run both ways. DisconnectBubble removes this bubble from each neighbour's list but
	/// leaves this bubble's own list as it is.
	/// </summary>
	public List<Bubble> linkedBubbles;

	public List<Bubble> linkedSpecialList;

	/// <summary>
	/// Bubbles unlocked one after another by UnLockChildren when this lock bubble is killed.
	/// </summary>
	public List<Bubble> ChainList;

	public GameplayController gameplayController;

	public MovingQueue movingQueue;

	/// <summary>
	/// Loop condition for Move. The tweens set it for their whole duration, and Kill and Drop clear
	/// it, which ends Move on its next check.
	/// </summary>
	public bool isMoving;

	public Rigidbody2D rigid;

	public GameObject bubbleScored;

	private bool isBlured;

	/// <summary>
	/// Displacement per frame. Move scales it by 1.2 and does not scale it by frame time.
	/// </summary>
	public Vector2 velocity = new Vector2(0f, 0f);

	/// <summary>
	/// Used in Move to pull the bubble back inside a wall by half its value (0.215), and in Kill to
	/// place the vine effect.
	/// </summary>
	public static float BUBBLE_RADIUS = 0.43f;

	public static float BUBBLE_COLLIDE_RADIUS = 0.32f;

	public static float BUBBLE_SCALE = 1f;

	/// <summary>
	/// Cached so the coroutines can yield the same wait objects repeatedly instead of creating new
	/// ones.
	/// </summary>
	private WaitForSeconds zeroPointTwentyFive = new WaitForSeconds(0.25f);

	private WaitForSeconds zeroPointOne = new WaitForSeconds(0.1f);

	private WaitForSeconds oneSecond = new WaitForSeconds(1f);

	private WaitForSeconds zeroPointFive = new WaitForSeconds(0.5f);

	private WaitForSeconds onePointTwo = new WaitForSeconds(1.2f);

	private WaitForSeconds onePointFive = new WaitForSeconds(1.5f);

	private WaitForSeconds onePointEight = new WaitForSeconds(1.8f);

	private WaitForSeconds zeroPointEight = new WaitForSeconds(0.8f);

	private WaitForSeconds twoPointThree = new WaitForSeconds(2.3f);

	private WaitForSeconds zeroPointTwo = new WaitForSeconds(0.2f);

	private WaitForSeconds zeroPointSix = new WaitForSeconds(0.6f);

	private WaitForSeconds popWait = new WaitForSeconds(POP_WAIT);

	private const float TEXT_WAIT = 0.8f;

	private const float POP_WAIT = 0.4f;

	private const float TEXT_MOVE_UP = 0.3f;

	private const float _killSpeed = 10f;

	/// <summary>
	/// Kill waits this times 0.05 s before scoring, so a count of 4 delays the pop by 0.2 s.
	/// </summary>
	public int dieDelayCount;

	/// <summary>
	/// Filled by CalculatePoint and shown by ShowScoredPopup. The last character of comboPoint is a
	/// digit that selects the combo sprite.
	/// </summary>
	private string eachBubblePoint = string.Empty;

	private string comboPoint = string.Empty;

	/// <summary>
	/// Set when Move bounces the bubble off a wall.
	/// </summary>
	public bool metWall;

	public GameObject face;

	public GameObject Particle;

	public Bubble rootDelay;

	/// <summary>
	/// Called on every Move step with the new position. A return of 1 means the left wall and 2 the
	/// right wall; any other value leaves the motion unchanged.
	/// </summary>
	private MotionDetectionDelegate motionDelegate;

	public MotionDetectionDelegate MotionDelegate
	{
		set
		{
			motionDelegate = value;
		}
	}

	public bool IsBlured
	{
		get
		{
			return isBlured;
		}
		set
		{
			isBlured = value;
		}
	}

	/// <summary>
	/// Fails with a null reference if no object named GameSceneController is in the scene.
	/// </summary>
	private void Awake()
	{
		m_transform = transform;
		rigid = GetComponent<Rigidbody2D>();
		gameplayController =  GameObject.Find("GameSceneController").GetComponent<GameplayController>();
	}

	/// <summary>
	/// Replaces any earlier ShowingPart. GetPrefab may report a colour through newColorID; each
	/// call writes the same variable, so the last call that sets it decides the override applied
	/// below.
	/// </summary>
	public void SetBubbleColor(int typeId, int special = 0, bool animateTouch = false, int subID = 0, int value = -1)
	{
		if (ShowingPart != null)
		{
			Destroy(ShowingPart);
		}
		ID = typeId;
		this.special = special;
		this.subID = subID;
		dataValue = value;
		int newColorID = -1;
		// Type 26 gets a random base colour from 0 to 3 (the upper bound of Range is exclusive),
		// keeps 26 in dataValue, and layers the type-26 prefab 0.2 closer on z as an accessory.
		if (ID == 26)
		{
			dataValue = ID;
			ID = UnityEngine.Random.Range(0, 4);
			ShowingPart = ((GameObject)Object.Instantiate(BubblePrefabManager.GetPrefab(ID, ref newColorID)));
			s_transform = ShowingPart.transform;
			anim = ShowingPart.GetComponent<Animator>();
			s_transform.position = m_transform.position;
			s_transform.SetParent(m_transform, true);
			s_transform.localScale = Vector3.one;
			AccessoryPart = ((GameObject)Object.Instantiate(BubblePrefabManager.GetPrefab(dataValue, ref newColorID)));
			a_transform = AccessoryPart.transform;
			a_transform.position = m_transform.position + new Vector3(0f, 0f, -0.2f);
			a_transform.SetParent(s_transform, true);
			a_transform.localScale = Vector3.one;
		}
		else
		{
			GameObject prefab = BubblePrefabManager.GetPrefab(ID, ref newColorID);
			ShowingPart = ((GameObject)Object.Instantiate(prefab));
			s_transform = ShowingPart.transform;
			anim = ShowingPart.GetComponent<Animator>();
			s_transform.position = m_transform.position;
			s_transform.SetParent(m_transform, true);
			// Normal bubbles keep their prefab's scale, while the ID 26 path above forces a scale
			// of one.
			s_transform.localScale = prefab.transform.localScale;
		}
		// subID accessories are checked before lock and chain accessories, so a bubble with one of
		// these subIDs never gets a lock or chain overlay. The subID 51 overlay also sits 0.04
		// lower.
		if (subID == 51)
		{
			AccessoryPart = ((GameObject)Object.Instantiate(BubblePrefabManager.GetPrefab(100, ref newColorID)));
			a_transform = AccessoryPart.transform;
			a_transform.position = m_transform.position + new Vector3(0f, -0.04f, -0.2f);
			a_transform.SetParent(s_transform, true);
			a_transform.localScale = Vector3.one;
		}
		else if (subID == 14)
		{
			AccessoryPart = ((GameObject)Object.Instantiate(BubblePrefabManager.GetPrefab(200, ref newColorID)));
			a_transform = AccessoryPart.transform;
			a_transform.position = m_transform.position + new Vector3(0f, 0f, -0.2f);
			a_transform.SetParent(s_transform, true);
			a_transform.localScale = Vector3.one;
		}
		else if (subID == 15)
		{
			AccessoryPart = ((GameObject)Object.Instantiate(BubblePrefabManager.GetPrefab(300, ref newColorID)));
			a_transform = AccessoryPart.transform;
			a_transform.position = m_transform.position + new Vector3(0f, 0f, -0.2f);
			a_transform.SetParent(s_transform, true);
			a_transform.localScale = Vector3.one;
		}
		else if (IsChain() || IsLock())
		{
			// Reached when IsChain or IsLock returns true, and those calls have already set Lock.
			// The overlay is built from dataValue and placed 0.2 further back on z.
			AccessoryPart = ((GameObject)Object.Instantiate(BubblePrefabManager.GetPrefab(dataValue, ref newColorID)));
			a_transform = AccessoryPart.transform;
			a_transform.position = m_transform.position + new Vector3(0f, 0f, 0.2f);
			a_transform.SetParent(s_transform, true);
			a_transform.localScale = Vector3.one;
		}
		// For example, if GetPrefab reports colour 2, a lock or chain bubble stores 2 in
		// dataValue, so UnLock later turns ID into 2; any other bubble takes 2 as its ID at once.
		if (newColorID != -1)
		{
			if (IsChain() || IsLock())
			{
				dataValue = newColorID;
			}
			else
			{
				ID = newColorID;
			}
		}
		vinePart = ShowingPart;
		sunPart = ShowingPart;
		firePart = ShowingPart;
		waterPart = ShowingPart;
		if (ID == 12)
		{
			FrostedState = 1;
		}
		if (ID == 22 || ID == 23 || ID == 29 || ID == 30 || ID == 33 || ID == 34 || ID == 41 || ID == 42 || ID == 43)
		{
			Bounce = 1;
		}
	}

	private void SetPartVisible()
	{
		s_transform.localScale = new Vector3(1f, 1f, 1f);
	}

	/// <summary>
	/// Rerolls until the colour differs from the current ID. If ID is outside 0 to 3, the first
	/// roll is accepted. The sprite is swapped in place, and Rebind resets the animator to the new
	/// state.
	/// </summary>
	public void ChangeRandomColor()
	{
		int newID = UnityEngine.Random.Range(0, 4);
		while (newID == ID)
		{
			newID = UnityEngine.Random.Range(0, 4);
		}
		ID = newID;
		ShowingPart.GetComponent<SpriteRenderer>().sprite = SpriteManager.GetSprite(ID, 0);
		anim.Rebind();
	}

	/// <summary>
	/// The parameter shadows the ID field, so this selects an effect prefab and does not change the
	/// bubble's type. Fire draws at sorting order 0 and water at 1, so water is drawn over fire.
	/// </summary>
	public void AttachEffectPart(int ID)
	{
		int newColorID = -1;
		if (ID == 7)
		{
			vinePart = ((GameObject)Object.Instantiate(BubblePrefabManager.GetPrefab(ID, ref newColorID)));
			vinePart.transform.position = m_transform.position;
			vinePart.transform.SetParent(s_transform, true);
		}
		else if (ID == 8)
		{
			sunPart = ((GameObject)Object.Instantiate(BubblePrefabManager.GetPrefab(ID, ref newColorID)));
			sunPart.transform.position = m_transform.position;
			sunPart.transform.SetParent(s_transform, true);
		}
		if (ID == 5)
		{
			firePart = ((GameObject)Object.Instantiate(BubblePrefabManager.GetPrefab(ID, ref newColorID)));
			firePart.transform.position = m_transform.position;
			firePart.transform.SetParent(s_transform, true);
			firePart.transform.localScale = Vector3.one;
			firePart.GetComponent<SpriteRenderer>().sortingOrder = 0;
		}
		if (ID == 6)
		{
			waterPart = ((GameObject)Object.Instantiate(BubblePrefabManager.GetPrefab(ID, ref newColorID)));
			waterPart.transform.position = m_transform.position;
			waterPart.transform.SetParent(s_transform, true);
			waterPart.transform.localScale = Vector3.one;
			waterPart.GetComponent<SpriteRenderer>().sortingOrder = 1;
		}
	}

	/// <summary>
	/// Runs one step per frame until isMoving is cleared.
	/// </summary>
	public IEnumerator Move()
	{
		while (isMoving)
		{
			// A punch inside this collider takes a new velocity from the arrow angle. Zeroing
			// punchPosition consumes the punch so only one bubble reacts, and destroying the
			// collider stops the same bubble from being punched again.
			if (GetComponent<Collider2D>() != null && GetComponent<Collider2D>().OverlapPoint(ArrowController.punchPosition) && ArrowController.punchPosition != Vector3.zero)
			{
				velocity = gameplayController.GetVelocity(ArrowController.anglee);
				ArrowController.punchPosition = Vector3.zero;
				isBounced = true;
				Destroy(GetComponent<Collider2D>());
			}
			m_transform.position = new Vector3(m_transform.position.x + 1.2f * velocity.x, m_transform.position.y + 1.2f * velocity.y, m_transform.position.z);
			if (motionDelegate != null)
			{
				// After a bounce the x velocity is mirrored and the bubble is clamped inside the
				// wall; with LeftWall at -3 it is placed at x = -2.785.
				int wall = motionDelegate(m_transform.position, this);
				switch (wall)
				{
				case 1:
					AudioClipManager.instance.Bounce();
					velocity.x = -velocity.x;
					metWall = true;
					m_transform.position = new Vector3(GameplayController.LeftWall + BUBBLE_RADIUS / 2f, m_transform.position.y, m_transform.position.z);
					break;
				case 2:
					AudioClipManager.instance.Bounce();
					velocity.x = -velocity.x;
					metWall = true;
					m_transform.position = new Vector3(GameplayController.RightWall - BUBBLE_RADIUS / 2f, m_transform.position.y, m_transform.position.z);
					break;
				}
			}
			yield return null;
		}
	}

	/// <summary>
	/// A frozen neighbour is defrosted only when this bubble is being killed, is not in the special
	/// list, has no effect, has KillID 0, and the neighbour is not in the special list either.
	/// </summary>
	public void DisconnectBubble(bool isKilled = false)
	{
		Bubble bubble = null;
		for (int i = 0; i < linkedBubbles.Count; i++)
		{
			bubble = linkedBubbles[i];
			if (bubble == null)
			{
				continue;
			}
			if (bubble.linkedBubbles.Contains(this))
			{
				bubble.linkedBubbles.Remove(this);
			}
			if (isKilled && !isInSpecialList && effectID == 0 && bubble.FrostedState > 0 && KillID == 0 && !bubble.isInSpecialList)
			{
				// Lock is above 0 for chain bubbles as well as lock bubbles, and both pass their
				// dataValue colour to the neighbour instead of their ID.
				if (Lock > 0)
				{
					StartCoroutine(bubble.Defrost(dataValue));
				}
				else
				{
					StartCoroutine(bubble.Defrost(ID));
				}
			}
		}
	}

	/// <summary>
	/// ID changes at once. The ice-break animation then plays on the old part for 0.25 s before the
	/// new coloured part is created 0.1 closer on z.
	/// </summary>
	public IEnumerator Defrost(int newID)
	{
		if (FrostedState > 0)
		{
			ID = newID;
			anim.enabled = true;
			anim.Play("IceBreak");
			yield return zeroPointTwentyFive;
			// Rechecked after the wait. If two Defrost runs started together, the first one clears
			// FrostedState, so the second does not create another part.
			if (FrostedState > 0)
			{
				int newColorID = -1;
				ShowingPart = ((GameObject)Object.Instantiate(BubblePrefabManager.GetPrefab(newID, ref newColorID)));
				ShowingPart.transform.position = m_transform.position + new Vector3(0f, 0f, -0.1f);
				ShowingPart.transform.SetParent(m_transform, true);
				ShowingPart.transform.localScale = Vector3.one;
			}
			FrostedState = 0;
			s_transform = ShowingPart.transform;
			anim = ShowingPart.GetComponent<Animator>();
		}
	}

	/// <summary>
	/// Promotes the accessory to be the main part. The old part's animator plays Break before anim
	/// is reassigned, then the accessory is moved up under the bubble root and centred at local
	/// zero with a scale of one.
	/// </summary>
	public void UnLock()
	{
		if (Lock > 0)
		{
			ID = dataValue;
			Lock = 0;
			AccessoryPart.transform.parent = s_transform.parent;
			anim.enabled = true;
			anim.Play("Break");
			ShowingPart = AccessoryPart;
			s_transform = ShowingPart.transform;
			anim = ShowingPart.GetComponent<Animator>();
			s_transform.localPosition = Vector3.zero;
			s_transform.localScale = Vector3.one;
			AccessoryPart = null;
		}
	}

	/// <summary>
	/// Unlocks one chained bubble every 0.1 s.
	/// </summary>
	private IEnumerator UnLockChildren()
	{
		for (int i = 0; i < ChainList.Count; i++)
		{
			ChainList[i].UnLock();
			yield return zeroPointOne;
		}
	}

	/// <summary>
	/// Spawns a face at the bubble. After 0.5 s the face flies to CFP over 0.6 s and is destroyed
	/// at 0.62 s, just after it arrives. The Kid found under the showing part is lowered by 0.2,
	/// detached, registered and sent moving, and a particle plays at CFP 0.6 s later for 0.8 s.
	/// This needs a Kid among the showing part's children.
	/// </summary>
	private IEnumerator CreateKid(float delay = 0f)
	{
		yield return new WaitForSeconds(delay);
		AudioClipManager.instance.UnLockEnd();
		Vector3 facePost = m_transform.position;
		GameObject kidFace = Instantiate(face, facePost, Quaternion.identity) as GameObject;
		MovingQueue mq = kidFace.GetComponent<MovingQueue>();
		yield return zeroPointFive;
		mq.moveTo(gameplayController.CFP.transform.position, 0.6f);
		Destroy(kidFace, 0.62f);
		Kid kit = s_transform.GetComponentInChildren<Kid>();
		kit.transform.position = kit.transform.position + new Vector3(0f, -0.2f, 0f);
		gameplayController.AddKitToKitList(kit);
		AccessoryPart = null;
		kit.transform.parent = null;
		kit.transform.localScale = Vector3.one;
		kit.Move();
		yield return zeroPointSix;
		GameObject particle = Instantiate(Particle, gameplayController.CFP.transform.position, Quaternion.identity) as GameObject;
		Destroy(particle, 0.8f);
	}

	/// <summary>
	/// Plays the death animation and announces defeat 0.8 s later.
	/// </summary>
	private IEnumerator ActiveDeath()
	{
		Animator animator = ShowingPart.GetComponent<Animator>();
		animator.enabled = true;
		animator.Play("DeathExplose");
		AudioClipManager.instance.DeathHit();
		yield return zeroPointEight;
		gameplayController.AnnounceDefeated();
	}

	/// <summary>
	/// Order of steps: a staggered wait, then scoring, then unlocking, then a type-specific pop or
	/// effect sequence, then the score popup, then cleanup. Waits inside the effect cases push the
	/// popup and cleanup back by the same amount.
	/// </summary>
	public IEnumerator Kill(Vector3 lowestPosition, int killLength = 0)
	{
		isMoving = false;
		markedToKill = true;
		yield return new WaitForSeconds(dieDelayCount * 0.05f);
		int point = CalculatePoint(lowestPosition, false, killLength);
		gameplayController.GiveBubblePoint(point);
		if (IsLock())
		{
			UnLock();
			StartCoroutine(UnLockChildren());
		}
		// Type 13 ends the coroutine here whenever result differs from targetPanda, which skips
		// the popup and the cleanup below.
		if (ID == 13 && GameManager.currentInstance.result != GameManager.currentInstance.targetPanda)
		{
			AudioClipManager.instance.DeathActive();
			StartCoroutine(ActiveDeath());
			yield break;
		}
		// Hides every child of the showing part, such as overlays and effect parts, and re-enables
		// its own sprite so the Break animation is visible.
		if (isForceKill)
		{
			foreach (Transform item in s_transform)
			{
				item.gameObject.SetActive(false);
			}
			s_transform.GetComponent<SpriteRenderer>().enabled = true;
			AudioClipManager.instance.Pop();
			anim.enabled = true;
			anim.Play("Break");
		}
		else if (effectID <= 0)
		{
			// Each subID handler runs its extra action, then falls through to the normal pop and
			// burst.
			if (subID == 51)
			{
				StartCoroutine(CreateKid(0.01f));
				yield return zeroPointSix;
			}
			else if (subID == 14)
			{
				AccessoryPart.SetActive(false);
				StartCoroutine(gameplayController.ReduceShootTrigger(m_transform.position));
				yield return zeroPointTwo;
			}
			else if (subID == 15)
			{
				AccessoryPart.SetActive(false);
				StartCoroutine(gameplayController.AddShootTrigger(m_transform.position));
				yield return zeroPointTwo;
			}
			if (dataValue == 26)
			{
				AccessoryPart.SetActive(false);
			}
			AudioClipManager.instance.Pop();
			anim.enabled = true;
			anim.Play("Burst");
		}
		else
		{
			// Each case matches a flag sum from UpdateEffectID: 1 fire, 2 water, 4 vine, 8 sun.
			// For example, 3 is fire plus water, 12 is vine plus sun, and 15 is all four, which
			// runs the longest wait of 6.5 s before the popup.
			switch (effectID)
			{
			case 1:
				AudioClipManager.instance.Fire();
				ShowingPart.SetActive(false);
				StartCoroutine(Effect.instance.ActiveFire(_positionX, _positionY, m_transform.parent));
				break;
			case 2:
				HideAllPart();
				AudioClipManager.instance.Water();
				StartCoroutine(Effect.instance.ActiveWaterCombineEffect(m_transform, _positionX, 12, _positionY, _positionY, 0));
				StartCoroutine(Effect.instance.ActiveWaterCombineEffect(m_transform, _positionX - 1, 0, _positionY, _positionY, 0));
				break;
			case 3:
				ShowingPart.SetActive(false);
				AudioClipManager.instance.Fire();
				AudioClipManager.instance.Water();
				StartCoroutine(Effect.instance.ActiveFire(_positionX, _positionY, m_transform.parent));
				yield return zeroPointSix;
				StartCoroutine(Effect.instance.ActiveWaterCombineEffect(m_transform, _positionX, 12, _positionY - 1, _positionY + 1, 1));
				StartCoroutine(Effect.instance.ActiveWaterCombineEffect(m_transform, _positionX - 1, 0, _positionY - 1, _positionY + 1, 1));
				break;
			case 4:
				vinePart.SetActive(false);
				AudioClipManager.instance.Vine();
				Effect.instance.BreakLeafBubble(m_transform.position, 0);
				break;
			case 5:
			{
				AudioClipManager.instance.Fire();
				ShowingPart.SetActive(false);
				StartCoroutine(Effect.instance.ActiveFire(_positionX, _positionY, m_transform.parent));
				yield return zeroPointSix;
				AudioClipManager.instance.Vine();
				Effect.instance.BreakLeafBubble(m_transform.position, 3);
				break;
			}
			case 6:
			{
				ShowingPart.SetActive(false);
				AudioClipManager.instance.Water();
				StartCoroutine(Effect.instance.ActiveWaterCombineEffect(m_transform, _positionX, 12, _positionY - 1, _positionY + 1, 0));
				StartCoroutine(Effect.instance.ActiveWaterCombineEffect(m_transform, _positionX - 1, 0, _positionY - 1, _positionY + 1, 0));
				yield return oneSecond;
				AudioClipManager.instance.Vine();
				Effect.instance.BreakLeafBubble(m_transform.position, 1);
				break;
			}
			case 7:
			{
				HideAllPart();
				AudioClipManager.instance.Vine();
				// A fixed point at x -0.2 and z -3, three steps of 0.37 (1.11 units) below the
				// bubble.
				Vector3 tmpPosition = new Vector3(-0.2f, m_transform.position.y - 3f * (BUBBLE_RADIUS - 0.06f), -3f);
				Effect.instance.BreakLeafBubble(tmpPosition, 2);
				yield return onePointFive;
				AudioClipManager.instance.Water();
				StartCoroutine(Effect.instance.ActiveWaterCombineEffect(m_transform, 12, 0, _positionY - 3, _positionY + 3, 0));
				yield return onePointFive;
				AudioClipManager.instance.Fire();
				StartCoroutine(Effect.instance.ActiveFireCombineEffect(m_transform, 0, 12, _positionY - 3, _positionY + 3));
				yield return onePointFive;
				break;
			}
			case 8:
				AudioClipManager.instance.Sun();
				ActiveSunEffect();
				yield return zeroPointTwo;
				break;
			case 9:
				AudioClipManager.instance.Fire();
				HideAllPart();
				StartCoroutine(Effect.instance.ActiveFire(_positionX, _positionY, m_transform.parent));
				yield return new WaitForSeconds(0.7f);
				AudioClipManager.instance.Sun();
				sunPart.SetActive(true);
				ActiveSunFireEffect();
				yield return new WaitForSeconds(0.7f);
				break;
			case 10:
				HideAllPart();
				AudioClipManager.instance.Sun();
				ActiveSunEffect();
				yield return onePointTwo;
				AudioClipManager.instance.Water();
				StartCoroutine(Effect.instance.ActiveWaterCombineEffect(m_transform, _positionX, 12, _positionY, _positionY + 1, 0));
				StartCoroutine(Effect.instance.ActiveWaterCombineEffect(m_transform, _positionX - 1, 0, _positionY, _positionY + 1, 0));
				yield return oneSecond;
				break;
			case 11:
				HideAllPart();
				AudioClipManager.instance.Sun();
				StartCoroutine(Effect.instance.ActiveEarthRun(_positionX, _positionY, m_transform.parent));
				yield return onePointEight;
				AudioClipManager.instance.Water();
				StartCoroutine(Effect.instance.ActiveWaterCombineEffect(m_transform, 12, 0, _positionY - 3, _positionY + 3, 0));
				yield return onePointFive;
				AudioClipManager.instance.Fire();
				StartCoroutine(Effect.instance.ActiveFireCombineEffect(m_transform, 0, 12, _positionY - 3, _positionY + 3));
				yield return twoPointThree;
				break;
			case 12:
				vinePart.SetActive(false);
				AudioClipManager.instance.Sun();
				ActiveSunEffect();
				yield return zeroPointEight;
				AudioClipManager.instance.Vine();
				Effect.instance.BreakLeafBubble(m_transform.position, 0);
				break;
			case 13:
			{
				ShowingPart.SetActive(false);
				AudioClipManager.instance.Sun();
				StartCoroutine(Effect.instance.ActiveEarthRun(_positionX, _positionY, m_transform.parent));
				yield return onePointEight;
				AudioClipManager.instance.Vine();
				Vector3 tmpPosition = new Vector3(-0.2f, m_transform.position.y - 3f * (BUBBLE_RADIUS - 0.06f), -3f);
				Effect.instance.BreakLeafBubble(tmpPosition, 2);
				yield return onePointFive;
				AudioClipManager.instance.Fire();
				StartCoroutine(Effect.instance.ActiveFireCombineEffect(m_transform, 0, 12, _positionY - 3, _positionY + 3));
				yield return onePointEight;
				break;
			}
			case 14:
			{
				ShowingPart.SetActive(false);
				AudioClipManager.instance.Sun();
				StartCoroutine(Effect.instance.ActiveEarthRun(_positionX, _positionY, m_transform.parent));
				yield return onePointEight;
				AudioClipManager.instance.Vine();
				Vector3 tmpPosition = new Vector3(-0.2f, m_transform.position.y - 3f * (BUBBLE_RADIUS - 0.06f), -3f);
				Effect.instance.BreakLeafBubble(tmpPosition, 2);
				yield return onePointFive;
				AudioClipManager.instance.Water();
				StartCoroutine(Effect.instance.ActiveWaterCombineEffect(m_transform, 11, 0, _positionY - 3, _positionY + 3, 0));
				yield return onePointFive;
				break;
			}
			case 15:
				ShowingPart.SetActive(false);
				AudioClipManager.instance.Dragon1();
				Effect.instance.BurstDragon(m_transform.position);
				yield return zeroPointEight;
				Effect.instance.CreateCrystal();
				yield return zeroPointTwo;
				Effect.instance.EnableBird();
				yield return new WaitForSeconds(4.5f);
				Effect.instance.DisableBird();
				AudioClipManager.instance.Dragon2();
				StartCoroutine(Effect.instance.ActiveFireCombineEffect(m_transform, 5, 0, _positionY - 4, _positionY + 4));
				StartCoroutine(Effect.instance.ActiveWaterCombineEffect(m_transform, 6, 12, _positionY - 4, _positionY + 4, 0));
				yield return zeroPointFive;
				AudioClipManager.instance.Dragon2();
				yield return zeroPointFive;
				break;
			case 16:
				rainbowPart.SetActive(false);
				s_transform.GetComponent<SpriteRenderer>().enabled = true;
				anim.enabled = true;
				anim.Play("Burst");
				break;
			}
		}
		// Bubbles in the special list skip the popup but still wait for cleanup.
		if (!isInSpecialList)
		{
			yield return popWait;
			ShowScoredPopup(lowestPosition, eachBubblePoint, comboPoint);
		}
		// After 1.1 s the sprite is hidden, the bubble is detached from its parent, and the popup
		// is hidden again.
		yield return new WaitForSeconds(1.1f);
		ShowingPart.GetComponent<SpriteRenderer>().enabled = false;
		transform.parent = null;
		bubbleScored.SetActive(false);
	}

	/// <summary>
	/// sunPart may still be ShowingPart, in which case this hides the main visual.
	/// </summary>
	public void ActiveSunEffect()
	{
		sunPart.SetActive(false);
		Effect.instance.ActiveEarth(_positionX, _positionY, m_transform.parent);
	}

	public void ActiveSunFireEffect()
	{
		sunPart.SetActive(false);
		Effect.instance.ActiveEarthFire(_positionX, _positionY, m_transform.parent);
	}

	/// <summary>
	/// The dragon prefab is added as a centred child and is not stored in dragonPart, so
	/// HideAllPart does not reach it.
	/// </summary>
	public void ActiveDragonEffect()
	{
		HideAllPart();
		int newColorID = -1;
		GameObject dragon = ((GameObject)Object.Instantiate(BubblePrefabManager.GetPrefab(156, ref newColorID)));
		dragon.transform.parent = m_transform;
		dragon.transform.localPosition = Vector3.zero;
		Animator animator = dragon.GetComponent<Animator>();
		animator.enabled = true;
		animator.Play("Dragon");
	}

	/// <summary>
	/// The four part fields may all refer to ShowingPart. Rainbow and dragon parts are set only
	/// through their properties, so they are null-checked and only have their sprites disabled.
	/// </summary>
	private void HideAllPart()
	{
		vinePart.SetActive(false);
		firePart.SetActive(false);
		waterPart.SetActive(false);
		sunPart.SetActive(false);
		if (rainbowPart != null)
		{
			rainbowPart.GetComponent<SpriteRenderer>().enabled = false;
		}
		if (dragonPart != null)
		{
			dragonPart.GetComponent<SpriteRenderer>().enabled = false;
		}
	}

	/// <summary>
	/// With needParent the effect is centred on this bubble at zero scale; otherwise it is placed
	/// at the given world position at a scale of one.
	/// </summary>
	private void ActiveSpecialEffect(Vector3 position, GameObject prefab, string animation, bool needParent = false)
	{
		GameObject effect = ((GameObject)Object.Instantiate(prefab));
		if (needParent)
		{
			effect.transform.parent = m_transform;
			effect.transform.localPosition = Vector3.zero;
			effect.transform.localScale = Vector3.zero;
		}
		else
		{
			effect.transform.position = position;
			effect.transform.localScale = Vector3.one;
		}
		Animator animator = effect.GetComponent<Animator>();
		animator.Play(animation);
	}

	/// <summary>
	/// The score text rises 0.3 over 0.8 s, one unit forward on z. The combo banner appears only
	/// when comboContent is non-empty and lowestPosition is not zero.
	/// </summary>
	private void ShowScoredPopup(Vector3 lowestPosition, string eachBubblePoint, string comboContent)
	{
		bubbleScored.SetActive(true);
		TextMesh scoreText = bubbleScored.GetComponent<TextMesh>();
		scoreText.text = eachBubblePoint;
		Vector3 position = m_transform.position;
		position.y += 0.3f;
		position.z--;
		bubbleScored.GetComponent<MovingQueue>().moveTo(position, 0.8f);
		if (comboContent != string.Empty && lowestPosition != Vector3.zero)
		{
			AudioClipManager.instance.Combo2();
			GameObject combo = ((GameObject)Object.Instantiate(ComboPrefab));
			// comboContent is the number followed by one kind digit: "1202" shows "120" with
			// ComboSprites[2], and the icon sits at x = 3 × 0.5 = 1.5.
			string comboText = comboContent.Substring(0, comboContent.Length - 1);
			int comboKind = System.Convert.ToInt32(comboContent.Substring(comboContent.Length - 1));
			TextMesh textMesh = combo.transform.GetChild(0).GetComponent<TextMesh>();
			textMesh.text = comboText;
			combo.transform.GetChild(1).localPosition = new Vector3(comboText.Length * 0.5f, -0.25f, 0f);
			combo.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = ComboSprites[comboKind];
			// If the lowest position lies outside x -2 to 0.5, the banner is centred at x 0 and z
			// -1.
			if (lowestPosition.x < -2f || lowestPosition.x > 0.5f)
			{
				combo.transform.position = new Vector3(0f, lowestPosition.y, -1f);
				position = new Vector3(0f, lowestPosition.y, -1f);
			}
			else
			{
				combo.transform.position = lowestPosition;
				position = lowestPosition;
			}
			position.y += 0.3f;
			MovingQueue comboMove = combo.GetComponent<MovingQueue>();
			comboMove.moveTo(position, 0.8f);
			Destroy(combo, 0.8f);
		}
	}

	/// <summary>
	/// Unlike Kill there is no stagger. Scoring uses the drop rules, and the bubble is detached and
	/// thrown by physics with a random upward push before it pops 0.8 s later.
	/// </summary>
	public IEnumerator Drop(Vector3 lowestPostion, int dropLength)
	{
		isMoving = false;
		markedToKill = true;
		if (subID == 51)
		{
			StartCoroutine(CreateKid());
		}
		if (IsABounce())
		{
			// Bounce bubbles lose their colliders before the throw.
			if (ShowingPart.GetComponent<CircleCollider2D>() != null)
			{
				Destroy(ShowingPart.GetComponent<CircleCollider2D>());
			}
			if (ShowingPart.GetComponent<BoxCollider2D>() != null)
			{
				Destroy(ShowingPart.GetComponent<BoxCollider2D>());
			}
		}
		int point = CalculatePoint(lowestPostion, true, dropLength);
		gameplayController.GiveBubblePoint(point);
		m_transform.parent = null;
		if (rigid == null)
		{
			rigid = gameObject.AddComponent<Rigidbody2D>();
			rigid.angularDrag = 0.12f;
		}
		rigid.isKinematic = false;
		rigid.AddForce(new Vector2(UnityEngine.Random.Range(-60f, 60f), UnityEngine.Random.Range(60f, 70f)));
		yield return zeroPointEight;
		rigid.isKinematic = true;
		if (AccessoryPart != null)
		{
			AccessoryPart.SetActive(false);
		}
		if (ID == 10)
		{
			AudioClipManager.instance.MetaPop();
		}
		else if (ID == 11)
		{
			AudioClipManager.instance.SpikePop();
		}
		else if (Bounce == 1)
		{
			AudioClipManager.instance.BounceHit();
		}
		else
		{
			AudioClipManager.instance.Pop();
		}
		// Bounce bubbles need at least two children on their showing part, because the sprites of
		// the first two are hidden.
		if (IsABounce())
		{
			s_transform.GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
			s_transform.GetChild(1).GetComponent<SpriteRenderer>().enabled = false;
		}
		// When the showing part has no animator, a lone vine (4) or sun (8) effect uses its part's
		// first child's animator instead, with the part's mesh hidden.
		if (anim == null)
		{
			if (effectID == 4)
			{
				vinePart.GetComponent<MeshRenderer>().enabled = false;
				anim = vinePart.transform.GetChild(0).GetComponent<Animator>();
			}
			else if (effectID == 8)
			{
				sunPart.GetComponent<MeshRenderer>().enabled = false;
				anim = sunPart.transform.GetChild(0).GetComponent<Animator>();
			}
		}
		anim.enabled = true;
		anim.Play("Break");
		yield return popWait;
		ShowScoredPopup(lowestPostion, eachBubblePoint, comboPoint);
		yield return zeroPointEight;
		transform.parent = null;
		bubbleScored.SetActive(false);
	}

	/// <summary>
	/// Throws the bubble upward with a force range set by the game mode; other modes apply no
	/// force. The popup always reads "500", whatever point is, and passes a zero position so no
	/// combo banner is shown.
	/// </summary>
	public IEnumerator ShootUp(int point = 0)
	{
		AudioClipManager.instance.Shoot();
		isMoving = true;
		gameplayController.GiveBubblePoint(point);
		m_transform.parent = null;
		if (rigid == null)
		{
			rigid = gameObject.AddComponent<Rigidbody2D>();
			rigid.angularDrag = 0.15f;
		}
		rigid.isKinematic = false;
		if (GlobalData.gameMode == GlobalData.GameMode.FRENZY_MODE)
		{
			rigid.AddForce(new Vector2(UnityEngine.Random.Range(-20f, 150f), UnityEngine.Random.Range(250f, 350f)));
		}
		else if (GlobalData.gameMode == GlobalData.GameMode.ENDLESS_MODE)
		{
			rigid.AddForce(new Vector2(UnityEngine.Random.Range(-100f, 150f), UnityEngine.Random.Range(300f, 530f)));
		}
		yield return oneSecond;
		rigid.isKinematic = true;
		AudioClipManager.instance.Burst();
		anim.enabled = true;
		anim.Play("Break");
		yield return zeroPointTwo;
		ShowScoredPopup(Vector3.zero, "500", string.Empty);
		yield return zeroPointSix;
		bubbleScored.SetActive(false);
	}

	/// <summary>
	/// Returns one bubble's points and fills the popup strings. Kill path: base 10 plus
	/// (shootScoredCount - 1) × 10, so a count of 3 gives 30, and a killLength of 5 gives
	/// comboPoint "1000", shown as "100" with kind 0.
	/// </summary>
	public int CalculatePoint(Vector3 lowestPosition, bool isUnlink, int count)
	{
		int point = 0;
		int comboBonus = 0;
		if (!isUnlink)
		{
			if (subID == 51)
			{
				point += 510;
				eachBubblePoint = "510";
			}
			else
			{
				point += 10;
				eachBubblePoint = "10";
			}
			if (gameplayController.shootScoredCount <= 7)
			{
				comboBonus = (gameplayController.shootScoredCount - 1) * 10;
				point += comboBonus;
				if (lowestPosition != Vector3.zero && comboBonus > 0)
				{
					comboPoint = (count * comboBonus).ToString() + "0";
				}
			}
			else
			{
				if (lowestPosition != Vector3.zero)
				{
					comboPoint = (count * 60).ToString() + "1";
				}
				point += 60;
			}
		}
		else
		{
			// Drop path: base 20 plus shootDropedCount × 40, so 2 drops give 100, and a dropLength
			// of 3 gives comboPoint "2402".
			if (subID == 51)
			{
				point += 520;
				eachBubblePoint = "520";
			}
			else
			{
				point += 20;
				eachBubblePoint = "20";
			}
			comboBonus = gameplayController.shootDropedCount * 2 * 20;
			point += comboBonus;
			if (lowestPosition != Vector3.zero)
			{
				comboPoint = (count * comboBonus).ToString() + "2";
			}
		}
		return point;
	}

	/// <summary>
	/// StopAllCoroutines ends every coroutine started on this component, including Move and any
	/// running Kill or Drop.
	/// </summary>
	public void moveTo(Vector3 destination, float duration, Vector3 manipulate = default(Vector3))
	{
		StopAllCoroutines();
		StartCoroutine(tweenTo(destination, duration, manipulate));
	}

	/// <summary>
	/// isMoving stays true only while the moving queue's tween runs.
	/// </summary>
	private IEnumerator tweenTo(Vector3 destination, float duration, Vector3 manipulate = default(Vector3))
	{
		isMoving = true;
		yield return StartCoroutine(movingQueue.tweenTo(destination, duration, manipulate));
		isMoving = false;
	}

	public void moveToLocal(Vector3 destination, float duration, Vector3 manipulate = default(Vector3))
	{
		StopAllCoroutines();
		StartCoroutine(tweenToLocal(destination, duration, manipulate));
	}

	private IEnumerator tweenToLocal(Vector3 destination, float duration, Vector3 manipulate = default(Vector3))
	{
		isMoving = true;
		yield return StartCoroutine(movingQueue.tweenToLocal(destination, duration, manipulate));
		isMoving = false;
	}

	/// <summary>
	/// Maps part IDs 5, 6, 7 and 8 to flags 1, 2, 4 and 8. Fire, water, vine and sun together give
	/// 15, which creates the bird once that total is reached.
	/// </summary>
	public void UpdateEffectID(int ID)
	{
		if (ID == 5)
		{
			effectID++;
		}
		else if (ID == 6)
		{
			effectID += 2;
		}
		else if (ID == 7)
		{
			effectID += 4;
		}
		else if (ID == 8)
		{
			effectID += 8;
		}
		if (effectID == 15)
		{
			Effect.instance.CreateBird();
		}
	}

	/// <summary>
	/// Sets Lock to the level of the matched group as a side effect; a false result leaves Lock
	/// unchanged.
	/// </summary>
	public bool IsLock()
	{
		if (ID == 19 || ID == 44 || ID == 47)
		{
			Lock = 1;
			return true;
		}
		if (ID == 21 || ID == 46 || ID == 49)
		{
			Lock = 2;
			return true;
		}
		if (ID == 20 || ID == 45 || ID == 48)
		{
			Lock = 3;
			return true;
		}
		return false;
	}

	public bool IsChain()
	{
		if (ID == 16 || ID == 35 || ID == 38)
		{
			Lock = 1;
			return true;
		}
		if (ID == 18 || ID == 37 || ID == 40)
		{
			Lock = 2;
			return true;
		}
		if (ID == 17 || ID == 36 || ID == 39)
		{
			Lock = 3;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same nine IDs as the Bounce check in SetBubbleColor.
	/// </summary>
	public bool IsABounce()
	{
		if (ID == 22 || ID == 23 || ID == 29 || ID == 30 || ID == 33 || ID == 34 || ID == 41 || ID == 42 || ID == 43)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Set by other code. Kill case 16 uses rainbowPart without a null check.
	/// </summary>
	public GameObject _rainbowPart
	{
		get
		{
			return rainbowPart;
		}
		set
		{
			rainbowPart = value;
		}
	}

	public GameObject _dragonPart
	{
		get
		{
			return dragonPart;
		}
		set
		{
			dragonPart = value;
		}
	}

	/// <summary>
	/// Returns the wall code that Move acts on: 1 for left, 2 for right.
	/// </summary>
	public delegate int MotionDetectionDelegate(Vector3 position, Bubble b);
}
