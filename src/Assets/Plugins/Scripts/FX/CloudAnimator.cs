/*
 * Turns a cloud slightly around the vertical axis based on how far the game camera is along z. The
 * cloud object is removed when the quality setting disables clouds. The component is disabled from
 * Awake and re-enabled only while the cloud is visible, so per-frame work is done only for visible
 * clouds.
 */
using UnityEngine;

public class CloudAnimator : MonoBehaviour
{
	public bool _Animate;
	public Vector2 _MinMaxAngle = new Vector2(-5f, 5f);
	public Vector2 _MinMaxDistance = new Vector2(-12.0f, 12.0f);
	private float m_fAngle;
	private Quaternion m_fStartRotation;
	private Transform m_coTransform;
	private Quaternion m_qStartRotation;

	#region Properties
	/// <summary>
	/// Gets the cached transform.
	/// </summary>
	/// <value>
	/// The co transform.
	/// </value>
	Transform CoTransform
	{
		get
		{
			if (m_coTransform == null)
			{
				m_coTransform = transform;
			}
			return m_coTransform;
		}
	}
	#endregion
	
	#region Unity
	private void Awake()
	{
		if (QualityManager._Selected != null && !QualityManager._Selected.RenderClouds)
		{
			// Destroy is deferred to the end of the frame, so the rest of Awake still runs.
			Destroy(gameObject);
		}

		if (!_Animate)
		{
			Destroy(this);
		}

		// The rotation stored here is the base that each yaw offset is applied on top of.
		m_qStartRotation = CoTransform.rotation;
		enabled = false;
	}
	
	void Start()
	{
		// Start runs the first time the component becomes enabled, which here means the first time
		// the cloud is seen.
		UpdatedCloud();
	}

	void Update()
	{
		UpdatedCloud();
	}

	private void UpdatedCloud()
	{
		if (GameCamera.IsSingletonCreated)
		{
			float fDistance = GameCamera.singleton.Position.z - CoTransform.position.z;
			// Outside the distance window the last rotation is kept; inside it, range (-12, 12),
			// angles (-5, 5) and distance 6 give an inverse lerp of 0.75 and a yaw of 2.5°.
			if (fDistance > _MinMaxDistance.x && fDistance < _MinMaxDistance.y)
			{
				float fLerp = Mathf.InverseLerp(_MinMaxDistance.x, _MinMaxDistance.y, fDistance);
				fLerp = Mathf.Lerp(_MinMaxAngle.x, _MinMaxAngle.y, fLerp);
				Quaternion newRotation = Quaternion.Euler(0f, fLerp, 0f);
				CoTransform.rotation = newRotation * m_qStartRotation;
			}
		}		
	}

	private void OnBecameVisible()
	{
		// Becoming visible re-enables Update only for animated clouds.
		if (_Animate)
		{
			enabled = true;
		}
	}
	
	private void OnBecameInvisible()
	{
		enabled = false;
	}

	#endregion
}
