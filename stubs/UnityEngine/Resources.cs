// Stand-in for UnityEngine.Resources (Unity's engine can't be had here): what the host registered under a path,
// else, for art (textures, sounds, sprites, materials, fonts), a blank placeholder; a missing prefab is null.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_Registered = new Dictionary<string, Object>();
		static readonly Dictionary<string, Object> s_Placeholders = new Dictionary<string, Object>();

		static readonly Type[] s_ArtTypes = { typeof(Texture2D), typeof(Texture), typeof(AudioClip), typeof(Sprite), typeof(Material), typeof(Font) };

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset;
			if (s_Registered.TryGetValue(path, out asset) && asset != null && systemTypeInstance.IsInstanceOfType(asset))
			{
				return asset;
			}
			if (!s_ArtTypes.Contains(systemTypeInstance))
			{
				return null;
			}
			string strKey = systemTypeInstance.Name + ":" + path;
			if (!s_Placeholders.TryGetValue(strKey, out asset) || asset == null)
			{
				Type t = systemTypeInstance == typeof(Texture) ? typeof(Texture2D) : systemTypeInstance;
				asset = (Object)Activator.CreateInstance(t, true);
				asset.name = path.Substring(path.LastIndexOf('/') + 1);
				s_Placeholders[strKey] = asset;
			}
			return asset;
		}

		// Registered assets below the folder; art there is not known, so no placeholder is made.
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string strFolder = path.TrimEnd('/') + "/";
			return s_Registered.Where(p => p.Key == path || p.Key.StartsWith(strFolder)).Select(p => p.Value).OfType<T>().ToArray();
		}

		/// <summary>
		/// Lists components and objects of the scene plus registered assets. Placeholders made by
		/// Load are left out, though Unity's list takes in every loaded asset of the type.
		/// </summary>
		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (GameObject go in EngineLoop.SceneObjects())
			{
				list.AddRange(go.m_Components.OfType<T>().Where(co => !co.m_bDestroyed));
				if (go is T)
				{
					list.Add(go as T);
				}
			}
			list.AddRange(s_Registered.Values.OfType<T>().Where(o => o != null));
			return list.ToArray();
		}

		public static Object GetBuiltinResource(Type type, string path)
		{
			return Load(path, type);
		}

		/// <summary>
		/// Does nothing here. Unity frees the asset's memory and reloads it on its next use.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload)
		{
		}

		/// <summary>
		/// Frees nothing and comes back already done at full progress. Unity's unload runs over
		/// later frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation(null);
			op.m_fProgress = 1f;
			op.m_bDone = true;
			return op;
		}
	}
}
