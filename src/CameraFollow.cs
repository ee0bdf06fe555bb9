using UnityEngine;

public class CameraFollow : MonoBehaviour 
{
	public Transform Target;
	
	public Vector3 Offset;
	public float Smoothing;
	
	private Vector3 m_vSmoothRef;
	

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () 
	{
		// SmoothDamp keeps its velocity in m_vSmoothRef between frames. Smoothing is roughly the
		// time taken to catch up.
		transform.position = Vector3.SmoothDamp(transform.position, Target.position + Offset, ref m_vSmoothRef, Smoothing);
		transform.LookAt(Target);
	}
}
