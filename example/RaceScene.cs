using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does what the engine does on loading a race scene: makes the scene's objects inactive, sets
/// their inspector values and switches them on. The track is a ring of waypoints round (-40, 0, 0)
/// whose waypoint "0", the start and finish, stands at the origin; the karts start just behind it,
/// facing +z, and race round it turning left.
/// </summary>
public class RaceScene
{
	public const float Radius = 40f;
	public const int WaypointCount = 8;
	public RaceController Race;
	public KartPlayer Player;
	public KartAI[] Enemies;
	public Renderer Ground;
	public PowerBox[] Boxes;
	public TrackLapTrigger[] Waypoints = new TrackLapTrigger[WaypointCount];
	static List<GameObject> roots = new List<GameObject> ();

	public static RaceScene Build (int laps)
	{
		var scene = new RaceScene ();
		roots.Clear ();

		GameObject ground = Make ("Ground", null, new Vector3 (-Radius, 0, 0), typeof (Collider), typeof (MeshRenderer));
		ground.layer = LayerMask.NameToLayer ("TrackColor");
		Box (ground, new Vector3 (100, 0.2f, 100), true);
		scene.Ground = ground.GetComponent<Renderer> ();
		scene.Ground.material.mainTexture = Paint ();

		for (int i = 0; i < WaypointCount; i++) {
			float angle = i * 360f / WaypointCount;
			GameObject waypoint = Make (i.ToString (), null, OnRing (angle, 0), typeof (Collider), i == 0 ? typeof (StartFinishWaypoint) : typeof (TrackLapTrigger));
			// The forward axis points across the road, along which AI karts spread their aim.
			waypoint.transform.rotation = Quaternion.Euler (0, 90 - angle, 0);
			Box (waypoint, new Vector3 (9, 3, 9), true);
			scene.Waypoints [i] = waypoint.GetComponent<TrackLapTrigger> ();
		}

		for (int i = 0; i < WaypointCount; i++)
			scene.Waypoints [i].next = scene.Waypoints [(i + 1) % WaypointCount];

		scene.Race = Make ("RaceController", null, Vector3.zero, typeof (RaceController)).GetComponent<RaceController> ();
		scene.Race.laps = laps;

		GameObject hud = Make ("HUD", null, Vector3.zero, typeof (Canvas));
		Sprite[] icons = Sprites ("Icon", 4);
		var roulette = Make ("PowerUpRoulette", hud.transform, Vector3.zero, typeof (Image), typeof (PowerUpRandomGUI)).GetComponent<PowerUpRandomGUI> ();
		roulette.PowerUpsSprites = icons;
		var shootButton = Make ("ShootButton", hud.transform, Vector3.zero, typeof (Image), typeof (Button)).GetComponent<Button> ();
		shootButton.image = shootButton.GetComponent<Image> ();

		scene.Player = MakeKart<KartPlayer> ("Player", "Player", new Vector3 (0, 0.5f, -7));
		scene.Player.ShootButton = shootButton;
		scene.Player.ShootButtonDisabledSprite = new Sprite { name = "ShootDisabled" };
		scene.Player.CrashStars = Prefab (Particles ("CrashStars", typeof (AudioSource)));
		Make ("Main Camera", scene.Player.transform, new Vector3 (0, 2, -4), typeof (Camera)).tag = "MainCamera";

		scene.Enemies = new[] { MakeKart<KartAI> ("Enemy 1", "Enemies", new Vector3 (-3, 0.5f, -7)), MakeKart<KartAI> ("Enemy 2", "Enemies", new Vector3 (3, 0.5f, -7)) };
		scene.Enemies [1].UpgradeLevel = 1;

		foreach (KartAI enemy in scene.Enemies)
			Make ("Billboard", enemy.transform, new Vector3 (0, 1.5f, 0), typeof (SpriteRenderer), typeof (BillboardSprite));

		GameObject banana = Prefab (Make ("Banana", null, Vector3.zero, typeof (Collider), typeof (AudioSource), typeof (SpriteRenderer), typeof (Banana)));
		Box (banana, new Vector3 (0.3f, 0.3f, 0.3f), true);
		GameObject rocket = Prefab (Make ("Rocket", null, Vector3.zero, typeof (Collider), typeof (AudioSource), typeof (Rocket)));
		Box (rocket, new Vector3 (0.5f, 0.5f, 0.5f), true);
		rocket.GetComponent<Rocket> ().EffectBananaPowerUp = banana.transform;
		rocket.GetComponent<Rocket> ().EffectStars = Prefab (Particles ("Stars", typeof (ParticleSortLayerScript))).transform;
		Transform[] powerUps = { rocket.transform, banana.transform, Prefab (Make ("Shield", null, Vector3.zero)).transform, Prefab (Make ("Speed", null, Vector3.zero)).transform };

		scene.Boxes = new PowerBox[4];

		for (int i = 0; i < scene.Boxes.Length; i++) {
			GameObject box = Make ("PowerBox " + i, null, OnRing (67.5f + i * 90, 3), typeof (Collider), typeof (AudioSource), typeof (MeshRenderer), typeof (PowerBox));
			Box (box, new Vector3 (6, 2, 6), true);
			PowerBox powerBox = scene.Boxes [i] = box.GetComponent<PowerBox> ();
			powerBox.Renderer = box.GetComponent<MeshRenderer> ();
			powerBox.Shadow = Make ("Shadow", box.transform, Vector3.zero).transform;
			powerBox.PowerUps = powerUps;
			powerBox.powerUpRandomGUI = roulette;
			powerBox.ShootButtonUI = shootButton;
			powerBox.ShootButtonSprites = icons;
			powerBox.ShootButtonTouchedSprites = Sprites ("Touched", 4);
		}

		// The race controller is switched on after the waypoints it gathers and before the karts
		// that look for it.
		foreach (GameObject root in roots)
			root.SetActive (true);

		scene.Enemies [0].SetColor (new Color (1, 0, 0));
		scene.Enemies [1].SetColor (new Color (0, 0, 1));
		return scene;
	}

