// Stand-ins for UnityEngine.ScriptableObject and TextAsset (Unity's engine can't be had here): data assets.
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}
}
