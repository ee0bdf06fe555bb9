/*
 * Stops child particle systems and the Animation while the object lies outside a fast-pos window
 * around the camera. When the object comes back into range it restarts them and activates
 * _Objects. If there is no GameCamera at Start, the component disables itself.
 */
using UnityEngine;

public class EnableIfVisible : MonoBehaviour
{
	public bool UseOnParticles;
	public bool UseOnAnimations;
    public float MinRange = -12.0F;
    private float m_fMaxRange = 8.0F;
	public GameObject[] _Objects;

	private bool m_bVisible;
	private int m_nFastPos;
    private float m_fMinRange;
	private ParticleSystem[] m_tParticles;
	private Transform m_CoTransform;
	private Animation m_COAnimation;

	void Start()
	{
        m_CoTransform = transform;
		m_COAnimation = GetComponent<Animation>();
		
		// EXCEPTION:Accessing singleton from Editor Scripts
		if( TSingleton<GameCamera>.IsSingletonCreated )
		{
            // The water offset narrows the window from both sides: an offset of 2 turns -12..8
            // into -10..6.
            float fOffset = GameCamera.GetFastPosWaterOffset(m_CoTransform.position);
            m_fMinRange = MinRange + fOffset;
            m_fMaxRange = 8.0F - fOffset;
			m_nFastPos = TSingleton<GameCamera>.singleton.DistanceToFastPos(m_CoTransform.position.z);
			// Counted as visible at first, so the first out-of-range frame stops the effects and
			// an in-range start triggers nothing.
			m_bVisible = true;

			if( UseOnParticles )
				m_tParticles = gameObject.GetComponentsInChildren<ParticleSystem>();
		}
		else
		{
			// Not initialized Stage
			enabled = false;
		}
	}

	void Update()
	{
		if( !TSingleton<GameCamera>.IsSingletonCreated )
			return;

		// if it is not visible look for visible ones
		m_nFastPos = TSingleton<GameCamera>.singleton.DistanceToFastPos(m_CoTransform.position.z);
		int z = TSingleton<GameCamera>.singleton.FastPos - m_nFastPos;

		if( z > m_fMaxRange || z < m_fMinRange )
		{
			if( m_bVisible )
			{
				if( UseOnParticles )
				{
					for( int i=0;i<m_tParticles.Length;i++ )
					{
						if( m_tParticles[i].isPlaying )
							m_tParticles[i].Stop();
					}
				}
	
				if( UseOnAnimations && m_COAnimation != null )
					m_COAnimation.Stop();
	
				m_bVisible = false;
			}
		}
		else if( !m_bVisible )
		{
			if( UseOnParticles )
			{
				for( int i=0;i<m_tParticles.Length;i++ )
				{
					m_tParticles[i].Play();
				}
			}
			
			if( UseOnAnimations && m_COAnimation != null )
				m_COAnimation.Play();
			
			m_bVisible = true;

			// _Objects are only activated here; they are never deactivated when the object leaves
			// range.
			for( int i=0; i<_Objects.Length; ++i )
			{
				_Objects[i].SetActive( true );
			}
		}
	}
}
