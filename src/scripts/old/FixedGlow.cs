using UnityEngine;

/// <summary>
/// Keeps the glow offset from its pivot towards the camera.
/// </summary>
public class FixedGlow : MonoBehaviour 
{
	public float _Offset;
	public Transform _Pivot;
	
	Transform m_CoTransform;
	Transform m_CameraTransform;
	
	Transform CoTransform
	{
		get
		{
			if( !m_CoTransform )
				m_CoTransform = transform;
			return m_CoTransform;
		}
	}
	
	Transform CameraTransform
	{
		get
		{
			if( !m_CameraTransform )
			{
				// EXCEPTION:Reporting this script with GeneratedLayer-Overview
				if (TSingleton<GameCamera>.IsSingletonCreated)
				{
					m_CameraTransform = TSingleton<GameCamera>.singleton.MainCameraTransform;
				}
				else
				{
					// Outside the game the camera tagged MainCamera is used.
					m_CameraTransform = Camera.main.transform;
				}
			}
			return m_CameraTransform;
		}
	}
	
	void Update()
	{
		// _Pivot must be assigned. The glow sits _Offset units from the pivot toward the camera
		// whatever the distance: with _Offset 2 and the camera 10 units away, it sits 2 units out.
		Vector3 v = (CameraTransform.position - _Pivot.position).normalized * _Offset;
		CoTransform.position = _Pivot.position + v;
	}
}
