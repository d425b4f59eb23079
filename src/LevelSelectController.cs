using UnityEngine;

public class LevelSelectController : MonoBehaviour
{
	public static int LastVisit = 1;
	public GameObject ConfirmPlayMenu;
	public GameObject ConfirmPlayPopup;
	public bool NeedUpdateBoosterItem;

	public static void ShowPlayDialog(int level) { }
}
