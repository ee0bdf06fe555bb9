/*
 * Applies a one-time push, weakened with distance, to rigidbodies that enter this object's trigger
 * collider during a timed window. Awake disables the collider. Start uses Invoke to schedule
 * enabling it, disabling it and a later layer change. Every rigidbody hit is kept in a list so
 * SwapLayers can move them all to _NewLayer.
 */
using UnityEngine;
using System.Collections.Generic;

public class AddExplosionForce : MonoBehaviour 
{
	public enum ExplodeePivot{TransformPivot, CenterOfMass}
	
	public float _Force;
	public float _ActivationTime;
	public float _LayerSwapTime;
	public int _NewLayer;
	public ExplodeePivot _ForcePivot;
	public Vector3 _ForceOffset;
	public float _Timeout;
	public float _AttenuationExponent = 3.0f;
	public bool _AddRandomTorque;
	public float _MaxTorque;
	
	// list of all objects to be layer swapped
	private List<GameObject> m_LayerSwapList = new List<GameObject>();

	void Awake()
	{
		GetComponent<Collider>().enabled = false;
	}

	void Start()
	{
		// With no activation delay the collider is enabled at once. The timeout counts from
		// activation, so Deactivate fires at _ActivationTime+_Timeout.
		if(_ActivationTime>0) Invoke("Activate", _ActivationTime);
		else GetComponent<Collider>().enabled = true;
		
		if(_Timeout>0) Invoke("Deactivate", _ActivationTime+_Timeout);
		
		if(_LayerSwapTime>0) Invoke("SwapLayers", _LayerSwapTime);
	}

	void Activate()
	{
		GetComponent<Collider>().enabled = true;
	}

	void Deactivate()
	{
		GetComponent<Collider>().enabled = false;
	}

	void SwapLayers()
	{
		foreach(GameObject g in m_LayerSwapList)
			g.layer = _NewLayer;
	}
	void OnTriggerEnter(Collider other)
	{
		if(other.GetComponent<Rigidbody>())
		{
			// put objects in layer swap list
			m_LayerSwapList.Add(other.gameObject);
			
			Vector3 pivot = (_ForcePivot==ExplodeePivot.TransformPivot)?other.transform.position:other.GetComponent<Rigidbody>().worldCenterOfMass;
			
			// The force points from this object toward pivot+offset and is divided by distance to
			// the power _AttenuationExponent, with distance clamped to 0.5..1000. For example,
			// _Force 100 at distance 2 with exponent 3 gives 12.5, and anything closer than 0.5
			// gives 800.
			other.GetComponent<Rigidbody>().AddForceAtPosition((pivot+_ForceOffset-transform.position).normalized*_Force/Mathf.Pow(Mathf.Clamp(Vector3.Distance(pivot, transform.position),.5f,1000f),_AttenuationExponent),pivot+_ForceOffset);
			
			if(_AddRandomTorque)
				other.GetComponent<Rigidbody>().AddRelativeTorque(Random.insideUnitSphere*_MaxTorque);
		}
	}
	
	// visualize collider connected to this shock wave
	void OnDrawGizmos()
	{
		if(GetComponent<SphereCollider>())
		{
			Gizmos.DrawWireSphere(transform.position, GetComponent<SphereCollider>().radius*transform.lossyScale.x);
		}
	}
}
