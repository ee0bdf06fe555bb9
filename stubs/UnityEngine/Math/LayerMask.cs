// Stand-in for UnityEngine.LayerMask (Unity's engine can't be had here): the members the game calls, with Unity's semantics.
// Unity's built-in layer names are known; the game's own layers were project settings, which are not here, so a
// name the code asks for first takes the next free user layer (8 to 31), as the project had it defined.
namespace UnityEngine
{
	public struct LayerMask
	{
		// index = layer
		static readonly string[] s_LayerNames = new string[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
		static int s_nNextUserLayer = 8;

		int m_nMask;

		public int value { get { return m_nMask; } set { m_nMask = value; } }

		public static implicit operator int(LayerMask mask)
		{
			return mask.m_nMask;
		}

		// -1 for an empty name, or when the 32 layers are taken.
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
			{
				return -1;
			}
			for (int i = 0; i < s_LayerNames.Length; i++)
			{
				if (s_LayerNames[i] == layerName)
				{
					return i;
				}
			}
			if (s_nNextUserLayer >= s_LayerNames.Length)
			{
				return -1;
			}
			s_LayerNames[s_nNextUserLayer] = layerName;
			return s_nNextUserLayer++;
		}

	}
}
