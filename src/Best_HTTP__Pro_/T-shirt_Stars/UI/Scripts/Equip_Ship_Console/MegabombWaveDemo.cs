/*
 * Grows its object's uniform scale by GrowthSpeed per second and destroys the whole GameObject
 * once ttl seconds have run down; e.g. GrowthSpeed 2 with ttl 1 adds about 2 to each axis.
 */
using UnityEngine;

public class MegabombWaveDemo : MonoBehaviour 
{
	public float GrowthSpeed;

	public float ttl = 1f;

	private Transform m_COTransform;

	protected void Awake()
	{
		m_COTransform	= transform;
		enabled			= true;
	}


	protected void Update()
	{
		m_COTransform.localScale += Vector3.one * GrowthSpeed * Time.deltaTime; 
		ttl -= Time.deltaTime;
		if( ttl <= 0f )
		{
			EvWaveFinished();
		}
	}

	protected void EvWaveFinished()
	{
		Destroy (this.gameObject);
	}

}
