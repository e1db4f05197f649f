using UnityEngine;

public class BillboardSprite : MonoBehaviour
{
	public void SetColor (Color color)
	{
		GetComponent<SpriteRenderer> ().color = color;
	}
}
