using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Play scene's menus: the win menu with its score and stars, the lose menu, the rate popup, and
/// their buttons (next level, replay, home).
/// </summary>
public class GameSceneController : MonoBehaviour
{
	public static GameSceneController instance;
	public GameObject WinMenu;
	public GameObject LoseMenu;
	public GameObject RateMenu;
	public Text WinScoreText;
	public GameObject[] Stars;
	public GameObject NextLevelButton;

	void Awake()
	{
		instance = this;
	}

	public void ShowWinMenu(int score, int stars)
	{
		WinMenu.SetActive(true);
		WinScoreText.text = score.ToString();
		for (int i = 0; i < Stars.Length; i++)
		{
			Stars[i].SetActive(i < stars);
		}
		NextLevelButton.SetActive(GlobalData.GetCurrentLevel() < GlobalData.LEVEL_COUNT);
	}

	public void ShowLoseMenu()
	{
		LoseMenu.SetActive(true);
	}

	public void NextLevel()
	{
		GlobalData.currentLevel++;
		Replay();
	}

	public void Replay()
	{
		LoadingSceneController.AsyncLoadScene("Play", true);
	}

	public void Home()
	{
		LoadingSceneController.AsyncLoadScene("HomeScene", true);
	}

	public void HideRateMenu()
	{
		RateMenu.SetActive(false);
	}
}
