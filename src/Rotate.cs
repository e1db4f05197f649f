/*
 * Spins the object by speed degrees per frame on each enabled axis. It stops while paused only
 * when CanPause is set.
 */
using UnityEngine;

public class Rotate : Pausable
{
	public float speed;
	public bool rotateOnX;
	public bool rotateOnY;
	public bool rotateOnZ;

	private int rotX;
	private int rotY;
	private int rotZ;

	private void Update ()
	{
		if (!CanPause || (CanPause && !paused)) {
			rotX = rotateOnX ? 1 : 0;
			rotY = rotateOnY ? 1 : 0;
			rotZ = rotateOnZ ? 1 : 0;

			transform.Rotate (speed * rotX, speed * rotY, speed * rotZ);
		}
	}

	public Rotate SetRotationSpeed (float value)
	{
		speed = value;
		return this;
	}

	/// <summary>
	/// Only components exactly equal to 1 enable an axis, so 0.5 does not. Returns this for
	/// chaining.
	/// </summary>
	public Rotate SetRotationAxes (Vector3 axes)
	{
		rotateOnX = axes.x == 1;
		rotateOnY = axes.y == 1;
		rotateOnZ = axes.z == 1;

		return this;
	}
}
