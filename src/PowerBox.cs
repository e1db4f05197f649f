/*
 * A respawning item box. When a player- or enemy-tagged kart enters while the box is visible, and
 * that kart is neither loading nor holding a power-up, PickUp picks a random index into PowerUps,
 * hides the box and starts two timers. Update spends AssignTimeLenght seconds on a roulette, with
 * sound and GUI only for the player, then gives PowerUps[randomIndex] to the kart, sets the
 * player's shoot button sprites and makes enemy karts shoot. Once RespawnTimeLength seconds have
 * passed in all, Reset shows the box again with a new random respawn time.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerBox : Pausable
{
    public MeshRenderer Renderer;
    public Transform Shadow;
    private Kart k;

    /// <summary>
    /// pickedUp is true while the box is hidden; player records whether the kart that took it is
    /// the player.
    /// </summary>
    bool pickedUp, player;
    int randomIndex;

    public Transform[] PowerUps;

    /// <summary>
    /// The respawn time is drawn in seconds from x to y, 30 to 60 by default; the 45 below is
    /// replaced in Start.
    /// </summary>
    public Vector2 RespawnTimeRandomRange = new Vector2(30,60);
    float RespawnTimeLength = 45;
    float AssignTimeLenght = 2;

    float RespawnTimeCurrent;
    float AssignTimeCurrent;

    public PowerUpRandomGUI powerUpRandomGUI;

    bool Assigned;
    public Button ShootButtonUI;
    public Sprite[] ShootButtonSprites;
    public Sprite[] ShootButtonTouchedSprites;

    bool finSound;
    private AudioSource AS;

    void Start()
    {
        this.RespawnTimeLength = UnityEngine.Random.Range(this.RespawnTimeRandomRange.x, this.RespawnTimeRandomRange.y);

        // A second AudioSource is added for the roulette clips, so the pickup sound on the
        // existing audio source can play alongside them.
        this.AS = this.gameObject.AddComponent<AudioSource>();

        this.AS.playOnAwake = false;
        this.AS.loop = false;

        this.AS.clip = Resources.Load<AudioClip>("Sounds/FX/ruleta");
    }

    void OnTriggerEnter(Collider other)
    {
        if (!pickedUp)
        {
            player = other.CompareTag("Player");

            if (player || other.CompareTag("Enemies"))
            {
                k = other.gameObject.GetComponent<Kart>();

                // loadingPowerUp stops another box from starting a second roulette for the same
                // kart until the power-up is assigned.
                if (!k.loadingPowerUp && !k.PowerUpLoaded)
                {
                    k.loadingPowerUp = true;

                    if (player)
                    {
                        audio.volume = OptionsController.SoundVolume;
                        audio.Play();

                        if (powerUpRandomGUI)
                            powerUpRandomGUI.PlayAnimation(true);
                    }

                    PickUp();
                }
            }
        }
    }

    void PickUp()
    {
        // The integer Random.Range leaves out its upper bound, giving 0 to Length - 1; the same
        // index picks the shoot button sprites, so those arrays must be at least as long as
        // PowerUps.
        randomIndex = UnityEngine.Random.Range(0, PowerUps.Length);

        RespawnTimeCurrent = 0;
        AssignTimeCurrent = 0;

        pickedUp = true;

        Renderer.enabled = false;
        Shadow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Called from Update when the respawn timer runs out.
    /// </summary>
    void Reset()
    {
        finSound = false;

        Assigned = false;

        RespawnTimeCurrent = 0;
        AssignTimeCurrent = 0;

        pickedUp = false;

        Renderer.enabled = true;
        Shadow.gameObject.SetActive(true);

        RespawnTimeLength = UnityEngine.Random.Range(this.RespawnTimeRandomRange.x, this.RespawnTimeRandomRange.y);

        AS.clip = Resources.Load<AudioClip>("Sounds/FX/ruleta");
    }

    void Update()
    {
        if (pickedUp && !paused)
        {
            // Both timers start at pickup, so the power-up is handed over AssignTimeLenght seconds
            // into the respawn wait.
            if (RespawnTimeCurrent < RespawnTimeLength)
            {
                RespawnTimeCurrent += Time.deltaTime;
                
                if (!Assigned)
                {
                    // The clip does not loop, so it is restarted whenever it stops to keep the
                    // roulette sound going.
                    if (player && !AS.isPlaying)
                    {
                        AS.Play();
                    }

                    AS.volume = OptionsController.SoundVolume * 0.9f;

                    if (AssignTimeCurrent < AssignTimeLenght)
                    {
                        AssignTimeCurrent += Time.deltaTime;
                    }
                    else
                    {
                        if (player && AS.isPlaying)
                        {
                            AS.Stop();
                        }

                        // finSound makes the ending clip play only once per pickup.
                        if (player && !finSound)
                        {
                            finSound = true;
                            // Reset puts the roulette clip back for the next pickup.
                            AS.clip = Resources.Load<AudioClip>("Sounds/FX/fin ruleta");
                            AS.loop = false;
                            AS.Play();

                        }

                        // k is still the kart that opened the box, because pickedUp keeps the
                        // trigger closed until Reset.
                        k.SetPowerUp(PowerUps[randomIndex]);
                        k.loadingPowerUp = false;

                        if (player)
                        {
                            if(powerUpRandomGUI)
                                powerUpRandomGUI.PlayAnimation(false);

                            // The chosen power-up sets both the pressed sprite and the normal
                            // image of the shoot button.
                            SpriteState SpState = new SpriteState();
                            SpState.pressedSprite = ShootButtonTouchedSprites[randomIndex];

                            if (ShootButtonUI)
                            {
                                ShootButtonUI.spriteState = SpState;
                                ShootButtonUI.image.sprite = ShootButtonSprites[randomIndex];
                            }
                        }

                        if (k.CompareTag("Enemies"))
                            k.WaitAndShoot();
                      

                        // Assigned stops this hand-over from running again; the box stays hidden
                        // until the respawn time passes.
                        Assigned = true;
                    }
                }
            }
            else
            {
                Reset();
            }
        }
    }
}
