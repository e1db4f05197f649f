/*
 * Added to a kart, it sets the kart's speed to 1.2 times its maximum and raises SpeedPowerUp, but
 * only if CanApplyEffect is true. Update then steps through three phases, acelera, mantiene and
 * frena, each timed in unpaused seconds. When the last phase ends it clears SpeedPowerUp and
 * removes itself.
 */
using UnityEngine;

public class Speed : Pausable
{
    float currTime;
    float duration = 2;
    Kart kart;
    bool picked;

    float max;

    /// <summary>
    /// Only one phase flag is set at a time; with duration 2 the phases last 0.5, 1 and 0.5
    /// seconds.
    /// </summary>
    bool acelera = true, mantiene, frena;

    void Start()
    {
        kart = GetComponent<Kart>();

        if (kart.CanApplyEffect)
        {
            picked = true;

            kart.CurrentSpeed = kart.GetMaxSpeed() * 1.2f;
            kart.SpeedPowerUp = true;
        }
    }

    void Update()
    {
        if (picked)
        {
            if (!paused)
            {
                if (acelera)
                {
                    if (currTime < duration / 4)
                    {
                        currTime += Time.deltaTime;
                    }
                    else
                    {
                        // currTime goes back to 0 at each change, and the next phase's check runs
                        // in the same Update, so it starts counting right away.
                        currTime = 0;
                        acelera = false;
                        mantiene = true;
                    }
                }

                if (mantiene)
                {
                    if (currTime < duration / 2)
                    {
                        currTime += Time.deltaTime;
                    }
                    else
                    {
                        currTime = 0;
                        mantiene = false;
                        frena = true;
                    }
                }

                if (frena)
                {
                    if (currTime < duration / 4)
                    {
                        currTime += Time.deltaTime;
                    }
                    else
                    {
                        currTime = 0;
                        frena = false;
                        kart.SpeedPowerUp = false;
                        Destroy(this);
                    }
                }
            }
        }
    }
}
