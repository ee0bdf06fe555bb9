/*
 * Detonates a linked enemy after a random delay once, after the game starts, the camera comes
 * within 10 fast-pos units of it, and destroys the listed objects when that enemy is destroyed.
 */
using UnityEngine;

public class Detonator : MonoBehaviour
{
	public Enemy _DetonateEnemy;
	public Vector2 _DelayMinMax;
	public GameObject[] _DestroyObjects;

	private int m_nFastPos;
	/// <summary>
	/// Starts true so Update does nothing until EvStartGame records the enemy's fast-pos and clears
	/// it.
	/// </summary>
	private bool m_bVisible = true;

	#region Events
	private void Awake()
	{
		Stage.EventStartGame += EvStartGame;
		_DetonateEnemy.EventEnemyDestroyed += EvEnemyDestroyed;
	}

	private void OnDestroy()
	{
		Stage.EventStartGame -= EvStartGame;
		_DetonateEnemy.EventEnemyDestroyed -= EvEnemyDestroyed;
	}
	#endregion

	#region Unity Events
	private void Update()
	{
		if( !m_bVisible )
		{
			int nFastPos = m_nFastPos-TSingleton<GameCamera>.singleton.FastPos;
			if( nFastPos < 10 )
			{
				m_bVisible = true;
				float fDelay = Random.Range( _DelayMinMax.x, _DelayMinMax.y );
				Invoke( "Detonate", fDelay );
			}
		}
	}
	#endregion

	#region Events
	private void Detonate()
	{
		// Unsubscribing first means this detonation does not destroy _DestroyObjects, and the
		// enemy takes the damage with its points set to 0.
		_DetonateEnemy.EventEnemyDestroyed -= EvEnemyDestroyed;
		_DetonateEnemy.points = 0;
		_DetonateEnemy.TakeDamage( 1000.0F );
	}

	private void EvStartGame()
	{
		m_nFastPos = TSingleton<GameCamera>.singleton.DistanceToFastPos(_DetonateEnemy.Position.z);
		m_bVisible = false;
	}

	private void EvEnemyDestroyed( Enemy coEnemy )
	{
		foreach( GameObject obj in _DestroyObjects )
		{
			if( obj )
				Destroy(obj);
		}
	}
	#endregion
}
