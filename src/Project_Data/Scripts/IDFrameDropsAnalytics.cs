/*
 * Looks each frame for shaders, visible renderers and loaded 2D textures that were not found in
 * earlier frames, and logs them when the frame rate fell sharply on that frame. Update turns
 * Time.deltaTime into an FPS value, and RefreshShaderList rebuilds the current collections from
 * the scene. The Compare methods then strip out everything already held in the matching prev
 * collections. Whatever remains is added to prev and logged if the rounded FPS change is below
 * minus _MinFrameDropToLog. The prev collections are never cleared, so anything already recorded
 * is filtered out of later frames.
 */
using UnityEngine;
using System.Collections.Generic;

public class IDFrameDropsAnalytics : MonoBehaviour
{
	/// <summary>
	/// Logging needs the rounded FPS change to be strictly below the negative of this value: with
	/// 1, a drop from 60 to 58 (-2) logs but 60 to 59 (-1) does not.
	/// </summary>
	public int _MinFrameDropToLog = 1;
	public bool _CaptureNewShaders = true;
	public bool _CaptureNewRenderers = true;
	public bool _CaptureNewTextures = true;

	float m_fCurrentFPS;
	float m_fPrevFPS;

	/// <summary>
	/// Current collections are rebuilt every frame and then cut down to items missing from prev;
	/// prev collections are only ever added to. The dictionaries are keyed by GetInstanceID.
	/// </summary>
	List<ShaderData> m_vCurrentShaders = new List<ShaderData>();
	List<ShaderData> m_vPrevShaders = new List<ShaderData>();
	Dictionary<int, RendererData> m_vCurrentRenderers = new Dictionary<int, RendererData>();
	Dictionary<int, RendererData> m_vPrevRenderers = new Dictionary<int, RendererData>();
	Dictionary<int, TextureData> m_vCurrentTextures = new Dictionary<int, TextureData>();
	Dictionary<int, TextureData> m_vPrevTextures = new Dictionary<int, TextureData>();

	int m_nNumVisibleRenderers = 0;

	private class ShaderData
	{
		private int m_nFrame = 0;
		private int m_nFPSChange = 0;
		/// <summary>
		/// Starts at 1 for the constructor's usage; AddUsage adds 1 per extra material slot even
		/// when the GameObject is already listed, so it can exceed m_vUsage.Count.
		/// </summary>
		private int m_nUsage = 1;
		private Shader m_COShader;
		private List<GameObject> m_vUsage = new List<GameObject>();

		public ShaderData(Shader coShader, GameObject goUsage, int nFPSChange)
		{
			m_COShader = coShader;
			m_vUsage.Add(goUsage);
			m_nFrame = Time.frameCount;
			m_nFPSChange = nFPSChange;
		}

		public string Name
		{
			get { return m_COShader.name; }
		}

		public int Usage
		{
			get { return m_nUsage; }
		}

		public Shader Shader
		{
			get { return m_COShader; }
		}

		public bool CompareShader(Shader shader)
		{
			return shader == m_COShader;
		}

		public void AddUsage(GameObject go)
		{
			if (!m_vUsage.Contains(go))
				m_vUsage.Add(go);
			m_nUsage++;
		}
	}

	/// <summary>
	/// Snapshot of one visible renderer: instance ID, hierarchy path and vertex count at capture
	/// time.
	/// </summary>
	private class RendererData
	{
		private string m_strPath;
		private int m_nNumVertises;
		private int m_nInstanceID;
		private int m_nFPSChange = 0;
		private int m_nFrame = 0;

		public RendererData(Renderer pRenderer, int nNumVertises, int nFPSChange)
		{
			Init(pRenderer, nNumVertises, nFPSChange);
		}

		public int InstanceID
		{
			get { return m_nInstanceID; }
		}

		public string Path
		{
			get { return m_strPath; }
		}

		public int Vertises
		{
			get { return m_nNumVertises; }
		}

		public void Init(Renderer pRenderer, int nNumVertises, int nFPSChange)
		{
			m_nInstanceID = pRenderer.GetInstanceID ();
			m_strPath = pRenderer.transform.GetHierarhyPath();
			m_nNumVertises = nNumVertises;
			m_nFPSChange = nFPSChange;
			m_nFrame = Time.frameCount;
		}
	}

	private class TextureData
	{
		private int m_nFPSChange = 0;
		private int m_nFrame = 0;
		private string m_strName;

		public TextureData(Texture pTexture, int nFPSChange)
		{
			Init(pTexture, nFPSChange);
		}

		public string Name
		{
			get { return m_strName; }
		}

		public void Init(Texture pTexture, int nFPSChange)
		{
			m_strName = pTexture.name;
			m_nFPSChange = nFPSChange;
			m_nFrame = Time.frameCount;
		}
	}
	
