using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// dotnet run --project example -- [laps] [seed]: builds the race scene, drives the player as a
/// person would and steps the engine until the race has ended and a few seconds more.
/// </summary>
public static class Program
{
	const float DeltaTime = 0.02f;
	const float TimeCap = 900f;

	public static void Main (string[] args)
	{
		int laps = args.Length > 0 ? int.Parse (args [0]) : 1;
		UnityEngine.Random.seed = args.Length > 1 ? int.Parse (args [1]) : 7;

		RaceScene scene = RaceScene.Build (laps);
		Kart[] karts = new Kart[] { scene.Player }.Concat (scene.Enemies).ToArray ();
		var finished = new System.Collections.Generic.List<Kart> ();
		int steering = 0;
		float ended = -1;

		Console.WriteLine ("A race of " + laps + " laps: the player and " + scene.Enemies.Length + " AI karts.");

		for (int step = 1; Time.time < TimeCap && (ended < 0 || Time.time < ended + 5); step++) {
			steering = Steer (scene.Player, steering);

			// The shoot button is tapped as soon as a power-up is held.
			if (scene.Player.PowerUpLoaded)
				scene.Player.Shoot ();

			Engine.Step (DeltaTime);

			finished.AddRange (karts.Where (k => k.laps == laps + 1 && !finished.Contains (k)));

			if (ended < 0 && scene.Race.IsRaceEnded ()) {
				ended = Time.time;
				Console.WriteLine (string.Format ("{0,5:0.0}s  the player has finished: race over", ended));
			}

			if (step % (int)(1 / DeltaTime) == 0)
				Console.WriteLine (string.Format ("{0,5:0}s  ", Time.time) + string.Join (" | ", karts.Select (k => string.Format ("{0}: lap {1} place {2} speed {3,4:0.0} power-up {4}", k.name, k.laps, k.position, k.CurrentSpeed, k.PowerUpLoaded ? k.PowerUp.name : "-"))));
		}

		// Karts that have not finished follow in the places they hold.
		Console.WriteLine ("Finishing order:");
		finished.AddRange (karts.Except (finished).OrderBy (k => k.position));

		for (int i = 0; i < finished.Count; i++)
			Console.WriteLine ((i + 1) + ". " + finished [i].name + (finished [i].laps == laps + 1 ? "" : " (still racing)"));
	}

	/// <summary>
	/// Holds A or D while the waypoint after the last one passed lies more than 5 degrees to that
	/// side. One key is let go a step before the other is pressed, as a thumb moves between them.
	/// </summary>
	static int Steer (KartPlayer player, int steering)
	{
		TrackLapTrigger target = player.WayPoints.Count > 0 ? player.WayPoints [player.WayPoints.Count - 1].next : UnityEngine.Object.FindObjectOfType<StartFinishWaypoint> ();
		Vector3 toTarget = target.transform.position - player.transform.position;
		int wanted = Vector3.Angle (player.transform.forward, toTarget) < 5 ? 0 : Vector3.Dot (toTarget, player.transform.right) < 0 ? -1 : 1;

		if (wanted == steering)
			return steering;

		if (steering != 0) {
			Engine.Release (steering < 0 ? KeyCode.A : KeyCode.D);
			return 0;
		}

		Engine.Press (wanted < 0 ? KeyCode.A : KeyCode.D);
		return wanted;
	}
}
