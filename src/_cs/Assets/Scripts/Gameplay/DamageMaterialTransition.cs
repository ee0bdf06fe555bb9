/*
 * Feeds an enemy's damage into the "_Transition" float of the materials on _Renderers as 1 minus
 * health over max health, e.g. 30 of 120 health gives 0.75. It starts at 0 and stops listening
 * when the enemy reports destruction or this object is destroyed.
 */
using UnityEngine;

public class DamageMaterialTransition : MonoBehaviour
{
	public Renderer[] _Renderers;

	private Material[] m_Materials;

	private Enemy m_Enemy;
	
	private void Awake()
	{
		m_Enemy = gameObject.GetComponent<Enemy>();

		if (_Renderers != null && _Renderers.Length > 0)
		{
			m_Materials = new Material[_Renderers.Length];

			for (int i = 0; i < _Renderers.Length; ++i)
			{
				// Renderer.material gives this renderer its own material instance, so other users
				// of the shared material are untouched.
				m_Materials[i] = _Renderers[i].material;
			}

			SetTransition(0.0f);

			RegisterEvents();
		}
		else
		{
			enabled = false;
		}
	}

	private void OnDestroy()
	{
		UnregisterEvents();
	}

	private void SetTransition(float fTransition)
	{
		foreach (Material mtrl in m_Materials)
		{
			if (mtrl)
			{
				mtrl.SetFloat("_Transition", fTransition);
			}
		}
	}

	private void EvEnemyHealthChanged(float fHealth, float fMaxHealth)
	{
		float fTransition = 1.0f - Mathf.Clamp01(fHealth / fMaxHealth);

		SetTransition(fTransition);
	}

	private void EvEnemyDestroyed(Enemy coEnemy)
	{
		UnregisterEvents();
	}

	private void RegisterEvents()
	{
		if (m_Enemy != null)
		{
			m_Enemy.EventEnemyHealthChanged += EvEnemyHealthChanged;
			m_Enemy.EventEnemyDestroyed += EvEnemyDestroyed;
		}
	}

	private void UnregisterEvents()
	{
		if (m_Enemy != null)
		{
			m_Enemy.EventEnemyHealthChanged -= EvEnemyHealthChanged;
			m_Enemy.EventEnemyDestroyed -= EvEnemyDestroyed;
		}
	}
}
