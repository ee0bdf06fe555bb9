/*
 * Plays staged damage visuals for an enemy. Each step activates or deactivates objects and can
 * emit a particle effect. Steps fire in array order as health drops below each step's fraction of
 * max health. Any remaining steps run at once when the enemy is destroyed. Handlers are removed
 * when all steps are done, on destruction, or in OnDestroy.
 */
using System;
using UnityEngine;

public class StepByStepDestruction : MonoBehaviour
{
	public Enemy _Enemy;
	public DestructionStep[] _Steps;

	private int m_nCurrentStep;

    private void Start()
    {
        RegisterEvents();
    }

    private void OnDestroy()
    {
        UnregisterEvents();
    }

    [Serializable]
	public class DestructionStep
	{
		public GameObject _Activate;
		public GameObject _Deactivate;
		/// <summary>
		/// A fraction of max health. Steps are checked in order, so thresholds are expected to
		/// decrease along the array.
		/// </summary>
		[Range(0,1)]
		public float _HealthThreshold;
		public GameObject _ParticleFXPrefab;
		public Transform _ParticleSpawnPlace;
	}

	private void NextStep()
	{
		if(_Steps[m_nCurrentStep]._Activate != null)
		{
			_Steps[m_nCurrentStep]._Activate.SetActive(true);
		}

		if(_Steps[m_nCurrentStep]._Deactivate != null)
		{
			_Steps[m_nCurrentStep]._Deactivate.SetActive(false);
		}

		if(_Steps[m_nCurrentStep]._ParticleFXPrefab)
		{
			// When a particle prefab is set, _ParticleSpawnPlace must also be set, since its
			// position is read.
			FXManager.singleton.EmitFX(_Steps[m_nCurrentStep]._ParticleFXPrefab, _Steps[m_nCurrentStep]._ParticleSpawnPlace.position);
		}

		m_nCurrentStep ++;
	}

	void EvEnemyHealthChanged(float fHealth, float fMaxHealth)
	{
		// Only the current step is tested, so at most one step fires per health change. With a max
		// of 100 and a threshold of 0.5, the step fires when health drops below 50.
		if(fHealth < fMaxHealth*_Steps[m_nCurrentStep]._HealthThreshold)
		{
			NextStep();
			if(m_nCurrentStep >= _Steps.Length)
			{
				UnregisterEvents();
			}
		}
	}

	void EvEnemyDestroyed(Enemy coEnemy)
	{
		while (m_nCurrentStep < _Steps.Length)
        {
            NextStep();
        }
		UnregisterEvents();
	}

	void RegisterEvents()
	{
		if (_Enemy != null)
		{
			_Enemy.EventEnemyHealthChanged += EvEnemyHealthChanged;
			_Enemy.EventEnemyDestroyed += EvEnemyDestroyed;
		}
	}

	void UnregisterEvents()
	{
		if (_Enemy != null)
		{
			_Enemy.EventEnemyHealthChanged -= EvEnemyHealthChanged;
			_Enemy.EventEnemyDestroyed -= EvEnemyDestroyed;
		}
	}
}
