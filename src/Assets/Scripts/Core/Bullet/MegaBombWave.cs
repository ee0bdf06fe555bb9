/*
 * Drives a megabomb shockwave that damages each visible, living enemy it touches, counts how many
 * of them die, and reports that count when the wave ends. Each enemy is recorded with the first of
 * its colliders to enter, and only that collider deals damage, so an enemy with several colliders
 * takes one hit per entry rather than one per collider. The record is dropped when that collider
 * exits or the enemy raises EventEnemyDestroyed, and any subscriptions still left are removed in
 * OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MegaBombWave : BulletWave
{
	// Event raised when wave has finished and returns the number of enemies destroyed
	public static event Action<int> EventWaveFinished;
	
	// <summary>
	// Event raised when the megabomb has been activated.
	// </summary>
	public static event Action EventWaveActivated;
	
	int m_nNumEnemiesDestroyed;
	Dictionary<Enemy, Collider> m_vHitEnemies = new Dictionary<Enemy, Collider>();
	
	protected sealed override void OnDestroy()
	{
		base.OnDestroy ();

		Dictionary<Enemy, Collider>.Enumerator vEnumerator = m_vHitEnemies.GetEnumerator();
		
		while (vEnumerator.MoveNext()) {
			Enemy coEnemy = vEnumerator.Current.Key;
			
			if (coEnemy) {
				coEnemy.EventEnemyDestroyed -= EvEnemyDestroyed;
			}
		}
		
		m_vHitEnemies.Clear();
	}

	public sealed override void ActivateBullet ()
	{
		base.ActivateBullet ();

		// The base call has already set Damage to _DamageOnEnter, so 30 with a modificator of 1.5
		// becomes 45.
		Damage *= CardsManager.singleton.MegabombForceModificator;

		if (EventWaveActivated != null)
		{
			EventWaveActivated();
		}
	}

	protected sealed override void EvWaveFinished()
	{
		base.EvWaveFinished();

		if (EventWaveFinished != null)
		{
			EventWaveFinished(m_nNumEnemiesDestroyed);
		}
	}

	protected sealed override void OnTriggerEnter(Collider other)
	{
		// Struct of Rigidbody
		Rigidbody bodyRB = other.attachedRigidbody;
		if (Damage > 0 && bodyRB != null)
		{
			// Look for Enemy
			Enemy tmpEnemy = bodyRB.GetComponent<Enemy>();
			if (tmpEnemy != null && tmpEnemy.isVisible && !tmpEnemy.IsDestroyed)
			{
				if (! m_vHitEnemies.ContainsKey(tmpEnemy))
				{
					m_vHitEnemies.Add(tmpEnemy, other);

					tmpEnemy.EventEnemyDestroyed += EvEnemyDestroyed;
				}

				// Any other collider of an already recorded enemy fails this check and deals no
				// damage.
				if (m_vHitEnemies[tmpEnemy] == other)
				{
					tmpEnemy.TakeDamage(Damage * tmpEnemy._MegaBombDmgModifier);

					if (tmpEnemy.IsDestroyed)
					{
						// Update counter
						m_nNumEnemiesDestroyed++;
					}
				}
			}
		}
	}
	
	protected sealed override void OnTriggerExit(Collider other)
	{
		base.OnTriggerExit(other);

		// Struct of Rigidbody
		Rigidbody bodyRB = other.attachedRigidbody;
		if (bodyRB != null)
		{
			// Look for Enemy
			Enemy tmpEnemy = bodyRB.GetComponent<Enemy>();
			if (tmpEnemy != null)
			{
				if (m_vHitEnemies.ContainsKey(tmpEnemy) && m_vHitEnemies[tmpEnemy] == other)
				{
					m_vHitEnemies.Remove (tmpEnemy);

					tmpEnemy.EventEnemyDestroyed -= EvEnemyDestroyed;
				}
			}
		}
	}

	void EvEnemyDestroyed (Enemy coEnemy)
	{
		if (coEnemy && m_vHitEnemies.ContainsKey(coEnemy)) {
			coEnemy.EventEnemyDestroyed -= EvEnemyDestroyed;

			m_vHitEnemies.Remove (coEnemy);
		}
	}
}
