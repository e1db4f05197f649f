/*
 * Plays looping music on the second AudioSource and uses the first for effects. Both volumes
 * follow OptionsController and are reapplied whenever those settings change. The object needs at
 * least two AudioSources.
 */
using UnityEngine;

public class SoundControl : MonoBehaviour
{
	AudioSource ASfx;
	AudioSource ASMusic;

	public AudioClip Music;
	private float musicVol;
	private float fxVol;

	private void Awake ()
	{
		AudioSource[] sources = GetComponents<AudioSource> ();

		ASfx = sources [0];
		ASMusic = sources [1];

		ASMusic.clip = Music;
		ASMusic.loop = true;
		ASMusic.volume = musicVol = OptionsController.MusicVolume;
		ASMusic.Play ();

		ASfx.volume = fxVol = OptionsController.SoundVolume;
	}

	private void Update ()
	{
		if (musicVol != OptionsController.MusicVolume) {
			ASMusic.volume = musicVol = OptionsController.MusicVolume;
		}

		if (fxVol != OptionsController.SoundVolume) {
			ASfx.volume = fxVol = OptionsController.SoundVolume;
		}
	}
}
