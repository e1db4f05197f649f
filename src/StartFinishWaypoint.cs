/*
 * Start-finish line that first runs the shared waypoint handling. A kart that has collected as
 * many waypoints as the RaceController lists is then credited a lap, its list is cleared, and this
 * waypoint is re-added as the first of the new lap. It also records whether the player has crossed
 * it.
 */
using UnityEngine;

public class StartFinishWaypoint : TrackLapTrigger
{
	private RaceController raceController;
	private bool playerWentThroughStart;

	public bool PlayerWentThroughStart {
		get { 
			return playerWentThroughStart; 
		}
	}

	protected override void Start ()
	{
		base.Start ();
		raceController = FindObjectOfType<RaceController> ();
	}

	private void OnTriggerEnter (Collider other)
	{
		TriggerEvent (other);

		KartAI enemyKart = null;
		KartPlayer playerKart = null;

		if (other.tag.Contains ("Enemies")) {
			enemyKart = other.gameObject.GetComponentInParent<KartAI> ();
		}

		if (other.tag.Contains ("Player")) {
			playerWentThroughStart = true;
			playerKart = other.gameObject.GetComponent<KartPlayer> ();
		}

		if (raceController) {
			if (enemyKart != null && enemyKart.WayPoints.Count == raceController.Waypoints.Length) {
				enemyKart.laps += 1;
				enemyKart.WayPoints.Clear ();
				// Re-adding succeeds only if this waypoint's Number is 0.
				enemyKart.AddWayPoints (this);
			} else if (playerKart != null && playerKart.WayPoints.Count == raceController.Waypoints.Length) {
				playerKart.laps += 1;
				playerKart.WayPoints.Clear ();
				playerKart.AddWayPoints (this);
			}
		}
	}
}
