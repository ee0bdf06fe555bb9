/*
 * A tank enemy that ignores collisions while any tower enemy survives, then eases to a stop once
 * the last tower is killed and, if set, destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyTank : Enemy
{
	[Header("Tank")]
	public Transform[] towerSlots;

	public bool _DestroyWithTurret = false;

	private List<Enemy> turrets;

	private float accel;
	private float targetSpeed;
		
	public sealed override void Start()
	{
		base.Start();

		targetSpeed = Speed;
		CreateTowers();
		// Collisions stay off until EventEnemyKilled finds the turret list empty.
		GetComponent<Rigidbody>().detectCollisions = false;

		Enemy.onKilledEvent += EventEnemyKilled;
	}

	protected sealed override void OnDestroy()
	{
		Enemy.onKilledEvent -= EventEnemyKilled;
		base.OnDestroy();
	}

	public sealed override void OnDisable()
	{
		base.OnDisable();

		// stretch golden-time limit
		if(Health > 0 && Stage.singleton != null && !ignoreStats)
			Stage.singleton.ResetPornoPoints(true);
	}

	// Update is called once per frame
	public sealed override void Update()
	{
		base.Update();

		// Eases Speed toward targetSpeed over about half a second, so setting targetSpeed to 0
		// slows the tank gradually rather than stopping it at once.
		Speed = Mathf.SmoothDamp(Speed, targetSpeed, ref accel, 0.5f);
	}

	public void CreateTowers()
	{
		turrets = new List<Enemy>();
		if(towerSlots != null)
		{
			foreach(Transform s in towerSlots)
			{
				if(s)
				{
					Enemy enemy = s.GetComponent<Enemy>();
					if(enemy)
					{
						enemy.ignoreStats = true;
						turrets.Add(enemy);
					}
				}
			}
		}
	}

	void EventEnemyKilled(Enemy enemy)
	{
		// Every kill reported by the static event arrives here; Remove returns false for enemies
		// that are not turrets.
		turrets.Remove(enemy);

		if(turrets.Count <= 0)
		{
			GetComponent<Rigidbody>().detectCollisions = true;
			targetSpeed = 0;
			if(_DestroyWithTurret)
			{
				TakeDamage(1000);
			}
		}
	}

	private void OnDrawGizmos()
	{
		if(towerSlots == null)
		{
			return;
		}
		Gizmos.color = Color.red;
		foreach(Transform slot in towerSlots)
		{
			if(slot)
			{
				Gizmos.DrawWireSphere(slot.position, 0.1f);
				Gizmos.DrawLine(slot.position, slot.position + (slot.forward * 0.5f));
			}
		}
	}
}
