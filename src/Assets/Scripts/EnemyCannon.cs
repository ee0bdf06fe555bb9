/*
 * Turns a cannon turret about Y to lead a player target, in Update or LateUpdate according to
 * _TrackDuring. Start rolls the turning speed and smoothing within their ranges and picks the
 * pivot whose frame the aim is measured in. It also subscribes to player and dummy events that
 * keep target current; OnDestroy removes those handlers. Each tracking frame predicts the target
 * position and turns it into a signed bearing, which SmoothDampAngle eases into an angular
 * velocity. A trackingDelay keeps weapons and tracking off after enabling until _ActivateTacking
 * runs.
 */
using UnityEngine;

public class EnemyCannon : Enemy
{
	public enum ETrackingPhase
	{
		UPDATE,
		LATE_UPDATE,
	}

	public Vector2 trackingAngularSpdMinMax = new Vector2(160, 180);
	public Vector2 trackingSmoothTimeMinMax = new Vector2(0.4f, 0.6f);
	public bool rotateToPlayer = false;     // rotate towards player to fire
	public bool debug = false;
	public Transform turret;
	public float trackingDelay = 0.0f;
	public bool _TrackInWorldSpace = false;
	public ETrackingPhase _TrackDuring = ETrackingPhase.UPDATE;

	private Transform target;
	private Transform m_FirePivot;

	private Vector3 targetPos;
	private float smoothTime = 0.5f;
	private float angularSpeed;
	private float angularVelocity = 0.0f;
	private Animation m_COAnimation = null;

	private bool tracking_enabled = true;
	private bool m_bStarted;

	public sealed override void Start()
	{
		base.Start();

		m_COAnimation = GetComponent<Animation>();

		// In world-space mode the aim is measured in weapon slot 0's pivot frame, so weaponSlots
		// needs at least one entry there.
		m_FirePivot = _TrackInWorldSpace ? weaponSlots[0].pivot : turret;

		if(rotateToPlayer)
		{
			// Without rotateToPlayer, angularSpeed stays 0, and target stays unset until one of
			// the events assigns it.
			angularSpeed = Random.Range(trackingAngularSpdMinMax.x, trackingAngularSpdMinMax.y);
			smoothTime = Random.Range(trackingSmoothTimeMinMax.x, trackingSmoothTimeMinMax.y);
			target = Player.FindPlayerTarget();
		}

		Player.EventPlayerDestroyed += EvPlayerDestroyed;
		Player.EventDummyDespawned += EvDummyDespawned;
		Player.EventDummySpawned += EvDummySpawned;

		m_bStarted = true;
	}

	public sealed override void OnEnable()
	{
		base.OnEnable();

		//bringing back ze difficulty
		if(m_bStarted && Stage.singleton && Stage.singleton.isStarted() && Stage._IntroStage && !difficulty_selected)
		{
			SetDifficulty(GameSettings.SelectedDifficulty);
		}
		
		// deactivate enemy for tracking delay
		if(trackingDelay > 0.0f)
		{
			EnableWeapons(false);
			tracking_enabled = false;

			// When the delay ends, _ActivateTacking re-enables tracking; OnDisable cancels the
			// pending call so a disabled cannon is not reactivated.
			Invoke("_ActivateTacking", trackingDelay);
		}
	}

	public sealed override void OnDisable()
	{
		base.OnDisable();
			
		// stretch time limit
		// stretch golden-time limit
		if(Health > 0 && Stage.singleton != null && !ignoreStats)
			Stage.singleton.ResetPornoPoints(false);
		
		CancelInvoke("_ActivateTacking");
	}

	protected sealed override void OnDestroy()
	{
		Player.EventPlayerDestroyed -= EvPlayerDestroyed;
		Player.EventDummyDespawned -= EvDummyDespawned;
		Player.EventDummySpawned -= EvDummySpawned;
		base.OnDestroy();
	}

	private void EvDummyDespawned(Transform t)
	{
		target = Player.FindPlayerTarget();
	}

	private void EvDummySpawned(Transform t)
	{
		target = t;
	}

	/// <summary>
	/// Leads the target by the camera scroll over the bullet's flight time. Example: a distance of
	/// 10 beyond the barrel at bullet speed 20 takes 0.5 s, so a scroll of (0,0,4) gives an offset
	/// of (0,0,2). If the distance to that predicted point is 12, the offset is scaled by 12/10 to
	/// (0,0,2.4) and added to the original target position.
	/// </summary>
	private Vector3 UpdateTrajectory(Vector3 start_pos, Vector3 target_pos, float bullet_spd, float barrel_length)
	{
		Vector3 plr_pos = target_pos;
		Vector3 newDir = plr_pos - start_pos; 
		float dist = newDir.magnitude - barrel_length;

		newDir.y = 0.0f;

		Vector3 posOffset = GameCamera.ScrollSpeed * (dist / bullet_spd);
		plr_pos += posOffset;

		newDir = plr_pos - start_pos;
		posOffset *= (newDir.magnitude - barrel_length)/dist;

		return target_pos + posOffset;
	}

