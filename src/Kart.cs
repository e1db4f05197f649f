/*
 * Shared driving logic for karts. Each frame, BaseUpdate reads the ground colour under the kart
 * and derives acceleration and a speed cap from it. It then picks dust particles, applies braking
 * and a high-speed bleed, and moves the kart forward by CurrentSpeed. Subclasses must call
 * BaseAwake before BaseUpdate, because BaseAwake caches the RaceController, the transform, the
 * KartPlane child and the waypoint list. Waypoints passed in order are appended through
 * BaseAddWayPoints, and together with laps they drive the race ordering in CompareTo. BaseShoot
 * fires a held power-up either at once or after a random delay that BaseUpdate counts down.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base for player and AI karts. Sorting with CompareTo puts the leader first: more laps first,
/// then a later last waypoint, then the greater distance past that waypoint.
/// </summary>
public class Kart : Pausable, IComparable<Kart>
{
	/// <summary>
	/// Completed laps, incremented by the start-finish trigger and compared first in CompareTo.
	/// </summary>
	[HideInInspector]
	public int laps;
	/// <summary>
	/// Waypoints passed this lap, kept in strictly consecutive Number order starting from 0.
	/// </summary>
	[HideInInspector]
	public List<TrackLapTrigger> WayPoints;
	public ParticleSystem Particles;
	[HideInInspector]
	public int position;
	[HideInInspector]
	protected float KartAcceleration = 2f;
	[HideInInspector]
	protected float MaxSpeed;
	public float TurnSpeed = 45f;
	public float Drag = 10f;
	public float CurrentSpeed;
	[HideInInspector]
	public bool CanApplyEffect = true;
	[HideInInspector]
	public bool PowerUpLoaded {
		get { 
			return PowerUp != null; 
		}
	}
	public UpdateKartSpriteBasedOnPosition UKSBOP;
	public Renderer ren;
	/// <summary>
	/// Each level above 0 layers one more upgrade texture in UpdateUpgrades, so the default of -1
	/// adds none.
	/// </summary>
	[Range (0, 4)]
	public int UpgradeLevel = -1;
	[HideInInspector]
	public Transform PowerUp;
	protected Transform MyTransform;
	protected RaycastHit hit;

	protected bool isEnabled = true;

	/// <summary>
	/// Surface-dependent multipliers set by BaseUpdate. The acceleration factor starts at 0, so a
	/// kart gains no speed until a surface has been read.
	/// </summary>
	private float surfKartAcceleration;
	private float surfaceMaxSpeedModifier = 1f;

	[HideInInspector]
	public bool SpeedPowerUp;
	[HideInInspector]
	public bool BananaPowerUp;
	[HideInInspector]
	public bool loadingPowerUp;

	private bool player;

	/// <summary>
	/// KartPlane child that bobs up and down on surface 7; sube is true while it is rising.
	/// </summary>
	private Transform plane;
	private float altura = 0.5f;
	private bool sube = true;

	protected RaceController RC;
	/// <summary>
	/// Keeps its last value when speed is at or above the cap, so acceleration does not cut off
	/// there.
	/// </summary>
	private float damperAcceleration;
	protected int turn;
	protected bool breakState = false;
	protected bool buttonPressed;
	protected bool turningLeft;
	protected bool turningRight;
	protected bool insideLeft;
	protected bool insideRight;
	private bool waitAndShoot;
	private float waitAndShootWaitTime;
	private float currWaitAndShootWaitTime;
	/// <summary>
	/// Accumulated contact time for OnCollisionStay; it is not reset when contact ends.
	/// </summary>
	private float t;

	/// <summary>
	/// Must run before BaseUpdate. The player kart is recognised solely by its GameObject name
	/// being Player.
	/// </summary>
	protected void BaseAwake ()
	{
		RC = FindObjectOfType<RaceController> ();
		MyTransform = transform;
		WayPoints = new List<TrackLapTrigger> ();
		plane = transform.Find ("KartPlane");
		player = gameObject.name.Equals ("Player");
	}

	/// <summary>
	/// Each level above 0 sets one more material slot, from 2 to 5, to the first texture of the
	/// matching upgrade set. Slots missing from the renderer and empty or null sets are skipped.
	/// </summary>
	protected void UpdateUpgrades ()
	{
		if (UpgradeLevel > 0) {
			if (UKSBOP.texturesUpgrades0 != null && UKSBOP.texturesUpgrades0.Length > 0)
				if (ren.materials.Length > 2)
					ren.materials [2].mainTexture = UKSBOP.texturesUpgrades0 [0];
		}

		if (UpgradeLevel > 1) {
			if (UKSBOP.texturesUpgrades1 != null && UKSBOP.texturesUpgrades1.Length > 0)
				if (ren.materials.Length > 3)
					ren.materials [3].mainTexture = UKSBOP.texturesUpgrades1 [0];
		}

		if (UpgradeLevel > 2) {
			if (UKSBOP.texturesUpgrades2 != null && UKSBOP.texturesUpgrades2.Length > 0)
				if (ren.materials.Length > 4)
					ren.materials [4].mainTexture = UKSBOP.texturesUpgrades2 [0];
		}

		if (UpgradeLevel > 3) {
			if (UKSBOP.texturesUpgrades3 != null && UKSBOP.texturesUpgrades3.Length > 0)
				if (ren.materials.Length > 5)
					ren.materials [5].mainTexture = UKSBOP.texturesUpgrades3 [0];
		}
	}

	public void BaseUpdate ()
	{
		// Zeroing the physics velocity every frame, before any early return, leaves Translate as
		// the only source of motion, so collisions cannot push the kart.
		rigidbody.velocity = Vector3.zero;

		if (!isEnabled)
			return;

		if (paused)
			return;
		
		if (BananaPowerUp)
			return;
			
		// Acceleration tapers in bands of the current cap. With MaxSpeed 12 and modifier 1, the
		// factor is 1 below 4, 0.5 below 6 and 0.25 below 12.
		if (CurrentSpeed < (MaxSpeed * surfaceMaxSpeedModifier / 3))
			damperAcceleration = 1f;
		else if (CurrentSpeed < (MaxSpeed * surfaceMaxSpeedModifier / 2))
			damperAcceleration = 0.5f;
		else if (CurrentSpeed < (MaxSpeed * surfaceMaxSpeedModifier))
			damperAcceleration = 0.25f;	

		// Uses the surface factors read on the previous frame, since the surface is sampled only
		// after this line.
		CurrentSpeed += damperAcceleration * KartAcceleration * surfKartAcceleration * Time.deltaTime;

		// A result of -1 (no hit or an unmatched colour) matches no case, so the previous factors
		// stay in force.
		int surface = GetSurface ();

		switch (surface) {
		case 0:
			if (!Particles.renderer.material.name.Contains (ParticlesController.GroundSmokeParticle.name))
				Particles.renderer.material = ParticlesController.GroundSmokeParticle;

			surfKartAcceleration = surfaceMaxSpeedModifier = 1f;
			break;
		case 1:
			if (!Particles.renderer.material.name.Contains (ParticlesController.GroundSandParticle.name))
				Particles.renderer.material = ParticlesController.GroundSandParticle;

			surfKartAcceleration = surfaceMaxSpeedModifier = 1f;
			break;
		case 2:
			if (!Particles.renderer.material.name.Contains (ParticlesController.GroundLowWaterParticle.name))
				Particles.renderer.material = ParticlesController.GroundLowWaterParticle;

			surfKartAcceleration = surfaceMaxSpeedModifier = 1f;

			if (player && OptionsController.CanVibrate) {
				Handheld.Vibrate ();
			}
			break;
		case 3:
			if (!Particles.renderer.material.name.Contains (ParticlesController.GroundDirtParticle.name))
				Particles.renderer.material = ParticlesController.GroundDirtParticle;

			// In scenes with build index 4 or 5 this surface costs no speed.
			if (Application.loadedLevel == 4 || Application.loadedLevel == 5) {
				surfKartAcceleration = 1f;
				surfaceMaxSpeedModifier = 1f;
			} else {
				surfKartAcceleration = 0.8f;
				surfaceMaxSpeedModifier = 0.55f;
			}



			if (player && OptionsController.CanVibrate) {
				Handheld.Vibrate ();
			}
			break;
		case 4:
			if (!Particles.renderer.material.name.Contains (ParticlesController.GroundGrassParticle.name))
				Particles.renderer.material = ParticlesController.GroundGrassParticle;

			surfKartAcceleration = 0.8f;
			surfaceMaxSpeedModifier = 0.55f;

			if (player && OptionsController.CanVibrate) {
				Handheld.Vibrate ();
			}
			break;
		case 5:
			if (!Particles.renderer.material.name.Contains (ParticlesController.GroundDeepWaterParticle.name))
				Particles.renderer.material = ParticlesController.GroundDeepWaterParticle;

			surfKartAcceleration = 0.4f;
			surfaceMaxSpeedModifier = 0.3f;
			break;
		case 6:
			if (player) {
				surfaceMaxSpeedModifier = 1f;
				surfKartAcceleration = 1f;
			} else {
				// Surface 6 only hampers AI karts. The negative acceleration makes their speed
				// fall toward zero, where it stops.
				surfaceMaxSpeedModifier = 0.25f;
				surfKartAcceleration = -0.05f;
				if (CurrentSpeed < 0f)
					CurrentSpeed = 0f;
			}
			break;
		case 7:
			surfKartAcceleration = 1f;
			surfaceMaxSpeedModifier = 0.8f;
			if (player && OptionsController.CanVibrate) {
				Handheld.Vibrate ();
			}
			break;
		}
			
		// On surface 7 the KartPlane bobs at 0.9 units per second; elsewhere it is pinned at
		// height 0.5 for the player and 0.6 for AI karts.
		if (surface == 7) {
			float alturax = 0.9f;
			if (sube) {
				plane.position = new Vector3 (plane.position.x, plane.position.y + alturax * Time.deltaTime, plane.position.z);
				if (plane.position.y >= 0.5f)
					sube = false;
			} else {
				plane.position = new Vector3 (plane.position.x, plane.position.y - alturax * Time.deltaTime, plane.position.z);
				if (plane.position.y < 0.55f)
					sube = true;
			}
		} else
			plane.position = new Vector3 (plane.position.x, player ? 0.5f : 0.6f, plane.position.z);

		if ((turningLeft == true || turningRight == true) && ((surface == 0 || surface == 6 || surface == 7) && CurrentSpeed * 100 / MaxSpeed >= 60f) || (surface == 1 || surface == 2 || surface == 3 || surface == 4 || surface == 5)) {
			if (Particles.isPlaying == false)
				Particles.Play ();
		} else
			Particles.Stop ();


		// Braking lowers speed by Drag per second and allows it down to -2, so a held brake
		// reverses the kart.
		if (breakState) {
			if (CurrentSpeed > -2f) {
				CurrentSpeed -= Drag * Time.deltaTime;
			} else {
				CurrentSpeed = -2f;
			}
		}

		// Above 70% of the current cap, speed bleeds off at 4.5 per second, or 6.75 on surface 5.
		// With MaxSpeed 12 on grass the cap is 6.6, so the bleed starts at 4.62.
		if (CurrentSpeed >= (MaxSpeed * surfaceMaxSpeedModifier) * 0.7f) {
			CurrentSpeed -= (surface == 5 ? 3 : 2) * Time.deltaTime * 2.25f;
		}

		transform.Translate (Vector3.forward * Time.deltaTime * CurrentSpeed);

		// The delay only advances while the early returns above are passed, so pauses and banana
		// hits extend it.
		if (waitAndShoot) {
			if (currWaitAndShootWaitTime < waitAndShootWaitTime) {
				currWaitAndShootWaitTime += Time.deltaTime;
			} else {
				waitAndShoot = false;
				BaseShoot ();
			}
		}
	}

	public Vector3 GetTransformPosition ()
	{
		return MyTransform.position;
	}

	/// <summary>
	/// Accepts only the next consecutive number, or 0 into an empty list. With a list ending at 3,
	/// waypoint 5 is ignored and 4 is appended; a repeat is ignored.
	/// </summary>
	protected void BaseAddWayPoints (TrackLapTrigger wp)
	{
		if (!WayPoints.Contains (wp)) {
			if (WayPoints.Count > 0 && wp.Number == WayPoints [WayPoints.Count - 1].Number + 1)
				WayPoints.Add (wp);
			else if (WayPoints.Count == 0 && wp.Number == 0)
				WayPoints.Add (wp);
		}
	}       

	/// <summary>
	/// Casts 6 units straight down onto the TrackColor layer and maps the exact texture colour at
	/// the hit point to a surface code from 0 to 7. Colours are compared exactly, so blended
	/// pixels, such as those at the edge between two colours, give -1. A miss or a renderer without
	/// a texture also gives -1.
	/// </summary>
	protected int GetSurface ()
	{
		RaycastHit rayHit;
		Ray ray = new Ray (transform.position, -transform.up);

		if (Physics.Raycast (ray, out rayHit, 6f, LayerMask.GetMask ("TrackColor"))) {
			Renderer surfRend = rayHit.collider.renderer;

			if (surfRend == null || surfRend.sharedMaterial == null || surfRend.sharedMaterial.mainTexture == null) {
				return -1;
			}	

			Texture2D tex = surfRend.material.mainTexture as Texture2D;
			Vector2 pixelUV = rayHit.textureCoord;
			Color pixel = tex.GetPixelBilinear (pixelUV.x, pixelUV.y);

			if (pixel.r == 1 && pixel.g == 1 && pixel.b == 1) {
				return 0;
			} else if (pixel.r == 1 && pixel.g == 1 && pixel.b == 0) {
				return 1;
			} else if (pixel.r == 0 && pixel.g == 1 && pixel.b == 1) {
				return 2;
			} else if (pixel.r == 0 && pixel.g == 0 && pixel.b == 0) {
				return 3;
			} else if (pixel.r == 0 && pixel.g == 1 && pixel.b == 0) {
				return 4;
			} else if (pixel.r == 0 && pixel.g == 0 && pixel.b == 1) {
				return 5;
			} else if (pixel.r == 1 && pixel.g == 0 && pixel.b == 0) {
				return 6;
			} else if (pixel.r == 1 && pixel.g == 0 && pixel.b == 1) {
				return 7;
			}	
		}

		return -1;
	}
	/// <summary>
	/// Holds breakState for the given number of seconds; a call made while already braking changes
	/// nothing.
	/// </summary>
	private IEnumerator BreakForSeconds (float seconds)
	{
		if (!breakState) {
			breakState = true;

			yield return new WaitForSeconds (seconds);

			breakState = false;
		}
	}

	public bool IsTurningLeft ()
	{
		return turningLeft;
	}

	public bool IsTurningRight ()
	{
		return turningRight;
	}

	/// <summary>
	/// Karts sharing a name compare equal, as do karts on the same lap where either has no
	/// waypoints yet.
	/// </summary>
	public int CompareTo (Kart other)
	{
		if (other.name != name) {
			if (laps < other.laps)
				return 1;
			else if (laps > other.laps)
				return -1;
			else {
				if (WayPoints.Count > 0 && other.WayPoints.Count > 0) {
					int currWaypoint = WayPoints [WayPoints.Count - 1].Number;
					int otherCurrWaypoint = other.WayPoints [other.WayPoints.Count - 1].Number;
					
					if (currWaypoint < otherCurrWaypoint)
						return 1;
					else if (currWaypoint > otherCurrWaypoint)
						return -1;
					else {
						float distanceFromLastWaypoint = Vector3.Distance (GetTransformPosition (), WayPoints [WayPoints.Count - 1].GetTranformPosition ());
						float otherDistanceFromLastWaypoint = Vector3.Distance (other.GetTransformPosition (), other.WayPoints [WayPoints.Count - 1].GetTranformPosition ());
						
						if (distanceFromLastWaypoint < otherDistanceFromLastWaypoint)
							return 1;
						else if (distanceFromLastWaypoint > otherDistanceFromLastWaypoint)
							return -1;
						else
							return 0;
					}
				} else {
					return 0;
				}
			}
		}
		return 0;
	}

	public void SetEnabled (bool enabled)
	{
		isEnabled = enabled;
	}

	/// <summary>
	/// An already-held power-up is kept and the new one is ignored.
	/// </summary>
	public void SetPowerUp (Transform powerUp)
	{
		if (!PowerUp)
			PowerUp = powerUp;
	}

	/// <summary>
	/// Rocket and Banana are spawned as copies, the rocket 2 units ahead and 0.5 up, the banana 1
	/// unit behind and 0.25 up. Shield replaces any existing child shield, and Speed adds a
	/// component. Any held power-up is cleared, even one with an unrecognised name.
	/// </summary>
	public void BaseShoot ()
	{
		if (PowerUp) {


			Vector3 instancePos = transform.position;

			if (PowerUp.name.Equals ("Rocket")) {
				instancePos = transform.position + Vector3.up * 0.5f + transform.forward * 2f;
			} else if (PowerUp.name.Equals ("Banana")) {
				instancePos = transform.position - transform.forward + Vector3.up * 0.25f;
			} else if (PowerUp.name.Equals ("Shield")) {
				Shield childrenShields = GetComponentInChildren<Shield> ();

				if (childrenShields) {
					childrenShields.DestroyShield ();
				}

				gameObject.AddComponent<Shield> ();
			} else if (PowerUp.name.Equals ("Speed")) {
				gameObject.AddComponent<Speed> ();
			}

			if (PowerUp.name.Equals ("Rocket") || PowerUp.name.Equals ("Banana")) {
				Instantiate (PowerUp, instancePos, transform.rotation); 
			}

			PowerUp = null;
		}
	}

	/// <summary>
	/// Fires through BaseUpdate after a random 0.5 to 3 seconds; calling again restarts the delay.
	/// </summary>
	public void WaitAndShoot ()
	{
		waitAndShoot = true;
		currWaitAndShootWaitTime = 0f;
		waitAndShootWaitTime = UnityEngine.Random.Range (0.5f, 3f);
	}

	/// <summary>
	/// Every 0.5 seconds of contact cuts speed by 10%; for example, 10 becomes 9 and then 8.1.
	/// </summary>
	private void OnCollisionStay ()
	{
		t += Time.deltaTime;

		if (t >= 0.5f) {
			t = 0;
			CurrentSpeed *= 0.9f;
		}
	}

	public float GetMaxSpeed ()
	{
		return MaxSpeed;
	}

	public float GetKartAcceleration ()
	{
		return KartAcceleration;
	}

	public void SetKartAcceleration (float value)
	{
		KartAcceleration = value;
	}
}
