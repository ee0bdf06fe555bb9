// Stand-in for UnityEngine.Shader (Unity's engine can't be had here): a name and the global keywords and vectors,
// kept as state; nothing is compiled or drawn. No shader asset exists here, so Find knows every name.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		static readonly HashSet<string> s_GlobalKeywords = new HashSet<string>();
		static readonly Dictionary<string, Vector4> s_GlobalVectors = new Dictionary<string, Vector4>();

		// The queue of an opaque shader; a material reports it until its own renderQueue is set.
		internal int m_nRenderQueue = 2000;

		Shader()
		{
		}

		internal static Shader Find(string name)
		{
			Shader shader;
			if (!s_Shaders.TryGetValue(name, out shader) || shader == null)
			{
				shader = new Shader();
				shader.name = name;
				s_Shaders[name] = shader;
			}
			return shader;
		}

		public static void EnableKeyword(string keyword)
		{
			s_GlobalKeywords.Add(keyword);
		}

		public static void DisableKeyword(string keyword)
		{
			s_GlobalKeywords.Remove(keyword);
		}

		public static void SetGlobalVector(string name, Vector4 value)
		{
			s_GlobalVectors[name] = value;
		}

		public static void WarmupAllShaders()
		{
		}

		internal static void ResetGlobals()
		{
			s_GlobalKeywords.Clear();
			s_GlobalVectors.Clear();
		}
	}
}
