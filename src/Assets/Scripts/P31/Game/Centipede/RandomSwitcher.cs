/*
 * Toggles its GameObject on and off, rescheduling itself after a random delay between _MinTime and
 * _MaxTime.
 */
using UnityEngine;

public class RandomSwitcher : MonoBehaviour {

	public float _MinTime;
	public float _MaxTime;

	void Start () 
	{
		Invoke ("Switch", Random.Range(_MinTime, _MaxTime));
	}

	private void Switch()
	{
		gameObject.SetActive(!gameObject.activeSelf);
		Invoke ("Switch", Random.Range(_MinTime, _MaxTime));
	}
}
