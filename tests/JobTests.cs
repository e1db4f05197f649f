/*
 * Exercises the kart racing, power-up, menu, trophy and audio scripts by building small scenes,
 * advancing simulated time and asserting on the state that results. Each test sets up objects,
 * often by moving them or calling script methods directly, then advances time with Run or
 * Engine.Step so that collider overlaps, coroutines and per-step updates fire. Tests that need a
 * track take it from Race, which yields a player, enemy karts, numbered waypoints and power-up
 * boxes. The helpers at the end build kart routes, menu sets and trophy shelves in the order the
 * scripts need them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each job the scripts do.
/// </summary>
public class JobTests : SceneTest
{
	[Fact]
	public void PlayerKartSpeedsUpTurnsAndBrakes ()
	{
		KartPlayer player = Race ().Player;
		Run (1);
		float first = player.CurrentSpeed;
		// The first second must reach 2.5 to 3.1, and the second second must add at least 0.5 but
		// less than the first total minus 0.5. With a first reading of 2.8, the gain must fall
		// between 0.5 and 2.3, so acceleration is slowing.
		Run (1);
		Assert.InRange (first, 2.5f, 3.1f);
		Assert.InRange (player.CurrentSpeed - first, 0.5f, first - 0.5f);
		// Field of view is 60 plus half the speed, so a kart at 6 gives 66 degrees, checked to
		// three decimals.
		Assert.Equal (60 + player.CurrentSpeed / 2, Camera.main.fieldOfView, 3);
		// Engine pitch is the fraction of top speed plus 0.5, so half of top speed gives a pitch
		// of exactly 1.
		Assert.Equal (player.CurrentSpeed / player.GetMaxSpeed () + 0.5f, player.audio.pitch, 3);

		Engine.Press (KeyCode.A);
		Run (0.5f);
		Assert.True (player.IsTurningLeft ());
		// For a level kart, a forward.x between -0.3 and -0.45 after half a second of turning left
		// means a turn of roughly 17 to 27 degrees.
		Assert.InRange (player.transform.forward.x, -0.45f, -0.3f);
		Assert.Same (player.UKSBOP.textures [10], player.ren.materials [0].mainTexture);
		Engine.Release (KeyCode.A);
		// A single 0.02 s step after releasing the key is enough for the turn flag to clear.
		Run (0.02f);
		Assert.False (player.IsTurningLeft ());

		// The touch-button handlers are called here instead of a key press, and all three are made
		// before the turn is checked.
		player.ButtonPressed (true);
		player.InsideRight (true);
		player.TurnRight (true);
		Assert.True (player.IsTurningRight ());
		Assert.Same (player.UKSBOP.textures [2], player.ren.materials [0].mainTexture);
		Assert.Same (player.UKSBOP.texturesAnim [3], player.ren.materials [1].mainTexture);
		// The set collects the distinct frames seen over 25 steps of 0.02 s, half a second. It
		// must equal exactly texturesAnim entries 3, 4 and 5, so the animation reaches each of
		// them and shows no other.
		var frames = new System.Collections.Generic.HashSet<Texture> ();

		for (int i = 0; i < 25; i++) {
			Engine.Step (0.02f);
			frames.Add (player.ren.materials [1].mainTexture);
		}
		Assert.True (frames.SetEquals (player.UKSBOP.texturesAnim.Skip (3).Take (3)));

		float speed = player.CurrentSpeed;
		player.BreakState (true);
		Run (0.2f);
		// Braking for 0.2 s must cost between 1.5 and 2.1 units of speed, a deceleration of about
		// 7.5 to 10.5 per second.
		Assert.InRange (player.CurrentSpeed, speed - 2.1f, speed - 1.5f);
	}

	[Fact]
	public void TheColourUnderTheKartSetsParticlesAndVibration ()
	{
		RaceScene scene = Race ();
		scene.Ground.material.mainTexture = Solid (0, 1, 0);
		Run (0.1f);
		Assert.Same (ParticlesController.GroundGrassParticle, scene.Player.Particles.renderer.material);
		Assert.True (scene.Player.Particles.isPlaying);
		// The green ground has produced five vibration calls. Once CanVibrate is saved as 0,
		// another 0.1 s adds none, so the count stays at 5.
		Assert.Equal (5, Engine.Vibrations);

		PlayerPrefs.SetInt ("CanVibrate", 0);
		Run (0.1f);
		Assert.Equal (5, Engine.Vibrations);
	}

	[Fact]
	public void AiKartsFollowTheWaypointsThenStopWhenTheirRaceIsOver ()
	{
		RaceScene scene = Race (2);
		KartAI ai = scene.Enemies [0];
		Run (20);
		// After 20 seconds the AI's waypoint list must be numbered 0, 1, 2 and so on with no gaps,
		// and hold 3 to 8 entries.
		Assert.Equal (Enumerable.Range (0, ai.WayPoints.Count), ai.WayPoints.Select (w => w.Number));
		Assert.InRange (ai.WayPoints.Count, 3, 8);
		// The kart's heading must point within 20 degrees of the waypoint after the last one it
		// has listed.
		Vector3 toNext = ai.WayPoints.Last ().next.transform.position - ai.transform.position;
		Assert.InRange (Vector3.Angle (ai.transform.forward, toNext), 0, 20);

		// With the offset range zeroed, the target is the waypoint itself. One step later, a
		// forced speed of 10 must have dropped to 9.3 to 9.5, a loss of 0.5 to 0.7.
		ai.TargetOffsetRange = new Vector2 (0, 0);
		ai.setNext (scene.Waypoints [4]);
		ai.transform.position = scene.Waypoints [4].transform.position + new Vector3 (0, 2, 0);
		Run (0.02f);
		ai.CurrentSpeed = 10;
		Run (0.02f);
		Assert.InRange (ai.CurrentSpeed, 9.3f, 9.5f);

		// One lap past the race's count ends this kart's race. After 3 seconds to come to rest, a
		// further second must leave its speed at 0 and its position exactly unchanged.
		ai.laps = scene.Race.laps + 1;
		Run (3);
		Vector3 stopped = ai.transform.position;
		Run (1);
		Assert.Equal (0, ai.CurrentSpeed);
		Assert.Equal (stopped, ai.transform.position);
	}

	[Fact]
	public void ALapCountsAfterEveryWaypointAndTheRaceEndsAfterLapsPlusOne ()
	{
		RaceScene scene = Race (1);
		Run (0.02f);
		// Each route passes waypoints 0 through 7 and returns to 0, completing one circuit.
		Visit (scene, scene.Enemies [0], 0, 1, 2, 3, 4, 5, 6, 7, 0);
		Assert.Equal (1, scene.Enemies [0].laps);
		Visit (scene, scene.Player, 0, 1, 2, 3, 4, 5, 6, 7, 0);
		Assert.Equal (1, scene.Player.laps);
		Assert.False (scene.Race.IsRaceEnded ());

		// With one lap each the race is still on. The player's second circuit, started from
		// waypoint 1 since it already sits on 0, raises its laps to 2 and ends the race.
		Visit (scene, scene.Player, 1, 2, 3, 4, 5, 6, 7, 0);
		Assert.Equal (2, scene.Player.laps);
		Assert.True (scene.Race.IsRaceEnded ());
	}

	[Fact]
	public void EachKartGetsItsPlace ()
	{
		RaceScene scene = Race (2);
		// Waypoint 0 is moved to z = -20. With the second enemy on lap 2, the player on lap 1 and
		// the first enemy on lap 0, the places read 2, 3 and 1: more laps ranks higher.
		scene.Waypoints [0].transform.position = new Vector3 (0, 0, -20);
		Run (0.02f);
		scene.Enemies [1].laps = 2;
		scene.Player.laps = 1;
		Run (0.02f);
		Assert.Equal (new[] { 2, 3, 1 }, new[] { scene.Player.position, scene.Enemies [0].position, scene.Enemies [1].position });

		// Past a start line away from the origin, the kart farther past it leads.
		scene.Enemies [0].laps = 1;
		// Both karts now hold only waypoint 0. The player at z -16 is 4 units past it and the
		// enemy at -19 only 1, so the player takes 2nd behind the second enemy's lap 2.
		scene.Player.WayPoints = new System.Collections.Generic.List<TrackLapTrigger> { scene.Waypoints [0] };
		scene.Enemies [0].WayPoints = new System.Collections.Generic.List<TrackLapTrigger> { scene.Waypoints [0] };
		scene.Player.transform.position = new Vector3 (0, 0, -16);
		scene.Enemies [0].transform.position = new Vector3 (0, 0, -19);
		Run (0.02f);
		Assert.Equal (new[] { 2, 3 }, new[] { scene.Player.position, scene.Enemies [0].position });
	}

	[Fact]
	public void ABoxGivesARandomPowerUpAfterTheRouletteAndComesBack ()
	{
		RaceScene scene = Race ();
		PowerBox box = scene.Boxes [0];
		// A fixed 5 to 5 range makes the box return after exactly 5 seconds. The checks fall at
		// about 2.2 s, before it returns, and 5.2 s, after.
		box.RespawnTimeRandomRange = new Vector2 (5, 5);
		Run (0.02f);
		// Putting the player on the box makes their colliders overlap at the next physics step,
		// which hides the box and its shadow and starts the roulette image.
		scene.Player.transform.position = box.transform.position;
		Run (0.02f);
		Assert.False (box.Renderer.enabled);
		Assert.False (box.Shadow.gameObject.activeSelf);
		Image roulette = box.powerUpRandomGUI.GetComponent<Image> ();
		Assert.True (roulette.enabled);
		Sprite icon = roulette.sprite;
		Run (0.2f);
		Assert.NotSame (icon, roulette.sprite);
		Assert.Null (scene.Player.PowerUp);

		Run (2);
		// The power-up given must be one of the box's first four, and the shoot button shows the
		// sprite at that same index.
		int index = System.Array.IndexOf (box.PowerUps, scene.Player.PowerUp);
		Assert.InRange (index, 0, 3);
		Assert.Same (box.ShootButtonSprites [index], box.ShootButtonUI.image.sprite);
		Assert.False (roulette.enabled);
		Run (3);
		Assert.True (box.Renderer.enabled);
		Assert.True (box.Shadow.gameObject.activeSelf);
	}

	[Fact]
	public void ShootingFiresTheHeldPowerUpOnce ()
	{
		RaceScene scene = Race (2);
		KartPlayer player = scene.Player;
		Transform[] powerUps = scene.Boxes [0].PowerUps;
		Run (0.02f);

		player.SetPowerUp (powerUps [0]);
		player.Shoot ();
		// The second Shoot finds nothing held, so exactly one rocket exists. That rocket spawns 2
		// units ahead along the kart's forward.
		player.Shoot ();
		Assert.Single (Object.FindObjectsOfType<Rocket> ());
		Assert.Equal (2, Vector3.Dot (Spawned<Rocket> ("Rocket(Clone)").transform.position - player.transform.position, player.transform.forward), 3);
		Assert.Null (player.PowerUp);
		Assert.Same (player.ShootButtonDisabledSprite, player.ShootButton.image.sprite);

		player.SetPowerUp (powerUps [1]);
		player.Shoot ();
		// The banana is dropped 1 unit behind the kart, the opposite sign to the rocket's offset.
		Assert.Equal (-1, Vector3.Dot (Spawned<Banana> ("Banana(Clone)").transform.position - player.transform.position, player.transform.forward), 3);
		player.SetPowerUp (powerUps [2]);
		player.Shoot ();
		player.SetPowerUp (powerUps [3]);
		player.Shoot ();
		// The third and fourth power-ups attach Shield and Speed components to the kart itself
		// rather than spawning anything.
		Assert.NotNull (player.GetComponent<Shield> ());
		Assert.NotNull (player.GetComponent<Speed> ());

		KartAI ai = scene.Enemies [0];
		// With the box list cut to the banana alone, the AI driven onto it must hold the banana
		// within 2.1 s and drop it within 3 more seconds. That leaves two bananas, the player's
		// and the AI's.
		scene.Boxes [0].PowerUps = new[] { powerUps [1] };
		ai.transform.position = scene.Boxes [0].transform.position;
		Run (2.1f);
		Assert.Same (powerUps [1], ai.PowerUp);
		Run (3);
		Assert.Null (ai.PowerUp);
		Assert.Equal (2, Object.FindObjectsOfType<Banana> ().Length);
	}

	[Fact]
	public void ARocketSpinsTheKartItHitsOrIsGoneAfterTenSeconds ()
	{
		RaceScene scene = Race (1);
		KartAI target = scene.Enemies [0];
		// The target's own driving is switched off, so it stays where it is placed, 8 units ahead
		// along z.
		target.SetEnabled (false);
		Run (0.02f);
		target.transform.position = scene.Player.transform.position + new Vector3 (0, 0, 8);
		scene.Player.SetPowerUp (scene.Boxes [0].PowerUps [0]);
		scene.Player.Shoot ();
		Run (0.5f);
		Assert.Null (Object.FindObjectOfType<Rocket> ());
		Assert.True (target.BananaPowerUp);
		Assert.NotNull (Spawned<ParticleSystem> ("Stars(Clone)"));

		// Moved 50 units aside, the target escapes the second rocket. That rocket still exists at
		// 9.9 s and is gone by 10.1 s.
		target.transform.position = new Vector3 (50, 0.5f, 0);
		scene.Player.SetPowerUp (scene.Boxes [0].PowerUps [0]);
		scene.Player.Shoot ();
		Run (9.9f);
		Assert.NotNull (Object.FindObjectOfType<Rocket> ());
		Run (0.2f);
		Assert.Null (Object.FindObjectOfType<Rocket> ());
	}

	[Fact]
	public void ABananaStopsAKartForTwoSeconds ()
	{
		RaceScene scene = Race (1);
		KartPlayer player = scene.Player;
		KartAI ai = scene.Enemies [0];
		Transform banana = scene.Boxes [0].PowerUps [1];
		Run (1);
		// Each banana is copied at a kart's own position, so both karts overlap a banana at once.
		Object.Instantiate (banana, player.transform.position, Quaternion.identity);
		Object.Instantiate (banana, ai.transform.position, Quaternion.identity);
		Run (0.1f);
		Assert.Equal (0, player.CurrentSpeed);
		Assert.Equal (0, player.GetKartAcceleration ());
		Assert.False (player.UKSBOP.Enabled);
		Assert.NotNull (ai.GetComponent<Rotate> ());
		// Another 0.06 s changes the kart's texture frame, so the spin is animated.
		Texture frame = player.ren.materials [0].mainTexture;
		Run (0.06f);
		Assert.NotSame (frame, player.ren.materials [0].mainTexture);

		// After 2 more seconds acceleration is back at 3 and both bananas have removed themselves.
		Run (2);
		Assert.False (player.BananaPowerUp);
		Assert.Equal (3, player.GetKartAcceleration ());
		Assert.True (player.UKSBOP.Enabled);
		Assert.Null (ai.GetComponent<Rotate> ());
		Assert.Empty (Object.FindObjectsOfType<Banana> ());
	}

	[Fact]
	public void AShieldBlocksEffectsForSevenSeconds ()
	{
		RaceScene scene = Race (2);
		KartPlayer player = scene.Player;
		player.gameObject.AddComponent<Shield> ();
		scene.Enemies [0].gameObject.AddComponent<Shield> ();
		Run (0.02f);
		// Find walks the path one child name at a time and also matches inactive children.
		GameObject sphere = player.transform.Find ("KartPlane/Shield").gameObject;
		Assert.True (sphere.activeSelf);
		Assert.False (player.CanApplyEffect);
		// The player gains a second AudioSource, which plays; the enemy has no AudioSource at all.
		Assert.True (player.GetComponents<AudioSource> () [1].isPlaying);
		Assert.Empty (scene.Enemies [0].GetComponents<AudioSource> ());

		// After 7.1 s the sphere is off, effects apply again and the Shield component has removed
		// itself.
		Run (7.1f);
		Assert.False (sphere.activeSelf);
		Assert.True (player.CanApplyEffect);
		Assert.Null (player.GetComponent<Shield> ());
	}

	[Fact]
	public void ASpeedBoostLastsTwoSeconds ()
	{
		KartPlayer player = Race ().Player;
		player.gameObject.AddComponent<Speed> ();
		Run (0.02f);
		// One step with Speed attached lifts speed to about 12. The boost flag and the component
		// are gone after 2.1 s.
		Assert.InRange (player.CurrentSpeed, 11.8f, 12.05f);
		Assert.True (player.SpeedPowerUp);
		Run (2.1f);
		Assert.False (player.SpeedPowerUp);
		Assert.Null (player.GetComponent<Speed> ());
	}

	[Fact]
	public void BumpingAnEnemyPushesItAndLastingContactCostsSpeed ()
	{
		RaceScene scene = Race (1);
		KartPlayer player = scene.Player;
		KartAI enemy = scene.Enemies [0];
		enemy.SetEnabled (false);
		Run (0.02f);
		enemy.CurrentSpeed = 5;
		// Placed 0.8 units to the side, the enemy overlaps the player. One step cuts its speed
		// from 5 to 3.5, 70 percent, and pushes it 1.5 to 2 units away.
		enemy.transform.position = player.transform.position + new Vector3 (0.8f, 0, 0);
		Run (0.02f);
		Assert.Equal (3.5f, enemy.CurrentSpeed, 3);
		Assert.InRange (Vector3.Distance (enemy.transform.position, player.transform.position), 1.5f, 2);
		Assert.NotNull (Spawned<ParticleSystem> ("CrashStars(Clone)"));

		// Kept touching 0.5 units ahead, the enemy stays at 3.5 after 0.3 s, then drops to 3.15
		// after 0.6 s, which is 3.5 × 0.9.
		enemy.transform.position = player.transform.position + new Vector3 (0, 0, 0.5f);
		Run (0.3f);
		Assert.Equal (3.5f, enemy.CurrentSpeed, 3);
		Run (0.3f);
		Assert.Equal (3.15f, enemy.CurrentSpeed, 3);
	}

	[Fact]
	public void PauseStopsTimersUntilTheSecondCall ()
	{
		RaceScene scene = Race ();
		KartPlayer player = scene.Player;
		Shield shield = player.gameObject.AddComponent<Shield> ();
		// Rotate's setters return the component, so the calls chain in one expression.
		Rotate rotate = scene.Boxes [0].gameObject.AddComponent<Rotate> ().SetRotationAxes (new Vector3 (0, 1, 0)).SetRotationSpeed (5);
		Run (0.5f);
		Pausable[] pausables = { player, shield, rotate };

		// OnPause acts as a toggle: this call freezes each object, and the second call resumes it.
		foreach (Pausable p in pausables)
			p.OnPause ();

		float speed = player.CurrentSpeed;
		Vector3 at = player.transform.position;
		Quaternion turned = rotate.transform.rotation;
		// Eight paused seconds exceed the shield's seven, yet speed, position, rotation and the
		// shield all stay as they were.
		Run (8);
		Assert.Equal (speed, player.CurrentSpeed);
		Assert.Equal (at, player.transform.position);
		Assert.Equal (turned, rotate.transform.rotation);
		Assert.NotNull (player.GetComponent<Shield> ());

		foreach (Pausable p in pausables)
			p.OnPause ();

		// After resuming, 7 seconds is enough for the shield to expire, since 0.5 s of it ran
		// before the pause.
		Run (7);
		Assert.True (player.CurrentSpeed > speed);
		Assert.NotEqual (turned, rotate.transform.rotation);
		Assert.Null (player.GetComponent<Shield> ());
	}

	[Fact]
	public void MenusChangeGoBackLoadScenesAndQuit ()
	{
		UIManagerScript ui = Menus ();
		Assert.False (ui.menues [1].gameObject.activeSelf);
		// The current menu's animator gets IsHidden at once. After 0.5 s the new menu is current
		// and shown but not yet interactable, and after 1 s it is.
		ui.ChangeMenuFromCurrentTo (1);
		Assert.True (ui.menues [0].GetComponent<Animator> ().GetBool ("IsHidden"));
		Run (0.5f);
		Assert.Same (ui.menues [1], ui.Current);
		Assert.False (ui.menues [0].gameObject.activeSelf);
		Assert.False (ui.menues [1].GetComponent<Animator> ().GetBool ("IsHidden"));
		Assert.False (ui.menues [1].GetComponent<CanvasGroup> ().interactable);
		Run (0.5f);
		Assert.True (ui.menues [1].GetComponent<CanvasGroup> ().interactable);

		ui.ChangeMenuFromCurrentToPrevious ();
		Run (1);
		Assert.Same (ui.menues [0], ui.Current);

		// The target menu outlasts Engine.Clear: the next Menus scene opens on menu 2, ready to
		// use, and the one after opens on menu 0 again.
		ui.SetTargetMenu (2);
		ui.ChangeSceneTo (3);
		ui.ChangeSceneTo ("Garage");
		ui.ExitApplication ();
		Assert.Equal (3, Application.loadedLevel);
		Assert.Equal ("Garage", Application.loadedLevelName);
		Assert.True (Engine.QuitRequested);
		Engine.Clear ();
		UIManagerScript next = Menus ();
		Assert.Same (next.menues [2], next.Current);
		Assert.True (next.menues [2].GetComponent<CanvasGroup> ().interactable);
		Assert.False (next.menues [0].gameObject.activeSelf);
		Engine.Clear ();
		next = Menus ();
		Assert.Same (next.menues [0], next.Current);
	}

	[Fact]
	public void TrophyRoomShowsOpenSignsAndPodiumCups ()
	{
		// Only circuit 1 has a saved best, place 2. It shows its sign and the place-2 cup, circuit
		// 2 shows its sign with the null cup, and circuit 3 has the null sign.
		PlayerPrefs.SetString ("Circuit1BestPosition", "2");
		CupShelve one = Shelf (1), two = Shelf (2), three = Shelf (3);
		Run (0.02f);
		Assert.Equal ("Textures/Menues Assets/Trophy Room/1", one.Sign.sprite.name);
		Assert.Equal ("Textures/Menues Assets/Trophy Room/Cups/2", one.Cup.sprite.name);
		Assert.Equal ("Textures/FX/Shadow", one.Shadow.sprite.name);
		Assert.Equal ("Textures/Menues Assets/Trophy Room/2", two.Sign.sprite.name);
		Assert.Equal ("Textures/Decorations/null", two.Cup.sprite.name);
		Assert.Equal ("Textures/Decorations/null", three.Sign.sprite.name);
	}

	[Fact]
	public void SoundAndMusicFollowTheSavedVolumes ()
	{
		PlayerPrefs.SetFloat ("SoundVolume", 0.5f);
		PlayerPrefs.SetFloat ("MusicVolume", 0.3f);
		var sound = new GameObject ("Sound");
		// The object stays off while its sources and SoundControl are set up. Switching it on
		// sends Awake to its components, by which time Music is assigned.
		sound.SetActive (false);
		AudioSource fx = sound.AddComponent<AudioSource> (), music = sound.AddComponent<AudioSource> ();
		sound.AddComponent<SoundControl> ().Music = new AudioClip ();
		sound.SetActive (true);
		var jukebox = new GameObject ("Music");
		AudioSource track = jukebox.AddComponent<AudioSource> ();
		AudioClip[] tracks = { new AudioClip (), new AudioClip (), new AudioClip () };
		jukebox.AddComponent<MusicControl> ().AudioTracks = tracks;
		Run (0.02f);
		Assert.Equal (new[] { 0.5f, 0.3f, 0.3f }, new[] { fx.volume, music.volume, track.volume });
		Assert.True (music.isPlaying && music.loop && track.isPlaying);
		Assert.Contains (track.clip, tracks);
		Assert.False (track.mute);

		// New volumes and the mute flag show up within one step, so the scripts reread PlayerPrefs
		// while running.
		PlayerPrefs.SetFloat ("SoundVolume", 0.9f);
		PlayerPrefs.SetFloat ("MusicVolume", 0.6f);
		PlayerPrefs.SetInt ("IsMusicMuted", 1);
		Run (0.02f);
		Assert.Equal (new[] { 0.9f, 0.6f, 0.6f }, new[] { fx.volume, music.volume, track.volume });
		Assert.True (track.mute);
	}

	[Fact]
	public void TheUpgradeLevelSetsSpeedAccelerationAndLayers ()
	{
		// Upgrade level 2 gives the player a top speed of 12 and acceleration 2.5 × 1.5 = 3.75. It
		// fills upgrade layer 3 and leaves layer 4 empty, and the enemies get 10 and 11.
		PlayerPrefs.SetInt ("PlayerUpgradeLevel", 2);
		RaceScene scene = Race (2);
		Run (0.02f);
		Assert.Equal (12, scene.Player.GetMaxSpeed ());
		Assert.Equal (2.5f * 1.5f, scene.Player.GetKartAcceleration ());
		Assert.Same (scene.Player.UKSBOP.texturesUpgrades1 [0], scene.Player.ren.materials [3].mainTexture);
		Assert.Null (scene.Player.ren.materials [4].mainTexture);
		Assert.Equal (new[] { 10f, 11f }, scene.Enemies.Select (e => e.GetMaxSpeed ()));
	}

	[Fact]
	public void KartsShowTheViewTheCameraSeesAndBillboardsTakeAColour ()
	{
		RaceScene scene = Race (2);
		KartAI ai = scene.Enemies [0];
		ai.SetEnabled (false);
		Run (0.02f);
		Assert.Same (scene.Player.UKSBOP.textures [0], scene.Player.ren.materials [0].mainTexture);

		// Detaching the camera keeps its world pose. Putting it 5 units to the AI's left makes the
		// AI show textures[3] instead of the rear view, textures[0].
		Camera.main.transform.parent = null;
		Camera.main.transform.position = ai.transform.position - ai.transform.right * 5;
		Run (0.02f);
		Assert.Same (ai.UKSBOP.textures [3], ai.ren.materials [0].mainTexture);

		ai.SetColor (new Color (0, 1, 0));
		Assert.Equal (new Color (0, 1, 0), ai.GetComponentInChildren<SpriteRenderer> ().color);
	}

	[Fact]
	public void ScreenEffectsRun ()
	{
		var go = new GameObject ("Effects");
		Image image = go.AddComponent<Image> ();
		go.AddComponent<blink> ();
		Rotate rotate = go.AddComponent<Rotate> ().SetRotationAxes (new Vector3 (0, 1, 0)).SetRotationSpeed (2);
		var arrows = go.AddComponent<LeftRightPressedImageTransition> ();
		arrows.imageLeft = go.AddComponent<Image> ();
		arrows.imageRight = go.AddComponent<Image> ();
		arrows.imageLeftPressed = new Sprite ();
		arrows.imageLeftReleased = new Sprite ();
		arrows.imageRightPressed = new Sprite ();
		arrows.imageRightReleased = new Sprite ();
		arrows.Pressed (true);
		arrows.InsideRight (true);
		go.AddComponent<ParticleSystem> ();
		go.AddComponent<Renderer> ();
		go.AddComponent<ParticleSortLayerScript> ();
		var burst = new GameObject ("Burst");
		burst.AddComponent<ParticleSystem> ().loop = false;
		burst.AddComponent<ParticleSystemAutoDestroy> ();
		Run (0.02f);
		Assert.False (image.enabled);
		// Rotate at speed 2 has turned the object exactly 2 degrees about y after 0.02 s.
		Assert.Equal (2, Vector3.Angle (Vector3.forward, go.transform.forward), 3);
		Assert.Same (arrows.imageRightPressed, arrows.imageRight.sprite);
		Assert.Same (arrows.imageLeftReleased, arrows.imageLeft.sprite);
		Assert.Equal ("ParticleLayer", go.GetComponent<Renderer> ().sortingLayerName);
		Assert.Equal (3, go.GetComponent<Renderer> ().sortingOrder);

		bool shown = false;

		// Over 260 steps, 5.2 s, the blinking image must come back on at least once. The
		// non-looping burst has destroyed itself, so it converts to false.
		for (int i = 0; i < 260; i++) {
			Engine.Step (0.02f);
			shown |= image.enabled;
		}
		Assert.True (shown);
		Assert.False (burst);
	}

	/// <summary>
	/// Puts the kart half a unit above each listed waypoint in turn and runs one 0.02 s step at
	/// each. This gives the physics step a fresh overlap in the order given.
	/// </summary>
	internal static void Visit (RaceScene scene, Kart kart, params int[] waypoints)
	{
		foreach (int n in waypoints) {
			kart.transform.position = scene.Waypoints [n].transform.position + new Vector3 (0, 0.5f, 0);
			Engine.Step (0.02f);
		}
	}

	/// <summary>
	/// Keeps the UI object off while menues is filled with three menus holding CanvasGroup,
	/// Animator and Canvas. Switching it on then sends Awake with the menus already in place, and
	/// one step follows.
	/// </summary>
	internal static UIManagerScript Menus ()
	{
		var ui = new GameObject ("UI");
		ui.SetActive (false);
		UIManagerScript manager = ui.AddComponent<UIManagerScript> ();
		manager.menues = Enumerable.Range (0, 3).Select (i => new GameObject ("Menu " + i)).Select (m => {
			m.AddComponent<CanvasGroup> ();
			m.AddComponent<Animator> ();
			return m.AddComponent<Canvas> ();
		}).ToArray ();
		ui.SetActive (true);
		Run (0.02f);
		return manager;
	}

	/// <summary>
	/// Shadow, Cup and Sign are three Images on the shelf's own object, so only these fields, not
	/// GetComponent, tell them apart.
	/// </summary>
	internal static CupShelve Shelf (int circuit)
	{
		CupShelve shelf = new GameObject ("Shelf " + circuit).AddComponent<CupShelve> ();
		shelf.CircuitNumber = circuit;
		shelf.Shadow = shelf.gameObject.AddComponent<Image> ();
		shelf.Cup = shelf.gameObject.AddComponent<Image> ();
		shelf.Sign = shelf.gameObject.AddComponent<Image> ();
		return shelf;
	}
}