	// Update is called once per frame
	public sealed override void Update()
	{
		base.Update();

		if(_TrackDuring == ETrackingPhase.UPDATE)
		if(turret && target)
		{
			Vector3 pos = Position;
			pos.z += GameCamera.GetFastPosOffset(pos);

			// Outside bonus stages nothing turns while the target is more than 19 units away along
			// z; this return also skips the Position write at the end of Update.
			if(!Stage.singleton._BonusStage && Mathf.Abs(target.position.z - pos.z) > 19.0f)
			{
				return;
			}

			if(tracking_enabled && weaponSlots.Length > 0 && weaponSlots[0].CoWeapon != null)
			{
				Vector3 start_pos = GameCamera.singleton.GetMainPlanePosition(turret.position);
				float barrel_length = (weaponSlots[0].pivot.position - turret.position).magnitude;

				// Leading is used only for bullets with their own speed; bullets that inherit
				// scroll speed aim straight at the target.
				if(!weaponSlots[0].inheritScrollSpeed &&  weaponSlots[0].CoWeapon.DefaultSpeed > Mathf.Epsilon)
				{
					targetPos = UpdateTrajectory(start_pos, target.position, weaponSlots[0].CoWeapon.DefaultSpeed, barrel_length);
				}
				else
				{
					targetPos = target.position;
				}
					
				Vector3 targetDir = targetPos - start_pos;
				// In the pivot frame x is sideways and z forward, so after flattening and
				// normalizing, x is the sine of the bearing: 0 dead ahead, with its sign giving
				// the side.
				targetDir = m_FirePivot.InverseTransformDirection(targetDir);

				targetDir.y = 0.0f;
				targetDir.Normalize();

				// if target is lagging behind we're turning the wrong way!
				if(targetDir.z < 0.0f)
				{
					// Forcing x to ±1 makes a target behind the pivot request full angularSpeed
					// toward its side.
					targetDir.x = Mathf.Sign(targetDir.x);
				}

				// setting up the target angular speed
				float tgt_angular_spd = angularSpeed * targetDir.x;

				// compute angular velocity
				Mathf.SmoothDampAngle(0.0f, tgt_angular_spd, ref angularVelocity, smoothTime);

				// Only the ref velocity of SmoothDampAngle is used and its returned angle is
				// discarded, so angularVelocity eases toward tgt_angular_spd over roughly
				// smoothTime.
				if(Mathf.Abs(angularVelocity) > Mathf.Epsilon)
				{
					// rotate turret towards player
					float dt = Time.deltaTime;
					float angle_change = angularVelocity * dt;

					// avoiding overshooting the angle
					// but only when turret is nearly stopped - during spin up do not clamp
					if(dt >= 0.1f || Mathf.Abs(angle_change) >= 5.0f)
					{
						// The step is capped at atan(x) in degrees; for example, x = 0.5 caps it
						// near 26.6°. If the target has crossed to the other side, Min or Max
						// returns that opposite-signed bound, and the turret steps back toward it.
						float track_angle = Mathf.Atan(targetDir.x) * Mathf.Rad2Deg;

						if(angle_change >= 0.0f)
						{
							angle_change = Mathf.Min(angle_change, track_angle);
						}
						else
						{
							angle_change = Mathf.Max(angle_change, track_angle);
						}
					}

					// Pre-multiplying rotates about world Y in world-space mode, or about the
					// parent's Y when local rotation is used.
					if(_TrackInWorldSpace)
					{						
						turret.rotation = Quaternion.Euler(0, angle_change, 0.0f) * turret.rotation;
					}
					else
					{
						turret.localRotation = Quaternion.Euler(0, angle_change, 0.0f) * turret.localRotation;
					}
				}
			}
		}

		// While no animation is playing, Position is written back through its setter every frame.
		if(!m_COAnimation || !m_COAnimation.isPlaying)
		{
			// force update
			Position = Position;
		}
	}

