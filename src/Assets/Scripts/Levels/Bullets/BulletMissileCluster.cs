using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Homing missile that counts down explosionDelay and then splits into numClusters
/// BulletMiniMissile children.
/// </summary>
public class BulletMissileCluster : Bullet {
	
	#region PROPERTIES
	[HideInInspector]
	public float startSpeed;					//The startup speed of the bullet.
	public float endSpeed;						//The target speed of the bullet.
	public float accel;							//The rate at which the bullets accelerate.
	public float startDRot;						//The speed at which the missile turns around initially.
	public float deltaDRot;						//The rate at which the missile accelerates its turn.
	public float returnDRot;					//The turn rate with which the missile will return from the positive or negative maximum angle to 0
	public float maxDRot;						//The maximum turn rate for the missile which it can not exceed.
	public bool randomizeParameters;			//Randomizes the parameters by the random factor?
	public bool isCrazy;						//Has the missile a high chance to alternate between positive and negative deltaDRot, making it turn crazy?
	public float crazyChance;					//How often it switches from positive to negative or negative to positive?
	public float random;						//The velocity is randomised by this value.
	public float explosionDelay;				//Delay time after which the missile explodes.
	public float trackingTime = 1.0f;           //How long the missile will be tracking a target?

	public int numClusters;						//Number of clusters that spawn after the explosion.
	public bool _RandomCluster = false;			//Clusters spawn in a random direction after explosion.
	[Range (0.1f, 1.0f)]
	public float clusterDamageMultiplier;		//Factor to modify damage of clusters.
	public float spreadAngle = 120;				//Angle at which the clusters spread from the main direction on explosion.
	public Bullet _ClusterPrefab;

	private Transform target;					//The target that the missile follow.
	private Enemy targetEnemy;					//The target Enemy (if exists).
	private float angularSpeed;					//The current angular speed.
	private float m_fAccel;						//The calculated acceleration to reach endSpeed in 30 seconds.
	private float m_fTrackingTime;              //How long we are still can track the target.
	private float m_fTrackingDelay;				//The delay when we must find the new target to track.
	private float m_fExplosionDelay;			//The configured explosion delay, restored on each Init.
	/// <summary>
	/// The first Init stores the inspector delay and later Inits restore it, because LateUpdate
	/// counts explosionDelay down in place.
	/// </summary>
	private bool m_bExplosionDelayStored = false;	//Has the configured explosion delay been stored?
	#endregion							
	
	#region MEMBER_FUNCTIONS
	
	protected sealed override void Start() {
		base.Start();
		if ( randomizeParameters && random != 0.0f ) {
			startSpeed        *= UnityEngine.Random.Range(1.0f+random,1.0f-random);
			endSpeed          *= UnityEngine.Random.Range(1.0f+random,1.0f-random);
		}
		if( isCrazy ) deltaDRot *= UnityEngine.Random.Range(-random,random);
		if( !projectedByPlayer ) endSpeed *= TSingleton<StageParams>.singleton.BulletsSpeedMultipier;
		m_fAccel = Mathf.Pow(accel,30);
		m_bDestroyOutsideView = false;
		Damage *= TSingleton<CardsManager>.singleton.MissileForceModificator;
		if( GetTrail() != null ) {
			RailgunTrail tr = GetTrail().gameObject.GetComponent<RailgunTrail>();
			if ( tr ) {
				tr.SetBulletTransform(transform);
			}
		}
	}
	
	public sealed override void Init() {
		base.Init();
		if ( projectedByPlayer == false )
			target = Player.FindPlayerTarget();
		else
			target = null;
		angularSpeed = startDRot;
		m_fTrackingTime = trackingTime;
		m_fTrackingDelay = 0.0f;
		targetEnemy = null;
		if ( m_bExplosionDelayStored ) {
			explosionDelay = m_fExplosionDelay;
		} else {
			m_fExplosionDelay = explosionDelay;
			m_bExplosionDelayStored = true;
		}
	}
	/// <summary>
	/// Sets the speed of the bullet.
	/// </summary>
	/// <param name="fSpeed">New speed of bullet vector.</param>
	public sealed override void SetSpeed(float fSpeed) {
		startSpeed = fSpeed;
	}
	/// <summary>
	/// Gets the speed of the bullet.
	/// </summary>
	/// <returns>The speed of the bullet vector.</returns>
	public sealed override float GetSpeed() {
		return endSpeed;
	}
	
