using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameplayController : MonoBehaviour
{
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
	public static float LeftWall;
	public static float RightWall;
	public static float TopWall;
	public static float TopLimit;
	public static float BotLimit;
	public static float scaleRate = 1f;
	public static float DROP_DELAY_TIME;
	public static bool WAIT_TO_KILL;

	public IBubbleBoard _bubbleBoard;
	public Bubble _loadedBubble;
	public Bubble _postWaitingBubble;
	public List<Bubble> _flyingBubbles = new List<Bubble>();
	public List<Bubble> lstQuestion = new List<Bubble>();
	public List<Bubble> KillList = new List<Bubble>();
	public Transform PosWaitingPosition;
	public GameObject CFP;
	public int State;
	public bool IsSuperAim;
	public bool isShooting;
	public bool gameStarted;
	public bool gameEnded;
	public bool gamePaused;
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

	public static void AddExtraShoot(int count) { }
	public void PowerUp(int power) { }
	public void ShowLoseMenu() { }
	public IEnumerator UpdateBottleStatus(int color, bool isBuy) { yield break; }
	public List<Bubble> GetQueueBubble() { return null; }
	public void SetBubbleSwapping(bool swapping) { }
	public void UpdateLoadedBubble(int id) { }
	public void AddKitToKitList(Kid kid) { }
	public IEnumerator AddShootTrigger(Vector3 position) { yield break; }
	public IEnumerator ReduceShootTrigger(Vector3 position) { yield break; }
	public void AnnounceDefeated() { }
	public void AnnounceVictory() { }
	public Vector2 GetVelocity(float angle) { return Vector2.zero; }
	public void GiveBubblePoint(int point) { }
	public void GiveComboReward(bool isDrop, int count) { }
	public void AddBubbleToKillList(Bubble bubble) { }
	public void AddBubbleToDropList(Bubble bubble) { }
	public void AddRecuedPandaBubble() { }
	public bool HasAnyChance() { return true; }
}
