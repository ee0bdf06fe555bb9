// Stand-ins for Unity's camera enums (Unity's engine can't be had here): the values the game uses, with Unity's numbers.
namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public enum RenderingPath
	{
		UsePlayerSettings = -1,
		Forward = 1
	}

	public enum TransparencySortMode
	{
		Default = 0,
		Orthographic = 2
	}

	[System.Flags]
	public enum DepthTextureMode
	{
		None = 0,
		Depth = 1
	}
}
