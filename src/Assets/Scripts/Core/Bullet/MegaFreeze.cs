/*
 * Runs a megabomb wave that freezes enemies instead of killing them. An enemy whose health would
 * fall to zero or below is left at 1 health, with its weapons, movement, child rotations and
 * animators stopped and its BRDF-shader materials swapped for _FreezeMaterial. Enemies that would
 * survive simply take the damage. For its whole lifetime it listens to
 * Bullet.EventDestroyedByMegabomb and emits bonus stars whenever that event names this wave.
 */
using UnityEngine;
using System;


public class MegaFreeze : BulletWave
{
	[Header ("Freeze")]
	public Material		_FreezeMaterial;

	// Event raised when wave has finished and returns the number of enemies destroyed
	public static event Action<int> EventWaveFinished;

	int m_nNumEnemiesDestroyed;

	[Header ("BonusStars")]
	public float		_BonusStarsSpread = 1f;
	public int			_BonusStarsNo = 1;
    
    protected sealed override void Awake()
	{
		base.Awake ();

        // Every MegaFreeze hears every megabomb destruction, so the handler filters by instance;
        // the subscription is removed in OnDestroy.
        Bullet.EventDestroyedByMegabomb += EvDestroyedByMegabomb;
	}

	protected sealed override void OnDestroy()
	{
		Bullet.EventDestroyedByMegabomb -= EvDestroyedByMegabomb;

        base.OnDestroy();
	}

	public sealed override void ActivateBullet ()
	{
		base.ActivateBullet ();
        
		Damage *= CardsManager.singleton.MegabombForceModificator;
	}

	protected sealed override void EvWaveFinished()
	{
		base.EvWaveFinished ();

		if (EventWaveFinished != null) {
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
            // With Health 40 and Damage 45 the enemy is frozen at 1; with Health 50 it takes the
            // 45 and survives at 5.
            if (tmpEnemy != null && tmpEnemy.isVisible && !tmpEnemy.IsDestroyed)
            {
				// Check if will destroy the enemy
				if ( (tmpEnemy.Health - Damage) <= Mathf.Epsilon)
				{
					// Limit health to 1 so we can capture the enemy
					tmpEnemy.Health = 1;

					// Disable enemy weapons
					tmpEnemy.EnableWeapons(false);

					// Stop movement
					tmpEnemy.Speed = 0;
					tmpEnemy.DisableTrajectory();

					// Disable all rotations
					RotateLocalEuler[] coRotER = tmpEnemy.GetComponentsInChildren<RotateLocalEuler>();
					foreach (RotateLocalEuler coRotE in coRotER)
					{
						coRotE.enabled = false;
					}

                    // Stop all animations
                    Animator[] aniE = tmpEnemy.GetComponentsInChildren<Animator>();
					foreach (Animator aniError in aniE)
					{
                        aniError.Stop();
					}

					// Alter material
					MeshRenderer[] renderers = tmpEnemy.GetComponentsInChildren<MeshRenderer>();
					foreach (MeshRenderer renderer in renderers)
					{
                        // Only renderers whose shared material uses a shader with BRDF in its name
                        // are swapped.
                        if (renderer.sharedMaterial.shader.name.Contains("BRDF"))
						    renderer.sharedMaterial = _FreezeMaterial;
                    }
                }
				else
				{
					tmpEnemy.TakeDamage(Damage);
				}
			}
		}
	}

	void EvDestroyedByMegabomb (Bullet coBullet, BulletWave coMegaBomb)
	{
		if (coMegaBomb == this) {
			BonusManager.singleton.EmitStars(coBullet.RealPosition, _BonusStarsNo, _BonusStarsSpread, true);
		}
	}
}