	void LateUpdate() {
		float dt = Time.deltaTime;
		// The countdown runs in both normal and crazy mode. The explosion is checked only after
		// this frame's move.
		explosionDelay -= dt;
		if ( isCrazy == false ) {
			//Adjust the target, if we are not tracking the target for long time.
			if( m_fTrackingTime > 0 ) {
				m_fTrackingTime -= dt;
			} else {
				if( projectedByPlayer == false )
					target = null;
			}
			TrackTarget();
			if ( !target ) {
				m_fTrackingDelay -= dt;
				if ( m_fTrackingDelay <= Mathf.Epsilon) {
					// still do not have the target? try to find a new one
					m_fTrackingDelay = 0.25f;
					FindTarget();
					if ( !target ) {
						if ( projectedByPlayer ) {
							m_fTrackingDelay = 1000f; // Long delay to avoid calls until bullet die
							// A player missile with nothing to hunt is cut to at most 0.5 s of
							// life and stops searching.
							m_fTtl = Mathf.Min(m_fTtl, 0.5f);
						}
					}
				}
			}

			Vector3 vCurDist = m_vSpeed + GameCamera.ScrollSpeed * scrollSpeedModifier;
			Position += vCurDist * Time.deltaTime;
			// rotate?
			Rotation = Quaternion.LookRotation(vCurDist.normalized);				
		} else {
			if( Random.value < crazyChance*Time.timeScale )
				deltaDRot *= -1;
			Vector3 vCurDist = m_COTransform.forward * m_vSpeed.magnitude + GameCamera.ScrollSpeed * scrollSpeedModifier;
			Position += vCurDist * Time.deltaTime;
			// rotate?
			Rotation = Quaternion.Euler(Rotation.eulerAngles+Vector3.up*deltaDRot*Time.timeScale);
		}
		if( explosionDelay < 0 ) {
			Explode();
		}
	}
	
	private void TrackTarget() {
		float mag = m_vSpeed.magnitude;
		Vector3 dir = m_vSpeed.normalized;
		float fDeltaTime = Time.deltaTime;
		//Adjust the speed
		if ( accel > 1.0f ) {
			if ( mag < endSpeed ) 
				mag += mag * m_fAccel * fDeltaTime;
		} else {
			if ( mag > endSpeed ) 
				mag -= mag * m_fAccel * fDeltaTime;
		}
		//Adjust the target.
		if( target != null ) {		
			Vector3 targetPosition = target.position;
			if ( targetEnemy != null && targetEnemy.colliderTransform ) targetPosition = targetEnemy.colliderTransform.position;
			Vector3 targetDir = ( targetPosition - m_COTransform.position );
			targetDir.y = 0.0f;
			targetDir.Normalize();
			float f = -Vector3.Dot(targetDir,m_COTransform.right);
			if ( f < -Mathf.Epsilon ) {
				dir = Quaternion.Euler(0, angularSpeed * 60 * fDeltaTime,0) * dir;
			} else if ( f > Mathf.Epsilon ) {
				dir = Quaternion.Euler(0,-angularSpeed * 60 * fDeltaTime,0) * dir;
			}
			
			//Adjust the turning rate.
			if ( angularSpeed < maxDRot * speedMultiplier ) {
				angularSpeed += deltaDRot * speedMultiplier * fDeltaTime;
			}
			angularSpeed = Mathf.Clamp(angularSpeed,0,maxDRot*speedMultiplier);
		}
		mag = Mathf.Clamp(mag,startSpeed * speedMultiplier,endSpeed * speedMultiplier);
		m_vSpeed = dir * mag;
	}

	private void OnTriggerEnter(Collider other) {
		OnHit(other);
	}

	protected sealed override void OnHit(UnityEngine.Collider other, Player player = null) {
		if( onHitFxIdx > 0 ) TSingleton<FXManager>.singleton.HitFX(onHitFxIdx-1,this,true);
		if (projectedByPlayer) {
			Rigidbody attachedRB = other.attachedRigidbody;
			if (attachedRB) {
				Enemy enemy = attachedRB.GetComponent<Enemy>();
				if (enemy != null) enemy.TakeDamage(Damage, m_COTransform.position);
            }
		} else {
			if(player == null) player = other.gameObject.GetComponent<Player>();
			if(player != null) player.TakeBulletDamage(this);
		}
		DestroyBullet(true);
	}
	
