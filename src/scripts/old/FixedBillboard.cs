/*
 * Runs in edit mode as well. While the camera (the GameCamera, or Camera.main without one) is
 * behind the object along z, it points the object's forward axis along the camera-to-object
 * direction with x dropped. When _Pivot is set, it also moves the object _Offset units from the
 * pivot toward the camera.
 */
using UnityEngine;
 
[ExecuteInEditMode()]
public class FixedBillboard : MonoBehaviour 
{
	public Transform _Pivot;
	public float _Offset;

	private Transform m_Target = null;
	private Transform m_CoTransform = null;
	private Transform m_CoTransformPivot = null;
	private Vector3 TargetPosition
	{
		get
		{
            if ( !m_Target )
            {
                // EXCEPTION:Accessing singleton from Editor Scripts
                if (TSingleton<GameCamera>.IsSingletonCreated)
                {
                    m_Target = TSingleton<GameCamera>.singleton.MainCameraTransform;
                }
                else if (Camera.main)
                {
                    m_Target = Camera.main.transform;
                }
            }
			return m_Target.position;
		}
	}
	private Vector3 Position
	{
		get
		{
			if( !m_CoTransform )
                m_CoTransform = transform;
			return m_CoTransform.position;
		}
		set
		{
			m_CoTransform.position = value;
		}
	}
	private Vector3 PivotPosition
	{
		get
		{
			if( !m_CoTransformPivot )
                m_CoTransformPivot = _Pivot ? _Pivot : transform;
			return m_CoTransformPivot.position;
		}
	}
	
	void Update()
	{
		// Nothing changes once the camera is level with or past the object along z.
		if ( TargetPosition.z < Position.z )
		{
            // d is taken before the move to the pivot offset, so the rotation uses the object's
            // previous position.
            Vector3 d = Position - TargetPosition;
            if (_Pivot)
            {
                Vector3 normal = (TargetPosition - PivotPosition).normalized;
                Position = PivotPosition + normal * _Offset;
            }

            d.x = 0.0F;
			m_CoTransform.rotation = Quaternion.LookRotation( d );
		}
	}
}
