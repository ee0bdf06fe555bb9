/*
 * Switches on the assigned object when the stage raises game over, and unsubscribes when
 * destroyed.
 */
using UnityEngine;

public class ActivateOnGameOver : MonoBehaviour
{
	public GameObject _Activate;

	void Start()
	{
		Stage.EventGameOver += Activate;
	}

	void OnDestroy()
	{
		Stage.EventGameOver -= Activate;
	}

	void Activate()
	{
		if (_Activate != null)
			_Activate.SetActive(true);
	}
}