	private void FindTarget() {
		if (projectedByPlayer) {
			List<Enemy> enemies = Stage.singleton.GetEnemyUnitsList();

			float largestDurability = 0.0f;
			Enemy e = null;

			for (int i = 0; i < enemies.Count; ++i) {
				e = enemies[i];
				// Only visibility and lockByMissiles are checked. The collider transform is used
				// for aiming only when present.
				if (e != null && e.isVisible && e.lockByMissiles) {
					float durability = e.GetDurabilityForMissiles();
					bool needToSetTarget = false;
					if (targetEnemy != null) {
						if (e._LockByMissilesPriority > targetEnemy._LockByMissilesPriority) {
							needToSetTarget = true;
						}
						else if (e._LockByMissilesPriority == targetEnemy._LockByMissilesPriority && durability > largestDurability) {
							needToSetTarget = true;
						}
					}
					else {
						needToSetTarget = true;
					}
					if (needToSetTarget) {
						target = e.transform;
						targetEnemy = e;
						largestDurability = e.GetDurabilityForMissiles();
					}
				}
			}
		}
	}
	// debug etc
	private void OnDrawGizmos() {
		if ( target ) {
			Gizmos.color = Color.red;
			Vector3 targetPosition = target.position;
			if ( targetEnemy != null && targetEnemy.colliderTransform ) targetPosition = targetEnemy.colliderTransform.position;
			Gizmos.DrawWireSphere(transform.position, 0.2f);
			Gizmos.DrawWireCube(targetPosition, Vector3.one*0.5f);
			Gizmos.DrawLine(transform.position, targetPosition);
		} else {
			Gizmos.color = Color.green;
			Gizmos.DrawWireSphere(transform.position, 0.2f);
		}
	}
	#endregion
	
	
	private void Explode() {
		if( onHitFxIdx > 0 ) TSingleton<FXManager>.singleton.HitFX(onHitFxIdx-1,this,true);
		// With numClusters 0 or less, no children spawn but the missile is still destroyed.
		for ( int i = 0; i < numClusters; i++ ) {
			Vector3 dir = m_vSpeed.normalized;
			if ( _RandomCluster ) {
				// The integer overload of Random.Range gives whole degrees from 0 to 359.
				dir = Quaternion.Euler(0, (float)UnityEngine.Random.Range(0,360), 0) * dir;
			} else {
				// The spacing is spreadAngle/(numClusters+1). With 3 clusters and 120 degrees,
				// offsets are -30, 0 and 30. With 4 clusters, offsets are -48, -24, 0 and 24,
				// because numClusters/2 is integer division.
				dir = Quaternion.Euler(0, (float)(i-(numClusters/2)) * (spreadAngle/((float)(numClusters + 1))), 0) * dir;
			}
			// _ClusterPrefab must be a BulletMiniMissile and the pool must return one, or this
			// cast or the next line throws.
			BulletMiniMissile bullet = (BulletMiniMissile)CreateBullet(m_COTransform.position,dir,_ClusterPrefab,Damage * clusterDamageMultiplier);
			bullet.projectedByPlayer = projectedByPlayer;
			// Init already ran inside CreateBullet, so these values take effect from the next
			// update. angularSpeed still starts from the prefab's startDRot.
			bullet.startSpeed = startSpeed;
			bullet.endSpeed = endSpeed;
			// Both the turn ramp and returnDRot take the parent's current deltaDRot, including any
			// sign flip from crazy mode.
			bullet.deltaDRot = bullet.returnDRot = deltaDRot;
			bullet.maxDRot = maxDRot;
		}
		DestroyBullet(false);
	}
	
	
	private Bullet CreateBullet(Vector3 position, Vector3 direction, Bullet prefab, float fDamage) { 
		Vector3 createPosition = position; 
		if( !inheritScrollSpeed )
			createPosition = TSingleton<GameCamera>.singleton.GetMainPlanePosition(position); 
		Quaternion rot = Quaternion.identity;
		float fLen = direction.magnitude;
		// This drops the vertical part and keeps the original length. For example, (0.6, 0.8, 0)
		// becomes (1, 0, 0) with length 1.
		direction.y = 0;
		direction = direction.normalized;
		rot.SetLookRotation(direction);
		direction *= fLen; 
		// The bullet is created at position. createPosition is used only for the fire effect.
		Bullet bullet = PoolManager.Create(prefab, position,rot);
		if( bullet ) {
			bullet.projectedByPlayer = projectedByPlayer;
			bullet.gameObject.SetActive( true );
			bullet.Damage     = fDamage; 
			bullet.ActivationOffset = m_fActivationOffset; 
			Vector3 hitDir = (TSingleton<GameCamera>.singleton.CameraPosition-position);
			float scrollSpeedScale = hitDir.magnitude;
			Vector3 dir = direction; 
			if( projectedByPlayer ) {
				// Player bullets ignore camera scroll and keep the unscaled direction.
				bullet.scrollSpeedModifier =0;
			} else if( inheritScrollSpeed ) {
				bullet.scrollSpeedModifier = 1;
				// Multiplying by 1/(y/d) equals d/y. A camera at height 10 and distance 20 doubles
				// the speed vector.
				dir = direction * (1/(TSingleton<GameCamera>.singleton.CameraPosition.y / scrollSpeedScale));
			} else {
				dir = direction * (1 / (TSingleton<GameCamera>.singleton.CameraPosition.y / scrollSpeedScale));
			}
			bullet.SetSpeed(dir); 
			bullet.Init(); 
			if( prefab.onFireFxIdx>0 ) { 
				TSingleton<FXManager>.singleton.FireFX(prefab.onFireFxIdx-1,createPosition,bullet.Rotation);
			} 
		} 
		return bullet;
	} 
}