	void Start()
	{
		// Seeds the previous FPS so the first Update measures its change against this frame
		// instead of 0.
		m_fCurrentFPS = (1.0f / Time.deltaTime);
		m_fPrevFPS = m_fCurrentFPS;
	}

	void Update()
	{
		// A zero delta would divide by zero; such frames are skipped entirely, including the prev
		// FPS update.
		if (Time.deltaTime > 0)
		{
			m_fCurrentFPS = (1.0f / Time.deltaTime);
			// Negative means slower, e.g. 1/0.02 = 50 FPS after a 60 FPS frame gives -10.
			int nDifference = Mathf.RoundToInt (m_fCurrentFPS - m_fPrevFPS);

			m_vCurrentShaders.Clear ();
			m_nNumVisibleRenderers = RefreshShaderList (m_vCurrentShaders, m_vCurrentRenderers, m_vCurrentTextures);

			// Must run before the AddRange below so that only shaders whose name is not yet in
			// prev get appended and logged.
			CompareShaders();
			if (m_vCurrentShaders.Count > 0)
			{
				// Added whether or not the frame dropped, so a shader first seen on a steady frame
				// is never logged later.
				m_vPrevShaders.AddRange (m_vCurrentShaders.ToArray());
				if (nDifference < -_MinFrameDropToLog)
				{
					for (int i=0; i<m_vCurrentShaders.Count; i++)
					{
						Debug.Log (m_vCurrentShaders[i].Name + " FPS[" + nDifference + "] Frame[" + Time.frameCount + "]");
					}
				}
			}

			CompareRenderers ();
			if (m_vCurrentRenderers.Count > 0)
			{
				foreach (int key in m_vCurrentRenderers.Keys)
				{
					if (!m_vPrevRenderers.ContainsKey (key))
					{
						m_vPrevRenderers.Add (key, m_vCurrentRenderers[key]);
						if (nDifference < -_MinFrameDropToLog)
						{
							Debug.Log (m_vCurrentRenderers[key].Path + " FPS[" + nDifference + "] Vertises:" + m_vCurrentRenderers[key].Vertises + " Frame[" + Time.frameCount + "] ");
						}
					}
				}
			}

			CompareTextures();
			if (m_vCurrentTextures.Count > 0)
			{
				foreach (int key in m_vCurrentTextures.Keys)
				{
					if (!m_vPrevTextures.ContainsKey (key))
					{
						m_vPrevTextures.Add (key, m_vCurrentTextures[key]);

						if (nDifference < -_MinFrameDropToLog)
						{
							Debug.Log(m_vCurrentTextures[key].Name + " FPS[" + nDifference + "] Frame[" + Time.frameCount + "] ");
						}
					}
				}
			}

			// Only reached on frames that passed the delta check, so the next difference compares
			// consecutive measured frames.
			m_fPrevFPS = m_fCurrentFPS;
		}
	}

	/// <summary>
	/// Clears and refills the three passed collections from the scene and returns how many visible
	/// non-particle renderers it counted; that count is 0 when renderer and shader capture are both
	/// off.
	/// </summary>
	private int RefreshShaderList(List<ShaderData> vShadersList, Dictionary<int, RendererData> vRendererList, Dictionary<int, TextureData> vTextureList)
	{
		int nVisibleRenderers = 0;
		vShadersList.Clear ();
		vRendererList.Clear();
		vTextureList.Clear();
		
		// Both FPS fields are already set by Update, so this equals Update's difference; it is
		// stored in each new RendererData and TextureData.
		int nDifference = Mathf.RoundToInt (m_fCurrentFPS - m_fPrevFPS);
		
		if (_CaptureNewRenderers || _CaptureNewShaders)
		{
			Renderer[] pRenderers = GetAllSceneObjects<Renderer>();
			for (int i=0; i<pRenderers.Length; i++)
			{
				// Only renderers Unity reports as visible are counted or captured; particle system
				// renderers are left out of both.
				if (pRenderers[i].isVisible && !(pRenderers[i] is ParticleSystemRenderer))
				{
					nVisibleRenderers++;
					if (_CaptureNewRenderers)
					{
						if (!vRendererList.ContainsKey(pRenderers[i].GetInstanceID()))
						{
							vRendererList.Add(pRenderers[i].GetInstanceID(), new RendererData(pRenderers[i], GetNumVerises(pRenderers[i]), nDifference));
						}
					}
					
					if (_CaptureNewShaders)
					{
						AddRenderer (pRenderers [i], vShadersList);
					}
				}
			}
		}
		
		if (_CaptureNewTextures)
		{
			// Textures are not limited to visible ones: every loaded Texture2D that passes the
			// hideFlags filter is captured.
			Texture[] pTextures = GetLoadedAssets<Texture2D> ();
			for (int i=0; i<pTextures.Length; i++)
			{
				if (!vTextureList.ContainsKey (pTextures [i].GetInstanceID ()))
				{
					vTextureList.Add (pTextures [i].GetInstanceID (), new TextureData (pTextures [i], nDifference));
				}
			}
		}

		return nVisibleRenderers;
	}

