/*
 * Collects the players reported by OnTriggerStay and, in the next Update, damages each at _Damage
 * per second and plays optional hit FX. It then clears the list, so damage continues only while
 * the trigger keeps reporting them.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Damages players
/// </summary>
public class ConstantLaserDamage : MonoBehaviour {
	public float _Damage;
	public int _HitFxIndex = -1;
	[Range(0.0f,1.0f)]
	public float _EnergyShieldPenetration;
	public bool _EatShield;
	
	bool doDamage = false;
	private List<Player> targetPlayers = new List<Player>();
	
	void OnTriggerStay(Collider other)
	{
		if(other.CompareTag("Player"))
		{
			doDamage = true;
			Player player = other.GetComponent<Player>();
			// Contains stops a player from being damaged twice when several of its colliders
			// report.
			if (!targetPlayers.Contains(player))
				targetPlayers.Add(player);
		}
	}
	
	// Update is called once per frame
	public void Update () 
	{
		if (doDamage && targetPlayers != null)
		{
			foreach (Player p in targetPlayers)
			{
				p.TakeDamage(_Damage*Time.deltaTime, p.Position, _EnergyShieldPenetration, _EatShield, false);
				if (_HitFxIndex > -1)
					TSingleton<FXManager>.singleton.HitFX(_HitFxIndex, p.Position);
			}
			doDamage = false;
			targetPlayers.Clear();
		}
	}
}
