// Stand-in for UnityEngine.Light (Unity's engine can't be had here): its shadow setting kept as state, nothing is lit.
namespace UnityEngine
{
	public sealed class Light : Behaviour
	{
		public LightShadows shadows { get; set; }
	}
}
