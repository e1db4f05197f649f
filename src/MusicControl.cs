/*
 * Plays one track from AudioTracks chosen at random on start, then on each physics step copies the
 * music volume and mute setting from OptionsController.
 */
using UnityEngine;

public class MusicControl : MonoBehaviour {
    private AudioSource AS;
    public AudioClip[] AudioTracks;

    void Start()
    {
        AS = GetComponent<AudioSource>();
        if (AudioTracks.Length > 0)
        {
            AS.clip = AudioTracks[Random.Range(0, AudioTracks.Length)];
            AS.Play();
        }
    }

    void FixedUpdate()
    {
        AS.volume = OptionsController.MusicVolume;
        AS.mute = OptionsController.IsMusicMuted;
    }
}
