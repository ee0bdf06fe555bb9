// Stand-in for UnityEngine.Particle (the legacy particle of ParticleEmitter; Unity's engine can't be had here).
namespace UnityEngine
{
	public struct Particle
	{
		/// <summary>
		/// Only position here; Unity's legacy particle also has velocity, size and color.
		/// </summary>
		public Vector3 position { get; set; }
	}
}
