using UnityEngine;

public class GameSceneController : MonoBehaviour
{
	public static GameSceneController instance;

	public void HideRateMenu() { }
}
