/*
 * Wraps UnityEngine.PlayerPrefs and adds bools stored as the ints 1 and 0. The other calls pass
 * straight through, and Flush writes pending changes to disk through Save.
 */
namespace Utilities
{
	/// <summary>
	/// UnityEngine.PlayerPrefs with bools, kept as the ints 0 and 1.
	/// </summary>
	public static class PlayerPrefs
	{
		public static bool GetBool(string key, bool defaultValue = false)
		{
			// Any non-zero stored int reads as true.
			return UnityEngine.PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
		}

		public static void SetBool(string key, bool value)
		{
			UnityEngine.PlayerPrefs.SetInt(key, value ? 1 : 0);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return UnityEngine.PlayerPrefs.GetInt(key, defaultValue);
		}

		public static void SetInt(string key, int value)
		{
			UnityEngine.PlayerPrefs.SetInt(key, value);
		}

		public static void Flush()
		{
			UnityEngine.PlayerPrefs.Save();
		}
	}
}
