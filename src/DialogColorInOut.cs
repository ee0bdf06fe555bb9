/*
 * Fades the colour of a set of mesh renderers, text meshes, sprites and UI images between two
 * looks. R, G and B each come from their own curve, evaluated at a normalized timer that runs on
 * unscaled time. Init wraps every target in a ColorData entry, which remembers its colour and
 * knows how to write one back. Visible and Update move through the four states and raise the end
 * events. AddGameObject and RemoveGameObject change the target set at runtime, and FindRenderers
 * fills the serialized arrays from the object's children.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class DialogColorInOut : DialogInOut
{
	public Renderer[] _Renderers;
	public TextMesh[] _TextRenderers;
	public SpriteRenderer[] _SpriteRenderers;
	public Image[] _ImageRenderers;

	/// <summary>
	/// Starts fully shown, matching Init setting the timer to the full fade time.
	/// </summary>
	protected EState m_eState = EState.ACTIVE_GLOW;
	public float _FadeInOutTime = 0.25f;
	public string _ColorID = "_Color";
	public AnimationCurve _AnimationR = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
	public AnimationCurve _AnimationG = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
	public AnimationCurve _AnimationB = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
	private float m_fTimer;
	private ColorData[] m_vColorData;
	/// <summary>
	/// Reset to zero on each show and on reaching ACTIVE_GLOW, for use by UpdateActive overrides.
	/// </summary>
	protected float m_fActiveTimer;
	private bool m_bInitPerformed = false;


	#region ColorData
	/// <summary>
	/// Wraps one colour target. Exactly one of the four component fields is set, depending on which
	/// constructor ran, and SetColor picks its write path by that field.
	/// </summary>
	private class ColorData
	{
		private Color m_vColor;

		//TextMesh exclusive
		private TextMesh m_COTextMesh;

		//Renderer
		private Renderer m_CORenderer;

		//sprite renderer exclusive
		private SpriteRenderer m_COSpriteRenderer;

		//UI
		private Image m_COImageRenderer;

		public ColorData(Renderer coRenderer, string strColorID)
		{
			m_CORenderer = coRenderer;
			// Renderers take their starting colour from the material, with the same property
			// fallbacks that writing uses.
			m_vColor = GetMaterialColor(m_CORenderer, strColorID);
		}

		public ColorData(TextMesh coText)
		{
			m_COTextMesh = coText;
			m_vColor = m_COTextMesh.color;
		}

		public ColorData(SpriteRenderer coSprite)
		{
			m_COSpriteRenderer = coSprite;
			m_vColor = m_COSpriteRenderer.color;
		}

		public ColorData(Image coImage)
		{
			m_COImageRenderer = coImage;
			m_vColor = m_COImageRenderer.color;
		}

		public Color Color
		{
			get
			{
				return m_vColor;
			}
			set
			{
				// Only RGB are copied, so the stored alpha survives every blend.
				m_vColor.r = value.r;
				m_vColor.g = value.g;
				m_vColor.b = value.b;
			}
		}

		public TextMesh COTextMesh
		{
			get
			{
				return m_COTextMesh;
			}
		}

		public Renderer CORenderer
		{
			get
			{
				return m_CORenderer;
			}
		}

		public SpriteRenderer COSpriteRenderer
		{
			get
			{
				return m_COSpriteRenderer;
			}
		}

		public Image COImageRenderer
		{
			get
			{
				return m_COImageRenderer;
			}
		}

		public void SetColor(string strColorID, Color vColor)
		{
			// Checks run in field order, and only the first non-null target is written.
			if (m_CORenderer)
			{
				SetMaterialColor(m_CORenderer, vColor, strColorID);
			}
			else if (m_COTextMesh)
			{
				// Unlike the renderer path, the text, sprite and image paths also store the new
				// colour in m_vColor.
				m_vColor = vColor;
				m_COTextMesh.SetColorKeepAlpha(m_vColor);
			}
			else if (m_COSpriteRenderer)
			{
				m_vColor = vColor;
				m_COSpriteRenderer.SetColorKeepAlpha(m_vColor);
			} else if(m_COImageRenderer != null)
			{
				// Images keep their stored alpha and take only the new RGB.
				vColor.a = m_vColor.a;
				m_vColor = vColor;
				m_COImageRenderer.color = m_vColor;
			}
		}

		public void SetMaterialColor(Renderer coRenderer, Color coColor, string strColorID)
		{
			// Every material on the renderer is written, while GetMaterialColor reads only the
			// first one.
			Material[] avPattern = coRenderer.materials;

			for(int i = 0; i < avPattern.Length; ++i)
			{
				if (avPattern[i] != null)
				{
					// Fallback order is strColorID, then _Color, then _TintColor. For example,
					// with strColorID "_Color" on a material that has only _TintColor, the first
					// test fails, the second is skipped because the IDs match, and _TintColor is
					// written.
					if (avPattern[i].HasProperty(strColorID))
					{
						avPattern[i].SetColorKeepAlpha(coColor, strColorID);
					}
					else if (strColorID != "_Color" && avPattern[i].HasProperty("_Color"))
					{
						avPattern[i].SetColorKeepAlpha(coColor, "_Color");
					}
					else if (strColorID != "_TintColor" &&avPattern[i].HasProperty("_TintColor"))
					{
						avPattern[i].SetColorKeepAlpha(coColor, "_TintColor");
					}
					else
					{
						//GAME LOGIC ERROR
					}
				}
			}
		}

		public Color GetMaterialColor(Renderer coRenderer, string strColorID)
		{
			Material coMaterialRef = coRenderer.material;

			if (coMaterialRef.HasProperty(strColorID))
			{
				return coMaterialRef.GetColor(strColorID);
			}
			if(strColorID != "_Color" && coMaterialRef.HasProperty("_Color"))
			{
				return coMaterialRef.color;
			}
			if(strColorID != "_TintColor" && coMaterialRef.HasProperty("_TintColor"))
			{
				return coMaterialRef.GetColor("_TintColor");
			}
			//GAME LOGIC ERROR
			return Color.white;
		}
	}
	#endregion

	protected enum EState
	{
		HIDE_GLOW,
		FADE_IN_GLOW,
		ACTIVE_GLOW,
		FADE_OUT_GLOW,
	}

	public override bool Visible
	{
		get
		{
			// Also false while the object is inactive, even in a non-hidden state.
			return m_eState != EState.HIDE_GLOW &&
					gameObject.activeSelf;
		}
		set
		{
			if (value)
			{
				gameObject.SetActive(true);
				// Applies the colour for the current timer before fading, so a show that
				// interrupts a fade-out continues from the same colour.
				SetBlend(CurrentTime);
				m_fActiveTimer = 0f;
				if (m_eState == EState.HIDE_GLOW || m_eState == EState.FADE_OUT_GLOW)
				{
					m_eState = EState.FADE_IN_GLOW;
				}
			}
			else
			{
				// Hiding is accepted only from ACTIVE_GLOW or FADE_IN_GLOW. A fade-in that is cut
				// short fades back out from its current timer.
				if (m_eState != EState.ACTIVE_GLOW && m_eState != EState.FADE_IN_GLOW)
				{
					return;
				}
				m_eState = EState.FADE_OUT_GLOW;
			}
		}
	}
	
	public override bool IsActive
	{
		get
		{
			return m_eState == EState.ACTIVE_GLOW;
		}
	}

	/// <summary>
	/// Normalized. Ranges from 0 - hidden, 1 - shown.
	/// </summary>
	public float CurrentTime
	{
		get
		{
			// Timer over fade time. For example, 0.1 s into a 0.25 s fade gives 0.4.
			return m_fTimer / _FadeInOutTime;
		}
	}
	
	protected override void Awake()
	{
		Init();
		base.Awake();
	}

	/// <summary>
	/// Runs once, guarded by m_bInitPerformed, so repeated calls keep the existing ColorData.
	/// </summary>
	private void Init()
	{
		if (m_bInitPerformed)
			return;

		// Entries are laid out renderers first, then text, sprites and images. For example, 2
		// renderers, 1 text and 3 sprites put the sprites at indices 3 to 5 and the images from
		// index 6 on.
		m_vColorData = new ColorData[_Renderers.Length + _TextRenderers.Length + _SpriteRenderers.Length + _ImageRenderers.Length];

		for (int i = 0; i < _Renderers.Length; ++i)
		{
			m_vColorData[i] = new ColorData(_Renderers[i], _ColorID);
		}
		for (int i = 0; i < _TextRenderers.Length; ++i)
		{
			m_vColorData[_Renderers.Length + i] = new ColorData(_TextRenderers[i]);
		}
		for (int i = 0; i < _SpriteRenderers.Length; ++i)
		{
			m_vColorData[_Renderers.Length + _TextRenderers.Length + i] = new ColorData(_SpriteRenderers[i]);
		}

		for (int i = 0; i < _ImageRenderers.Length; ++i)
		{
			m_vColorData[_Renderers.Length + _TextRenderers.Length + _SpriteRenderers.Length + i] = new ColorData(_ImageRenderers[i]);
		}

		// A full timer means the starting state shows no fade in progress.
		m_fTimer = _FadeInOutTime;
		m_bInitPerformed = true;
	}
	
	private void Update()
	{
		switch (m_eState)
		{
			case EState.HIDE_GLOW:
				break;
			case EState.FADE_IN_GLOW:
				UpdateFadeInGlow();
				break;
			case EState.ACTIVE_GLOW:
				UpdateActive();
				break;
			case EState.FADE_OUT_GLOW:
				UpdateFadeOutGlow();
				break;
		}
	}
	
	private void UpdateFadeOutGlow()
	{
		m_fTimer -= Time.unscaledDeltaTime;
		if (m_fTimer > 0)
		{
			SetBlend(m_fTimer / _FadeInOutTime);
		}
		else
		{
			m_fTimer = 0f;
			SetBlend(0f);
			m_eState = EState.HIDE_GLOW;
			// The object is deactivated before _EvEndHiding is raised.
			gameObject.SetActive(false);

			if (_EvEndHiding != null)
				_EvEndHiding();
		}
	}

	private void UpdateFadeInGlow()
	{
		m_fTimer += Time.unscaledDeltaTime;
		if (m_fTimer < _FadeInOutTime)
		{
			SetBlend(m_fTimer / _FadeInOutTime);
		}
		else
		{
			m_fTimer = _FadeInOutTime;
			SetBlend(1f);
			m_eState = EState.ACTIVE_GLOW;
			m_fActiveTimer = 0f;

			if (_EvEndShowing != null)
				_EvEndShowing();
		}
	}

	/// <summary>
	/// Called every frame while fully shown. It does nothing here and is left for subclasses.
	/// </summary>
	protected virtual void UpdateActive()
	{
		
	}

	private void SetBlend(float fBlend)
	{
		// One colour is evaluated from the three curves at the normalized time. With the default
		// EaseInOut curves, a blend of 0.5 gives grey (0.5, 0.5, 0.5).
		Color avPattern = new Color(_AnimationR.Evaluate(fBlend), _AnimationG.Evaluate(fBlend), _AnimationB.Evaluate(fBlend));
		for (int i = 0; i < m_vColorData.Length; ++i )
		{
			// Assigning through Color keeps each entry's own alpha, so all targets share RGB but
			// not transparency.
			m_vColorData[i].Color = avPattern;
			m_vColorData[i].SetColor(_ColorID, m_vColorData[i].Color);
		}
	}
	
	public override void SetVisible(bool bVisible)
	{
		if (bVisible)
		{
			// The instant paths also raise the end events, just like a finished fade.
			SetBlend(1f);
			m_eState = EState.ACTIVE_GLOW;
			gameObject.SetActive(true);
			m_fTimer = _FadeInOutTime;

			if (_EvEndShowing != null)
				_EvEndShowing();
		}
		else
		{
			SetBlend(0f);
			m_eState = EState.HIDE_GLOW;
			gameObject.SetActive(false);
			m_fTimer = 0f;

			if (_EvEndHiding != null)
				_EvEndHiding();
		}
	}
	
	public override void ResetComponent()
	{
		SetVisible(false);
	}

	/// <summary>
	/// This should be used to lerp color between color frames
	/// </summary>
	/// <param name="coRenderer"></param>
	/// <param name="vColor"></param>
	public void SetColor(Renderer coRenderer, Color vColor)
	{
		for (int i = 0; i < m_vColorData.Length; ++i )
		{
			// Only the first entry for that renderer is written. The shared blend overwrites it
			// again on the next fade step.
			if (m_vColorData[i].CORenderer == coRenderer)
			{
				m_vColorData[i].SetColor(_ColorID, vColor);

				return;
			}
		}
	}

	/// <summary>
	/// This should be used to lerp color between color frames
	/// </summary>
	/// <param name="coTextMesh"></param>
	/// <param name="vColor"></param>
	public void SetColor(TextMesh coTextMesh, Color vColor)
	{
		for (int i = 0; i < m_vColorData.Length; ++i)
		{
			if (m_vColorData[i].COTextMesh == coTextMesh)
			{
				m_vColorData[i].SetColor(_ColorID, vColor);

				return;
			}
		}
	}

	/// <summary>
	/// Collects mesh renderers, text meshes and sprites under go, including inactive ones, appends
	/// them as new entries, and recolours everything to the current blend so the new parts match at
	/// once. Images are not collected here.
	/// </summary>
	public void AddGameObject(GameObject go)
	{
		List<Renderer> avRenderers = new List<Renderer>();
		List<TextMesh> avTextMeshes = new List<TextMesh>();
		List<SpriteRenderer> avSpriteRenderers = new List<SpriteRenderer>();


		avRenderers.AddRange(go.GetComponentsInChildren<MeshRenderer>(true));
		avTextMeshes.AddRange(go.GetComponentsInChildren<TextMesh>(true));
		avSpriteRenderers.AddRange(go.GetComponentsInChildren<SpriteRenderer>(true));

		//grupowanie rozni renderow w jeden zbior
		for (int i = 0; i < avTextMeshes.Count; ++i)
		{
			avRenderers.Remove(avTextMeshes[i].GetComponent<Renderer>());
		}

		for (int i = 0; i < avSpriteRenderers.Count; ++i)
		{
			avRenderers.Remove(avSpriteRenderers[i].GetComponent<Renderer>());
		}

		//eki, pociski itp...
		for (int i = avRenderers.Count - 1; i >= 0; --i)
		{
			if (avRenderers[i].sharedMaterial == null || !avRenderers[i].sharedMaterial.HasProperty(_ColorID) &&
				avRenderers[i].sharedMaterial.HasProperty("_Color") && avRenderers[i].sharedMaterial.HasProperty("_TintColor"))
			{
				avRenderers.RemoveAt(i);
			}
		}

		// No duplicate check is made against the existing entries.
		List<ColorData> avColorData = new List<ColorData>(m_vColorData);

		for (int i = 0; i < avRenderers.Count; ++i )
		{
			avColorData.Add(new ColorData(avRenderers[i], _ColorID));
		}

		for (int i = 0; i < avTextMeshes.Count; ++i)
		{
			avColorData.Add(new ColorData(avTextMeshes[i]));
		}

		for (int i = 0; i < avSpriteRenderers.Count; ++i)
		{
			avColorData.Add(new ColorData(avSpriteRenderers[i]));
		}


		m_vColorData = avColorData.ToArray();
		SetBlend(CurrentTime);
	}

	/// <summary>
	/// Finds the same kinds of components as AddGameObject and drops every entry that refers to
	/// them. Colours already written to those parts stay as they are.
	/// </summary>
	public void RemoveGameObject(GameObject go)
	{
		List<Renderer> avRenderers = new List<Renderer>();
		List<TextMesh> avTextMeshes = new List<TextMesh>();
		List<SpriteRenderer> avSpriteRenderers = new List<SpriteRenderer>();

		avRenderers.AddRange(go.GetComponentsInChildren<MeshRenderer>(true));
		avTextMeshes.AddRange(go.GetComponentsInChildren<TextMesh>(true));
		avSpriteRenderers.AddRange(go.GetComponentsInChildren<SpriteRenderer>(true));

		//grupowanie rozni renderow w jeden zbior
		for (int i = 0; i < avTextMeshes.Count; ++i)
		{
			avRenderers.Remove(avTextMeshes[i].GetComponent<Renderer>());
		}

		for (int i = 0; i < avSpriteRenderers.Count; ++i)
		{
			avRenderers.Remove(avSpriteRenderers[i].GetComponent<Renderer>());
		}

		//eki, pociski itp...
		for (int i = avRenderers.Count - 1; i >= 0; --i)
		{
			if (avRenderers[i].sharedMaterial == null || !avRenderers[i].sharedMaterial.HasProperty(_ColorID) &&
				avRenderers[i].sharedMaterial.HasProperty("_Color") && avRenderers[i].sharedMaterial.HasProperty("_TintColor"))
			{
				avRenderers.RemoveAt(i);
			}
		}

		List<ColorData> avColorData = new List<ColorData>(m_vColorData);

		for (int i = 0; i < avRenderers.Count; ++i)
		{
			// Walking backwards lets RemoveAt run without skipping the next entry, and removes
			// every matching entry, not just the first.
			for (int j = avColorData.Count - 1; j >= 0; --j)
			{
				if (avColorData[j].CORenderer == avRenderers[i])
				{
					avColorData.RemoveAt(j);
				}
			}
		}

		for (int i = 0; i < avTextMeshes.Count; ++i)
		{
			for (int j = avColorData.Count - 1; j >= 0; --j)
			{
				if (avColorData[j].COTextMesh == avTextMeshes[i])
				{
					avColorData.RemoveAt(j);
				}
			}
		}

		for (int i = 0; i < avSpriteRenderers.Count; ++i)
		{
			for (int j = avColorData.Count - 1; j >= 0; --j)
			{
				if (avColorData[j].COSpriteRenderer == avSpriteRenderers[i])
				{
					avColorData.RemoveAt(j);
				}
			}
		}
		
		m_vColorData = avColorData.ToArray();
	}
	
	/// <summary>
	/// Forces a running fade to its end by setting the timer to the limit and running one update
	/// step, which switches state and raises the end event. Finished states are left alone.
	/// </summary>
	public override void FastForward()
	{
		switch (m_eState)
		{
			case EState.HIDE_GLOW:
				break;
			case EState.FADE_IN_GLOW:
				m_fTimer = _FadeInOutTime;
				UpdateFadeInGlow();
				break;
			case EState.ACTIVE_GLOW:
				break;
			case EState.FADE_OUT_GLOW:
				m_fTimer = 0f;
				UpdateFadeOutGlow();
				break;
		}
	}

	public override float FadeTime
	{
		get
		{
			return _FadeInOutTime;
		}
		set
		{
			// Rescales the timer to keep the same normalized progress. For example, 0.1 of 0.25
			// (0.4) becomes 0.2 when the time is set to 0.5.
			m_fTimer = (m_fTimer / _FadeInOutTime) * value;
			_FadeInOutTime = value;
		}
	}

	public void PrintRendererData(Renderer coRenderer)
	{
		for (int i = 0; i < m_vColorData.Length; ++i)
		{
			if (m_vColorData[i].CORenderer == coRenderer)
			{
				return;
			}
		}
	}

	/// <summary>
	/// Gromadzenie rendererow i wrzucanie ich do _Renderers
	/// </summary>
	[ContextMenu("Find Renderers")]
	public void FindRenderers(bool bIncludeParticles)
	{
		List<Renderer> avRenderers = new List<Renderer>();

		if (!bIncludeParticles)
		{
			avRenderers.AddRange(gameObject.GetComponentsInChildren<MeshRenderer>(true));
		}
		else
		{
			avRenderers.AddRange(gameObject.GetComponentsInChildren<Renderer>(true));
		}
		_TextRenderers = gameObject.GetComponentsInChildren<TextMesh>(true);
		_SpriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
		_ImageRenderers = gameObject.GetComponentsInChildren<Image>(true);

		//grupowanie rozni renderow w jeden zbior
		for (int i = 0; i < _TextRenderers.Length; ++i)
		{
			avRenderers.Remove(_TextRenderers[i].GetComponent<Renderer>());
		}

		for (int i = 0; i < _SpriteRenderers.Length; ++i)
		{
			avRenderers.Remove(_SpriteRenderers[i].GetComponent<Renderer>());
		}

		for (int i = 0; i < _ImageRenderers.Length; ++i)
		{
			avRenderers.Remove(_ImageRenderers[i].GetComponent<Renderer>());
		}

		//eki, pociski itp...
		for (int i = avRenderers.Count - 1; i >= 0; --i)
		{
			if (avRenderers[i].sharedMaterial == null || !avRenderers[i].sharedMaterial.HasProperty(_ColorID) &&
				avRenderers[i].sharedMaterial.HasProperty("_Color") && avRenderers[i].sharedMaterial.HasProperty("_TintColor"))
			{
				avRenderers.RemoveAt(i);
			}
		}


		_Renderers = avRenderers.ToArray();
	}

	/// <summary>
	/// Calls to this are dropped wherever UNITY_EDITOR is not defined, so its argument is not even
	/// evaluated in player builds.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	protected static void Log(string strLog)
	{
		Debug.Log(strLog);
	}
	
}
