// Stand-in for UnityEngine.ParticleSystemSimulationSpace (Unity's engine can't be had here): Unity's values.
namespace UnityEngine
{
	public enum ParticleSystemSimulationSpace
	{
		Local = 0,
		World = 1
	}
}
