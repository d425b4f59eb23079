/*
 * On Awake, sets the text color from 0–255 channel fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateTextColor : MonoBehaviour {
	public Text txt;
	public float r;
	public float b;
	public float g;

	void Awake() {
		txt.color = new Color (r/255f, g/255f, b/255f);
	}
}
