using UnityEngine;

public class DisableBelowAspect : MonoBehaviour {

	public float _Aspect;

	// Use this for initialization
	void Start () {
		// Checked once at start; later aspect changes never re-activate the object.
		if (ScreenManager.Aspect < _Aspect)
			gameObject.SetActive(false);
	}
}
