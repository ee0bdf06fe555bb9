/*
 * Stores whether Unity reports this object's renderer as visible to any camera, and raises the
 * matching event when OnBecameVisible or OnBecameInvisible is called.
 */
using UnityEngine;

public class ObjectVisibleEventListener : MonoBehaviour
{
	private bool m_bVisible;
	public GameObject _Root;
	public event System.Action EventBecameVisible;
	public event System.Action EventBecameInvisible;
	
	public bool Visible
	{
		get { return m_bVisible; }
	}
	
	void OnBecameVisible()
	{
		m_bVisible = true;
		if (EventBecameVisible != null)
		{
			EventBecameVisible();
		}
	}
	
	void OnBecameInvisible()
	{
		m_bVisible = false;
		if (EventBecameInvisible != null)
		{
			EventBecameInvisible();
		}
	}
}
