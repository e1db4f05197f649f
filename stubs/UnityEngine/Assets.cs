// Stand-in for the Unity engine: sound, rendering, particles, the camera and the script attributes.
// Nothing is drawn or heard; each keeps the state that the scripts set and read. Not the engine's
// own code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	public class Sprite : Object
	{
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		readonly int width, height;
		readonly Color[] pixels;

		public Texture2D (int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public void SetPixel (int x, int y, Color color)
		{
			pixels [y * width + x] = color;
		}

		/// <summary>
		/// Blends the four texels around (u, v), clamped at the edges. Between texels of one colour
		/// it gives that colour exactly.
		/// </summary>
		public Color GetPixelBilinear (float u, float v)
		{
			float x = u * width - 0.5f, y = v * height - 0.5f;
			int x0 = (int)Math.Floor (x), y0 = (int)Math.Floor (y);
			float tx = x - x0, ty = y - y0;
			return Lerp (Lerp (Texel (x0, y0), Texel (x0 + 1, y0), tx), Lerp (Texel (x0, y0 + 1), Texel (x0 + 1, y0 + 1), tx), ty);
		}

		Color Texel (int x, int y)
		{
			return pixels [Math.Clamp (y, 0, height - 1) * width + Math.Clamp (x, 0, width - 1)];
		}

		static Color Lerp (Color a, Color b, float t)
		{
			return new Color (a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] materials = { new Material () };
		public string sortingLayerName = "Default";
		public int sortingOrder;

		public Material material {
			get { return materials [0]; }
			set { materials [0] = value; }
		}

		public Material sharedMaterial {
			get { return material; }
			set { material = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = new Color (1, 1, 1);
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop, mute, playOnAwake = true;

		/// <summary>
		/// A clip plays until it is stopped or paused.
		/// </summary>
		public bool isPlaying { get; private set; }

		void Awake ()
		{
			if (playOnAwake && clip != null)
				Play ();
		}

		public void Play ()
		{
			isPlaying = true;
		}

		public void Stop ()
		{
			isPlaying = false;
		}

		public void Pause ()
		{
			isPlaying = false;
		}

		/// <summary>
		/// Plays the clip on a new object of its own, so it outlives the caller.
		/// </summary>
		public static void PlayClipAtPoint (AudioClip clip, Vector3 position, float volume)
		{
			AudioSource source = new GameObject ("One shot audio").AddComponent<AudioSource> ();
			source.transform.position = position;
			source.clip = clip;
			source.volume = volume;
			source.Play ();
		}
	}

	/// <summary>
	/// Plays on awake; one that does not loop stops after its duration.
	/// </summary>
	public class ParticleSystem : Component
	{
		public float duration = 5;
		public bool loop = true, playOnAwake = true;
		float elapsed;

		public bool isPlaying { get; private set; }

		void Awake ()
		{
			if (playOnAwake)
				Play ();
		}

		void Update ()
		{
			elapsed += Time.deltaTime;
			if (!loop && elapsed >= duration)
				isPlaying = false;
		}

		public void Play ()
		{
			if (!isPlaying)
				elapsed = 0;
			isPlaying = true;
		}

		public void Stop ()
		{
			isPlaying = false;
		}

		public bool IsAlive ()
		{
			return isPlaying;
		}
	}

	/// <summary>
	/// The main camera is the first enabled camera tagged "MainCamera".
	/// </summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		public static Camera main {
			get { return Array.Find (Object.FindObjectsOfType<Camera> (), c => c.enabled && c.CompareTag ("MainCamera")); }
		}
	}

	public class Canvas : Behaviour
	{
	}

	public class CanvasGroup : Component
	{
		public bool interactable = true;
	}

	public class Animator : Behaviour
	{
		Dictionary<string, bool> bools = new Dictionary<string, bool> ();

		public void SetBool (string name, bool value)
		{
			bools [name] = value;
		}

		public bool GetBool (string name)
		{
			return bools.TryGetValue (name, out bool value) && value;
		}
	}

	public class HideInInspector : Attribute
	{
	}

	public class RangeAttribute : Attribute
	{
		public RangeAttribute (float min, float max)
		{
		}
	}

	/// <summary>
	/// AddComponent adds the required component first when the object lacks it.
	/// </summary>
	public class RequireComponent : Attribute
	{
		public readonly Type type;

		public RequireComponent (Type type)
		{
			this.type = type;
		}
	}
}
