/*
 * Flies a homing missile that disables the player's weapons on contact instead of dealing damage.
 * A small state machine drives it: LAUNCH steers toward the target and switches to TRACKING once
 * the missile is within 0.05 of the y = 0 plane, snapping it onto that plane. TRACKING turns the
 * flight direction a bounded angle per frame toward the target. CONFUSED flies straight until the
 * confusion coroutine restores tracking. Enemy missiles aim at the player or a spawned dummy and
 * stop homing when trackingTime runs out; player missiles search for the sturdiest visible enemy
 * every 0.25 s. Completing the stage detonates the missile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BulletMissileEMP : Bullet
{
	/// <summary>
	/// DETONATION and IDLE leave the missile unmoved in Update; CONFUSED and any unlisted value fly
	/// straight.
	/// </summary>
	protected enum EState
	{
		IDLE,
		LAUNCH,
		TRACKING,
		DETONATION,
		CONFUSED
	}

	/// <summary>
	/// Set only through SetSpeed; it is the lower speed bound in TRACKING, while LAUNCH uses 1
	/// instead.
	/// </summary>
	[HideInInspector]
	public float	startSpeed;			  // start velocity

	public float		endSpeed;		  // max velocity
	public float		accel;			  // speed acceleration coefficient
	public float		startDRot;		  // start angular velocity
	public float		deltaDRot;		  // angular speed acceleration
	public float		returnDRot;		  // angular acceleration on exceeding the angle (slope back)
	public float		maxDRot;		  // max angular velocity

	public ParticleSystem _FxON;
	public ParticleSystem _FxOFF;

	public AudioSource _SfxON;
	public AudioSource _SfxOFF;
	
	Transform			target;
	Enemy				targetEnemy;
	
	float				angularSpeed;		// angular velocity
	float				m_fAccel;		// Storage for acceleration value
	/// <summary>
	/// Speed used only during LAUNCH; TRACKING takes its speed from the magnitude of m_vSpeed.
	/// </summary>
	float				m_fSpeed = 1.0f;

	/// <summary>
	/// Copied from trackingTime in Init; once it reaches 0, an enemy missile drops its target.
	/// </summary>
	float				m_fTrackingTime;
	public float		trackingTime = 1f;

	/// <summary>
	/// Time left until the next target search while no target is set; it starts at 0, so the first
	/// search is immediate.
	/// </summary>
	float				m_fTrackingDelay;

	/// <summary>
	/// Passed unchanged to Player.EnableWeapons when the missile hits the player.
	/// </summary>
	public float		_EmpTimeout = -1f;

	protected EState m_eState;

	public sealed override void Init() {
		base.Init();

		if (!projectedByPlayer) {
			// Enemy shot
			target = Player.singleton.transform;
		}
		else {
			// Player shot
			target = null;
		}

		angularSpeed = startDRot;

		m_fTrackingTime = trackingTime;

		m_eState = EState.LAUNCH;
		// LAUNCH starts with a unit upward velocity, so the first Launch frame moves the missile
		// up by deltaTime before the direction is recomputed.
		m_vSpeed = Vector3.up *1f;
	}

	protected sealed override void Awake() {
		base.Awake();

		// The dummy handlers retarget without checking projectedByPlayer; both are unsubscribed in
		// OnDestroy.
		Player.EventDummySpawned += EvDummySpawned;
		Player.EventDummyDespawned += EvDummyDespawned;
	}

	protected sealed override void Start() {
		base.Start();
        // Init does not touch endSpeed, so reinitialising the missile does not compound this
        // multiplier.
        endSpeed *= TSingleton<StageParams>.singleton.BulletsSpeedMultipier;
		m_fAccel = accel;

		inheritScrollSpeed = true;

		Stage.EventStageCompleted += EvGameCompleted;

		m_bDestroyOutsideView = false;
		m_bDestroyByMegabomb = false;
	}

	protected sealed override void OnDestroy() {
		Stage.EventStageCompleted -= EvGameCompleted;

		Player.EventDummySpawned -= EvDummySpawned;
		Player.EventDummyDespawned -= EvDummyDespawned;

		base.OnDestroy();
	}

	void EvDummyDespawned(Transform t) {
		target = Player.singleton.transform;
	}

	void EvDummySpawned(Transform t) {
		target = t;
	}

	protected sealed override void Update() {
		base.Update();
		// Overwritten after every base.Update, so the base class sees 1000 again each frame.
		m_fOffscreenTtl = 1000f;

		switch (m_eState) {
			case EState.LAUNCH:		Launch() ;		break;
			case EState.TRACKING:	Tracking();		break;
			case EState.DETONATION:					break;
			case EState.IDLE:						break;
            case EState.CONFUSED:                   Idle(); break;
            default: Idle(); break;
        }

		// The model faces the actual travel direction, velocity plus scaled scroll, and
		// TrackTarget reads m_COTransform.right to choose its turn side.
		var trajForward = m_vSpeed + GameCamera.ScrollSpeed * scrollSpeedModifier;
		Rotation = Quaternion.LookRotation (trajForward.normalized);
	}
	
	/// <summary>
	/// Ignored unless the missile is TRACKING. args holds two ranges: the delay before confusion is
	/// drawn from args[0]–args[1] seconds and the straight-flight time from args[2]–args[3]; a null
	/// or shorter array uses 1–5 and 3–5.
	/// </summary>
	void ConfuseEMP (float[] args) {
		if (m_eState == EState.TRACKING) {
			if (args == null || args.Length < 4) {
				// Set default values
				args = new float[] { 1, 5, 3, 5 };
			}
			StartCoroutine(Unconfuse(Random.Range(args[0], args[1]), Random.Range(args[2], args[3])));
		}
	}
    
    /// <summary>
    /// The missile keeps tracking for confuTime, then emits OFF particles over 0.75 s, flies
    /// straight for recoveryTime and then sets TRACKING.
    /// </summary>
    IEnumerator Unconfuse (float confuTime, float recoveryTime) {
		// wait for confusion time user settable
		yield return new WaitForSeconds (confuTime);
		_SfxOFF.Play ();
		_FxOFF.Emit (2);
		yield return new WaitForSeconds (0.25f);
		_FxOFF.Emit (2);
		yield return new WaitForSeconds (0.25f);
		_FxOFF.Emit (2);
		yield return new WaitForSeconds (0.25f);
		_FxON.Stop ();
		_FxOFF.Play ();
        // wait for given time the missiles to get back in normal
		m_eState = EState.CONFUSED;
        yield return new WaitForSeconds (recoveryTime);
        _FxON.Play();
		_FxOFF.Stop ();
		_SfxON.Play ();
        m_eState = EState.TRACKING;
    }
    
	/// <summary>
	/// Moves by the previous frame's m_vSpeed, then builds the new velocity: 30% of the way from
	/// the current forward to the target direction (or to forward when there is no target), times
	/// m_fSpeed, with y zeroed. Scroll is not added during LAUNCH.
	/// </summary>
	void Launch () {
		float dt = Time.deltaTime;

		Vector3 vDir = m_COTransform.forward;
		float fHeight = 1.0f;

		// Start the transformation
		if (m_COTransform.position.y < 0.0f) {
			// fHeight drops by 0.2 per unit below y = 0: y = -2 gives 0.6 and y = -0.04 gives
			// 0.992, so the switch needs y above -0.05.
			fHeight = 1.0f - Mathf.Clamp01(Mathf.Abs (m_COTransform.position.y) * 0.2f);
		}

		if (fHeight > 0.99f) {
			m_eState = EState.TRACKING;
			// Apply position and direction
			Vector3 vPos = m_COTransform.position;
			vPos.y = 0.0f;
			m_COTransform.position = vPos;

			vDir.y = 0.0f;
			vDir.Normalize ();
			m_COTransform.LookAt (vDir);
		}

		if (target != null) {
			vDir = (target.position - m_COTransform.position).normalized;
		}
		vDir = Vector3.Lerp (m_COTransform.forward, vDir, 0.3f);
        
        // Increase the velocity
		if (accel > 1) {
			if (m_fSpeed < endSpeed) {
				m_fSpeed += m_fSpeed * m_fAccel * dt;
			}
		} else {
			if (m_fSpeed > endSpeed) {
				m_fSpeed -= m_fSpeed * m_fAccel * dt;
			}
		}

		Position += m_vSpeed * dt;
		m_fSpeed = Mathf.Clamp(m_fSpeed, 1 * Bullet.speedMultiplier, endSpeed * Bullet.speedMultiplier);
		m_vSpeed = vDir * m_fSpeed;
		m_vSpeed.y = 0.0f;
	}

	/// <summary>
	/// Only stores the value; the velocity itself is set by LAUNCH and TRACKING.
	/// </summary>
	public sealed override void SetSpeed (float fSpeed) {
		startSpeed = fSpeed;
	}
    
    /// <summary>
    /// Straight flight at the current velocity plus scroll, used while CONFUSED; y is not flattened
    /// here.
    /// </summary>
    void Idle () {
        Position += (m_vSpeed + GameCamera.ScrollSpeed * scrollSpeedModifier) * Time.deltaTime;
    }

	void Tracking () {
		float dt = Time.deltaTime;

		// Counts down only while positive and is pinned to 0 on expiry, so this block runs once;
		// only enemy missiles lose their target, and player missiles keep homing.
		if (m_fTrackingTime > 0) {
			m_fTrackingTime -= dt;

			if (m_fTrackingTime <= Mathf.Epsilon) {
				if (!projectedByPlayer) {
					target = null;
				}

				m_fTrackingTime = 0;
			}
		}
        
		TrackTarget ();

		// Unity's null check also treats a destroyed target as missing, so player missiles search
		// again; for enemy missiles FindTarget finds nothing.
		if (!target) {
			m_fTrackingDelay -= dt;

			if (m_fTrackingDelay <= Mathf.Epsilon) {
				m_fTrackingDelay = 0.25f;
				FindTarget();
            }
        }

        // Unlike LAUNCH, TRACKING adds the scaled scroll and keeps the missile on the y = 0 plane.
        Vector3 vPos = Position + (m_vSpeed + GameCamera.ScrollSpeed * scrollSpeedModifier) * dt;
        vPos.y = 0.0f;
        Position = vPos;
    }

	/// <summary>
	/// Rebuilds m_vSpeed from its own direction and magnitude, using the same acceleration rule as
	/// LAUNCH, and turns toward the target by a limited angle instead of snapping to it.
	/// </summary>
	void TrackTarget () {
		float fSpeed = m_vSpeed.magnitude;
		Vector3 vDir = m_vSpeed.normalized;

		float dt = Time.deltaTime;

		if (accel > 1) {
			if (fSpeed < endSpeed) {
				fSpeed += fSpeed * m_fAccel * dt;
			}
		} else {
			if (fSpeed > endSpeed) {
				fSpeed -= fSpeed * m_fAccel * dt;
			}
		}

		if (target != null) {
			Vector3 targetPos = target.position;
			
			// targetEnemy is set only by FindTarget; when it has a collider transform, the missile
			// aims at that instead.
			if (targetEnemy != null && targetEnemy.colliderTransform) {
				targetPos = targetEnemy.colliderTransform.position;
			}

			Vector3 vTargetDir = targetPos - m_COTransform.position;

			vTargetDir.y = 0.0f;
			vTargetDir.Normalize ();

			// fDotRight is negative when the target lies to the right, giving a positive yaw, and
			// positive when it lies to the left. angularSpeed is in degrees per 1/60 s, so 3 at dt
			// = 1/60 turns 3°, or 180° per second. Inside Mathf.Epsilon no turn is made.
			float fDotRight = -Vector3.Dot (vTargetDir, m_COTransform.right);
			if (fDotRight < -Mathf.Epsilon) {
				vDir = Quaternion.Euler (0, angularSpeed * 60f * dt, 0) * vDir;
			}
			else if (fDotRight > Mathf.Epsilon) {
				vDir = Quaternion.Euler (0, -angularSpeed * 60f * dt, 0) * vDir;
			}
			// The turn rate rises by deltaDRot·speedMultiplier per second while a target exists,
			// so the longer the chase runs, the tighter the turns get.
			if (angularSpeed < maxDRot * Bullet.speedMultiplier) {
				angularSpeed += deltaDRot * Bullet.speedMultiplier * dt;
			}
		}
		
		// Unlike LAUNCH, the lower bound here is startSpeed from SetSpeed.
		fSpeed = Mathf.Clamp(fSpeed, startSpeed * Bullet.speedMultiplier, endSpeed * Bullet.speedMultiplier);

		m_vSpeed = vDir * fSpeed;
	}

	void OnTriggerEnter(Collider other) {
		OnHit(other, null);
	}

	protected sealed override void OnHit(Collider other, Player player = null) {
		// Player missiles have no EMP effect and are destroyed on any trigger contact.
		if (projectedByPlayer) {
			Debug.LogWarning ("TODO - EMP support for Player");
			DestroyBullet (true);
		} else {
			// Enemy missiles ignore every collider not tagged Player and keep flying.
			if (other.CompareTag("Player")) {
				// Play effect on hit ON
				if (onHitFxIdx > 0) {
					FXManager.singleton.HitFX(onHitFxIdx - 1, this, true);
				}

				if (player == null) {
					player = other.gameObject.GetComponent<Player>();
				}

				if (player != null) {
					// Disables the player's weapons instead of dealing damage.
					player.EnableWeapons(false, true, _EmpTimeout);
				}

				DestroyBullet (true);
			}
		}
	}

	/// <summary>
	/// Picks the visible enemy with the highest GetDurabilityForMissiles above 0; with durabilities
	/// 2, 5, 5 the first 5 wins because the comparison is strict. If no enemy qualifies, target
	/// stays null; enemy missiles never search.
	/// </summary>
	void FindTarget () {
		if (projectedByPlayer) {
			// Buscamos el target a una lista de enemies
			List<Enemy> vEnemies = Stage.singleton.GetEnemyUnitsList();

			float fDurability = 0.0f;

			Enemy vEnemy = null;
			for (int i = 0; i < vEnemies.Count; i++) {
				vEnemy = vEnemies[i];

				if (vEnemy != null && vEnemy.GetDurabilityForMissiles() > fDurability && vEnemy.isVisible) {
					target = vEnemy.transform;
					targetEnemy = vEnemy;
					fDurability = vEnemy.GetDurabilityForMissiles();
				}
			}
		}
	}

	/// <summary>
	/// Draws in the editor only: a red line to the aim point while targeting, a green sphere
	/// otherwise.
	/// </summary>
	void OnDrawGizmos() {
		if (target) {
			Gizmos.color = Color.red;

			Vector3 targetPos = target.position;
			
			if (targetEnemy != null && targetEnemy.colliderTransform) {
				targetPos = targetEnemy.colliderTransform.position;
			}
			
			Gizmos.DrawWireSphere(transform.position, 0.2f);
			Gizmos.DrawWireCube(targetPos, Vector3.one * 0.5f);
			Gizmos.DrawLine(transform.position, targetPos);
		}
		else {
			Gizmos.color = Color.green;
			Gizmos.DrawWireSphere(transform.position, 0.2f);
		}
	}

	/// <summary>
	/// The empty override means the base game-over handling does not run.
	/// </summary>
	protected sealed override void EvGameOver() {
	}
	
	/// <summary>
	/// When the stage is completed, the missile plays its hit effect and is destroyed wherever it
	/// is.
	/// </summary>
	void EvGameCompleted () {
		if (onHitFxIdx > 0) {
			FXManager.singleton.HitFX(onHitFxIdx - 1, this, true);
		}
		
		DestroyBullet (true);
	}
}
