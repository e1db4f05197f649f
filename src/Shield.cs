/*
 * Added to a kart, it blocks other effects by clearing CanApplyEffect and shows the kart's
 * "KartPlane/Shield" child; a shield sound plays only for the kart named "Player". After duration
 * seconds of unpaused time, or on an earlier DestroyShield call, it sets the flag back, hides the
 * sphere and removes its audio source and itself.
 */
using UnityEngine;

public class Shield : Pausable
{
    float currTime;
    public float duration = 7;
    Kart kart;
    bool picked;

    GameObject sphere;

    AudioSource AudioShield;
    public AudioClip Sound;

    void Start()
    {
        kart = GetComponent<Kart>();
        picked = true;
        kart.CanApplyEffect = false;

        sphere = kart.transform.Find("KartPlane/Shield").gameObject;
        sphere.SetActive(true);

        if (kart.gameObject.name.Equals("Player"))
        {
            AudioShield = gameObject.AddComponent<AudioSource>();
            AudioShield.clip = Resources.Load<AudioClip>("Sounds/FX/escudo");
            AudioShield.volume = OptionsController.SoundVolume;
            AudioShield.Play();
        }
    }

    public void DestroyShield()
    {
        currTime = 0;
        kart.CanApplyEffect = true;
        sphere.SetActive(false);
        Destroy(AudioShield);
        Destroy(this);
    }

    void Update()
    {
        // The volume is updated every frame, so changes to the sound option apply while the shield
        // is up.
        if(AudioShield)
            AudioShield.volume = OptionsController.SoundVolume;
        if (picked)
        {
            if (!paused)
            {
                if (currTime < duration)
                {
                    currTime += Time.deltaTime;
                }
                else
                {
                    DestroyShield();
                }
            }
        }
    }
}
