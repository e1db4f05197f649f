using UnityEngine;

/// <summary>
/// One in each race scene. The race ends when the player kart's lap counter reaches laps + 1, the
/// same rule KartAI applies to itself.
/// </summary>
public class RaceController : MonoBehaviour
{
	public int laps;
	[HideInInspector]
	public TrackLapTrigger[] Waypoints;
	private Kart[] karts;
	private KartPlayer player;

	private void Awake ()
	{
		// The StartFinishWaypoint is one of them, so a full lap holds Waypoints.Length entries.
		Waypoints = FindObjectsOfType<TrackLapTrigger> ();
	}

	private void Start ()
	{
		karts = FindObjectsOfType<Kart> ();
		player = FindObjectOfType<KartPlayer> ();
	}

	/// <summary>
	/// Karts are ranked with their own CompareTo, leader first, and position 1 is the leader.
	/// </summary>
	private void Update ()
	{
		System.Array.Sort (karts);

		for (int i = 0; i < karts.Length; i++)
			karts [i].position = i + 1;
	}

	public bool IsRaceEnded ()
	{
		return player.laps >= laps + 1;
	}
}
