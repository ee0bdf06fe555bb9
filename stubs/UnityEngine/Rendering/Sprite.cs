// Stand-in for UnityEngine.Sprite (Unity's engine can't be had here): the game only passes sprites around and reads
// their name; Resources.Load makes blank ones.
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		Sprite()
		{
		}
	}
}
