/*
 * Drives a Rigidbody from input in FixedUpdate: joystick button 5 pushes it up, the right stick
 * turns it about its own up axis, and the left stick pushes it along world forward and right.
 */
using UnityEngine;

public class SpecialObjectController : MonoBehaviour
{

	public float UpForce;
	public float Torque;
	public float Move;
	
	private Rigidbody m_CoRigidbody;
	private Transform m_CoTransform;
	
	// Use this for initialization
	void Start ()
	{
		m_CoTransform = transform;
		m_CoRigidbody = GetComponent<Rigidbody>();
		// A center of mass one unit below the local origin makes the body tend to right itself.
		m_CoRigidbody.centerOfMass =new Vector3(0,-1,0);
	}
	
	void FixedUpdate ()
	{
		if(Input.GetKey(KeyCode.JoystickButton5))
		{
			m_CoRigidbody.AddForce(Vector3.up * UpForce * Time.deltaTime);
		}
		
		m_CoRigidbody.AddTorque(m_CoTransform.up * Input.GetAxis("RightStickHorizontal") * Torque * Time.deltaTime);
		m_CoRigidbody.AddForce((Vector3.forward * Input.GetAxis("Vertical") + Vector3.right * Input.GetAxis("Horizontal")) * Move * Time.deltaTime);
	}
	
	void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(transform.TransformPoint(GetComponent<Rigidbody>().centerOfMass),1f);
	}
}