	/// <summary>
	/// Same tracking as Update, used when _TrackDuring is LATE_UPDATE, but with a 12-unit z gate
	/// instead of 19.
	/// </summary>
	protected sealed override void LateUpdate()
	{
		base.LateUpdate();

		if(_TrackDuring == ETrackingPhase.LATE_UPDATE)
		if(turret && target)
		{
			Vector3 pos = Position;
			pos.z += GameCamera.GetFastPosOffset(pos);

			if(!Stage.singleton._BonusStage && Mathf.Abs(target.position.z - pos.z) > 12.0f)
			{
				return;
			}

			if(tracking_enabled && weaponSlots.Length > 0 && weaponSlots[0].CoWeapon != null)
			{
				Vector3 start_pos = GameCamera.singleton.GetMainPlanePosition(turret.position);
				float barrel_length = (weaponSlots[0].pivot.position - turret.position).magnitude;

				if(!weaponSlots[0].inheritScrollSpeed &&  weaponSlots[0].CoWeapon.DefaultSpeed > Mathf.Epsilon)
				{
					targetPos = UpdateTrajectory(start_pos, target.position, weaponSlots[0].CoWeapon.DefaultSpeed, barrel_length);
				}
				else
				{
					targetPos = target.position;
				}
				
				Vector3 targetDir = targetPos - start_pos;
				targetDir = m_FirePivot.InverseTransformDirection(targetDir);

				targetDir.y = 0.0f;
				targetDir.Normalize();

				// if target is lagging behind we're turning the wrong way!
				if(targetDir.z < 0.0f)
				{
					targetDir.x = Mathf.Sign(targetDir.x);
				}

				// setting up the target angular speed
				float tgt_angular_spd = angularSpeed * targetDir.x;

				// compute angular velocity
				Mathf.SmoothDampAngle(0.0f, tgt_angular_spd, ref angularVelocity, smoothTime);

				if(Mathf.Abs(angularVelocity) > Mathf.Epsilon)
				{
					// rotate turret towards player
					float dt = Time.deltaTime;
					float angle_change = angularVelocity * dt;

					// avoiding overshooting the angle
					// but only when turret is nearly stopped - during spin up do not clamp
					if(dt >= 0.1f || Mathf.Abs(angle_change) >= 5.0f)
					{
						float track_angle = Mathf.Atan(targetDir.x) * Mathf.Rad2Deg;

						if(angle_change >= 0.0f)
						{
							angle_change = Mathf.Min(angle_change, track_angle);
						}
						else
						{
							angle_change = Mathf.Max(angle_change, track_angle);
						}
					}

					if(_TrackInWorldSpace)
					{
						turret.rotation = Quaternion.Euler(0, angle_change, 0.0f) * turret.rotation;
					}
					else
					{
						turret.localRotation = Quaternion.Euler(0, angle_change, 0.0f) * turret.localRotation;
					}
				}
			}
		}
	}
	
	public void EnableTracking()
	{
		rotateToPlayer = true;

		angularSpeed = Random.Range(trackingAngularSpdMinMax.x, trackingAngularSpdMinMax.y);
		smoothTime = Random.Range(trackingSmoothTimeMinMax.x, trackingSmoothTimeMinMax.y);
		target = Player.FindPlayerTarget();
	}

	/// <summary>
	/// With angularSpeed at 0 the requested speed is 0, so the damped velocity winds down over the
	/// newly rolled smoothTime; target is kept.
	/// </summary>
	public void DisableTracking()
	{
		rotateToPlayer = false;

		angularSpeed = 0.0f;
		smoothTime = Random.Range(trackingSmoothTimeMinMax.x, trackingSmoothTimeMinMax.y);
	}

	/// <summary>
	/// Calls the base Activate directly, so the turret GameObject's active state is left unchanged.
	/// </summary>
	public void _ActivateTacking()
	{
		tracking_enabled = true;
		base.Activate(true);
	}

	/// <summary>
	/// While tracking is delayed the enemy stays inactive whatever is passed, but the turret object
	/// still follows activate.
	/// </summary>
	public sealed override void Activate(bool activate)
	{
		if(!tracking_enabled)
			base.Activate(false);
		else
			base.Activate(activate);

		if(turret)
			turret.gameObject.SetActive(activate);
	}

	public sealed override void onDestroyed(Vector3 fxPos, bool playerHit)
	{
		Player.EventPlayerDestroyed -= EvPlayerDestroyed;
		base.onDestroyed(fxPos, playerHit);

		// Only cannons that belong to no wave call AddPornoPoints(1) and UsePornoPoints on death.
		if(parent_wave == null)
		{
			Stage.singleton.AddPornoPoints(1);
			Stage.singleton.UsePornoPoints();
		}
	}

	private void EvPlayerDestroyed(Player player)
	{
		// If no replacement target is found, the previous target is kept.
		Transform dum = Player.FindPlayerTarget();
		if(dum)
		{
			target = dum;
		}
	}

	protected sealed override void OnDrawGizmos()
	{
		base.OnDrawGizmos();

		Gizmos.color = Color.green;
		Gizmos.DrawWireCube(targetPos, Vector3.one * 0.2f);
	}
}
