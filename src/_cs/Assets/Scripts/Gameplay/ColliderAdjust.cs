/*
 * Each LateUpdate, moves this object to where _Anchor projects onto the game camera's main plane,
 * optionally spinning it about Y by a weighted mix of the anchor's angles and scaling it with the
 * anchor's height; without a GameCamera singleton it disables itself.
 */
using UnityEngine;

public class ColliderAdjust : MonoBehaviour 
{
	public Transform _Anchor;
	public bool _MimicRotation;
	public Vector3 _MimicVector;
	public float _ScaleChangeFactor;
	
	private Transform m_CoTransform;
	private Transform m_Target;

	// Use this for initialization
	void Start () 
	{
		if(TSingleton<GameCamera>.IsSingletonCreated == false)
		{
			enabled = false;
			return;
		}
		
		if(Camera.main)
			m_Target  = Camera.main.transform;
		
		m_CoTransform = transform;
		
		if(!_Anchor && GetComponent<Collider>())
			_Anchor = m_CoTransform;
	}
	
	void LateUpdate()
	{
		if (!Stage.singleton._BonusStage)
        {
            //2.15 : don't move if dirt is beyond the edges of the camera
            Vector3 dirtPos = _Anchor.position;
            dirtPos.z += GameCamera.GetFastPosOffset(dirtPos);
            float distance = dirtPos.z - TSingleton<GameCamera>.singleton.Position.z;
            // Outside bonus stages, it stays put while the anchor is more than 14 units in z from
            // the camera.
            if (distance < -14.0f || distance > 14.0f) return;
        }


		if(m_Target)		
		{
			// move collider with main level
			m_CoTransform.position = TSingleton<GameCamera>.singleton.GetMainPlanePosition(_Anchor.position);
		
			if(_MimicRotation)
			{
				Vector3 anchorRot = _Anchor.eulerAngles;
				// Angles are mapped to -180..180, so 350 becomes -10 before weighting.
				if (anchorRot.x > 180) anchorRot.x -= 360;
				if (anchorRot.y > 180) anchorRot.y -= 360;
				if (anchorRot.z > 180) anchorRot.z -= 360;
				m_CoTransform.eulerAngles = Vector3.up * (anchorRot.x * _MimicVector.x
					+ anchorRot.y * _MimicVector.y
					+ anchorRot.z * _MimicVector.z);
			}		
		
			if(_ScaleChangeFactor != 0)			
				m_CoTransform.localScale = Vector3.one + Vector3.one*_Anchor.position.y*_ScaleChangeFactor;	
		}		
		
		else if(Camera.main)
		{
			// Until a main camera exists, it keeps looking for one instead of moving.
			m_Target = Camera.main.transform;			
		}
	}
}
