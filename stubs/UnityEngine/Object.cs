// Stand-in for the Unity engine: objects, game objects, components and transforms, as far as the
// game's scripts use them. Not the engine's own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; } = "";

		/// <summary>
		/// A destroyed object equals null and is false, as in the engine.
		/// </summary>
		public static implicit operator bool (Object o)
		{
			return !ReferenceEquals (o, null) && !o.destroyed;
		}

		public static bool operator == (Object a, Object b)
		{
			return a ? (bool)b && ReferenceEquals (a, b) : !b;
		}

		public static bool operator != (Object a, Object b)
		{
			return !(a == b);
		}

		/// <summary>
		/// Takes effect at the end of the step.
		/// </summary>
		public static void Destroy (Object o)
		{
			if (o)
				Engine.doomed.Add (o);
		}

		/// <summary>
		/// Copies a GameObject, or the GameObject of a Component, with its children and components.
		/// References into the copied object point at the copy. The copy is active.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var copies = new Dictionary<Object, Object> ();
			GameObject copy = Copy (source, copies);

			foreach (var pair in copies) {
				if (pair.Key is Component && !(pair.Key is Transform)) {
					for (Type t = pair.Key.GetType (); t != typeof (Component); t = t.BaseType) {
						foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							f.SetValue (pair.Value, Map (f.GetValue (pair.Key), copies));
					}
				}
			}

			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.SetActive (true);
			return original is GameObject ? copy : copies [original];
		}

		static GameObject Copy (GameObject source, Dictionary<Object, Object> copies)
		{
			var copy = new GameObject (source.name) { tag = source.tag, layer = source.layer, active = false };
			copies [source] = copy;
			copies [source.transform] = copy.transform;

			foreach (Component c in source.components.Where (c => !(c is Transform)))
				copies [c] = copy.Attach (c.GetType ());

			foreach (Transform child in source.transform.children) {
				GameObject childCopy = Copy (child.gameObject, copies);
				childCopy.active = child.gameObject.active;
				childCopy.transform.parent = copy.transform;
				childCopy.transform.localPosition = child.localPosition;
				childCopy.transform.localRotation = child.localRotation;
			}
			return copy;
		}

		static object Map (object value, Dictionary<Object, Object> copies)
		{
			if (value is Object o && copies.TryGetValue (o, out Object copy))
				return copy;

			if (value is Array array) {
				array = (Array)array.Clone ();
				for (int i = 0; i < array.Length; i++)
					array.SetValue (Map (array.GetValue (i), copies), i);
				return array;
			}
			return value;
		}

		/// <summary>
		/// Only active objects are found.
		/// </summary>
		public static T[] FindObjectsOfType<T> () where T : Object
		{
			return Engine.objects.Where (g => g.activeInHierarchy).SelectMany (g => g.components.OfType<T> ()).ToArray ();
		}

		public static T FindObjectOfType<T> () where T : Object
		{
			return FindObjectsOfType<T> ().FirstOrDefault ();
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component> ();
		internal bool active = true;
		public string tag = "Untagged";
		public int layer;

		/// <summary>
		/// Joins the scene when made.
		/// </summary>
		public GameObject (string name)
		{
			this.name = name;
			transform = (Transform)Attach (typeof (Transform));
			Engine.objects.Add (this);
		}

		public Transform transform { get; }

		public AudioSource audio {
			get { return GetComponent<AudioSource> (); }
		}

		public bool activeSelf {
			get { return active; }
		}

		public bool activeInHierarchy {
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Switching an object on sends Awake to the components below it that have not had it.
		/// </summary>
		public void SetActive (bool value)
		{
			active = value;
			Engine.Awaken (this);
		}

		internal Component Attach (Type type)
		{
			var c = (Component)Activator.CreateInstance (type, true);
			c.gameObject = this;
			components.Add (c);
			return c;
		}

		public T AddComponent<T> () where T : Component
		{
			return (T)AddComponent (typeof (T));
		}

		public Component AddComponent (Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes (typeof (RequireComponent), true)) {
				if (!components.Any (required.type.IsInstanceOfType))
					AddComponent (required.type);
			}

			Component c = Attach (type);
			Engine.Awaken (this);
			return c;
		}

		public T GetComponent<T> () where T : Component
		{
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T[] GetComponents<T> () where T : Component
		{
			return components.OfType<T> ().ToArray ();
		}

		public T GetComponentInChildren<T> () where T : Component
		{
			return GetComponent<T> () ?? transform.children.Select (c => c.gameObject.GetComponentInChildren<T> ()).FirstOrDefault (c => !ReferenceEquals (c, null));
		}

		public T GetComponentInParent<T> () where T : Component
		{
			return GetComponent<T> () ?? transform.parent?.gameObject.GetComponentInParent<T> ();
		}

		public bool CompareTag (string tag)
		{
			return this.tag == tag;
		}
	}

	public class Component : Object
	{
		internal bool awake, started;

		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public string tag {
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public Rigidbody rigidbody {
			get { return GetComponent<Rigidbody> (); }
		}

		public AudioSource audio {
			get { return GetComponent<AudioSource> (); }
		}

		public Renderer renderer {
			get { return GetComponent<Renderer> (); }
		}

		public ParticleSystem particleSystem {
			get { return GetComponent<ParticleSystem> (); }
		}

		public T GetComponent<T> () where T : Component
		{
			return gameObject.GetComponent<T> ();
		}

		public T[] GetComponents<T> () where T : Component
		{
			return gameObject.GetComponents<T> ();
		}

		public T GetComponentInChildren<T> () where T : Component
		{
			return gameObject.GetComponentInChildren<T> ();
		}

		public T GetComponentInParent<T> () where T : Component
		{
			return gameObject.GetComponentInParent<T> ();
		}

		public bool CompareTag (string tag)
		{
			return gameObject.CompareTag (tag);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// Runs the routine up to its first yield now, then after Update in the steps that follow.
		/// </summary>
		public Coroutine StartCoroutine (IEnumerator routine)
		{
			var coroutine = new Coroutine (this, routine);
			Engine.routines.Add (coroutine);
			coroutine.MoveNext ();
			return coroutine;
		}
	}

	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		internal double resumeAt;

		internal Coroutine (MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		internal void MoveNext ()
		{
			if (routine.MoveNext ())
				resumeAt = Time.now + ((routine.Current as WaitForSeconds)?.seconds ?? 0);
			else
				Engine.routines.Remove (this);
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>
	/// Position and rotation, local to the parent. Scale is not kept.
	/// </summary>
	public sealed class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		Transform parentTransform;
		internal List<Transform> children = new List<Transform> ();

		/// <summary>
		/// A new parent keeps the world position and rotation.
		/// </summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				parentTransform?.children.Remove (this);
				parentTransform = value;
				value?.children.Add (this);
				position = p;
				rotation = r;
			}
		}

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
			set { localPosition = parentTransform == null ? value : Quaternion.Inverse (parentTransform.rotation) * (value - parentTransform.position); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse (parentTransform.rotation) * value; }
		}

		public Vector3 forward {
			get { return rotation * Vector3.forward; }
		}

		public Vector3 up {
			get { return rotation * Vector3.up; }
		}

		public Vector3 right {
			get { return rotation * new Vector3 (1, 0, 0); }
		}

		/// <summary>
		/// Moves along the object's own axes.
		/// </summary>
		public void Translate (Vector3 translation)
		{
			position += rotation * translation;
		}

		/// <summary>
		/// Turns by the given degrees about the object's own axes.
		/// </summary>
		public void Rotate (Vector3 eulerAngles)
		{
			localRotation = localRotation * Quaternion.Euler (eulerAngles);
		}

		public void Rotate (float x, float y, float z)
		{
			Rotate (new Vector3 (x, y, z));
		}

		/// <summary>
		/// Points forward at the target with the world's up kept up.
		/// </summary>
		public void LookAt (Vector3 target)
		{
			Vector3 d = target - position;
			const double degrees = 180 / Math.PI;
			rotation = Quaternion.Euler ((float)(-Math.Atan2 (d.y, Math.Sqrt (d.x * d.x + d.z * d.z)) * degrees), (float)(Math.Atan2 (d.x, d.z) * degrees), 0);
		}

		/// <summary>
		/// Finds a child by name, or by a path such as "a/b"; inactive children are found too.
		/// </summary>
		public Transform Find (string path)
		{
			Transform t = this;

			foreach (string part in path.Split ('/')) {
				t = t.children.Find (c => c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}
	}
}
