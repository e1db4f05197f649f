// Stand-in for the Unity engine: box colliders, contacts and rays. Not the engine's own code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// An axis-aligned box of the given size, centred on its transform.
	/// </summary>
	public class Collider : Component
	{
		public Vector3 size = Vector3.one;
		public bool isTrigger;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public GameObject gameObject;
		public ContactPoint[] contacts;
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray (Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		/// <summary>
		/// Where the hit lies across the box in x and z, from 0 to 1.
		/// </summary>
		public Vector2 textureCoord;
	}

	/// <summary>
	/// A layer name gets the next free number the first time it is asked for.
	/// </summary>
	public static class LayerMask
	{
		static List<string> names = new List<string> { "Default" };

		public static int NameToLayer (string layerName)
		{
			if (!names.Contains (layerName))
				names.Add (layerName);
			return names.IndexOf (layerName);
		}

		public static int GetMask (params string[] layerNames)
		{
			int mask = 0;
			foreach (string layerName in layerNames)
				mask |= 1 << NameToLayer (layerName);
			return mask;
		}
	}

	public static class Physics
	{
		internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)> ();

		/// <summary>
		/// A ray that starts inside a box does not hit it.
		/// </summary>
		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit ();

			foreach (Collider c in Object.FindObjectsOfType<Collider> ()) {
				if ((layerMask & 1 << c.gameObject.layer) == 0)
					continue;

				Vector3 low = c.transform.position - c.size / 2;
				float near = float.NegativeInfinity, far = maxDistance;

				for (int k = 0; k < 3; k++) {
					float t1 = (low [k] - ray.origin [k]) / ray.direction [k], t2 = (low [k] + c.size [k] - ray.origin [k]) / ray.direction [k];
					near = Math.Max (near, Math.Min (t1, t2));
					far = Math.Min (far, Math.Max (t1, t2));
				}

				if (near >= 0 && near <= far) {
					Vector3 point = ray.origin + ray.direction * near;
					maxDistance = near;
					hitInfo.collider = c;
					hitInfo.textureCoord = new Vector2 ((point.x - low.x) / c.size.x, (point.z - low.z) / c.size.z);
				}
			}
			return hitInfo.collider != null;
		}

		/// <summary>
		/// Pairs that begin to overlap send OnTriggerEnter when either is a trigger, else
		/// OnCollisionEnter, then OnCollisionStay while they stay. A pair with no Rigidbody sends
		/// nothing.
		/// </summary>
		internal static void Step ()
		{
			Collider[] all = Object.FindObjectsOfType<Collider> ();
			var now = new HashSet<(Collider, Collider)> ();

			for (int i = 0; i < all.Length; i++) {
				for (int j = i + 1; j < all.Length; j++) {
					Collider a = all [i], b = all [j];
					Vector3 low = Vector3.Max (a.transform.position - a.size / 2, b.transform.position - b.size / 2);
					Vector3 high = Vector3.Min (a.transform.position + a.size / 2, b.transform.position + b.size / 2);

					if (a.rigidbody == null && b.rigidbody == null || low.x >= high.x || low.y >= high.y || low.z >= high.z)
						continue;

					now.Add ((a, b));

					if (a.isTrigger || b.isTrigger) {
						if (!touching.Contains ((a, b))) {
							Engine.SendToAll (a.gameObject, "OnTriggerEnter", b);
							Engine.SendToAll (b.gameObject, "OnTriggerEnter", a);
						}
					} else {
						string message = touching.Contains ((a, b)) ? "OnCollisionStay" : "OnCollisionEnter";
						var contacts = new[] { new ContactPoint { point = (low + high) / 2 } };
						Engine.SendToAll (a.gameObject, message, new Collision { gameObject = b.gameObject, contacts = contacts });
						Engine.SendToAll (b.gameObject, message, new Collision { gameObject = a.gameObject, contacts = contacts });
					}
				}
			}
			touching = now;
		}
	}
}
