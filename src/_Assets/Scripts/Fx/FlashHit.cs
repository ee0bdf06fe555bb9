/*
 * Makes a set of renderers glow briefly when hit. Each assigned renderer gets a FlashMaterial
 * wrapper holding a flash-capable copy or instance of its material. FlashOnce or FlashPeriod set a
 * countdown and switch every wrapper on. LateUpdate then fades the glow from the flash color
 * toward the fade color and toward black, and switches the wrappers back to the normal look once
 * the countdown ends. Start picks the two colors from inspector overrides or from GlobalGameData.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlashHit : MonoBehaviour 
{
    public Material                 _CustomFlashMaterial;

    /// <summary>
    /// Non-animated renderers: while flashing, the shared material is swapped for a copy made in
    /// Awake, and it is put back afterwards.
    /// </summary>
    public Renderer[]               target_renderers;
    /// <summary>
    /// Animated renderers keep their own material instance, and flashing only toggles a keyword on
    /// it.
    /// </summary>
    public Renderer[]               animated_renderers;
    public bool                     _OverrideColor = false;

    public Color                    _TargetColor = new Color(1, 0.8f, 0.75f, 0);
    public Color                    _FadeColor = new Color(1, 0.7f, 0.1f, 0);

	/// <summary>
	/// One wrapper per non-null renderer, filled in Awake and reused for every flash.
	/// </summary>
	private List<FlashMaterial>		m_vFlashMaterials = new List<FlashMaterial>();

    /// <summary>
    /// Lets SetToFlash skip re-enabling wrappers that are already on.
    /// </summary>
    private bool                    flash = false;
    /// <summary>
    /// Seconds of flash left. LateUpdate counts it down and also uses it as the input to the fade
    /// curve.
    /// </summary>
    private float                   flash_duration = 0;

    private Color                   flash_color;
    private Color                   flash_fade_color;

    /// <summary>
    /// Per-renderer flash state. The material type decides which shader property takes the color
    /// and which keyword is toggled.
    /// </summary>
    [System.Serializable]
    public class FlashMaterial
    {
        #region Types
        public enum EFlashMaterialType
        {
            Standard,
            BRDF
        }
        #endregion

        #region Members
        private EFlashMaterialType      m_eFlashMaterialType;
		private Material				m_SharedMaterial;
		private Material				m_FlashMaterial;
		private Renderer				m_coRenderer;
		private Color					m_FlashColor = new Color(0,0,0,0);
		private bool					m_bAnimated;
		private bool					m_bEnabled;
		private bool					m_bCustomMaterial;

        #endregion

        #region Functions
        /// <summary>
		/// Get/Set FlashEnabled
		/// </summary>
		public bool FlashEnabled 
		{
			// Animated wrappers never store a renderer, so for them only the keyword changes.
			// Others either replace the shared material with the flash copy or append the copy as
			// a second material. Disabling reverses whichever swap was made.
			set
			{
				m_bEnabled = value;
				if ( m_bEnabled )
				{
					if ( m_bAnimated )
					{
						EnableEmission();
					}
					else if ( m_coRenderer != null )
					{
						if ( m_bCustomMaterial )
						{
							m_coRenderer.sharedMaterial = null;
							m_coRenderer.materials = new Material[] { m_SharedMaterial, m_FlashMaterial };
						}
						else
						{
							m_coRenderer.sharedMaterial = null;
							m_coRenderer.material = m_FlashMaterial;
						}
					}
				}
				else
				{
					if ( m_bAnimated )
					{
						DisableEmission();
					}
					else if ( m_coRenderer != null )
					{
						if ( m_bCustomMaterial )
						{
							m_coRenderer.materials = new Material[] { m_SharedMaterial };
						}
						else
						{
							m_coRenderer.material = null;
							m_coRenderer.sharedMaterial = m_SharedMaterial;
						}
					}
				}
			}
			get
			{
				return m_bEnabled;
			}
		}

		/// <summary>
		/// Get/Set Color
		/// </summary>
		public Color FlashColor 
		{
			set 
			{
				// After Clear the flash material is null, so only the stored value changes.
				m_FlashColor = value;
				if ( m_FlashMaterial != null ) 
				{
                    if (m_eFlashMaterialType == EFlashMaterialType.BRDF)
                    {
                        m_FlashMaterial.SetColor("_FlashColor", m_FlashColor);
                    }
                    else
                    {
                        m_FlashMaterial.SetColor("_EmissionColor", m_FlashColor);
                    }
				}
			}
			get 
			{
				return m_FlashColor;
			}
		}

		/// <summary>
		/// Create for AnimatedRenderer
		/// </summary>
		/// <param name="material"></param>
		/// <param name="coRenderer"></param>
		public void CreateAnimated( Material material, Renderer coRenderer ) 
		{
			m_bAnimated = true;
			// Renderer.material returns this renderer's own instance, so keyword changes affect no
			// other object.
			m_FlashMaterial = coRenderer.material;
			ChechMaterialType();
		}

		/// <summary>
		/// Create for any renderer
		/// </summary>
		/// <param name="material"></param>
		/// <param name="coRenderer"></param>
		public void Create( Material material, Renderer coRenderer ) 
		{
			m_coRenderer = coRenderer;
			m_SharedMaterial = material;
			// The copy keeps flash properties off the shared asset. Emission is switched on here
			// once, but it only shows while the copy is assigned to the renderer.
			m_FlashMaterial = new Material( material );
            ChechMaterialType();
			EnableEmission();
		}

        /// <summary>
        /// Clear flash material
        /// </summary>
        public void Clear()
        {
            // Animated wrappers are skipped because their material belongs to the renderer.
            if (!m_bAnimated) 
            {
                if (m_bCustomMaterial)
                {
                    m_coRenderer.materials = new Material[] { m_SharedMaterial };
                }

                Object.Destroy(m_FlashMaterial);
                m_FlashMaterial = null;
            }
        }

        private void ChechMaterialType()
        {
            // A shader with _EmissionColor is treated as Standard. Any other shader is driven
            // through _FlashColor and the FLASH_HIT_ON keyword.
            if (m_FlashMaterial.HasProperty("_EmissionColor"))
            {
                m_eFlashMaterialType = EFlashMaterialType.Standard;
            }
            else
            {
                m_eFlashMaterialType = EFlashMaterialType.BRDF;
            }
        }

        /// <summary>
        /// Enable emission keyword
        /// </summary>
        public void EnableEmission()
        {
            if (m_eFlashMaterialType == EFlashMaterialType.Standard)
            {
                m_FlashMaterial.EnableKeyword("_EMISSION");
                // Clearing the GI flags keeps the glow out of global illumination.
                m_FlashMaterial.globalIlluminationFlags = MaterialGlobalIlluminationFlags.None;
            }
            else
            {
                m_FlashMaterial.EnableKeyword("FLASH_HIT_ON");
            }
        }

        /// <summary>
        /// Disable emission keyword
        /// </summary>
        public void DisableEmission()
        {
            if (m_eFlashMaterialType == EFlashMaterialType.Standard)
            {
                m_FlashMaterial.DisableKeyword("_EMISSION");
            }
            else
            {
                m_FlashMaterial.DisableKeyword("FLASH_HIT_ON");
            }
        }
        #endregion
	}

	private void Awake()
	{
        // Building the wrappers in Awake means they exist before any Start can trigger a flash.
        AddRenderers(target_renderers, false);
        AddRenderers(animated_renderers, true);
	}

    private void Start()
    {
        // Override color from settings only when needed
        if (_OverrideColor)
        {
            flash_color = _TargetColor;
            flash_fade_color = _FadeColor;
        }
        else
        {
            // Requires the GlobalGameData singleton to be available when this Start runs.
            flash_color = TSingleton<GlobalGameData>.singleton._FlashTargetColor;
            flash_fade_color = TSingleton<GlobalGameData>.singleton._FlashFadeColor;
        }
    }

    private void OnDestroy()
    {
        // Zeroing the countdown keeps LateUpdate from touching the materials. SetToNormal puts the
        // originals back before Clear destroys the copies.
        flash_duration = 0;
        SetToNormal();

        foreach (FlashMaterial coFlashMaterial in m_vFlashMaterials)
        {
            coFlashMaterial.Clear();
        }
    }

    private void LateUpdate() 
    {
        if (flash_duration > 0)
        {
            // Example: at 0.3 s left, t is 1.2, lerp_t is 1 (pure flash color) and t becomes 1. At
            // 0.2 s left, t is 0.8, lerp_t is about 0.43 and t squared is 0.64.
            float FlashRatio = 4;
            float t = flash_duration * FlashRatio;
            float lerp_t = t;
            lerp_t = Mathf.InverseLerp(0.5f, 1.2f, lerp_t);

            t = Mathf.Clamp01(t);
            t = t * t;

            Color FlashColor = Color.Lerp(flash_fade_color, flash_color, lerp_t);
            FlashColor = FlashColor * t;

			foreach( FlashMaterial coFlashMaterial in m_vFlashMaterials )
			{
				// The lerped color is scaled by t twice. At 0.2 s left that makes about 0.64 ×
				// 0.64 ≈ 0.41 of it.
				coFlashMaterial.FlashColor = FlashColor * t;
			}
            
            flash_duration -= Time.deltaTime;
            // Ends the flash once the countdown reaches zero or drops below it, restoring the
            // normal materials.
            if (flash_duration <= Mathf.Epsilon)
				SetToNormal();
        }
    }

    private void AddRenderers(Renderer[] aRenderers, bool bAnimated)
	{
        foreach (Renderer coRenderer in aRenderers)
        {
            if (coRenderer != null)
            {
				FlashMaterial m_coNewFlashObject = new FlashMaterial();

				if ( bAnimated )
				{
					// Animated renderers hand over their instance material, while others hand over
					// the shared one, which gets copied.
					m_coNewFlashObject.CreateAnimated( coRenderer.material, coRenderer );
				}
				else
				{
					m_coNewFlashObject.Create(coRenderer.sharedMaterial, coRenderer);
				}

				// Add newly created object into our table
				m_vFlashMaterials.Add( m_coNewFlashObject );
            }
        }
    }

    void SetToFlash() 
    {
        if (!flash) 
        {
			foreach( FlashMaterial coFlashMaterial in m_vFlashMaterials )
			{
				coFlashMaterial.FlashEnabled = true;
			}
            flash = true;
        }
    }

    void SetToNormal() 
    {
		foreach( FlashMaterial coFlashMaterial in m_vFlashMaterials )
		{
			coFlashMaterial.FlashEnabled = false;
		}
		
        flash = false;
    }

    public void FlashOnce(float time) 
    {
        // The countdown is restarted to 0.3 s only when at most 0.15 s remain. Hits arriving
        // earlier than that do not prolong the flash.
        if (flash_duration <= 0.15f) 
        {
            flash_duration = 0.3f;
		}
        SetToFlash();
    }

    public void FlashPeriod(float time, float duration) 
    {
        // Clearing the flag forces SetToFlash to re-enable every wrapper, even mid-flash, before
        // the new duration runs.
        flash = false;
        flash_duration = duration;
        SetToFlash();
    }
}
