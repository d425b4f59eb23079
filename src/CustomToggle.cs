using UnityEngine;

public class CustomToggle : MonoBehaviour
{
	public void SetToggle(bool isOn) { }
}