	/// <summary>
	/// Every shared material slot is passed on; null materials are dropped in AddMaterial, and a
	/// material used in two slots counts twice in Usage.
	/// </summary>
	private void AddRenderer(Renderer coRenderer, List<ShaderData> vShadersList)
	{
		GameObject coGO = coRenderer.gameObject;

		for (int i = 0; i < coRenderer.sharedMaterials.Length; i++)
						AddMaterial (coRenderer.sharedMaterials [i], coGO, vShadersList);
	}

	private void AddMaterial(Material coMaterial, GameObject goUsage, List<ShaderData> vShadersList)
	{
		if (coMaterial != null)
		{
			AddShader(coMaterial.shader, goUsage, vShadersList);
		}
	}

	/// <summary>
	/// Linear search by Shader reference: a match records the extra usage, otherwise a new entry
	/// stores the current rounded FPS change.
	/// </summary>
	private void AddShader(Shader coShader, GameObject goUsage, List<ShaderData> vShadersList)
	{
		if (coShader != null)
		{
			bool bExists = false;
			for (int i=0; i<vShadersList.Count; i++)
			{
				if (vShadersList[i].CompareShader(coShader))
				{
					vShadersList[i].AddUsage(goUsage);
					bExists = true;
					break;
				}
			}

			if (!bExists)
			{
				vShadersList.Add(new ShaderData(coShader, goUsage, Mathf.RoundToInt (m_fCurrentFPS - m_fPrevFPS)));
			}
		}
	}

	/// <summary>
	/// Renderers without a MeshFilter report 0 vertices.
	/// </summary>
	private int GetNumVerises(Renderer pRenderer)
	{
		int nNumVertises = 0;
		MeshFilter pFilter = pRenderer.GetComponent<MeshFilter> ();
		if (pFilter != null)
			nNumVertises = pFilter.sharedMesh.vertexCount;

		return nNumVertises;
	}

	/// <summary>
	/// Matches by name, not reference, and removes at most one current entry per prev entry;
	/// breaking right after RemoveAt also keeps index j from skipping an element.
	/// </summary>
	private void CompareShaders()
	{
		for (int i=0; i<m_vPrevShaders.Count; i++)
		{
			for (int j=0; j<m_vCurrentShaders.Count; j++)
			{
				if (m_vPrevShaders[i].Name == m_vCurrentShaders[j].Name)
				{
					m_vCurrentShaders.RemoveAt(j);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Removing from the current dictionary while enumerating the prev one is allowed because they
	/// are different dictionaries.
	/// </summary>
	private void CompareRenderers()
	{
		foreach (int key in m_vPrevRenderers.Keys)
		{
			if (m_vCurrentRenderers.ContainsKey(key))
				m_vCurrentRenderers.Remove(key);
		}
	}

	private void CompareTextures()
	{
		foreach (int key in m_vPrevTextures.Keys)
		{
			if (m_vCurrentTextures.ContainsKey(key))
				m_vCurrentTextures.Remove(key);
		}
	}

	/// <summary>
	/// FindObjectsOfTypeAll also returns inactive objects and assets. The filter drops only objects
	/// whose hideFlags equal exactly NotEditable or HideAndDontSave, so other flag combinations
	/// pass.
	/// </summary>
	public T[] GetAllSceneObjects<T>() where T : Object
	{
		var result = new List<T>();
		var objs = Resources.FindObjectsOfTypeAll<T>();
		
		for(int i=0; i < objs.Length; i++) {
			if(objs[i].hideFlags == HideFlags.NotEditable || objs[i].hideFlags == HideFlags.HideAndDontSave)
				continue;
			
			result.Add(objs[i]);
		}
		
		return result.ToArray();
	}

	/// <summary>
	/// Same scan as GetAllSceneObjects, but it drops only objects whose hideFlags equal exactly
	/// HideAndDontSave.
	/// </summary>
	public static T[] GetLoadedAssets<T>() where T : UnityEngine.Object
	{
		List<T> result = new List<T>();
		T[] assets = Resources.FindObjectsOfTypeAll<T>();
		
		for (int i=0; i<assets.Length; ++i)
		{
			if (assets[i].hideFlags == HideFlags.HideAndDontSave)
				continue;
			
			result.Add(assets[i]);
		}
		
		return result.ToArray();
	}
}
