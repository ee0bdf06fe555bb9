// Stand-in for UnityEngine.ParticleSystemRenderer (Unity's engine can't be had here): the renderer that a
// ParticleSystem brings with it; it draws nothing, its material is kept.
namespace UnityEngine
{
	public sealed class ParticleSystemRenderer : Renderer
	{
	}
}
