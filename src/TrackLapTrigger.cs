/*
 * Numbered checkpoint that records itself on karts entering it, reaching AI karts through their
 * parent and the player directly.
 */
using UnityEngine;

public class TrackLapTrigger : MonoBehaviour
{
	public TrackLapTrigger next;
	private Vector3 position;
	public int Number;

	protected virtual void Start ()
	{
		// The number comes from the GameObject name, which must be an integer or int.Parse throws.
		Number = int.Parse (name);
		position = gameObject.transform.position;
	}

	/// <summary>
	/// Lets subclasses run this private trigger handler.
	/// </summary>
	protected void TriggerEvent (Collider other)
	{
		OnTriggerEnter (other);
	}

	private void OnTriggerEnter (Collider other)
	{
		if (other.tag.Contains ("Enemies")) {
			other.gameObject.GetComponentInParent<KartAI> ().AddWayPoints (this);
		} else if (other.tag.Contains ("Player")) {
			other.gameObject.GetComponent<KartPlayer> ().AddWayPoints (this);
		}
	}

	public Vector3 GetTranformPosition ()
	{
		return position;
	}
}
