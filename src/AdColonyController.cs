using UnityEngine;
using UnityEngine.UI;

public class AdColonyController : MonoBehaviour
{
	public static AdColonyController control;
	public Text[] CoinText;
	public string zoneID;
	public string version;
	public string appID;

	void Awake()
	{
		control = this;
	}
}
