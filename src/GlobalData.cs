using System.Collections.Generic;

/// <summary>
/// What lasts between scenes: the level being played, the game mode and the levels already read.
/// </summary>
public static class GlobalData
{
	public enum GameMode
	{
		NORMAL_MODE,
		FRENZY_MODE,
		ENDLESS_MODE
	}

	/// <summary>
	/// The levels shipped in Resources/levels.
	/// </summary>
	public const int LEVEL_COUNT = 7;

	public static GameMode gameMode = GameMode.NORMAL_MODE;
	public static int currentLevel = 1;
	public static Dictionary<int, MapData> PreloadedMapData = new Dictionary<int, MapData>();

	public static int GetCurrentLevel()
	{
		return currentLevel;
	}
}
