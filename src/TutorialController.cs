using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Shows a level's tutorial from TutorialList.xml at the moment it names, with its text from
/// BubblePrefabManager, and hides it as its dismissMethod says; a tap always does. A tutorial shown
/// once is remembered; its fill flags fill those lanterns.
/// </summary>
public class TutorialController : MonoBehaviour
{
	public static TutorialController instance;
	public GameplayController gameplay;
	public GameObject TutorialPanel;
	public Text TutorialText;
	public Transform TutorialArrow;
	/// <summary>
	/// The lanterns this tutorial filled that are not used yet; Bottle counts them down.
	/// </summary>
	public int FillLantern;
	/// <summary>
	/// Set while a tutorial teaches buying a lantern fill: CartController pays that first purchase.
	/// </summary>
	public bool isWaitingCoin;
	private TutorialItem showing;
	private bool pausedBefore;

	void Awake()
	{
		instance = this;
	}

	public void ShowTutorial(int level, TutorialAppear appear)
	{
		MapData map = new MapData();
		map.LoadTutorial(level);
		TutorialItem tutorial = map.tutorial;
		string key = "Tutorial-" + level + "-" + (tutorial == null ? "" : tutorial.text);
		if (tutorial == null || tutorial.tutorialAppear != appear || showing != null || (tutorial.showOnce && Utilities.PlayerPrefs.GetBool(key, false)))
		{
			return;
		}
		if (tutorial.showOnce)
		{
			Utilities.PlayerPrefs.SetBool(key, true);
			Utilities.PlayerPrefs.Flush();
		}
		if (appear == TutorialAppear.laternIsFull)
		{
			Bottle.lastLevel = level;
			Bottle.isShowed = true;
		}
		showing = tutorial;
		TutorialText.text = BubblePrefabManager.GetTutorialText(tutorial.text);
		TutorialPanel.SetActive(true);
		TutorialArrow.gameObject.SetActive(tutorial.tutorialArrows.Count > 0);
		if (tutorial.tutorialArrows.Count > 0)
		{
			TutorialArrowItem arrow = tutorial.tutorialArrows[0];
			TutorialArrow.position = new Vector3(arrow.xloc, arrow.yloc, 0f);
			TutorialArrow.eulerAngles = new Vector3(0f, 0f, arrow.direction == Direction.up ? 0f : arrow.direction == Direction.down ? 180f : arrow.direction == Direction.left ? 90f : 270f);
		}
		pausedBefore = gameplay.gamePaused;
		if (tutorial.disableGameInput)
		{
			gameplay.gamePaused = true;
		}
		isWaitingCoin = tutorial.dismissMethod == DismissMethod.buyLantern;
		Fill(tutorial.fillHorz, 0);
		Fill(tutorial.fillBomb, 1);
		Fill(tutorial.fillFirework, 2);
		Fill(tutorial.fillSnake, 3);
	}

	private void Fill(bool fill, int color)
	{
		if (fill)
		{
			FillLantern++;
			StartCoroutine(gameplay.UpdateBottleStatus(color, true));
		}
	}

	void Update()
	{
		if (showing == null)
		{
			return;
		}
		bool done = Input.GetMouseButtonUp(0)
			|| (showing.dismissMethod == DismissMethod.useLantern && gameplay.State == (int)GameplayController.Running.CHARGED)
			|| (showing.dismissMethod == DismissMethod.buyLantern && !isWaitingCoin);
		if (done)
		{
			StartCoroutine(Dismiss());
		}
	}

	IEnumerator Dismiss()
	{
		bool disabledInput = showing.disableGameInput;
		showing = null;
		TutorialPanel.SetActive(false);
		// The tap that hides the tutorial is not also a shot.
		yield return null;
		if (disabledInput)
		{
			gameplay.gamePaused = pausedBefore;
		}
	}
}
