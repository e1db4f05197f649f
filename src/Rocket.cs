/*
 * Moves forward at Speed units per second while unpaused and destroys itself after duration
 * seconds. Hitting a player- or enemy-tagged kart spawns a star effect and destroys the rocket. If
 * that kart can take effects, it also spawns the EffectBananaPowerUp prefab at the kart and plays
 * the hit sound.
 */
using UnityEngine;

public class Rocket : Pausable
{
    public Transform EffectBananaPowerUp;
    public Transform EffectStars;

    public float Speed = 24;
    float duration = 10;
    float curr;


	void OnTriggerEnter(Collider other)
	{
        if (other.CompareTag("Enemies") || other.CompareTag("Player"))
        {
            if (other.GetComponent<Kart>().CanApplyEffect)
            {
                Instantiate(EffectBananaPowerUp, other.gameObject.transform.position, other.gameObject.transform.rotation);
                audio.volume = OptionsController.SoundVolume;
                // Played apart from the rocket, which is destroyed below.
                AudioSource.PlayClipAtPoint(audio.clip, transform.position, audio.volume);
            }

            // The stars appear 0.5 units above the kart even when the kart is not affected.
            Instantiate(EffectStars, new Vector3(other.gameObject.transform.position.x, other.gameObject.transform.position.y + 0.5f, other.gameObject.transform.position.z), other.gameObject.transform.rotation);
            Destroy(gameObject);
        }
	}

    void Update()
    {
        if (!paused)
        {
            transform.Translate(Vector3.forward * Speed * Time.deltaTime);
            if (curr < duration)
            {
                curr += Time.deltaTime;
            }
            else
            {
                Destroy(gameObject);
            }
        }
    }
}
