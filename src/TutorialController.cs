using UnityEngine;

public class TutorialController : MonoBehaviour
{
	public static TutorialController instance;
	public int FillLantern;
	public bool isWaitingCoin;

	public void ShowTutorial(int level, TutorialAppear appear) { }
}
