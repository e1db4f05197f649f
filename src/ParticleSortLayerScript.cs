/*
 * Puts this particle system on the "ParticleLayer" sorting layer at order 3.
 */
using UnityEngine;

public class ParticleSortLayerScript : MonoBehaviour
{
	void Start ()
	{
		particleSystem.renderer.sortingLayerName = "ParticleLayer";
		particleSystem.renderer.sortingOrder = 3;
	}
}
