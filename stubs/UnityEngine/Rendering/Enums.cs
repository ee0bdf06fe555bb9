// Stand-ins for Unity's rendering enums (Unity's engine can't be had here): the values the game names, with
// Unity's numbers, plus the defaults the stand-in starts from.
namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	public enum TextAlignment
	{
		Left,
		Center,
		Right
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Default = 7
	}

	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1
	}

	public enum TextureFormat
	{
		ARGB32 = 5
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1
	}

	[System.Flags]
	public enum MaterialGlobalIlluminationFlags
	{
		None = 0,
		EmissiveIsBlack = 4
	}

	public enum LightShadows
	{
		None = 0
	}
}

namespace UnityEngine.Rendering
{
	public enum AmbientMode
	{
		Skybox = 0,
		Flat = 3
	}

	public enum ShadowCastingMode
	{
		Off = 0,
		On = 1
	}

	public enum IndexFormat
	{
		UInt16 = 0,
		UInt32 = 1
	}
}
