using UnityEngine;

public class BossRoll : MonoBehaviour {
	
	/// <summary>
	/// czynnik rotacji w lewa/prawa
	/// </summary>
	public float _RotationFactor;
	/// <summary>
	/// szybkosc wygladzania rotacji
	/// </summary>
	public float _SmoothSpeed;
	
	private Transform m_CoTransform;
	private Vector3 m_vLastPos = Vector3.zero;
	
	
	// Use this for initialization
	void Start ()
	{
		m_CoTransform = transform;
		m_vLastPos = m_CoTransform.position;
	}
	
	// Update is called once per frame
	void Update ()
	{
		///update rotacji
		m_CoTransform.rotation = Quaternion.Lerp(Quaternion.Euler(m_CoTransform.localEulerAngles), Quaternion.Euler(Vector3.forward*_RotationFactor*(m_vLastPos.x-m_CoTransform.position.x)), _SmoothSpeed); 
		m_vLastPos = m_CoTransform.position;
	}
}
