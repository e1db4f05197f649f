/*
 * Player kart driven by keyboard keys or UI calls. Turn flags set through the input methods rotate
 * the kart and swap its body, animation and upgrade textures. Update ties engine pitch, camera
 * field of view and sprite animation to CurrentSpeed. Turning needs state, buttonPressed and the
 * matching inside flag all true, so ButtonPressed and InsideLeft or InsideRight must be set before
 * TurnLeft or TurnRight. After the race ends, the kart coasts to a stop while the engine sound
 * fades out.
 */
using UnityEngine;

[RequireComponent (typeof(AudioSource))]
public class KartPlayer : Kart
{
	public GameObject CrashStars;
	private float time;
	private float timer = 0.15f;
	private float audioVolume;
	private bool controlEnabled = true;
	private int animSprite;
	public UnityEngine.UI.Button ShootButton;
	public Sprite ShootButtonDisabledSprite;

	private void Awake ()
	{
		UpgradeLevel = UpgradesController.GetPlayerUpgradeLevel ();
		MaxSpeed = UpgradesController.GetMaxSpeed (UpgradeLevel);
		// The player accelerates 1.5 times faster than an AI kart at the same upgrade level.
		KartAcceleration = UpgradesController.GetAcceleration (UpgradeLevel) * 1.5f;
		BaseAwake ();
		UpdateUpgrades ();

		audio.clip = Resources.Load<AudioClip> ("Sounds/Car/testear carengine");
		audio.volume = OptionsController.SoundVolume * 0.4f;
		audioVolume = audio.volume;
	}

	private void Update ()
	{
		audio.volume = OptionsController.SoundVolume * 0.4f;

		BaseUpdate ();

		if (isEnabled && !paused) {
			DesktopInput ();

			// The field of view widens with speed; at speed 10 it is 65 degrees.
			Camera.main.fieldOfView = 60f + (CurrentSpeed / 2);
			MyTransform.Rotate (new Vector3 (0, turn * TurnSpeed * Time.deltaTime, 0));

			// Animation advances faster with speed: the 0.15 threshold is reached after 0.15
			// seconds at speed 6 and after 0.3 seconds at speed 3.
			if (time < timer) {
				time += Time.deltaTime * ((Mathf.Abs (CurrentSpeed) / 6));
			} else {
				// Frames 6 to 8 loop while turning left, 3 to 5 while turning right, and 0 to 2
				// otherwise.
				if (turningLeft) {

					if (animSprite < 8)
						animSprite = animSprite + 1;
					else
						animSprite = 6;

				} else if (turningRight) {

					if (animSprite < 5)
						animSprite = animSprite + 1;
					else
						animSprite = 3;
				} else {
					
					if (animSprite < 2)
						animSprite = animSprite + 1;
					else
						animSprite = 0;
				}

				ren.materials [1].mainTexture = UKSBOP.texturesAnim [animSprite];

				time = 0f;
			}

			EngineSound ();
		}

		// Volume fades by 0.2 per second and snaps to zero below 0.1, while speed drops by 8 per
		// second. The camera is detached so it stops following the kart.
		if (RC.IsRaceEnded ()) {

			if (CurrentSpeed > 0) {
				if ((audioVolume) > 0.1f) {
					audioVolume -= 0.2f * Time.deltaTime;
					audio.volume = audioVolume;
				} else {
					audioVolume = 0;
					audio.volume = 0;
				}

				CurrentSpeed -= 8 * Time.deltaTime;
			} else {
				audio.Stop ();
				CurrentSpeed = 0f;
			}

			Camera.main.transform.parent = null;

			transform.Translate (Vector3.forward * Time.deltaTime * CurrentSpeed);
		} else if (!paused) {
			if (!audio.isPlaying)
				audio.Play ();
		} else if (paused) {
			audio.Pause ();
		}
	}

	private void EngineSound ()
	{
		// Pitch tracks the speed ratio plus 0.5, so half of MaxSpeed gives a pitch of 1; the
		// result is kept between 0.25 and 1.75.
		audio.pitch = Mathf.Clamp ((CurrentSpeed / MaxSpeed) + 0.5f, 0.25f, 1.75f);
	}

	/// <summary>
	/// Keys A and D set the same flags as the UI calls, so TurnLeft and TurnRight accept them.
	/// </summary>
	private void DesktopInput ()
	{
		if (Input.GetKeyDown (KeyCode.A)) {
			buttonPressed = true;
			insideLeft = true;

			TurnLeft (true);

		} else if (Input.GetKeyDown (KeyCode.D)) {
			buttonPressed = true; 
			insideRight = true;

			TurnRight (true);
		}

		if (Input.GetKeyUp (KeyCode.A)) {
			insideLeft = false;
			buttonPressed = false;

			TurnLeft (false);
		} else if (Input.GetKeyUp (KeyCode.D)) {
			insideRight = false;
			buttonPressed = false;

			TurnRight (false);
		}
	}

	public void ButtonPressed (bool value)
	{
		if (controlEnabled)
			buttonPressed = value;
	}

