// Stand-in for the Unity engine's UI: images and buttons keep the sprites set on them. Not the
// engine's own code.
namespace UnityEngine.UI
{
	public class Image : MonoBehaviour
	{
		public Sprite sprite;
	}

	public class Button : MonoBehaviour
	{
		public Image image;
		public SpriteState spriteState;
	}

	public struct SpriteState
	{
		public Sprite pressedSprite;
	}
}
