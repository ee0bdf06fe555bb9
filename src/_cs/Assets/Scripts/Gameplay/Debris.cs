/*
 * On touching a ground-layer trigger, debris spawns _GroundHitFx under the pool manager and
 * destroys itself; on water it spawns _WaterHitFx and strips its Rigidbody and Collider, leaving
 * the object in place.
 */
using UnityEngine;

public class Debris : MonoBehaviour {	
	public GameObject _GroundHitFx;
    public LayerMask _GroundLayerMask;
	public GameObject _WaterHitFx;
    public LayerMask _WaterLayerMask;

	void OnTriggerEnter (Collider other) 
	{	
		// A collider on layer 4 gives 16, which is tested against each mask.
		int otherLayerMask = 1 << other.gameObject.layer;
		
		bool createFX = true;
		
		if ((otherLayerMask & _GroundLayerMask.value) != 0 && _GroundHitFx)
		{
            if (createFX)
            {
			    GameObject hit = (GameObject)Instantiate(_GroundHitFx, transform.position, Quaternion.identity);
			    hit.transform.parent = TSingleton<PoolManager>.singleton.transform;
            }
			
			Destroy(gameObject);
		}
		
		if ((otherLayerMask & _WaterLayerMask.value) != 0 && _WaterHitFx)
		{
            if (createFX)
            {
			    GameObject hit = (GameObject)Instantiate(_WaterHitFx, transform.position, Quaternion.identity);
			    hit.transform.parent = TSingleton<PoolManager>.singleton.transform;
            }
			
			Destroy(GetComponent<Rigidbody>());
			Destroy(GetComponent<Collider>());
		}
	}
				
}
