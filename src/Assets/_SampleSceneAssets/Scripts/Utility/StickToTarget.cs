/*
 * Each frame, copies only the target's position onto this object, snapping or easing via
 * SmoothDamp, and does nothing while no target is set.
 */
using UnityEngine;

public class StickToTarget : MonoBehaviour 
{
    
	public Transform _Target;
	public bool _Smooth;
	public float _SmoothTime;
	
	private Transform m_CoTransform;
	/// <summary>
	/// Velocity that SmoothDamp updates by reference and reuses next frame, so the easing stays
	/// continuous.
	/// </summary>
	private Vector3 m_vRefVector;
	
	// Use this for initialization
	void Start() 
	{
		m_CoTransform = transform;
	}
	
	// Update is called once per frame
	void Update() 
	{
		if (_Target != null)
		{
			if (_Smooth == false)
			{
				m_CoTransform.position = _Target.position;
			}
			else 
			{
				m_CoTransform.position = Vector3.SmoothDamp(m_CoTransform.position, _Target.position, ref m_vRefVector, _SmoothTime);
			}
		}
	}
}
