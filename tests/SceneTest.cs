using UnityEngine;
using Xunit;

// The stand-in holds one scene, so tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty scene with nothing saved.
/// </summary>
public abstract class SceneTest
{
	protected SceneTest ()
	{
		Engine.Clear ();
		Engine.Vibrations = 0;
		Engine.QuitRequested = false;
		PlayerPrefs.DeleteAll ();
		Application.LoadLevel (0);
		UnityEngine.Random.seed = 1;
	}

	/// <summary>
	/// The example's race scene, with only the first few AI karts switched on.
	/// </summary>
	protected static RaceScene Race (int enemies = 0)
	{
		RaceScene scene = RaceScene.Build (1);

		for (int i = 0; i < scene.Enemies.Length; i++)
			scene.Enemies [i].gameObject.SetActive (i < enemies);
		return scene;
	}

	protected static void Run (float seconds, float deltaTime = 0.02f)
	{
		for (int i = 0; i < (int)System.Math.Round (seconds / deltaTime); i++)
			Engine.Step (deltaTime);
	}

	protected static Texture2D Solid (float r, float g, float b)
	{
		var texture = new Texture2D (1, 1);
		texture.SetPixel (0, 0, new Color (r, g, b));
		return texture;
	}

	protected static T Spawned<T> (string name) where T : Component
	{
		return System.Array.Find (Object.FindObjectsOfType<T> (), c => c.name == name);
	}
}
