/*
 * AI kart that steers toward a randomly offset point on its next waypoint and eases off when near
 * it. It takes its speed stats from its upgrade level and coasts to a stop after finishing the
 * race.
 */
using UnityEngine;

public class KartAI : Kart
{
	public bool InMainMenu;
	//Variables relacionadas con el movimiento
	private TrackLapTrigger target;
	private float DistanceToBrake;
	//Variables relacionadas con la IA
	public Vector2 TargetOffsetRange = new Vector2 (-3.5f, 3.5f);
	private Vector3 looAt;

	private void Awake ()
	{
		MaxSpeed = UpgradesController.GetMaxSpeed (UpgradeLevel);
		KartAcceleration = UpgradesController.GetAcceleration (UpgradeLevel);
		BaseAwake ();
	}

	private void Start ()
	{
		target = FindObjectOfType<StartFinishWaypoint> ();

		Drag = 0.5f;
		setNext (target);

		DistanceToBrake = UnityEngine.Random.Range (1.5f, 5f);

		UpdateUpgrades ();
	}

	private void Update ()
	{
		if (paused)
			return;

		BaseUpdate ();

		// Within the random braking distance and above 90% of MaxSpeed, speed drops by Drag on
		// each frame, not scaled by time.
		if (Vector3.Distance (transform.position, looAt) < DistanceToBrake) {
			if (CurrentSpeed >= MaxSpeed * 0.9f) {
				CurrentSpeed -= Drag;
			}
		}

		looAt.y = transform.position.y;

		if (!BananaPowerUp)
			transform.LookAt (looAt);

		//Race Ending
		if (!InMainMenu && RC.laps + 1 == laps) {
			// BaseUpdate returns early once the kart is disabled, so this branch moves the kart
			// itself while slowing it at 8 per second.
			isEnabled = false;

			if (CurrentSpeed > 0) {
				CurrentSpeed -= 8 * Time.deltaTime;
			} else {
				CurrentSpeed = 0f;
			}

			transform.Translate (Vector3.forward * Time.deltaTime * CurrentSpeed);
		}
	}

	public void AddWayPoints (TrackLapTrigger wp)
	{
		setNext (wp.next);

		BaseAddWayPoints (wp);
	}

	/// <summary>
	/// The aim point lies on the waypoint's own forward axis, shifted by a random amount within
	/// TargetOffsetRange, which spreads karts across the track.
	/// </summary>
	public void setNext (TrackLapTrigger next)
	{
		target = next;

		float randomOffsetDistance = Random.Range (TargetOffsetRange.x, TargetOffsetRange.y);
		Vector3 offsetVector = target.transform.rotation * Vector3.forward;
		looAt = target.transform.position + offsetVector * randomOffsetDistance;
	}


	public void SetColor (Color color)
	{
		GetComponentInChildren<BillboardSprite> ().SetColor (color);
	}
}
