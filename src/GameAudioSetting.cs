/*
 * Loads the saved sound and music switches into static flags each time the object is enabled and
 * mirrors them on the toggles. It saves changes back through the Utilities PlayerPrefs wrapper.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using PlayerPrefs = Utilities.PlayerPrefs;
public class GameAudioSetting : MonoBehaviour {

	public static GameAudioSetting instance;
	public static bool SoundEnabling=true;
	public static bool MusicEnabling=true;


	public CustomToggle SFXToggle;
	public CustomToggle MusicToggle;
	void Awake()
	{

	} 

	void OnEnable()
	{
		SoundEnabling = PlayerPrefs.GetBool("AudioEnable",true);
		MusicEnabling = PlayerPrefs.GetBool("MusicEnable",true);
		if(SFXToggle!=null)
		{
			SFXToggle.SetToggle(SoundEnabling);
		}
		if(MusicToggle!=null)
		{
			MusicToggle.SetToggle(MusicEnabling);
		}

	}

	/// <summary>
	/// Only AudioClipManager and the stored value change; SoundEnabling keeps its last loaded value
	/// until the next enable.
	/// </summary>
	public void SetSFXEnable(bool enable)
	{
		AudioClipManager.isSound = enable;
		PlayerPrefs.SetBool("AudioEnable",enable);
		PlayerPrefs.Flush();
	}
	public void SetMusicEnable(bool enable)
	{
		// Without an AudioClipManager instance, the setting is still saved but playback is
		// untouched.
		if(AudioClipManager.instance!=null)
		{
			AudioClipManager.isMusic = enable;
			if(enable)
			{
				AudioClipManager.instance.PlayMusic();
			}else
			{
				AudioClipManager.instance.PauseMusic();
			}
		}
		PlayerPrefs.SetBool("MusicEnable",enable);
		PlayerPrefs.Flush();
	}



}
