/*
 * A training dummy that shows the damage taken in the last _TimeToCount seconds instead of losing
 * health.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class EnemyDummy : Enemy
{
    public class DummyDamageMonitor
	{
		public float time;
		public float damage;
	}

	private List<DummyDamageMonitor> damageList = new List<DummyDamageMonitor> ();
	public TextMesh _DamageDisplay;
	public float _TimeToCount;

	/// <summary>
	/// Only records the hit and its time; the base damage handling is not called.
	/// </summary>
	public sealed override void TakeDamage(float dmg)
	{
		DummyDamageMonitor d = new DummyDamageMonitor();
		d.time = Time.time;
		d.damage = dmg;
		damageList.Add(d);
	}

	public sealed override void TakeDamage (float dmg, Vector3 pos)
	{
		TakeDamage (dmg);
	}

	protected sealed override void LateUpdate()
	{
		float f = 0f;
		if(damageList.Count <= 0)
		{
			return;
		}
		// Walks backwards so RemoveAt never shifts unvisited entries; with _TimeToCount 1, a hit
		// at 0.2 s still counts at 1.1 s but is dropped at 1.3 s.
		for(int i = damageList.Count - 1; i >= 0; i--)
		{
			var v = damageList[i];
			if(v != null && v.time + _TimeToCount > Time.time)
			{
				f += v.damage;
			}
			else
			{
				damageList.RemoveAt(i);
			}
		}
		_DamageDisplay.text = f.ToString("0.00");
	}

	public sealed override void Start()
	{
		if(GameCamera.IsSingletonCreated)
			transform.parent = GameCamera.singleton.MainCamera.transform;
	}
}