	static GameObject Make (string name, Transform parent, Vector3 localPosition, params System.Type[] components)
	{
		var go = new GameObject (name);

		if (parent == null) {
			go.SetActive (false);
			roots.Add (go);
		}

		go.transform.parent = parent;
		go.transform.localPosition = localPosition;

		foreach (System.Type type in components)
			go.AddComponent (type);
		return go;
	}

	/// <summary>
	/// A prefab stays inactive; copies of it are made active.
	/// </summary>
	static GameObject Prefab (GameObject go)
	{
		roots.Remove (go);
		return go;
	}

	static T MakeKart<T> (string name, string tag, Vector3 position) where T : Kart
	{
		GameObject go = Make (name, null, position, typeof (Rigidbody), typeof (Collider));
		go.tag = tag;
		T kart = go.AddComponent<T> ();
		kart.Particles = Make ("Particles", go.transform, Vector3.zero, typeof (ParticleSystem), typeof (Renderer)).GetComponent<ParticleSystem> ();

		GameObject plane = Make ("KartPlane", go.transform, Vector3.zero, typeof (MeshRenderer), typeof (UpdateKartSpriteBasedOnPosition));
		kart.ren = plane.GetComponent<Renderer> ();
		kart.ren.materials = Enumerable.Range (0, 6).Select (i => new Material ()).ToArray ();
		kart.UKSBOP = plane.GetComponent<UpdateKartSpriteBasedOnPosition> ();
		kart.UKSBOP.textures = Textures (name + " view", 12);
		kart.UKSBOP.texturesAnim = Textures (name + " frame", 9);
		kart.UKSBOP.texturesUpgrades0 = Textures (name + " upgrade 0 view", 12);
		kart.UKSBOP.texturesUpgrades1 = Textures (name + " upgrade 1 view", 12);
		Make ("Shield", plane.transform, Vector3.zero, typeof (MeshRenderer)).SetActive (false);
		return kart;
	}

	static GameObject Particles (string name, params System.Type[] more)
	{
		GameObject go = Make (name, null, Vector3.zero, more.Concat (new[] { typeof (ParticleSystem), typeof (Renderer), typeof (ParticleSystemAutoDestroy) }).ToArray ());
		go.GetComponent<ParticleSystem> ().loop = false;
		go.GetComponent<ParticleSystem> ().duration = 1;
		return go;
	}

	static void Box (GameObject go, Vector3 size, bool isTrigger)
	{
		go.GetComponent<Collider> ().size = size;
		go.GetComponent<Collider> ().isTrigger = isTrigger;
	}

	static Vector3 OnRing (float degrees, float inward)
	{
		double a = degrees * System.Math.PI / 180;
		return new Vector3 ((float)((Radius - inward) * System.Math.Cos (a) - Radius), 0, (float)((Radius - inward) * System.Math.Sin (a)));
	}

	/// <summary>
	/// One texel a unit: white road 12 wide on green grass, black dirt on the inner half of the
	/// road past waypoint 2 and a strip of cyan low water across it before waypoint 4.
	/// </summary>
	static Texture2D Paint ()
	{
		var texture = new Texture2D (100, 100);

		for (int i = 0; i < 100; i++) {
			for (int j = 0; j < 100; j++) {
				float x = i - 49.5f, z = j - 49.5f, d = (float)System.Math.Sqrt (x * x + z * z);
				double angle = System.Math.Atan2 (z, x) * 180 / System.Math.PI;
				Color colour = System.Math.Abs (d - Radius) >= 6 ? new Color (0, 1, 0) : new Color (1, 1, 1);

				if (System.Math.Abs (d - Radius) < 6 && angle > 95 && angle < 115 && d < Radius)
					colour = new Color (0, 0, 0);
				else if (System.Math.Abs (d - Radius) < 6 && angle > 165 && angle < 172)
					colour = new Color (0, 1, 1);
				texture.SetPixel (i, j, colour);
			}
		}
		return texture;
	}

	static Texture[] Textures (string name, int count)
	{
		return Enumerable.Range (0, count).Select (i => new Texture { name = name + " " + i }).ToArray ();
	}

	static Sprite[] Sprites (string name, int count)
	{
		return Enumerable.Range (0, count).Select (i => new Sprite { name = name + " " + i }).ToArray ();
	}
}
