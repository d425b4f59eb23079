using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// An on/off switch: shows its state on its image and hands it on to the handler wired to
/// onValueChanged. A click on its button flips it.
/// </summary>
public class CustomToggle : MonoBehaviour
{
	[System.Serializable]
	public class ToggleEvent : UnityEvent<bool> { }

	public bool isOn = true;
	public Image image;
	public Sprite onSprite;
	public Sprite offSprite;
	public ToggleEvent onValueChanged = new ToggleEvent();

	public void SetToggle(bool on)
	{
		isOn = on;
		image.sprite = on ? onSprite : offSprite;
		onValueChanged.Invoke(on);
	}

	public void Toggle()
	{
		SetToggle(!isOn);
	}
}
