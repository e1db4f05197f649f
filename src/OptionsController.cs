using UnityEngine;

/// <summary>
/// The saved options. With nothing saved, volumes are full, music plays and vibration is on.
/// </summary>
public static class OptionsController
{
	public static float SoundVolume {
		get { 
			return PlayerPrefs.GetFloat ("SoundVolume", 1f); 
		}
	}

	public static float MusicVolume {
		get { 
			return PlayerPrefs.GetFloat ("MusicVolume", 1f); 
		}
	}

	public static bool IsMusicMuted {
		get { 
			return PlayerPrefs.GetInt ("IsMusicMuted", 0) == 1; 
		}
	}

	public static bool CanVibrate {
		get { 
			return PlayerPrefs.GetInt ("CanVibrate", 1) == 1; 
		}
	}
}
