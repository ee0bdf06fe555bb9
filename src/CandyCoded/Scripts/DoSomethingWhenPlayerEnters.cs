/*
 * While the player stays in the trigger, fires a weapon or restarts a sequence, then waits the set
 * interval before repeating.
 */
using UnityEngine;

public class DoSomethingWhenPlayerEnters : MonoBehaviour
{
	public enum EDoSomethingActions
	{
		FIRE_WEAPON,
		RUN_SEQUENCE
	}

	public EDoSomethingActions _WhatToDo;

	public float _TimeInterval;
	public WeaponProxy _Proxy;
	public ZALNORIA_FxSequencer _Sequence;

	float m_fTimer;

	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			// Zeroing the timer makes the action happen on the first stay callback after entering.
			m_fTimer = 0f;
		}
	}

	void OnTriggerStay(Collider other)
	{
		if (other.CompareTag("Player"))
		{
			if (m_fTimer <= 0f)
			{
				switch (_WhatToDo)
				{
					case EDoSomethingActions.FIRE_WEAPON:
						_Proxy.Fire();
						m_fTimer = _TimeInterval;
						break;

					case EDoSomethingActions.RUN_SEQUENCE:
						_Sequence.ResetSequence();
						m_fTimer = _TimeInterval;
						break;
				}
			}
			else
			{
				// Counts down once per stay callback.
				m_fTimer -= Time.deltaTime;
			}
		}
	}

}