	public void InsideLeft (bool value)
	{
		if (controlEnabled) {
			insideLeft = value;
		}
	}

	public void InsideRight (bool value)
	{
		if (controlEnabled) {
			insideRight = value;
		}
	}

	/// <summary>
	/// Ignored while turning right, so only one direction is active at a time. Texture index 10 is
	/// the left pose and 0 is straight.
	/// </summary>
	public void TurnLeft (bool state)
	{
		if (controlEnabled) {

			if (turningRight == true)
				return;

			int mainTexIndex = 0;
			turn = (state && buttonPressed && insideLeft) ? -1 : 0;

			if (state && buttonPressed && insideLeft) {
				mainTexIndex = 10;
				animSprite = 6;
				turningLeft = true;
			} else {
				mainTexIndex = 0;
				animSprite = 0;
				turningLeft = false;
			}

			ren.materials [0].mainTexture = UKSBOP.textures [mainTexIndex];
			ren.materials [1].mainTexture = UKSBOP.texturesAnim [animSprite];

			if (UpgradeLevel > 0) {
				ren.materials [2].mainTexture = UKSBOP.texturesUpgrades0 [mainTexIndex];

				if (UpgradeLevel > 1) {
					ren.materials [3].mainTexture = UKSBOP.texturesUpgrades1 [mainTexIndex];
				}
				
				if (UpgradeLevel > 2) {
					ren.materials [4].mainTexture = UKSBOP.texturesUpgrades2 [mainTexIndex];
				}
				
				if (UpgradeLevel > 3) {
					ren.materials [5].mainTexture = UKSBOP.texturesUpgrades3 [mainTexIndex];
				}
			}
		}
	}

	/// <summary>
	/// Mirror of TurnLeft, using texture index 2 and animation frame 3; ignored while turning left.
	/// </summary>
	public void TurnRight (bool state)
	{
		if (controlEnabled) {

			if (turningLeft == true)
				return;

			int mainTexIndex = 0;
			turn = (state && buttonPressed && insideRight) ? 1 : 0;

			if (state && buttonPressed && insideRight) {
				mainTexIndex = 2;
				animSprite = 3;
				turningRight = true;
			} else {
				mainTexIndex = 0;
				animSprite = 0;
				turningRight = false;
			}

			ren.materials [0].mainTexture = UKSBOP.textures [mainTexIndex];
			ren.materials [1].mainTexture = UKSBOP.texturesAnim [animSprite];

			if (UpgradeLevel > 0) {
				ren.materials [2].mainTexture = UKSBOP.texturesUpgrades0 [mainTexIndex];

				if (UpgradeLevel > 1) {
					ren.materials [3].mainTexture = UKSBOP.texturesUpgrades1 [mainTexIndex];
				}

				if (UpgradeLevel > 2) {
					ren.materials [4].mainTexture = UKSBOP.texturesUpgrades2 [mainTexIndex];
				}
				
				if (UpgradeLevel > 3) {
					ren.materials [5].mainTexture = UKSBOP.texturesUpgrades3 [mainTexIndex];
				}
			}
		}
	}

	public void BreakState (bool state)
	{
		if (controlEnabled)
			this.breakState = state;
	}

	public void AddWayPoints (TrackLapTrigger wp)
	{
		if (controlEnabled) {
			BaseAddWayPoints (wp);
		}
	}

	/// <summary>
	/// Hitting an Enemies kart from more than 50 degrees off the nose spawns crash stars and shoves
	/// the other kart along the contact direction. It also cuts that kart's speed by 30% when its
	/// speed is above 1.
	/// </summary>
	private void OnCollisionEnter (Collision col)
	{
		GameObject hit = col.gameObject;

		if (hit.CompareTag ("Enemies")) {

			Vector3 dir = (col.contacts [0].point - this.gameObject.transform.position).normalized;
			dir.y = 0;

			float ang = Vector3.Angle (dir, this.gameObject.transform.forward);

			if (ang > 50) {
				GameObject instance = Instantiate (CrashStars, col.contacts [0].point + new Vector3 (0, 0.25f, 0), Quaternion.identity) as GameObject;
				instance.audio.volume = OptionsController.SoundVolume;
				instance.audio.Play ();

				hit.transform.Translate (dir);

				Kart enemyKart = hit.GetComponent<Kart> ();

				if (enemyKart.CurrentSpeed > 1)
					enemyKart.CurrentSpeed -= (enemyKart.CurrentSpeed * 0.3f);
			}
		}
	}

	public void ControlsEnabled (bool state)
	{
		controlEnabled = state;
	}

	/// <summary>
	/// After firing, the shoot button shows the disabled sprite both at rest and when pressed.
	/// </summary>
	public void Shoot ()
	{
		if (PowerUp) {
			BaseShoot ();

			UnityEngine.UI.SpriteState state = new UnityEngine.UI.SpriteState ();
			state.pressedSprite = ShootButtonDisabledSprite;
			ShootButton.spriteState = state;
			ShootButton.image.sprite = ShootButtonDisabledSprite;
		}
	}
}
