/*
 * Makes a kart that drives into this trigger stop and lose its acceleration for a while, but only
 * if the kart's CanApplyEffect is set; the banana then hides its own sprite. An enemy-tagged kart
 * is given a spinning Rotate component and its rotation is saved. For the player, a sound plays
 * and the kart's sprite updater is paused so Update can step through its textures. Update runs the
 * effect for timeLenght seconds of unpaused time, then undoes every change and destroys the
 * banana.
 */
using UnityEngine;

public class Banana : Pausable
{
    /// <summary>
    /// pickedUp makes the trigger act only once; player and ai choose which cleanup branch runs
    /// when the effect ends.
    /// </summary>
    bool pickedUp, player, ai;
    float acceleration;
    Quaternion wasLookingAt;
    UpdateKartSpriteBasedOnPosition playerUKSBOP;
    Kart k;

    /// <summary>
    /// Both values are in seconds: timeLenght is the effect's length and timer is the gap between
    /// sprite frame changes.
    /// </summary>
    float timeLenght = 2, timeCurrent;
    float timer = 0.025f;
    int index;
    float time;

    Rotate tempRot;

	void OnTriggerEnter(Collider other)
	{
        if (!pickedUp && other.GetComponent<Kart>().CanApplyEffect)
        {
            // Clearing CanApplyEffect first stops other effects that check the flag from landing
            // on this kart while the banana runs; Update sets it back at the end.
            other.GetComponent<Kart>().CanApplyEffect = false;
            k = other.gameObject.GetComponent<Kart>();
            k.BananaPowerUp = true;
            k.CurrentSpeed = 0;
            // The kart's acceleration is saved here so it can be restored when the effect ends.
            acceleration = k.GetKartAcceleration();
            k.SetKartAcceleration(0);
            
            k.rigidbody.velocity = Vector3.zero;

            pickedUp = true;

            //Hide Power Up
            GetComponentInChildren<SpriteRenderer>().enabled = false;

            //Play Sound
            if(other.CompareTag("Enemies"))
            {
                ai = true;
                tempRot = k.gameObject.AddComponent<Rotate>().SetRotationAxes(new Vector3(0, 1, 0)).SetRotationSpeed(10);
                // The rotation before spinning is kept so the kart faces the same way once the
                // Rotate component is removed.
                wasLookingAt = k.transform.rotation;
            }
            else if (other.CompareTag("Player"))
            {
                audio.volume = OptionsController.SoundVolume;
                audio.Play();
                player = true;

                playerUKSBOP = k.GetComponentInChildren<UpdateKartSpriteBasedOnPosition>();
                // The updater is switched off while Update sets the kart's sprite frames directly;
                // it is switched back on at the end.
                playerUKSBOP.Enabled = false;
            }
        }
	}

    void Update()
    {
        if (pickedUp)
        {
            if (!paused)
            {
                // Only unpaused frames add time, so pausing stretches the effect.
                if (timeCurrent < timeLenght)
                {
                    timeCurrent += Time.deltaTime; 

                    if (playerUKSBOP)
                    {
                        if (time < timer)
                            time += Time.deltaTime;
                        else
                        {
                            time = 0; //Reset the timer

                            //Mira cual es la textura actual y se la cambia a la siguiente
                            if (index < playerUKSBOP.textures.Length - 1)
                                index += 1;
                            else
                                index = 0;

                            //Cambiar Textura
                            playerUKSBOP.setSprite(index);
                        }
                    }
                }
                else
                {
                    // Cleanup for enemies removes the spin and restores the saved rotation; for
                    // the player it restores the sprite updater at frame 0.
                    if (ai)
                    {
                        Destroy(tempRot);
                        k.transform.rotation = wasLookingAt;
                    }
                    else if(player)
                    {
                        playerUKSBOP.Enabled = true;
                        playerUKSBOP.setSprite(0);
                    }

                    k.BananaPowerUp = false;
                    k.CanApplyEffect = true;
                    k.SetKartAcceleration(acceleration);

                    // Destroying the banana also ends this Update, so the cleanup runs once.
                    Destroy(gameObject);
                }
            }
        }
    }
}
