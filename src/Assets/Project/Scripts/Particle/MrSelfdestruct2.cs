using UnityEngine;
using System.Collections;

public class MrSelfdestruct2 : MonoBehaviour {
	// Instead of destroying the gameobject you can however disable it, good for reusing game objects.
	public bool disableOnly;

	// In case you want to destroy the object after it is disabled, 
	// by default it will destroyed after KillDelay setting
	public bool destroyOnDisable;

	// Destroy automatically when it is enabled
	public bool destroyOnStart = true;

	// How long before destroying after enabled or disabled.
	public float KillDelay;

	void Start() {
		// Clears any pending deactivation before the start-time kill is scheduled.
		StopAllCoroutines();
		if (destroyOnStart) {
			DestroyMe();
		}
	}

	void OnDisable() {
		if (gameObject && destroyOnDisable) {
			DestroyMe();
		}
	}

	void Anihilate() {
		DestroyMe();
	}

	private void DestroyMe() {
		if (disableOnly) { // instead of destroying the object for better optimization, inactive it only.
			// Only deactivated after KillDelay so the object can be reused.
			StartCoroutine(Deactivate(KillDelay));
		} else {
			Destroy(gameObject, KillDelay);
		}
	}

	private IEnumerator Deactivate(float fDelay) {
		yield return new WaitForSeconds(fDelay);
		gameObject.SetActive(false);
	}
}
