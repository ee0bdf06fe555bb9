/*
 * When a collider tagged Player enters, restarts effect sequences on the listed objects, applies
 * the EMP weapon disable with its effect to that player, and activates the objects. A single-use
 * trigger removes this component after the first player. A multi-use trigger remembers each
 * collider, so each one triggers it only once.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerTrigger : MonoBehaviour
{
	public GameObject[] _ActivateOnEnter;
	public bool _MultipleUse;

	private List<Collider> playersUsed;

	void Awake()
	{
		playersUsed = new List<Collider>(2);//max 2 player in coop
	}

	void OnTriggerEnter(Collider coColliderOther)
	{
		if (coColliderOther.CompareTag("Player") && !playersUsed.Contains(coColliderOther))
		{
			foreach (GameObject coGameObject in _ActivateOnEnter)
			{
				if (coGameObject)
				{
					ZALNORIA_FxSequencer coFxSequencer = coGameObject.GetComponent<ZALNORIA_FxSequencer>();
					if (coFxSequencer)
					{
						// Restart animation
						coFxSequencer.ResetSequence();
					}
					
					// This is inside the loop, so a player passing through three listed objects
					// gets three EMP calls and three effects.
					Player player = coColliderOther.GetComponent<Player>();
					
					if (player)
					{
						player.DisableWeaponsEMP();

						TSingleton<FXManager>.singleton.HitFX(16, player.Position); //computer resetting effect
					}
					
					coGameObject.SetActive(true);
				}
			}

			if (!_MultipleUse)
			{
				// Only this component is destroyed; the GameObject and its collider stay.
				Destroy(this);
			}
			else
			{
				playersUsed.Add(coColliderOther);
			}
		}
	}
}
