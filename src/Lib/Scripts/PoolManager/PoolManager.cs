/*
 * Keeps reusable copies of prefabs so bullets and other objects can be handed out and taken back
 * without instantiating each time, and tracks live bullets so stage events can end them together.
 * CreatePool builds a ring of inactive copies for each prefab under a child container. Create
 * takes the current ring head, places it and moves the head on, falling back to Instantiate when
 * the prefab has no pool. Remove deactivates pooled instances and destroys the rest.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolManager : TSingleton<PoolManager>
{
	/// <summary>
	/// Keyed by the prefab's GameObject. The Bullet and GameObject lookups both use
	/// prefab.gameObject, so they match the key that CreatePool stores.
	/// </summary>
	private static Dictionary<Object, PoolTable> m_vPoolNodes = new Dictionary<Object, PoolTable>();
	/// <summary>
	/// Holds every bullet handed out by Create(Bullet), pooled or instantiated. Remove(Bullet)
	/// takes a bullet out, and the stage event handlers walk this list.
	/// </summary>
	private static List<Bullet> activeBulletsList;
	private static Transform	m_CoTransform;

	public 	PoolNode[]			_PoolObjects;  

	//Initialization
	protected override void Awake() {
		base.Awake();

		// Only the singleton subscribes and builds pools, so any other instance leaves the static
		// state alone.
		if( this == singleton )
		{
			m_CoTransform = this.transform;
			Stage.EventQuitGame += EvQuitGame;		
			DialogConsolePauseMenu.EventQuitStage += EQuitStage;
			DialogGameOver.EventEndShowing += EvDialogGameOverEndShowing;
			Player.EventDummySpawned += EvDummySpawned;
			Player.EventDummyDespawned += EvDummyDespawned;
			Stage.EventGameOver += EvGameOver;

			activeBulletsList = new List<Bullet>();

			Stage.EventCleanupStage += EvCleanupStage;	

			for (int i=0; i<_PoolObjects.Length; ++i)	{
				CreatePool( _PoolObjects[i].GetComponent<PoolNode>() );
			}
		}
	}
	
	protected override void OnDestroy() {		
		if( this == singleton )
		{		
			Stage.EventQuitGame -= EvQuitGame;
			DialogConsolePauseMenu.EventQuitStage -= EQuitStage;
			DialogGameOver.EventEndShowing -= EvDialogGameOverEndShowing;
			Player.EventDummySpawned -= EvDummySpawned;
			Player.EventDummyDespawned -= EvDummyDespawned;	
			Stage.EventGameOver -= EvGameOver;
			
			activeBulletsList.Clear();
			activeBulletsList = null;
			
			Stage.EventCleanupStage -= EvCleanupStage;		
			
			// The pool containers and their instances are children of this object and are
			// destroyed with it. The static table is emptied so a later manager does not hand out
			// destroyed nodes.
			m_vPoolNodes.Clear();
		}
		
		base.OnDestroy();
	}
	
	#region Create/Remove object on pool
	
	public static void CreatePool( Bullet coBullet ) {
		if( coBullet != null ) 
			CreatePool( coBullet.GetComponent<PoolNode>() );
	}
	
	public static void CreatePool( PoolNode coPoolNode ) {

		// A prefab that is already pooled is skipped, so a second call does not build a second
		// pool.
		if( coPoolNode != null && m_vPoolNodes.ContainsKey( coPoolNode.gameObject ) == false ) {
			PoolTable 	coPoolTable = new PoolTable();
			PoolNode[] 	coPool = new PoolNode[coPoolNode._PoolSize];
			GameObject 	coPoolObject = coPoolNode.gameObject;
			
			GameObject 	coLocalContainer = new GameObject();
			coLocalContainer.name = coPoolObject.name;
			Transform 	coLocalTrans = coLocalContainer.transform;
			coLocalTrans.parent = m_CoTransform;
			
			PoolNode	coNextNode = null;
			
			// The pool is built from the back so each node's NextNode is the node after it. With
			// size 3: node2 gets null, node1 gets node2 and node0 gets node1, which leaves
			// coNextNode at node0.
			for (int i = coPoolNode._PoolSize-1; i>=0; --i) {					
				GameObject 	coObj = Instantiate( coPoolObject, coLocalTrans ) as GameObject;
				coObj.name = coPoolObject.name;
				coObj.SetActive(false);
				
				PoolNode 	coNode = coObj.GetComponent<PoolNode>();
				coNode.IsPooled = true;
				coNode.CoTransform = coObj.transform;
				coNode.NextNode = coNextNode;
				
				coPool[i] = coNode;
				coNextNode = coNode;
			}
			
			// Closes the chain: the last node points back to node0, so the pool is a ring. After
			// _PoolSize requests, Create wraps back to the oldest instance. A size of 0 would make
			// this index -1, so pools need at least one node.
			coPool[coPoolNode._PoolSize-1].NextNode = coNextNode;
			
			coPoolTable._Objects = coPool;
			coPoolTable._FirstObject = coPool[0];
			
			m_vPoolNodes.Add( coPoolObject, coPoolTable );
		}
	}
	
	public static GameObject Create( GameObject prefab, Vector3 position, Quaternion rotation, ePoolObjectType type = ePoolObjectType.Default ) {
		
		GameObject	result = null;

		if( m_vPoolNodes.ContainsKey( prefab.gameObject ) == true ) {
			PoolNode coPoolNode = m_vPoolNodes[prefab.gameObject]._FirstObject;
			Transform coTransform = coPoolNode.CoTransform;

			result = coPoolNode.gameObject;
			coTransform.position = position;
			coTransform.rotation = rotation;
			// Scale is reset because a reused instance keeps whatever scale it had last.
			coTransform.localScale = prefab.transform.localScale;

			// Advancing the head means the following call gets the next ring node, whether or not
			// that node is still active.
			m_vPoolNodes[prefab.gameObject]._FirstObject = coPoolNode.NextNode;
			result.SetActive( true );
		}
		else {			
			result = Instantiate( prefab, position, rotation, m_CoTransform ) as GameObject;
		}
		return result;
	}

	public static Enemy Create( Enemy prefab, Vector3 position, Quaternion rotation )
	{
        return Instantiate(prefab, position, rotation, m_CoTransform) as Enemy;
    }

	public static Bullet Create( Bullet prefab, Vector3 position, Quaternion rotation  )
	{
		Bullet result = null;

		if( m_vPoolNodes.ContainsKey( prefab.gameObject ) == true ) {
			PoolNode coPoolNode = m_vPoolNodes[prefab.gameObject]._FirstObject;
			
			// The Bullet component is looked up once per node and cached in CoObject.
			if( coPoolNode.CoObject == null ) {
				coPoolNode.CoObject = coPoolNode.GetComponent<Bullet>();
			}

			result = coPoolNode.CoObject as Bullet;
			Transform coTransform = coPoolNode.CoTransform;
			coTransform.position = position;
			coTransform.rotation = rotation;
			coTransform.localScale = prefab.transform.localScale;

			m_vPoolNodes[prefab.gameObject]._FirstObject = coPoolNode.NextNode;
			activeBulletsList.Add( result );
		}
		// pool object doesn't exist -> instantiate it
		else {			
			result = Instantiate( prefab, position, rotation, m_CoTransform );
			activeBulletsList.Add( result );
		}
		return result;
	}

	public static void Remove( Bullet coBullet, float fDelay=0.0f ) {
		if( coBullet ) {
			// The bullet is taken off the list first, so later stage-wide sweeps no longer touch
			// it.
			activeBulletsList.Remove(coBullet);

			PoolNode	coPoolNode = coBullet.GetComponent<PoolNode>();

			// Pooled instances stay alive for reuse and are only deactivated. Other objects are
			// destroyed after the same delay.
			if( coPoolNode ) {
				coPoolNode.Deactivate( fDelay );
			}
			else {
				Destroy( coBullet.gameObject, fDelay );
			}
		}
	}
	
	public static void Remove( Enemy coEnemy ) {
		Destroy( coEnemy.gameObject );
	}

	public static void Remove( GameObject go, float fDelay=0.0f ) {
		if( go ) {
			PoolNode	coPoolNode = go.GetComponent<PoolNode>();
			if( coPoolNode ) {
				coPoolNode.Deactivate( fDelay );
			}
			else {
				Destroy( go, fDelay );
			}
		}
	}

	private void DestroyAllBullets() {
		// The pre-decrement caps the loop at 4999 passes, so it ends even if DestroyBullet leaves
		// its entry in the list. Null entries are removed directly.
		int nSafeLoop = 5000;

		while( activeBulletsList.Count > 0 && --nSafeLoop > 0) {
				if( activeBulletsList[0] != null ) {
					activeBulletsList[0].DestroyBullet( false );
				}
				else {
					activeBulletsList.RemoveAt(0);
				}
		}
	}

	#endregion
	
	#region Callbacks

	private void EvGameOver() {
		foreach( Bullet coBullet in activeBulletsList ) {
			if( coBullet ) {
				coBullet.GameOver();
			}
		}
	}

	private void EvQuitGame() {
		DestroyAllBullets();
		// Deactivating rather than destroying keeps the pools for later use.
		gameObject.SetActive(false);
	}

	private void EvCleanupStage() {
		// Destroying the object runs OnDestroy, which unsubscribes the handlers and clears the
		// static pool table.
		Destroy( gameObject );
	}

	private void EQuitStage() {
		DestroyAllBullets();
	}

	private void EvDialogGameOverEndShowing() {
		DestroyAllBullets();
	}

	public void EvDummyDespawned(Transform t) {
		foreach( Bullet coBullet in activeBulletsList ) {
			if( coBullet is BulletAccelerated ) {
				(coBullet as BulletAccelerated).EvDummyDespawned(t);
			}
		}
	}

	public void EvDummySpawned(Transform t) {	
		foreach( Bullet coBullet in activeBulletsList ) {
			if( typeof(BulletAccelerated).IsAssignableFrom(coBullet.GetType()) )
				(coBullet as BulletAccelerated).EvDummySpawned(t);
		}
	}	
	
	#endregion
	
	#region Others
	
	public enum ePoolObjectType {
		Default = 0,
		Enemy,
		Bullet,
		Bonus,
	}
	
	public class PoolTable {
		/// <summary>
		/// Holds all instances of the ring in index order. _FirstObject is the one Create hands out
		/// next.
		/// </summary>
		public PoolNode[]   _Objects;
		public PoolNode     _FirstObject;
	}

	public class	DelayedRemove {
		public ePoolObjectType 	type;
		public GameObject		gameObject;
		public float			delay;
	}

	#endregion
}
