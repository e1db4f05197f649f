using UnityEngine;

/// <summary>
/// Sits on the kart's "KartPlane" child beside its Renderer, whose material 0 shows the body, 1
/// the animation and 2 to 5 the upgrade layers. Each texture set holds the views of the kart going
/// round it, 0 being the view from behind and the next ones seen more and more from its left.
/// </summary>
public class UpdateKartSpriteBasedOnPosition : MonoBehaviour
{
	public Texture[] textures;
	public Texture[] texturesAnim;
	public Texture[] texturesUpgrades0;
	public Texture[] texturesUpgrades1;
	public Texture[] texturesUpgrades2;
	public Texture[] texturesUpgrades3;
	public bool Enabled = true;
	private int shown = -1;

	/// <summary>
	/// The view is set only when it changes, so frames set by others stay until the camera moves
	/// round the kart.
	/// </summary>
	private void Update ()
	{
		if (!Enabled)
			return;

		Transform kart = transform.parent;
		Vector3 toCamera = Camera.main.transform.position - kart.position;
		toCamera.y = 0;

		float angle = Vector3.Angle (-kart.forward, toCamera);

		if (Vector3.Dot (toCamera, kart.right) > 0)
			angle = 360f - angle;

		int view = (int)(angle * textures.Length / 360f + 0.5f) % textures.Length;

		if (view != shown)
			setSprite (view);
	}

	public void setSprite (int i)
	{
		shown = i;
		Material[] materials = renderer.materials;
		materials [0].mainTexture = textures [i];

		Texture[][] upgrades = { texturesUpgrades0, texturesUpgrades1, texturesUpgrades2, texturesUpgrades3 };

		for (int u = 0; u < upgrades.Length; u++) {
			if (upgrades [u] != null && upgrades [u].Length > i && materials.Length > u + 2)
				materials [u + 2].mainTexture = upgrades [u] [i];
		}
	}
}
