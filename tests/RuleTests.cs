/*
 * Exercises the race and menu rules through a real scene: each test builds a scene with the base
 * class helpers, steps the engine for fixed time, changes one piece of state, and asserts on the
 * result. Waypoint order, kart ranking, surface-driven speed, acceleration steps, braking,
 * power-up pickup, shields, turning input, bumps, menu changes and trophy cups are each checked on
 * their own. Several tests rely on JobTests helpers to visit waypoints or build menus and shelves.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on, where a fault would hide.
/// </summary>
public class RuleTests : SceneTest
{
	[Fact]
	public void WaypointsCountOnlyInOrderFromZeroAndALapNeedsThemAll ()
	{
		RaceScene scene = Race ();
		Run (0.02f);
		// From 1, 0, 2, 0, 1 only the first 0 and the next 1 are kept, because a number is taken
		// only when it is the next one due.
		JobTests.Visit (scene, scene.Player, 1, 0, 2, 0, 1);
		Assert.Equal (new[] { 0, 1 }, scene.Player.WayPoints.Select (w => w.Number));

		// Going back to 0 after 6 is not added again, so the count stays at the seven waypoints 0
		// to 6 and no lap is counted.
		JobTests.Visit (scene, scene.Player, 2, 3, 4, 5, 6, 0);
		Assert.Equal (0, scene.Player.laps);
		Assert.Equal (7, scene.Player.WayPoints.Count);
	}

	[Fact]
	public void KartsRankByLapsThenLastWaypointThenDistancePastIt ()
	{
		RaceScene scene = Race ();
		Run (0.02f);
		Kart a = scene.Player, b = scene.Enemies [0];
		a.WayPoints.AddRange (scene.Waypoints.Take (3));
		b.WayPoints.AddRange (scene.Waypoints.Take (2));
		b.laps = 1;
		// A result of 1 puts a behind b: b's one lap outweighs a's extra waypoint. With laps
		// level, a's three waypoints beat b's two.
		Assert.Equal (1, a.CompareTo (b));

		b.laps = 0;
		Assert.Equal (-1, a.CompareTo (b));

		b.WayPoints.Add (scene.Waypoints [2]);
		Vector3 third = scene.Waypoints [2].transform.position;
		// Both karts are past waypoint 2, so distance decides. b is 5 units past it and a only 2,
		// so b ranks ahead.
		a.transform.position = third + new Vector3 (0, 0, 2);
		b.transform.position = third + new Vector3 (0, 0, 5);
		Assert.Equal (1, a.CompareTo (b));
		Assert.Equal (-1, b.CompareTo (a));
	}

	/// <summary>
	/// From a standstill one step shows the surface's acceleration factor, which takes no AI kart on
	/// surface 6 below zero; after a while the speed settles at 70% of the surface's top speed.
	/// </summary>
	[Theory]
	[InlineData (1, 1, 1, 0, false, 1f, 1f)]
	[InlineData (1, 1, 0, 0, false, 1f, 1f)]
	[InlineData (0, 1, 0, 0, false, 0.8f, 0.55f)]
	[InlineData (0, 0, 1, 0, false, 0.4f, 0.3f)]
	[InlineData (0, 0, 0, 0, false, 0.8f, 0.55f)]
	[InlineData (0, 0, 0, 5, false, 1f, 1f)]
	[InlineData (1, 0, 1, 0, false, 1f, 0.8f)]
	[InlineData (1, 0, 0, 0, false, 1f, 1f)]
	[InlineData (1, 0, 0, 0, true, 0f, 0f)]
	[InlineData (0.5f, 1, 0.5f, 0, false, 0.4f, 0.3f)]
	public void EachSurfaceColourSetsAccelerationAndTopSpeed (float r, float g, float b, int level, bool ai, float acceleration, float topSpeed)
	{
		// Row (0,0,0,5) gets full rates on black, while level 0 gives 0.8 and 0.55 for the same
		// colour.
		Application.LoadLevel (level);
		RaceScene scene = Race (ai ? 1 : 0);
		Kart kart = ai ? scene.Enemies [0] : scene.Player;
		// The kart first reads a blue ground, so the colour set below is a change it has to pick
		// up.
		scene.Ground.material.mainTexture = Solid (0, 0, 1);
		Run (0.02f);
		scene.Ground.material.mainTexture = Solid (r, g, b);
		Run (0.02f);
		// With speed at zero, one 0.02 s step gives acceleration × factor × 0.02. For a factor of
		// 0.4 that is 0.008 × acceleration.
		kart.CurrentSpeed = 0;
		Run (0.02f);
		Assert.Equal (kart.GetKartAcceleration () * acceleration * 0.02f, kart.CurrentSpeed, 4);

		// The AI row expects a top speed of 0 and skips this check. Otherwise, with a factor of
		// 0.55, speed should settle near 0.385 × max speed, within 0.15.
		if (topSpeed > 0) {
			Run (10);
			Assert.Equal (0.7f * kart.GetMaxSpeed () * topSpeed, kart.CurrentSpeed, 0.15f);
		}
	}

	[Theory]
	[InlineData (3f, 1f)]
	[InlineData (4f, 0.5f)]
	[InlineData (6f, 0.25f)]
	public void AccelerationTapersInSteps (float speed, float damper)
	{
		KartPlayer player = Race ().Player;
		Run (0.04f);
		player.CurrentSpeed = speed;
		Run (0.1f, 0.1f);
		// One 0.1 s step adds 3 × damper × 0.1. From speed 4 at half rate, that gives 4.15.
		Assert.Equal (speed + damper * 3 * 0.1f, player.CurrentSpeed, 4);
	}

	[Fact]
	public void BrakingStopsAtMinusTwo ()
	{
		KartPlayer player = Race ().Player;
		Run (1);
		player.BreakState (true);
		Run (2);
		Assert.InRange (player.CurrentSpeed, -2.15f, -1.9f);
	}

	[Fact]
	public void AKartHoldingAPowerUpTakesNoOther ()
	{
		RaceScene scene = Race ();
		KartPlayer player = scene.Player;
		Transform[] powerUps = scene.Boxes [0].PowerUps;
		Run (0.02f);
		// The second power-up is refused because one is already held.
		player.SetPowerUp (powerUps [3]);
		player.SetPowerUp (powerUps [0]);
		Assert.Same (powerUps [3], player.PowerUp);

		// Sitting on the box for 3 s leaves it visible and the held power-up unchanged.
		player.transform.position = scene.Boxes [0].transform.position;
		Run (3);
		Assert.True (scene.Boxes [0].Renderer.enabled);
		Assert.Same (powerUps [3], player.PowerUp);
	}

	[Fact]
	public void AShieldedKartGetsTheRocketsStarsButNoSpinAndNoBoost ()
	{
		RaceScene scene = Race ();
		KartPlayer player = scene.Player;
		player.gameObject.AddComponent<Shield> ();
		Run (1);
		// The spawned object is placed 1.5 units ahead and turned 180° to face the kart.
		Object.Instantiate (scene.Boxes [0].PowerUps [0], player.transform.position + new Vector3 (0, 0, 1.5f), Quaternion.Euler (0, 180, 0));
		player.gameObject.AddComponent<Speed> ();
		float speed = player.CurrentSpeed;
		Run (0.1f);
		Assert.Null (Object.FindObjectOfType<Rocket> ());
		Assert.NotNull (Spawned<ParticleSystem> ("Stars(Clone)"));
		Assert.Empty (Object.FindObjectsOfType<Banana> ());
		Assert.False (player.BananaPowerUp || player.SpeedPowerUp);
		// Speed may rise by no more than 0.5 over 0.1 s, so the added Speed gives no boost.
		Assert.InRange (player.CurrentSpeed, speed, speed + 0.5f);
	}

	[Fact]
	public void TurningNeedsTheButtonHeldAndLeftIsRefusedWhileTurningRight ()
	{
		KartPlayer player = Race ().Player;
		// Without ButtonPressed, the turn request is ignored.
		player.InsideLeft (true);
		player.TurnLeft (true);
		Assert.False (player.IsTurningLeft ());

		player.ButtonPressed (true);
		player.InsideRight (true);
		player.TurnRight (true);
		player.TurnLeft (true);
		Assert.False (player.IsTurningLeft ());
		Assert.True (player.IsTurningRight ());
	}

	[Theory]
	[InlineData (0.55f, 0.5f, false)]
	[InlineData (0.65f, 0.5f, true)]
	public void OnlyABumpMoreThanFiftyDegreesOffForwardCutsTheEnemysSpeed (float x, float z, bool cut)
	{
		RaceScene scene = Race (1);
		KartAI enemy = scene.Enemies [0];
		enemy.SetEnabled (false);
		Run (0.02f);
		enemy.CurrentSpeed = 5;
		// Taking angles from the z axis, (0.55, 0.5) is about 48° and (0.65, 0.5) about 52°. Only
		// the second cuts speed from 5 to 3.5, which is 70%.
		enemy.transform.position = scene.Player.transform.position + new Vector3 (x, 0, z);
		Run (0.02f);
		Assert.Equal (cut ? 3.5f : 5f, enemy.CurrentSpeed, 3);
	}

	[Fact]
	public void MenuTapsAreIgnoredWhileAChangeRuns ()
	{
		UIManagerScript ui = JobTests.Menus ();
		ui.ChangeMenuFromCurrentTo (1);
		Run (0.5f);
		// Both taps arrive while the change to menu 1 is still running, so both are dropped.
		ui.ChangeMenuFromCurrentTo (2);
		ui.ChangeMenuFromCurrentToPrevious ();
		Run (1);
		Assert.Same (ui.menues [1], ui.Current);
		Assert.False (ui.menues [2].gameObject.activeSelf);
	}

	[Theory]
	[InlineData ("1", "Textures/Menues Assets/Trophy Room/Cups/1")]
	[InlineData ("3", "Textures/Menues Assets/Trophy Room/Cups/3")]
	[InlineData ("4", "Textures/Decorations/null")]
	[InlineData ("0", "Textures/Decorations/null")]
	public void CupAndShadowShowOnlyForThePodium (string best, string cup)
	{
		// Best positions 1 and 3 show their cup and the shadow. Positions 4 and 0 show the null
		// sprite for both.
		PlayerPrefs.SetString ("Circuit2BestPosition", best);
		CupShelve shelf = JobTests.Shelf (2);
		Run (0.02f);
		Assert.Equal (cup, shelf.Cup.sprite.name);
		Assert.Equal (cup.Contains ("Cups") ? "Textures/FX/Shadow" : "Textures/Decorations/null", shelf.Shadow.sprite.name);
	}
}
