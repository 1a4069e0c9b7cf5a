// Small working replacement of the Mad Level Manager asset, which is not here: only the members
// that src/Missions.cs and the example host call. The player's profile lives in PlayerPrefs.
using UnityEngine;

namespace MadLevelManager
{
	public static class MadLevel
	{
		// Set by whatever loads a level.
		public static string arguments, currentLevelName;
	}

	public static class MadLevelProfile
	{
		public static void SetCompleted(string levelName, bool completed)
		{
			PlayerPrefs.SetInt(levelName + "_completed", completed ? 1 : 0);
		}

		public static bool IsCompleted(string levelName)
		{
			return PlayerPrefs.GetInt(levelName + "_completed") == 1;
		}
	}
}
