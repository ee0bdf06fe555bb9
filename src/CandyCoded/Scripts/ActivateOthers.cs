/*
 * Keeps every listed object's active state in step with this component's enabled state, skipping
 * null entries.
 */
using UnityEngine;

public class ActivateOthers : MonoBehaviour
{
	public GameObject[] _Objects;

	void Awake()
	{
		Activate(this.gameObject.activeSelf);
	}

	void OnEnable()
	{
		Activate(true);
	}

	void OnDisable()
	{
		Activate(false);
	}

	void Activate(bool bActivate)
	{
		foreach (GameObject obj in _Objects)
			if (obj) obj.SetActive(bActivate);
	}
}
