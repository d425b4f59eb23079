// The game's scenes as their scene files would hold them, built in code: the objects the scripts find
// or are handed, each script's inspector fields, the child layout the scripts read, and blank
// placeholder art named after what it stands for.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>Registers the scenes in build order; their indices are Configurations.Scene's values.</summary>
	public static void Register()
	{
		Player.RegisterScene("Splash", Splash);
	}

	static void Splash()
	{
		new GameObject("LoadingController").AddComponent<LoadingController>();
	}
}
