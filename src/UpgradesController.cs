using UnityEngine;

/// <summary>
/// Upgrade levels run from 0 to 4. Level 0 gives max speed 10 and acceleration 2, and each level
/// adds 1 and 0.25. The AI inspector default of -1 counts as 0.
/// </summary>
public static class UpgradesController
{
	public static float GetMaxSpeed (int level)
	{
		return 10f + Level (level);
	}

	public static float GetAcceleration (int level)
	{
		return 2f + Level (level) * 0.25f;
	}

	public static int GetPlayerUpgradeLevel ()
	{
		return PlayerPrefs.GetInt ("PlayerUpgradeLevel", 0);
	}

	private static int Level (int level)
	{
		return level < 0 ? 0 : level;
	}
}
