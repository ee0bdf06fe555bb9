/*
 * Drives the alpha of a shield mesh's vertex colors. Hits raise the alpha near the impact point,
 * and later updates bring it back down toward _IdleAlpha. Setting Visible starts a DialogInOut
 * fade, and that fade's end callbacks move the state to IDLE or NOT_ACTIVE. Update turns enabled
 * off when its state needs no more frames. Damage prevented by the player's energy shield is
 * passed into Hit with the configured power and radius.
 */
using UnityEngine;

[RequireComponent( typeof( MeshFilter ) )]
public class EnergyMesh : MonoBehaviour 
{
	private enum EnergyMeshStates
	{
		NOT_ACTIVE = 0,
		IDLE,
		UPDATING,
		FADE_IN,
		FADE_OUT
	}
	public ParticleSystem _FxActive;
	public Renderer _EnergyLeftRenderer;
	public float _FadingSpeed = 0.01F;
	public float _IdleAlpha = 0.1F;
	public float _HitPower = 20.0F;
	public float _HitRadius = 3.0F;

	private MeshFilter m_CoMeshFilter;
    private Transform m_CoTransform;
    /// <summary>
    /// Starts at NOT_ACTIVE (0), so Hit is ignored until Visible is set and the fade-in has ended.
    /// </summary>
    private EnergyMeshStates m_eState;
    public DialogInOut _FadeInOut;

    #region Events
    public event System.Action EventEndHiding;
    #endregion

	#region Properties
	public bool Visible
	{
		set
		{
			if( value )
			{
				// Only a hidden or hiding mesh can start fading in. A fresh start first resets
				// every vertex alpha to _IdleAlpha, while reversing a fade-out keeps the current
				// alphas.
				if( m_eState == EnergyMeshStates.NOT_ACTIVE || m_eState == EnergyMeshStates.FADE_OUT )
				{
					if( m_eState == EnergyMeshStates.NOT_ACTIVE )
						SetAlpha( _IdleAlpha );

					m_eState = EnergyMeshStates.FADE_IN;
                    enabled = true;
                    _FadeInOut.Visible = true;
				}
			}
			else
			{
				// NOT_ACTIVE and FADE_OUT are left as they are, so hiding twice does nothing.
				if( m_eState == EnergyMeshStates.UPDATING || m_eState == EnergyMeshStates.IDLE || m_eState == EnergyMeshStates.FADE_IN )
				{
					m_eState = EnergyMeshStates.FADE_OUT;
					enabled = true;
				    _FadeInOut.Visible = false;
				}
			}
		}
	}
	#endregion

	#region Unity Events
	private void Awake()
	{
		m_CoTransform = transform;
		m_CoMeshFilter = GetComponent<MeshFilter>();
        Player.EventEnergyShieldPreventedDamage += EvPreventedDamage;
        _FadeInOut._EvEndHiding += EvEndHiding;
        _FadeInOut._EvEndShowing += EvEndShowing;
	}

	private void OnDestroy()
	{
        Player.EventEnergyShieldPreventedDamage -= EvPreventedDamage;
	}
	#endregion

    /// <summary>
    /// Starts the hide fade only; m_eState is left unchanged here.
    /// </summary>
    public void Explode()
    {
        _FadeInOut.Visible = false;
    }

	#region Unity Events
	private void Update()
	{
		if( m_eState == EnergyMeshStates.NOT_ACTIVE )
		{
			enabled = false;
		}
		else if( m_eState == EnergyMeshStates.IDLE )
		{
			enabled = false;
		}
		else if( m_eState == EnergyMeshStates.UPDATING )
		{
			UpdateUpdating();
		}
		else if( m_eState == EnergyMeshStates.FADE_IN )
		{
			UpdateFadeIn();
		}
		else if( m_eState == EnergyMeshStates.FADE_OUT )
		{
			UpdateFadeOut();
		}
	}
	#endregion

	private void UpdateUpdating()
	{
		// Assumes IDLE and goes back to UPDATING if any vertex is still above _IdleAlpha. For
		// example, with _FadingSpeed 0.01 and a 0.02 s frame, a vertex loses 0.0002 alpha per
		// frame.
		m_eState = EnergyMeshStates.IDLE;
		Color[] atColors = m_CoMeshFilter.mesh.colors;
		
		for( int i=0;i<atColors.Length;i++  )
		{
			if( atColors[i].a > _IdleAlpha )
			{
				m_eState = EnergyMeshStates.UPDATING;
				atColors[i].a -= _FadingSpeed * Time.deltaTime;
			}
		}

		// Mesh.colors returns a copy, so the edits take effect only when assigned back.
		m_CoMeshFilter.mesh.colors = atColors;
	}

	#region Specific Updates
	public void UpdateFadeIn()
	{
		bool bEnableUpdate = false;
		Color[] atColors = m_CoMeshFilter.mesh.colors;
		
		for( int i=0;i<atColors.Length;i++  )
		{
			if( atColors[i].a > _IdleAlpha )
			{
				bEnableUpdate = true;
				atColors[i].a -= _FadingSpeed * Time.deltaTime;
			}
		}

        enabled = bEnableUpdate;
	}

	public void UpdateFadeOut()
	{
		bool bEnableUpdate = false;
		Color[] atColors = m_CoMeshFilter.mesh.colors;
		
		for( int i=0;i<atColors.Length;i++  )
		{
			if( atColors[i].a > _IdleAlpha )
			{
				bEnableUpdate = true;
				atColors[i].a -= _FadingSpeed * Time.deltaTime;
			}
		}

        enabled = bEnableUpdate;
	}
	#endregion

	#region Public Methods
	public void Hit( Vector3 position, float power, float radius )
	{
		if( m_eState == EnergyMeshStates.IDLE || m_eState == EnergyMeshStates.UPDATING )
		{
			Vector3[] atVertices = m_CoMeshFilter.mesh.vertices;
			Color[] atColors = m_CoMeshFilter.mesh.colors;
	
			for( int i=0; i<atVertices.Length; ++i )
			{
                float fSquare = (position-m_CoTransform.TransformPoint(atVertices[i])).sqrMagnitude;
                // The squared distance is compared with radius itself, not radius squared. With
                // radius 3, a vertex 1.5 units away (2.25) gains power times ((3-2.25)/3)^4, which
                // is about 0.0039.
                if (fSquare < radius)
                {
                    m_eState = EnergyMeshStates.UPDATING;
                    atColors[i].a += power * Mathf.Pow((radius - fSquare) / radius, 4.0F);
                }
			}
	
			m_CoMeshFilter.mesh.colors = atColors;

			enabled = true;
		}
	}
	#endregion
	
	private void SetAlpha( float fAlpha )
	{
		Color[] atColors = m_CoMeshFilter.mesh.colors;
		
		for( int i=0;i<atColors.Length;i++  )
		{
			atColors[i].a = fAlpha;
		}

		m_CoMeshFilter.mesh.colors = atColors;
	}

    #region Events
    private void EvEndShowing()
    {
        m_eState = EnergyMeshStates.IDLE;
    }

    private void EvEndHiding()
    {
        m_eState = EnergyMeshStates.NOT_ACTIVE;
        if (EventEndHiding != null) EventEndHiding();
    }

    private void EvPreventedDamage(ShipEquipment_EnergyShield coShield, Vector3 vDamagePos)
    {
        Hit(vDamagePos, _HitPower, _HitRadius);
    }
    #endregion
}
