/*
 * At Start, deals _AmountOfDamage once to each assigned enemy and skips empty slots.
 */
using UnityEngine;

public class DealDamageToEnemies : MonoBehaviour {
	public Enemy[] _Enemies;
	public float _AmountOfDamage;

	void Start () {
		foreach(Enemy e in _Enemies) {
			if (e != null) {
				e.TakeDamage(_AmountOfDamage);
			}
		}
	}
}
