using UnityEngine;

public class CopyCameraColor : MonoBehaviour {
	public Camera _SourceCamera;

	Camera m_CoCamera;

	// Use this for initialization
	void Start () {
	
		m_CoCamera = GetComponent<Camera>();

	}
	
	// Update is called once per frame
	void Update () {

		// Copied every frame so source colour changes follow at once.
		m_CoCamera.backgroundColor = _SourceCamera.backgroundColor;

	}
}
