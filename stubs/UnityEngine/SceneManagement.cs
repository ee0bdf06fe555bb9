// Stand-in for UnityEngine.SceneManagement (Unity's engine can't be had here): scenes are loaded by name at the end
// of the frame; EngineLoop ends the objects not kept by DontDestroyOnLoad and has the host build the named scene.
using UnityEngine;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public struct Scene
	{
		string m_strName;

		internal Scene(string name)
		{
			m_strName = name;
		}

		public string name
		{
			get { return m_strName ?? ""; }
		}
	}

	public static class SceneManager
	{
		internal static Scene s_ActiveScene = new Scene("");

		public static event System.Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene()
		{
			return s_ActiveScene;
		}

		public static void LoadScene(string sceneName)
		{
			LoadScene(sceneName, LoadSceneMode.Single);
		}

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			EngineLoop.RequestScene(sceneName);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			return EngineLoop.RequestSceneAsync(sceneName);
		}

		internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			if (sceneLoaded != null)
			{
				sceneLoaded(scene, mode);
			}
		}
	}
}
