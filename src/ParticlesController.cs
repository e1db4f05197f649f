using UnityEngine;

/// <summary>
/// The ground particle materials, one for each surface, loaded once.
/// </summary>
public static class ParticlesController
{
	private const string root = "Materials/Particles/";

	public static readonly Material GroundSmokeParticle = Resources.Load<Material> (root + "GroundSmokeParticle");
	public static readonly Material GroundSandParticle = Resources.Load<Material> (root + "GroundSandParticle");
	public static readonly Material GroundLowWaterParticle = Resources.Load<Material> (root + "GroundLowWaterParticle");
	public static readonly Material GroundDirtParticle = Resources.Load<Material> (root + "GroundDirtParticle");
	public static readonly Material GroundGrassParticle = Resources.Load<Material> (root + "GroundGrassParticle");
	public static readonly Material GroundDeepWaterParticle = Resources.Load<Material> (root + "GroundDeepWaterParticle");
}
