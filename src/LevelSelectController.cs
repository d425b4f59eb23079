using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level map: level 1 and each level whose LevelUnlocked-N is set can be chosen; choosing one
/// opens the play dialog for it, whose Play starts that level.
/// </summary>
public class LevelSelectController : MonoBehaviour
{
	public static int LastVisit = 1;
	private static LevelSelectController instance;
	public GameObject ConfirmPlayMenu;
	public GameObject ConfirmPlayPopup;
	public Text LevelText;
	public Button[] LevelButtons;
	public BoosterItem[] BoosterItems;
	/// <summary>
	/// Whether the next play dialog fills its booster items again; CartController clears it when it
	/// brings back a dialog that is already filled.
	/// </summary>
	public bool NeedUpdateBoosterItem = true;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		for (int i = 0; i < LevelButtons.Length; i++)
		{
			LevelButtons[i].interactable = i == 0 || Utilities.PlayerPrefs.GetBool("LevelUnlocked-" + (i + 1), false);
		}
	}

	public static void ShowPlayDialog(int level)
	{
		LastVisit = level;
		instance.ConfirmPlayMenu.SetActive(true);
		instance.LevelText.text = "Level " + level;
		if (instance.NeedUpdateBoosterItem)
		{
			foreach (BoosterItem b in instance.BoosterItems)
			{
				b.price.text = CoinManager.BOOSTER_PRICE[(int)b.item].ToString();
				b.count.text = PlayerPrefs.GetInt(CoinManager.KEYITEM[(int)b.item], 0).ToString();
				b.icon.sprite = SpriteManager._instance.helps[(int)b.item];
			}
		}
		instance.NeedUpdateBoosterItem = true;
		instance.ConfirmPlayPopup.GetComponent<Animator>().Play(CoinManager.POPUP_SHOW_ANIMATION);
	}

	public void HidePlayDialog()
	{
		ConfirmPlayMenu.SetActive(false);
	}

	public void PlayLevel()
	{
		GlobalData.currentLevel = LastVisit;
		LoadingSceneController.AsyncLoadScene("Play", true);
	}

	public void BackHome()
	{
		LoadingSceneController.AsyncLoadScene("HomeScene", true);
	}
}
