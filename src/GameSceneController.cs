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

	/// <summary>
	/// The win menu; the rate popup over it once the levels passed reach the service's rate condition,
	/// until the app is rated.
	/// </summary>
	public void ShowWinMenu(int score, int stars)
	{
		ShowMenu(WinMenu);
		WinScoreText.text = score.ToString();
		for (int i = 0; i < Stars.Length; i++)
		{
			Stars[i].SetActive(i < stars);
		}
		NextLevelButton.SetActive(GlobalData.GetCurrentLevel() < GlobalData.LEVEL_COUNT);
		DataInfo info = PelneVia.pelneVia.dataInfo;
		int condition;
		if (info != null && int.TryParse(info.number_level_passed_to_rate.rate_condition, out condition)
			&& GlobalData.GetCurrentLevel() >= condition && !Utilities.PlayerPrefs.GetBool("Rated", false))
		{
			RateMenu.SetActive(true);
		}
	}

	public void ShowLoseMenu()
	{
		ShowMenu(LoseMenu);
	}

	/// <summary>
	/// A level has ended: its menu, and the interstitial loaded at its start.
	/// </summary>
	private void ShowMenu(GameObject menu)
	{
		menu.SetActive(true);
		PelneVia.pelneVia.ShowInterstitial();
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
