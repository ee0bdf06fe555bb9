using UnityEngine;

public class FreezeGlobalRotation : MonoBehaviour {

	Transform m_CoTransform;

	// Use this for initialization
	void Start () {
	
		m_CoTransform = transform;
	
	}
	
	// Update is called once per frame
	void Update () {
	
		// World rotation is reset every frame, cancelling any parent rotation.
		m_CoTransform.rotation = Quaternion.identity;

	}
}
