/*
 * Shows a smoothed frame rate and frame time, refreshing the text every half second.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class fpsdisplay1 : MonoBehaviour {
	public Text textui;
	private float deltaTime = 0.0f;
	private float fps = 0.0f;
	private float msec = 0.0f;
	private IEnumerator Start()
	{
		while (true)
		{
			msec = (deltaTime * 1000.0f);
			fps = 1.0f / deltaTime;
			textui.text = "FPS: " + string.Format("{1:0.} fps ({0:0.0} ms)", msec, fps);
			yield return new WaitForSeconds(0.5f);
		}
	}
	void Update()
	{
		// Exponential moving average: the value moves 10% toward each frame's time, for example
		// 0.02 with a 0.03 frame gives 0.021.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}
}
