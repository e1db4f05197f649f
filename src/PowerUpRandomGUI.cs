/*
 * Shows the power-up roulette: while playing, every RandomTimeLenght seconds it shows the next
 * sprite from PowerUpsSprites and wraps back to the first after the last. PlayAnimation shows or
 * hides the Image and starts or stops the cycle.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUpRandomGUI : MonoBehaviour
{
    public Sprite[] PowerUpsSprites;

    Image PowerUpUI;

    public float RandomTimeLenght = 0.08f;
    public float RandomTimecurrent;

    int i;

    bool play;

    void Start()
    {
        PowerUpUI = GetComponent<Image>();
        PowerUpUI.enabled = false;
    }

    void Update()
    {
        if (play)
        {
            if (RandomTimecurrent < RandomTimeLenght)
            {
                RandomTimecurrent += Time.deltaTime;
            }
            else
            {
                RandomTimecurrent = 0;

                PowerUpUI.sprite = PowerUpsSprites[i];

                if (i < PowerUpsSprites.Length - 1)
                    i+=1;
                else
                    i = 0;
            }
        }
    }

    public void PlayAnimation(bool state)
    {
        Reset();
        // Reset runs first so each run starts on sprite 0 with a cleared timer; i is not reset, so
        // the cycle carries on from where it stopped.
        PowerUpUI.enabled = play = state;
    }

    void Reset()
    {
        RandomTimecurrent = 0;
        PowerUpUI.sprite = PowerUpsSprites[0];
    }
}
