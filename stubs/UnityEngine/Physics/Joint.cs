// Stand-in for UnityEngine.Joint (Unity's engine can't be had here): state only, no dynamics.
namespace UnityEngine
{
	public class Joint : Component
	{
		public Rigidbody connectedBody { get; set; }
	}
}
