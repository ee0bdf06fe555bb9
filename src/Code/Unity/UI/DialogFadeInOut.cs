/*
 * Fades a dialog's mesh renderers, text meshes, sprites and UI images in and out on top of
 * DialogInOut. It does this by scaling their alpha along an animation curve. Init captures each
 * target in a ColorData entry that keeps its colour and a per-entry alpha cap, and SetBlend pushes
 * one curve-evaluated alpha through every entry. Update drives a four-state machine in which
 * m_fTimer moves between 0 and _FadeInOutTime in unscaled time; when a fade ends, it switches
 * state, toggles the GameObject and raises the end events. Visible starts a fade, while SetVisible
 * jumps straight to the end state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DialogFadeInOut : DialogInOut
{
	public Renderer[] _Renderers;
	public TextMesh[] _TextRenderers;
	public SpriteRenderer[] _SpriteRenderers;
	public Image[] _ImageRenderers;
    public float _FadeInOutTime = 0.25f;
	/// <summary>
	/// Shader property tried first on materials; "_Color" and "_TintColor" are the fallbacks.
	/// </summary>
	public string 				_ColorID = "_Color";
	/// <summary>
	/// Maps normalized fade time (0 to 1) to the blend factor used as alpha.
	/// </summary>
	public AnimationCurve 		_Animation = AnimationCurve.EaseInOut(0f,0f,1f,1f);

	/// <summary>
	/// Starts as shown, matching Init setting m_fTimer to the full fade time, so a first fade-out
	/// begins from full opacity.
	/// </summary>
	protected EState 				m_eState = EState.ACTIVE_GLOW;
	private float					m_fTimer = 0f;
	private ColorData[]				m_vColorData;
    /// <summary>
    /// Reset whenever the dialog becomes fully shown, so UpdateActive in subclasses can measure
    /// time spent active.
    /// </summary>
    protected float m_fActiveTimer = 0f;
    private bool                    m_bInitPerformed = false;

	/// <summary>
	/// Cycle is HIDE_GLOW, FADE_IN_GLOW, ACTIVE_GLOW, FADE_OUT_GLOW, then back to HIDE_GLOW.
	/// </summary>
	protected enum EState
	{
		HIDE_GLOW = 0,
		FADE_IN_GLOW,
		ACTIVE_GLOW,
		FADE_OUT_GLOW,
	};

	/// <summary>
	/// Wraps one fade target; each constructor sets exactly one of the four component references,
	/// and SetColor picks its branch from whichever is set.
	/// </summary>
	class ColorData
	{
		private Color 			m_vColor;
		private Renderer		m_CORenderer = null;
		private TextMesh		m_COTextMesh = null;
		private SpriteRenderer 	m_COSpriteRenderer = null;
		private Image			m_COImageRenderer = null;
		private float			m_fMaxAlpha = 1.0f;

		public ColorData( Renderer coRenderer, string strColorID )
		{
			m_CORenderer 	= coRenderer;
			m_vColor 		= GetMaterialColor( m_CORenderer, strColorID );
			MaxAlpha	 	= m_vColor.a;

		}

		public ColorData( TextMesh coText )
		{
			m_COTextMesh 	= coText;
			m_vColor 		= m_COTextMesh.color;
		}

		public ColorData( SpriteRenderer coSprite )
		{
			m_COSpriteRenderer	= coSprite;
			m_vColor 			= m_COSpriteRenderer.color;
			MaxAlpha			= m_vColor.a;
		}
		
		public ColorData( Image coImage )
		{
			m_COImageRenderer	= coImage;
			m_vColor 			= m_COImageRenderer.color;
			MaxAlpha			= m_vColor.a;
		}

		public Color Color
		{
			get { return m_vColor; }
		}

		public float MaxAlpha
		{
			get{ return m_fMaxAlpha; }
			// Lowering the cap also clips the stored alpha at once, e.g. alpha 0.9 with a new cap
			// of 0.5 becomes 0.5.
			set { m_fMaxAlpha = value; if (m_vColor.a > m_fMaxAlpha) m_vColor.a = m_fMaxAlpha; }
		}

		public float Alpha
		{
			// Scales a 0..1 blend by the cap: with cap 0.8, a value of 0.5 gives 0.4, and 1.5 is
			// clipped to 0.8.
			set { if (value * m_fMaxAlpha <= m_fMaxAlpha) m_vColor.a = value * m_fMaxAlpha; else m_vColor.a = m_fMaxAlpha; }
		}

		public TextMesh COTextMesh
		{
			get { return m_COTextMesh; }
		}

		public Renderer CORenderer
		{
			get { return m_CORenderer; }
		}

		public SpriteRenderer COSpriteRenderer
		{
			get { return m_COSpriteRenderer; }
		}
		
		public Image COImageRenderer
		{
			get { return m_COImageRenderer; }
		}

		/// <summary>
		/// Only the alpha of vColor is used (capped by MaxAlpha); RGB is re-read from the component
		/// so its own tint is kept.
		/// </summary>
		public void SetColor( string strColorID, Color vColor )
		{
			if (vColor.a > m_fMaxAlpha)
				vColor.a = m_fMaxAlpha;

			if (m_CORenderer)
			{
				m_vColor 	= GetMaterialColor( m_CORenderer, strColorID );
				m_vColor.a 	= vColor.a; 
				SetMaterialColor( m_CORenderer, m_vColor, strColorID );
			}
			else if (m_COTextMesh)
			{
				m_vColor = m_COTextMesh.color;
				m_vColor.a = vColor.a;
				m_COTextMesh.color = m_vColor;
			}
			else if (m_COSpriteRenderer)
			{
				m_vColor = m_COSpriteRenderer.color;
				m_vColor.a = vColor.a;
				m_COSpriteRenderer.color = m_vColor;
			}
			else if (m_COImageRenderer != null)
			{
				m_vColor = m_COImageRenderer.color;
				m_vColor.a = vColor.a;
				m_COImageRenderer.color = m_vColor;
			}
		}
		
		/// <summary>
		/// Writes to every material on the renderer, trying strColorID, then "_Color", then
		/// "_TintColor"; materials with none of these are left untouched.
		/// </summary>
		public void SetMaterialColor( Renderer coRenderer, Color coColor, string strColorID )
		{
			Material[] vMaterials = coRenderer.materials;
			for (int n = 0; n < vMaterials.Length; ++n)
			{
				if (vMaterials[n] != null)
				{
					if (vMaterials[n].HasProperty(strColorID) == true)
					{
						vMaterials[n].SetColor( strColorID, coColor );
					}
					else if ( (strColorID != "_Color") && (vMaterials[n].HasProperty("_Color") == true) )
					{
						vMaterials[n].color = coColor;
					}
					else if ( (strColorID != "_TintColor") && (vMaterials[n].HasProperty("_TintColor") == true) )
					{
						vMaterials[n].SetColor( "_TintColor", coColor );
					}
					else
					{
						// Unsupported color type.
					}
				}
			}
		}

		/// <summary>
		/// Reads only the renderer's first material with the same fallback order, and returns white
		/// if no property matches.
		/// </summary>
		public Color GetMaterialColor( Renderer coRenderer, string strColorID )
		{
			Color vColor = new Color();
			Material mtlMaterial = coRenderer.material;
			if (mtlMaterial.HasProperty(strColorID) == true)
			{
				vColor = mtlMaterial.GetColor( strColorID );
			}
			else if ( (strColorID != "_Color") && (mtlMaterial.HasProperty("_Color") == true) )
			{
				vColor = mtlMaterial.color;
			}
			else if ( (strColorID != "_TintColor") && (mtlMaterial.HasProperty("_TintColor") == true) )
			{
				vColor = mtlMaterial.GetColor( "_TintColor" );
			}
			else
			{
				vColor = Color.white;
			}
			return vColor;
		}
	}
	
	public override bool Visible 
	{
		get 
		{
			// Counts as visible while fading in, shown or fading out, as long as the GameObject is
			// active.
			return (m_eState != EState.HIDE_GLOW) && this.gameObject.activeSelf;
		}
        set 
        {
            if (value == true)
            {
                this.gameObject.SetActive(true);
                // Re-applies the current level before fading so a just-activated object does not
                // flash at a stale alpha.
                SetBlend( Alpha );
                m_fActiveTimer = 0;
                // m_fTimer is kept, so a fade-in interrupting a fade-out resumes from the current
                // level instead of restarting at zero.
                if (m_eState == EState.HIDE_GLOW || m_eState == EState.FADE_OUT_GLOW)
                    m_eState = EState.FADE_IN_GLOW;
            }
            else
            {
                // Hidden or already fading-out dialogs are left alone.
                if (m_eState == EState.ACTIVE_GLOW || m_eState == EState.FADE_IN_GLOW)
                    m_eState = EState.FADE_OUT_GLOW;
            }
        }
	}

	public override bool IsActive
	{
		get { return (m_eState == EState.ACTIVE_GLOW); }
	}

    public float CurrentTime
	{
		// Fraction of the fade completed, so _FadeInOutTime must be nonzero.
		get { return m_fTimer / _FadeInOutTime; }
	}

	public float Alpha
	{
		get { return Evaluate(CurrentTime); }
		set 
        { 
            // Lets Alpha be set before Awake has run.
            if (!m_bInitPerformed)
            {
                this.Init();
            }
            
            SetBlend( Mathf.Clamp01(value) );
        }
	}

	protected override void Awake()
	{
        this.Init();
        // Call the base.
		base.Awake();
	}

    private void Init()
    {
        if (!m_bInitPerformed)
        {
            // Layout is all _Renderers, then _TextRenderers, then _SpriteRenderers, then
            // _ImageRenderers; SetMaxAlpha(int) indexes into this order.
            m_vColorData = new ColorData[ _Renderers.Length + _TextRenderers.Length + _SpriteRenderers.Length + _ImageRenderers.Length ];
            for (int n = 0; n < _Renderers.Length; ++n)
            {
                m_vColorData[n] = new ColorData( _Renderers[n], _ColorID );
            }
            for (int n = 0; n < _TextRenderers.Length; ++n)
            {
                m_vColorData[_Renderers.Length+n] = new ColorData( _TextRenderers[n] );
            }
            for (int n = 0; n < _SpriteRenderers.Length; ++n)
            {
                m_vColorData[_Renderers.Length+_TextRenderers.Length+n] = new ColorData( _SpriteRenderers[n] );
            }
            for (int n = 0; n < _ImageRenderers.Length; ++n)
            {
                m_vColorData[_Renderers.Length+_TextRenderers.Length+_SpriteRenderers.Length+n] = new ColorData( _ImageRenderers[n] );
            }

            m_fTimer = _FadeInOutTime;
            m_bInitPerformed = true;
        }
    }

	/// <summary>
	/// Unscaled time in the fade steps keeps fades running while Time.timeScale is 0.
	/// </summary>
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
		if (m_fTimer > 0.0f)
		{
			// Counts down: with a 0.25 s fade and 0.1 s left, the blend is 0.4.
			SetBlend(m_fTimer / _FadeInOutTime);
		}
		else
		{
			m_fTimer = 0.0f;
			SetBlend(0.0f);
			m_eState = EState.HIDE_GLOW;
			// The GameObject is deactivated before _EvEndHiding fires, which also stops further
			// Update calls.
			this.gameObject.SetActive(false);

			if (_EvEndHiding != null)
				_EvEndHiding();
		}
	}

	private void UpdateFadeInGlow()
	{
		m_fTimer += Time.unscaledDeltaTime;
		if (m_fTimer < _FadeInOutTime)
		{
			// Counts up toward _FadeInOutTime; e.g. 0.05 s into a 0.25 s fade gives a blend of
			// 0.2.
			SetBlend(m_fTimer / _FadeInOutTime);
		}
		else
		{
			m_fTimer = _FadeInOutTime;
			SetBlend(1.0f);
			m_eState = EState.ACTIVE_GLOW;
			// Starts the active-phase clock that subclasses read in UpdateActive.
			m_fActiveTimer = 0.0f;

			if (_EvEndShowing != null)
				_EvEndShowing();
		}
	}

    /// <summary>
    /// Per-frame hook while fully shown; does nothing here.
    /// </summary>
    protected virtual void UpdateActive()
    {
    }

	private void SetBlend( float fBlend )
	{
		// The curve is evaluated once, and each entry then scales the result by its own MaxAlpha.
		// m_vColorData must exist, so Init must have run.
		float fAlpha = Evaluate(fBlend);
		for (int n = 0; n < m_vColorData.Length; ++n)
		{
			m_vColorData[n].Alpha = fAlpha;
			m_vColorData[n].SetColor( _ColorID, m_vColorData[n].Color );
		}
	}

	/// <summary>
	/// Jumps straight to shown or hidden without fading, still raising the matching end event.
	/// </summary>
	public override void SetVisible( bool bVisible )
	{
		if (bVisible == true)
		{
			SetBlend(Evaluate(1.0f));
			m_eState = EState.ACTIVE_GLOW;
			this.gameObject.SetActive(true);
			m_fTimer = _FadeInOutTime;

            if (_EvEndShowing != null)
                _EvEndShowing();
		}
		else
		{
			SetBlend(0.0f);
			m_eState = EState.HIDE_GLOW;
			this.gameObject.SetActive(false);
			m_fTimer = 0.0f;

			if (_EvEndHiding != null)
				_EvEndHiding();
		}
	}

	public override void ResetComponent()
	{
		this.SetVisible( false );
	}

	public void SetMaxAlpha( Renderer coRenderer, float fMaxAlpha )
	{
		for (int n = 0; n < m_vColorData.Length; ++n)
		{
			if (m_vColorData[n].CORenderer == coRenderer)
			{
				m_vColorData[n].MaxAlpha = fMaxAlpha;
				break;
			}
		}
	}

	/// <summary>
	/// The index follows the Init layout, and indices past the end are ignored.
	/// </summary>
	public void SetMaxAlpha( int nIndex, float fMaxAlpha )
	{
		if (nIndex < m_vColorData.Length)
			m_vColorData[nIndex].MaxAlpha = fMaxAlpha;
	}
		
	public void SetMaxAlpha( TextMesh coTextMesh, float fMaxAlpha )
	{
		for (int n = 0; n < m_vColorData.Length; ++n)
		{
			if (m_vColorData[n].COTextMesh == coTextMesh)
			{
				m_vColorData[n].MaxAlpha = fMaxAlpha;
				break;
			}
		}
	}

	/// <summary>
	/// Only the first entry for coRenderer is updated, and only the alpha of vColor takes effect.
	/// </summary>
	public void SetColor( Renderer coRenderer, Color vColor )
	{
		for (int n = 0; n < m_vColorData.Length; ++n)
		{
			if (m_vColorData[n].CORenderer == coRenderer)
			{
				m_vColorData[n].SetColor( _ColorID, vColor );
				break;
			}
		}
	}
	
	/// <summary>
	/// The cap is set before the colour so the new alpha is clipped against it.
	/// </summary>
	public void SetColor( Renderer coRenderer, Color vColor, float fMaxAlpha )
	{
		for (int n = 0; n < m_vColorData.Length; ++n)
		{
			if (m_vColorData[n].CORenderer == coRenderer)
			{
				m_vColorData[n].MaxAlpha = fMaxAlpha;
				m_vColorData[n].SetColor( _ColorID, vColor );
				break;
			}
		}
	}

	public void SetColor( TextMesh coTextMesh, Color vColor )
	{
		for (int n = 0; n < m_vColorData.Length; ++n)
		{
			if (m_vColorData[n].COTextMesh == coTextMesh)
			{
				m_vColorData[n].SetColor( _ColorID, vColor );
				break;
			}
		}
	}

	public void SetColor( TextMesh coTextMesh, Color vColor, float fMaxAlpha )
	{
		for (int n = 0; n < m_vColorData.Length; ++n)
		{
			if (m_vColorData[n].COTextMesh == coTextMesh)
			{
				m_vColorData[n].MaxAlpha = fMaxAlpha;
				m_vColorData[n].SetColor( _ColorID, vColor );
				break;
			}
		}
	}
	
	/// <summary>
	/// Searches the hierarchy, including inactive children. Mesh renderers that belong to text
	/// meshes or sprites are dropped, so each object is driven through one path only. UI Images are
	/// not collected.
	/// </summary>
	public void AddGameObject(GameObject go)
	{
		List<Renderer> vRenderers = new List<Renderer>();
		List<TextMesh> vTextMeshes = new List<TextMesh>();
		List<SpriteRenderer> vSpriteRenderers = new List<SpriteRenderer>();
		
		vRenderers.AddRange( go.GetComponentsInChildren<MeshRenderer>(true) );
		vTextMeshes.AddRange( go.GetComponentsInChildren<TextMesh>(true) );
        vSpriteRenderers.AddRange( go.GetComponentsInChildren<SpriteRenderer>(true) );
		
		for (int n = 0; n < vTextMeshes.Count; ++n)
		{
			vRenderers.Remove( vTextMeshes[n].GetComponent<Renderer>() );
		}

		for (int n = 0; n < vSpriteRenderers.Count; ++n)
		{
			vRenderers.Remove( vSpriteRenderers[n].GetComponent<Renderer>() );
		}
		
		for (int n = vRenderers.Count-1; n >= 0; --n)
		{
			// Drops renderers with no shared material, and those lacking _ColorID while having
			// both "_Color" and "_TintColor".
			if ( (vRenderers[n].sharedMaterial == null) 
			|| ( (vRenderers[n].sharedMaterial.HasProperty(_ColorID) == false) 
			  && (vRenderers[n].sharedMaterial.HasProperty("_Color") == true) 
			  && (vRenderers[n].sharedMaterial.HasProperty("_TintColor") == true) ) )
			{
				vRenderers.RemoveAt(n);
			}
		}
		
		List<ColorData> vColorData = new List<ColorData>( m_vColorData );
		for (int n = 0; n < vRenderers.Count; ++n)
		{
			vColorData.Add( new ColorData( vRenderers[n], _ColorID ) );
		}
		for (int n = 0; n < vTextMeshes.Count; ++n)
		{
			vColorData.Add( new ColorData( vTextMeshes[n] ) );
		}
		for (int n = 0; n < vSpriteRenderers.Count; ++n)
		{
			vColorData.Add( new ColorData( vSpriteRenderers[n] ) );
		}
		
		// New entries are appended after the existing ones and get the current level straight
		// away; the serialized arrays are not updated.
		m_vColorData = vColorData.ToArray();
		SetBlend(Alpha);
	}

	/// <summary>
	/// Mirrors AddGameObject's discovery, then removes every matching entry; the remaining alphas
	/// are not re-applied.
	/// </summary>
	public void RemoveGameObject(GameObject go)
	{
		List<Renderer> vRenderers = new List<Renderer>();
		List<TextMesh> vTextMeshes = new List<TextMesh>();
		List<SpriteRenderer> vSpriteRenderers = new List<SpriteRenderer>();

		vRenderers.AddRange( go.GetComponentsInChildren<MeshRenderer>(true) );
		vTextMeshes.AddRange( go.GetComponentsInChildren<TextMesh>(true) );
		vSpriteRenderers.AddRange( go.GetComponentsInChildren<SpriteRenderer>(true) );

		for (int n = 0; n < vTextMeshes.Count; ++n)
		{
			vRenderers.Remove( vTextMeshes[n].GetComponent<Renderer>() );
		}
		for (int n = 0; n < vSpriteRenderers.Count; ++n)
		{
			vRenderers.Remove( vSpriteRenderers[n].GetComponent<Renderer>() );
		}

		for (int n = vRenderers.Count-1; n >= 0; --n)
		{
			if ( (vRenderers[n].sharedMaterial == null) 
			|| ( (vRenderers[n].sharedMaterial.HasProperty(_ColorID) == false) 
			  && (vRenderers[n].sharedMaterial.HasProperty("_Color") == true) 
			  && (vRenderers[n].sharedMaterial.HasProperty("_TintColor") == true) ) )
			{
				vRenderers.RemoveAt(n);
			}
		}


		List<ColorData> vColorData = new List<ColorData>( m_vColorData );
		for (int n = 0; n < vRenderers.Count; ++n)
		{
			for (int i = vColorData.Count-1; i >= 0; --i)
			{
				if (vColorData[i].CORenderer == vRenderers[n])
				{
					vColorData.RemoveAt(i);
				}
			}
		}
		for (int n = 0; n < vTextMeshes.Count; ++n)
		{
			for (int i = vColorData.Count-1; i >= 0; --i)
			{
				if (vColorData[i].COTextMesh == vTextMeshes[n])
				{
					vColorData.RemoveAt(i);
				}
			}
		}
		for (int n = 0; n < vSpriteRenderers.Count; ++n)
		{
			for (int i = vColorData.Count-1; i >= 0; --i)
			{
				if (vColorData[i].COSpriteRenderer == vSpriteRenderers[n])
				{
					vColorData.RemoveAt(i);
				}
			}
		}
		
		m_vColorData = vColorData.ToArray();
	}

	public void AddTextMesh( TextMesh coTextMesh )
	{
		List<ColorData> vColorData = new List<ColorData>( m_vColorData );
		vColorData.Add( new ColorData(coTextMesh) );
		m_vColorData = vColorData.ToArray();

		// Unlike AddGameObject, the serialized _TextRenderers array is extended too.
		List<TextMesh> vTextRenderers = new List<TextMesh>( _TextRenderers );
		vTextRenderers.Add(coTextMesh);
		_TextRenderers = vTextRenderers.ToArray();

		SetBlend(Alpha);
	}

	public void RemoveTextMesh( TextMesh coTextMesh )
	{
		List<ColorData> vColorData = new List<ColorData>( m_vColorData );
		// Only the last matching entry is removed, and _TextRenderers is left unchanged.
		for (int n = vColorData.Count-1; n >= 0; --n)
		{
			if (vColorData[n].COTextMesh == coTextMesh)
			{
				vColorData.RemoveAt(n);
				break;
			}
		}
		m_vColorData = vColorData.ToArray();
	}

    public override void FastForward()
    {
        switch (m_eState)
        {
            case EState.HIDE_GLOW:
                break;
            case EState.FADE_IN_GLOW:
                // Pushes the timer to the end of the fade, so the following step completes it at
                // once, sets the final state and raises the end event.
                m_fTimer = _FadeInOutTime;
                this.UpdateFadeInGlow();
                break;
            case EState.ACTIVE_GLOW:
                break;
            case EState.FADE_OUT_GLOW:
                m_fTimer = 0;
                this.UpdateFadeOutGlow();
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
            // Keeps progress proportional: 0.1 s into a 0.25 s fade becomes 0.2 s into a 0.5 s
            // fade.
            m_fTimer = m_fTimer / _FadeInOutTime * value;
            _FadeInOutTime = value;
        }
    }

	public void PrintRendererData(Renderer coRenderer)
    {
        // Find the color data object for this one.
        for (int n = 0; n < m_vColorData.Length; ++n)
        {
            if ( m_vColorData[n].CORenderer == coRenderer )
            {
                break;
            }
        }
	}

	[ContextMenu("Find Renderers")]
	public void FindRenderers(bool bIncludeParticles)
	{
		List<Renderer> vRenderers = new List<Renderer>();
		// Without particles, only MeshRenderers are taken; otherwise every Renderer subtype is
		// taken.
		if (bIncludeParticles == false)
			vRenderers.AddRange( gameObject.GetComponentsInChildren<MeshRenderer>(true) );
		else
			vRenderers.AddRange( gameObject.GetComponentsInChildren<Renderer>(true) );
		
		// These arrays are overwritten with everything found under this object, including inactive
		// children.
		_TextRenderers = gameObject.GetComponentsInChildren<TextMesh>(true);
		_SpriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
		_ImageRenderers = gameObject.GetComponentsInChildren<Image>(true);
		
		for (int n = 0; n < _TextRenderers.Length; ++n)
		{
			vRenderers.Remove( _TextRenderers[n].GetComponent<Renderer>() );
		}
		
		for (int n = 0; n < _SpriteRenderers.Length; ++n)
		{
			vRenderers.Remove( _SpriteRenderers[n].GetComponent<Renderer>() );
		}
		
		for (int n = 0; n < _ImageRenderers.Length; ++n)
		{
			vRenderers.Remove( _ImageRenderers[n].GetComponent<Renderer>() );
		}
		
		for (int n = vRenderers.Count-1; n >= 0; --n)
		{
			if ( (vRenderers[n].sharedMaterial == null) 
			|| ( (vRenderers[n].sharedMaterial.HasProperty(_ColorID) == false) 
			  && (vRenderers[n].sharedMaterial.HasProperty("_Color") == true) 
			  && (vRenderers[n].sharedMaterial.HasProperty("_TintColor") == true) ) )
			{
				vRenderers.RemoveAt(n);
			}
		}
		
		// Only the serialized arrays are filled; Init must run afterwards to build m_vColorData
		// from them.
		_Renderers = vRenderers.ToArray();
	}

	/// <summary>
	/// Virtual so subclasses can replace the time-to-blend mapping.
	/// </summary>
	protected virtual float Evaluate( float fNormalizedTime )
	{
		return _Animation.Evaluate( fNormalizedTime );
	}

	//  DEBUGGING

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	protected static void Log(string strLog)
	{
		// Because of the Conditional attribute, calls to Log are left out unless UNITY_EDITOR is
		// defined.
		Debug.Log(strLog);
	}
}
