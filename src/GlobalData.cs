using System.Collections.Generic;

public static class GlobalData
{
	public enum GameMode
	{
		NORMAL_MODE,
		FRENZY_MODE,
		ENDLESS_MODE
	}

	public static GameMode gameMode = GameMode.NORMAL_MODE;
	public static Dictionary<int, MapData> PreloadedMapData = new Dictionary<int, MapData>();

	public static int GetCurrentLevel() { return 1; }
}
