using UnityEngine;
using UnityEngine.UI;

public class ChartBoostController : MonoBehaviour
{
	public static ChartBoostController control;
	public Text[] CoinText;

	public bool isAnyViewVisible() { return false; }

	void Awake()
	{
		control = this;
	}
}
