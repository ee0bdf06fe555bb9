/*
 * Shows a shield through the per-vertex alpha of its mesh. Hits raise the alpha of nearby
 * vertices, and Update lowers it back toward the idle alpha. Fadeout instead dissolves the whole
 * field through a shader float and then disables the component. The state enum decides which of
 * the two Update runs.
 */
using UnityEngine;


public class ForceField : MonoBehaviour
{
	private enum EFieldState
	{
		IDLE,
		UPDATING,
		FADING
	}

	public	ParticleSystem _ParticleHitFX;
	public	MeshFilter _Mesh;
	private	Transform m_MeshTransform;

	private EFieldState m_eState;

	public	Renderer _Renderer;
	public	Collider _Collider;
	public	AudioSource _Sound;
	public	bool _CompensateColliderOffset;

	public	float	_FadingSpeed		= 0.01f;
	public	float	_IdleAlpha			= 0.1f;
	public	float	_HitPower			= 20.0f;
	public	float	_LaserHitPower		= 5.0f;
	public	float	_HitRadius			= 3.0f;
	public	float	_FadeoutTime		= 1.0f;
	private	float	m_fFadeoutPhase;

	void Start ()
	{
		if ( null != _Mesh )
		{
			m_MeshTransform = _Mesh.transform;

			SetAlpha( _IdleAlpha );
		}
	}

	void OnTriggerEnter( Collider other )
	{
		_ParticleHitFX.transform.position = other.transform.position;
		_ParticleHitFX.Emit(1);
		
		if ( null != _Mesh ) 
		{
			// With compensation on, the hit point is shifted by the collider-to-renderer offset so
			// it lines up with the visible mesh.
			Hit( other.transform.position - (_CompensateColliderOffset ? _Collider.transform.position - _Renderer.transform.position : Vector3.zero), _HitPower, _HitRadius );
		}
	}

	public void Fadeout()
	{
		_Collider.enabled = false;
		
		SetAlpha( 1.0f );
		m_fFadeoutPhase = 0;
		m_eState = EFieldState.FADING;

		_Sound.Play();
	}

	void Update()
	{
		if ( m_eState == EFieldState.UPDATING ) 
		{
			UpdateMesh();
		}
		else if ( m_eState == EFieldState.FADING ) 
		{
			UpdateMaterial();
		}
    }

	void UpdateMaterial()
	{
		// Example: with _FadeoutTime 1, the dissolve amount reaches 1 after one second, and then
		// the component disables itself.
		m_fFadeoutPhase += Time.deltaTime / _FadeoutTime;
		
		_Renderer.material.SetFloat( "_DissolveAmount", m_fFadeoutPhase );

		if ( m_fFadeoutPhase >= 1.0f ) 
		{
			m_eState = EFieldState.IDLE;
			enabled = false;
		}
	}

	void FixedUpdate() 
	{
		transform.position = transform.position;
	}

	void Hit( Vector3 position, float power, float radius )
	{
		Vector3[] vertices = _Mesh.mesh.vertices;
		Color[] colors = _Mesh.mesh.colors;
		
		for( int i = 0; i < vertices.Length; ++i )
		{
			// fDist is the squared world-space distance, compared straight against radius.
			// Example: radius 3 and fDist 1.5 give a factor of 0.125, so power 20 adds 2.5, which
			// is clamped to 1.
			float fDist = (position - m_MeshTransform.TransformPoint( vertices[i] )).sqrMagnitude;

			if( fDist < radius )
			{
				m_eState = EFieldState.UPDATING;

				colors[i].a = Mathf.Clamp( colors[i].a + power * Mathf.Pow( (radius - fDist) / radius, 3 ), 0.0f, 1.0f );
			}
		}

		_Mesh.mesh.colors = colors;
	}

	public void LaserHit( Vector3 position ) 
	{
		if ( null != _Mesh )
		{
			// Called every frame while the laser touches, so the power is scaled by deltaTime.
			Hit( position, _LaserHitPower * Time.deltaTime, _HitRadius );
		}
	}

	void SetAlpha( float fAlpha )
	{
		if ( null != _Mesh )
		{
			Color[] colors = _Mesh.mesh.colors;
			
			for( int i = 0; i < colors.Length; ++i )
			{
				colors[i].a = fAlpha;
			}
			
			_Mesh.mesh.colors = colors;
		}
	}

	void UpdateMesh() 
	{
		// Stays UPDATING while any vertex is still above the idle alpha, and drops to IDLE once
		// all have settled.
		m_eState = EFieldState.IDLE;
	
		Color[] colors = _Mesh.mesh.colors;
		
		for( int i = 0; i < colors.Length; ++i )
		{
			if ( colors[i].a > _IdleAlpha )
			{
				m_eState = EFieldState.UPDATING;

				colors[i].a -= _FadingSpeed * Time.deltaTime;
			}
		}
		
		_Mesh.mesh.colors = colors;
	}
}
