/*
 * Marks an instance as part of a PoolManager ring and takes it out of play by deactivating it
 * rather than destroying it. PoolManager sets NextNode, IsPooled and CoTransform when it builds
 * the pool.
 */
using UnityEngine;
using System.Collections;

public class PoolNode : MonoBehaviour
{
	public int			_PoolSize = 10;
	
	private Object 		m_coObject;
	private PoolNode 	m_coNextNode;
	private bool 		m_bIsPooled = false;
	private Transform 	m_coTransform;

	//Getters    
	public PoolNode NextNode		{  get { return m_coNextNode; }  set { m_coNextNode = value; }  }
	public bool IsPooled			{  get { return m_bIsPooled;  } set { m_bIsPooled = value; }  }
	public Transform CoTransform	{  get { return m_coTransform; } set { m_coTransform = value; }  }
	public Object CoObject			{	get { return m_coObject; } set { m_coObject = value; }  }
	
	private void Awake() {
		m_coTransform = this.transform;
	}
	
	private void OnDestroy() {

		if( IsPooled ) {
			// Stops any pending delayed deactivation on this object.
			StopAllCoroutines();
		}
	}
	
	#region Deactivation

	public void Deactivate( float fDelay ) {
		// A delay under 0.001 seconds deactivates at once. Longer delays wait in scaled game time.
		if( fDelay<0.001 ) {
			gameObject.SetActive( false );
		}
		else {
			StartCoroutine( DelayedDeactivate( fDelay ) );
		}
	}
	
	IEnumerator DelayedDeactivate( float fDelay ) {
		yield return new WaitForSeconds( fDelay );
		gameObject.SetActive( false );		
	}

	#endregion
}
