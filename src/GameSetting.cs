/*
 * Plain class; SetVolume sets the global listener volume, the others do nothing.
 */
using UnityEngine;

public class GameSetting
{
	public GameObject PlayPopup;
	public static void SetVolume(float f)
	{
		AudioListener.volume = f;
	}
	public static void DisableOutOfBound()
	{
	}
	public static void ShowPlayPopup(int level, int star= 0, int hiscore = 0)
	{
	}

}
