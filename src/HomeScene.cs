using UnityEngine;

/// <summary>
/// The home screen: which menu is open (state, which CartController and VGAdsController move), and
/// its Play button.
/// </summary>
public class HomeScene : MonoBehaviour
{
	public static HomeScene home;
	public Configurations.State state;

	void Awake()
	{
		home = this;
		state = Configurations.State.NOTHING;
	}

	public void Play()
	{
		LoadingSceneController.AsyncLoadScene("LevelSelect", true);
	}
}
