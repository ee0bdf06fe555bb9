// Stand-in for UnityEngine.MeshRenderer (Unity's engine can't be had here): a Renderer that draws its MeshFilter's
// mesh; all its state is Renderer's.
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
