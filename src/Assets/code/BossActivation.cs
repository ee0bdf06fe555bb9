/*
 * Hands a boss from a scripted entrance to its own control. Start scales the entrance animator
 * speed by the difficulty scroll multiplier and divides sequencer action times by the same factor.
 * SwitchToBossControl later swaps animators and enables the listed enemies and colliders.
 */
using UnityEngine;

public class BossActivation : MonoBehaviour
{
	public Animator _DisableAnimator;
	public Animator _EnableAnimator;
	public ZALNORIA_FxSequencer _Sequence;
	public Enemy [] _EnemiesToEnable;
	public Collider [] _CollidersToEnable;

	void Start()
	{
		DifficultyLevel diffLevel = TSingleton<GlobalGameData>.singleton.GetDifficultyLevel( GameSettings.SelectedDifficulty );
		_DisableAnimator.speed = diffLevel.scrollMultiplier;

		if(_Sequence != null)
		{
			// loop through all the action data and set the time accordingly
			foreach (ZALNORIA_FxSequencer.ActionData data in _Sequence._Actions)
			{
				// A multiplier of 2 moves an action at 4 seconds to 2, matching the doubled
				// animator speed.
				data._Time /= diffLevel.scrollMultiplier;
			}

		}


		// disable all the enemies
		foreach(Enemy enemy in _EnemiesToEnable) 
		{
			enemy.enabled = false;
		}


	}

	void SwitchToBossControl()
	{
		_DisableAnimator.enabled = false;
		if(_EnableAnimator)
		{
			_EnableAnimator.enabled = true;
		}
		
		// enable all the enemies
		foreach(Enemy enemy in _EnemiesToEnable) 
		{
			enemy.enabled = true;
		}

		foreach(Collider collider in _CollidersToEnable) 
		{
			collider.enabled = true;
		}

	}
}
