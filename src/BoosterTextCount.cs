/*
 * Groups four UI Text references into one serializable block that Unity's Inspector can edit.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class BoosterTextCount {
	public Text rainbowCount;
	public Text superaimCount;
	public Text superswapCount;
	public Text dragoneggCount;
}
