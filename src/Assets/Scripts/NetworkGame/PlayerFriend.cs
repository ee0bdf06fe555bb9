/*
 * Drives a computer-controlled wingman that reuses the Player ship code with input, health regen,
 * lucky shield and fury turned off, and picks its flight goal from the selected skin's number.
 * Awake and Start leave the ship hidden, without a collider and in the DESTROYED state. ResetShip
 * flies it in from the side with god mode for one second and raises
 * EventPlayerFriendStateChanged(true). Each UpdateFlying frame steers toward m_vMoveTarget plus a
 * sine wobble, blends in a dodge vector from AvoidBullets, then calls SetNewFlightTarget to set
 * the goal for the next frame. Human events keep the visible-human list that the pickup behaviour
 * reads.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PlayerFriend : Player 
{
	/// <summary>
	/// Raised with true at the end of ResetShip and with false when the ship is destroyed; it is
	/// null-checked before each raise.
	/// </summary>
	public static event Action<bool>	EventPlayerFriendStateChanged;
	
	/// <summary>
	/// Chosen by SetNewFlightTarget from the skin number; it decides how m_vMoveTarget is computed
	/// and whether the sine wobble is cut to a third.
	/// </summary>
	private enum FlightBehavior
	{
		Random,
		PickupHumans,
		ShieldPlayer,
		HideBehindPlayer,
		AttackEnemies
	};

	/// <summary>
	/// Added to the camera-relative main-plane position of the nearest visible human to give the
	/// pickup goal.
	/// </summary>
	public Vector3						_HumanPickupOffset = new Vector3( 0.0f, 0.0f, 0.2f );
	/// <summary>
	/// Added to the live player's local position, then clamped to the scene, to give the
	/// ShieldPlayer goal.
	/// </summary>
	public Vector3						_ShieldPlayerOffset = new Vector3( 0.0f, 0.0f, 1.0f );
	public Vector3 						_HideBehindPlayerOffset = new Vector3( 0.0f, 0.0f, -2.0f );
	/// <summary>
	/// Angular rates for GetSineOffset: x drives the sideways wobble and y the forward and back
	/// wobble.
	/// </summary>
	public Vector2						MoveOscillationPeriod;

	/// <summary>
	/// Per-second growth of attackTargetDistance, so the wingman slowly drops back from its target;
	/// UpdateFlying then applies a floor of 1 or 4.
	/// </summary>
	public float						_AttackTargetDistanceGain = 0.5f;
	/// <summary>
	/// Multiplies the maximum step speed of the SmoothDamp calls in UpdateFlying.
	/// </summary>
	public float						_TargetChangeSpeed = 2.5f;
	/// <summary>
	/// Helper transform: world positions are written to it so its localPosition can be read back in
	/// the ship's movement space.
	/// </summary>
	public Transform					attackTarget;
	public Transform					debugDot;

	/// <summary>
	/// Set by ResetShip; while true the ship lerps toward its goal under god mode until flyInTimer
	/// drops below zero.
	/// </summary>
	private bool						isFlyingIn;
	private float						flyInTimer;

	private Transform					target;
	private Enemy						targetEnemy;
	/// <summary>
	/// Z distance the wingman holds behind its attack target; reset to 2 whenever a new target is
	/// searched.
	/// </summary>
	private float						attackTargetDistance;
	/// <summary>
	/// Humans currently shown; the event handlers add each one only once and remove it when it is
	/// hidden, lost or destroyed.
	/// </summary>
	private List<Human>					m_vHumansVisible = new List<Human>();
	private FlightBehavior				fb;
	/// <summary>
	/// AvoidBullets returns the cached avoidOffset until this countdown runs out, so it rescans
	/// only every 0.3 seconds.
	/// </summary>
	private float						AvoidTimer = 0.0f;
	private Vector3						avoidOffset = new Vector3();

	/// <summary>
	/// A third of the skin's speed modifier, applied to every move speed in UpdateFlying; a
	/// modifier of 3 gives 1.
	/// </summary>
	private float						SpeedModifier
	{
		get
		{
			return ( SelectedSkin.SpeedModifier / 3 );
		}
	}

	protected override bool				HasShipExtraTexture
	{
		get
		{
			return ( false );
		}
	}

	protected override bool				HasHealthRegen
	{
		get
		{
			return ( false );
		}
	}

	protected override bool				LuckyShieldAvailable
	{
		get
		{
			return ( false );
		}
	}

	protected override bool				FuryModeAvailable
	{
		get
		{
			return ( false );
		}
	}

	protected override int				NumExtraFirerates
	{
		get
		{
			// The result is at least the skin's starting fire rate count, for example base 1 and
			// StartFireRate 2 give 2.
			int							fireRates = base.NumExtraFirerates;
			fireRates = Mathf.Max( fireRates, SelectedSkin.StartFireRate );
			return( fireRates );
		}
	}

	protected override float			LuckyShieldProbability
	{
		get
		{
			return( 0.0f );
		}
	}

	protected override float			LuckyEShieldActiveTime
	{
		get
		{
			return( 0.0f );
		}
	}

	protected override float			ShipSpeedModificator
	{
		get
		{
			return( 1.0f );
		}
	}

	protected override float			HealthRegenSpeed
	{
		get
		{
			return( 0.0f );
		}
	}

	/// <summary>
	/// Subscribes to the Human events first, so the visible-human list fills from the start. It
	/// then takes the main player's skin, builds and disables the weapons, and parks the ship as
	/// DESTROYED with PlayerID -10 until ResetShip.
	/// </summary>
	protected override void				Awake()
	{
		Human.EventShown += EvHumanShown;
		Human.EventHidden += EvHumanHidden;
		Human.EventDestroyed += EvHumanDestroyed;
		Human.EventLostInAction += EvHumanHidden;

		friendPlayer = this;
		SelectedSkin = SkinsManager.singleton.SelectedSkinMainPlayer;
		
		Init();
		BaseInit();
		DisableWeapons();

		FlyingState = EState.DESTROYED;
		PlayerID = -10;
	}

	/// <summary>
	/// Removes the same four handlers, with EvHumanHidden covering lost-in-action too, so the
	/// static events stop calling this object.
	/// </summary>
	protected override void				OnDestroy()
	{
		Human.EventShown -= EvHumanShown;
		Human.EventHidden -= EvHumanHidden;
		Human.EventDestroyed -= EvHumanDestroyed;
		Human.EventLostInAction -= EvHumanHidden;

		base.OnDestroy();
	}

	protected override void 			Start()
	{
		InitWeaponsAndShield();
		ResetSkin();

		// Reparents attackTarget to the ship's parent so its localPosition is in the same space as
		// m_COTransform.localPosition, which UpdateFlying and FindTarget rely on when they copy it
		// into move targets.
		attackTarget.parent = transform.parent;

		FlyingState = EState.DESTROYED;
		ShipModel.gameObject.SetActive( false );
		_ShipCollider.enabled = false;
	}

	private void						EvHumanShown( Human coHuman )
	{
		// Only skin 2, the one that can pick up humans, retargets at once when the list changes.
		if( !m_vHumansVisible.Contains( coHuman ) ) 
		{
			m_vHumansVisible.Add( coHuman );

			if( SelectedSkin._SkinNumber == 2 ) 
			{
				SetNewFlightTarget();
			}
		}
	}

	private void						EvHumanHidden( Human coHuman )
	{
		// Also handles lost-in-action; a human not in the list is ignored.
		if( m_vHumansVisible.Contains( coHuman ) ) 
		{
			m_vHumansVisible.Remove( coHuman );

			if( SelectedSkin._SkinNumber == 2 ) 
			{
				SetNewFlightTarget();
			}
		}
	}

	private void						EvHumanDestroyed( Human coHuman )
	{
		if( m_vHumansVisible.Contains( coHuman ) ) 
		{
			m_vHumansVisible.Remove( coHuman );

			if( SelectedSkin._SkinNumber == 2 ) 
			{
				SetNewFlightTarget();
			}
		}
	}

	/// <summary>
	/// Nothing is registered, so the wingman moves only through UpdateFlying.
	/// </summary>
	protected override void				RegisterInput()
	{
	}

	protected override void				UnregisterInput()
	{
	}

	private void						EvInputVectorChanged( float fHorizontal, float fVertical, bool bMoved )
	{
	}

	private void						EvInputVectorChanged( Vector3 vInputVector )
	{
	}

	protected override void				EvShipDestroyed()
	{
		FlyingState = EState.DESTROYED;

		// The model and collider are turned off before the kill effect spawns; the effect's
		// BodyParts particle renderers get the first damage material.
		ShipModel.gameObject.SetActive( false );
		_ShipCollider.enabled = false;

		CameraFX.Shake( CameraFX.ShakeType.Big, this.Position );

		GameObject		destructionFX = (GameObject)Instantiate( KillPrefab, m_COTransform.position, Quaternion.identity );
		ParticleSystem[] 	particleSystems = destructionFX.GetComponentsInChildren< ParticleSystem >();

		foreach (ParticleSystem ps in particleSystems) 
		{
			if( ps.gameObject.CompareTag( "BodyParts" ) ) 
			{
				ParticleSystemRenderer    renderer = ps.GetComponent< ParticleSystemRenderer >();
				
				if( renderer != null ) 
				{
					renderer.material = _DamageMaterials[ 0 ];
				}
			}
		}

		TriggerPlayerDestroyed();

		if( weapons_dictionary.ContainsKey( eWeaponType.DoubleShot ) )
			weapons_dictionary[ eWeaponType.DoubleShot ].gameObject.SetActive( false );
		weapons_dictionary[ eWeaponType.SingleShot ].gameObject.SetActive( false );

		// Drops this ship from the static player list before announcing that the wingman is gone.
		Player._Players.Remove( this );
		
		if( EventPlayerFriendStateChanged != null )
			EventPlayerFriendStateChanged( false );
		// A card can drop only for skins with a positive card modifier, and only if neither a skin
		// nor a card came from a box this time; the chance is kept in PlayerPrefs across sessions.
		if( SelectedSkin.CardProbabilityModifier > float.Epsilon )
		{
			float cardProb = PlayerPrefsWrapper.GetFloatSecure( "WingmanCardDrop", 1.0f );
			if( UnityEngine.Random.value < cardProb && !SkinsManager.singleton.WasSkinCreatedInBox &&
			    !CardsManager.singleton.WasCardCreatedInBox && CardsManager.singleton.CreateRandomCard( GameSettings.SelectedDifficulty, false ) )
			{
				if( CardsManager.singleton.CreatedTimedCard ) 
				{
					BonusManager.singleton.putBonus( eBonusType.CardTimed, this.Position, true, 0.1f, false, false );
				}
				else
				{
					BonusManager.singleton.putBonus( eBonusType.Card, this.Position, true );
				}
				
				// Each drop multiplies the stored chance by 0.8 with a floor of 0.25: 1.0, 0.8,
				// 0.64, and 0.25 from the seventh drop on.
				cardProb *= 0.8f;
				cardProb = Mathf.Max( cardProb, 0.25f );
				PlayerPrefsWrapper.SetFloatSecure( "WingmanCardDrop", cardProb );
			}
		}
		
		//Hide so we don't see the explosion
		m_COTransform.localPosition = ( Vector3.right + Vector3.back ) * 50f;
	}

	/// <summary>
	/// Also called from Awake: takes the main player's skin, builds the weapons and leaves the ship
	/// hidden with both shot weapons off.
	/// </summary>
	public void						BaseInit()
	{
		SelectedSkin = SkinsManager.singleton.SelectedSkinMainPlayer;

		InitWeaponsAndShield();

		FlyingState = EState.DESTROYED;
		ShipModel.gameObject.SetActive( false );
		_ShipCollider.enabled = false;

		if( weapons_dictionary.ContainsKey( eWeaponType.DoubleShot ) )
			weapons_dictionary[ eWeaponType.DoubleShot ].gameObject.SetActive( false );
		weapons_dictionary[ eWeaponType.SingleShot ].gameObject.SetActive( false );
	}

	public void						ResetShip()
	{		
		// The ship enters at local (1, 0, -4), and god mode lasts the one second of flyInTimer.
		Vector3						start_pos = Vector3.right * 1f;
		start_pos.z = -4f;
		start_pos.y = 0f;

		isFlyingIn = true;
		god_mode = true;
		flyInTimer = 1.0f;

		m_COTransform.localPosition = start_pos;

		InitWeaponsAndShield();
		InitFirerate();

		ShipModel.gameObject.SetActive( true );
		_ShipCollider.enabled = true;

		if( weapons_dictionary.ContainsKey( eWeaponType.DoubleShot ) )
			weapons_dictionary[ eWeaponType.DoubleShot ].gameObject.SetActive( EquippedDoubleShot() ); 
		weapons_dictionary[ eWeaponType.SingleShot ].gameObject.SetActive( true );
		// Shield capacity is the shield component's energy scaled by the skin's wingman health
		// modifier for the chosen difficulty.
		m_fCurrentShield = m_fCurrentMaxShield = m_COShield.Energy * SelectedSkin.WingmanHealthModifier[ (int)GameSettings.SelectedDifficulty ];
		Shield = m_fCurrentMaxShield;
		LaunchPlayerCreatedEvent();
		
		if( EventPlayerFriendStateChanged != null )
			EventPlayerFriendStateChanged( true );
		// With isFlyingIn set, this goal sits 2 units in x from the live player, on the side
		// toward x = 0.
		SetNewFlightTarget();
	}

	/// <summary>
	/// Moves the ship one frame. It first adds a sine wobble to the goal. During fly-in it only
	/// lerps. When attacking a live enemy it chases that enemy's projected position. Otherwise it
	/// SmoothDamps toward the goal. In the last two cases it damps a second time toward the dodge
	/// point. The tilt, engine particles and barrel-roll timers are updated afterwards.
	/// </summary>
	protected override void 			UpdateFlying()
	{
		//Motion and tilt till no bend
		if( !IsPerformingBarrelRoll )
		{
			integrator.b = 5.0f;
			integrator.setTarget( current_velocity.x * ratio );
			integrator.Update ( Time.deltaTime );
			przechyl = integrator.getValue();
		}
		Vector3						new_pos;
		float						accelerationModifier = 1.0f;
		float						flightModifier = SelectedSkin.WingmanSpeedModifier;

		if( FlyingState == EState.FURY )
		{
			// During FURY the step speed is divided by (m_fFuryTimer + 1) raised to FuryDamping; a
			// timer of 1 with damping 2 gives a quarter.
			accelerationModifier /= Mathf.Pow( m_fFuryTimer + 1, FuryDamping );
		}

		Vector3 moveTarget = m_vMoveTarget;
		m_vMoveTargetOffset = GetSineOffset( Time.time );

		// Targeted behaviours keep only a third of the wobble so they stay closer to their goal.
		if( fb != FlightBehavior.Random )
			m_vMoveTargetOffset /= 3;

		moveTarget += m_vMoveTargetOffset;

		if( isFlyingIn ) 
		{ 
			flyInTimer -= Time.deltaTime;
			// The lerp factor scales with frame time, so each frame closes a fraction of the
			// remaining distance; current_velocity is taken from that step for the tilt code.
			new_pos = Vector3.Lerp( m_COTransform.localPosition, ClampScenePosition( moveTarget ), m_fCurrentSpeed * SpeedModifier * flightModifier * 0.75f * Time.deltaTime );
			current_velocity = new_pos - m_COTransform.localPosition;
			
			if( flyInTimer < 0 ) 
			{
				isFlyingIn = false;
				god_mode = false;
			}
		} 
		else if( fb == FlightBehavior.AttackEnemies && targetEnemy )
		{
			// Projects the enemy to the screen and back onto the main plane, then reads it through
			// attackTarget to get it in the ship's local space.
			Vector3		onscreenPos = TSingleton< GameCamera >.singleton.MainCamera.WorldToScreenPoint( targetEnemy.getRealPos() );
			
			GetMainPlanePosition( (Vector2)onscreenPos, out moveTarget );
			attackTarget.position = moveTarget;
			
			moveTarget = attackTarget.localPosition;
			// Holds attackTargetDistance behind the target in z. The distance grows each frame,
			// with a floor of 1 and target z capped at 2 for non-final SwapMainWeapon skins, or a
			// floor of 4 and a cap of 1 otherwise.
			moveTarget.z -= attackTargetDistance;
			attackTargetDistance += _AttackTargetDistanceGain * Time.deltaTime;
			
			if( SelectedSkin._Effects.Contains( Skin.SkinEffects.SwapMainWeapon ) && !SelectedSkin._IsFinalSkin ) 
			{
				attackTargetDistance = Mathf.Max( attackTargetDistance , 1.0f );
				moveTarget.z = Mathf.Min( moveTarget.z, 2.0f );
			} 
			else 
			{
				attackTargetDistance = Mathf.Max( attackTargetDistance, 4.0f );
				moveTarget.z = Mathf.Min( moveTarget.z, 1.0f );
			}

			moveTarget += m_vMoveTargetOffset;
			
			new_pos = Vector3.SmoothDamp( m_COTransform.localPosition, ClampScenePosition( moveTarget ), ref current_velocity, AccelerationTime, m_fCurrentSpeed * SpeedModifier * _TargetChangeSpeed * 60.0f * Time.deltaTime * accelerationModifier );
			
			// Skins with a wingman speed modifier below 1 dodge with half the avoidance vector.
			if( flightModifier < 1.0f )
				moveTarget = m_COTransform.localPosition + AvoidBullets() / 2;
			else
				moveTarget = m_COTransform.localPosition + AvoidBullets();

			if( debugDot )
				debugDot.localPosition = moveTarget;
			
			// The second damping starts from new_pos and shares current_velocity, so chasing and
			// dodging combine within one frame.
			new_pos = Vector3.SmoothDamp( new_pos, ClampScenePosition( moveTarget ), ref current_velocity, AccelerationTime / 2, m_fCurrentSpeed * SpeedModifier * 2.0f * ( flightModifier / 2 ) * _TargetChangeSpeed * 60.0f * Time.deltaTime * accelerationModifier );
			
			new_pos.y = 0.0f;
			
			// Moves attackTarget 2 units back in z, as FindTarget does, before the on-screen test.
			moveTarget = attackTarget.localPosition;
			moveTarget.z -= 2;//Legacy
			attackTarget.localPosition = moveTarget;
			
			onscreenPos = TSingleton< GameCamera >.singleton.MainCamera.WorldToScreenPoint( attackTarget.position );
			// Once that point leaves the screen the target is dropped, so the next
			// SetNewFlightTarget searches again.
			if( onscreenPos.x < 0 || onscreenPos.x > Screen.width ||
			   onscreenPos.y < 0 || onscreenPos.y > Screen.height )
			{
				target = null;
				targetEnemy = null;
			}
		}
		else
		{
			new_pos = Vector3.SmoothDamp( m_COTransform.localPosition, ClampScenePosition( moveTarget ), ref current_velocity, AccelerationTime, m_fCurrentSpeed * SpeedModifier * 60.0f * Time.deltaTime * accelerationModifier );

			if( flightModifier < 1.0f )
				moveTarget = m_COTransform.localPosition + AvoidBullets() / 2;
			else
				moveTarget = m_COTransform.localPosition + AvoidBullets();

			if( debugDot )
				debugDot.localPosition = moveTarget;
			
			new_pos = Vector3.SmoothDamp( new_pos, ClampScenePosition( moveTarget ), ref current_velocity, AccelerationTime / 2, m_fCurrentSpeed * SpeedModifier * 2.0f * ( flightModifier / 2 ) * _TargetChangeSpeed * 60.0f * Time.deltaTime * accelerationModifier );
		}

		float length = ( moveTarget - new_pos ).magnitude;

		// Called every frame, so m_vMoveTarget always follows the latest positions and behaviour.
		SetNewFlightTarget();

		if( !IsPerformingBarrelRoll )
		{//Motion and tilt till no bend
			integrator.b = 5.0f;
			integrator.setTarget( current_velocity.x * ratio );
			integrator.Update ( Time.deltaTime );
			przechyl = integrator.getValue();
		}

		// Maps z velocity to the engine particle speed: z = -1 gives -0.5, z = 0 gives -1.0, and z
		// = 1 gives -1.5.
		float particleSpeedOffset = Mathf.InverseLerp( -1f, 1f, -current_velocity.z );
		foreach( ParticleSystem ps in EngineFx )
		{
			ps.startSpeed = Mathf.Lerp( -1.5f, -0.5f, particleSpeedOffset );
		}

		m_COTransform.localPosition = new_pos;
		
		if( !IsPerformingBarrelRoll )
		{
			// A roll needs the gap timer past _MinTimeBtwBarrelRolls and the tilt, clamped to ±50,
			// held at or above _AngleToPerformBarrelRoll for _TimeAngleToPerformBarrelRoll
			// seconds. The roll turns opposite to the tilt's sign.
			if( m_fTimerBtwBarrelRolls <= _MinTimeBtwBarrelRolls ) 
			{
				m_fTimerBtwBarrelRolls += Time.deltaTime;
			}
			else if( Mathf.Abs(Mathf.Clamp( -przechyl, -50, 50)) >= _AngleToPerformBarrelRoll ) 
			{
				m_fTimerAngleToPerformBarrelRoll += Time.deltaTime;
				if( m_fTimerAngleToPerformBarrelRoll >= _TimeAngleToPerformBarrelRoll ) 
				{
					//Barrel Rolls
					m_fBarrelRollDir = Mathf.Sign( przechyl * -1.0f );
					m_fBarrelRollAngle = 360.0f;
					DoBarrelRoll();
				}
			} 
			else 
			{
				m_fTimerAngleToPerformBarrelRoll = 0.0f;
			}
		}
		
		UpdateShipRotation();
	}

	/// <summary>
	/// Returns a unit vector in the xz plane that points away from on-screen enemy bullets and
	/// missile-lockable enemies on layer 9. Each source is weighted by its damage over its squared
	/// distance minus the squared collider radius, and enemies count three times. Only sources with
	/// that adjusted distance below 2 are used. With none, the zero vector stays zero after
	/// Normalize.
	/// </summary>
	private Vector3 AvoidBullets()
	{
		if( AvoidTimer > 0f )
		{
			AvoidTimer -= Time.deltaTime;
			return avoidOffset;
		}
		AvoidTimer = 0.3f;
		Vector3 avoid = Vector3.zero;
		Vector3 dir;

		Bullet[] bullets = TSingleton< PoolManager >.singleton.GetComponentsInChildren< Bullet >();
		int count = 0;
		float mag = 0f;
		foreach( Bullet b in bullets )
		{
			if( !b.projectedByPlayer && b.IsOnScreen() )
			{
				dir = m_vColliderPosition - b.RealPosition;
				float dist = dir.sqrMagnitude;
				dist -= m_fColliderRadius * m_fColliderRadius;
				if( dist < 2f )
				{
					count++;
					mag += b.Damage / dist;
					avoid += dir * b.Damage / dist;
				}
			}
		}
		List< Enemy > enemies = Stage.singleton.GetEnemyUnitsList();
		foreach( Enemy u in enemies )
		{
			if( u != null && u.isVisible && u.lockByMissiles && u.colliderTransform &&
			    u.colliderTransform.gameObject.activeInHierarchy && u.gameObject.layer == 9 )
			{
				dir = m_vColliderPosition - u.getRealPos();
				float dist = dir.sqrMagnitude;
				dist -= m_fColliderRadius * m_fColliderRadius;
				if( dist < 2f )
				{
					count++;
					mag += u.damage / dist;
					avoid += dir * ( u.damage / dist ) * 3f;
				}
			}
		}
		avoid.y = 0f;
		avoid.Normalize();
		avoidOffset = avoid;
		return avoidOffset;
	}

	private void SetNewFlightTarget()
	{
		// Each behaviour case below overwrites this value.
		Vector3 flightTarget = UnityEngine.Random.insideUnitSphere * 2f;
		Vector3 player = Vector3.zero;

		// Anchors on the main player, or the second player if the main one is destroyed; with both
		// gone the anchor stays at the origin.
		if( !Player.singleton.IsDestroyed )
		{
			player = Player.singleton.transform.localPosition;
		}
		else if( Player.secondPlayer != null && !Player.secondPlayer.IsDestroyed )
		{
			player = Player.secondPlayer.transform.localPosition;
		}

		// Skin 2 picks up humans when any are visible, 5 shields the player, 9 flies randomly, and
		// any other skin attacks.
		if( SelectedSkin._SkinNumber == 2 )
		{
			if( m_vHumansVisible.Count > 0 ) 
				fb = FlightBehavior.PickupHumans;
			else
				fb = FlightBehavior.Random;
		}
		else if( SelectedSkin._SkinNumber == 5 ) 
		{
			fb = FlightBehavior.ShieldPlayer;
		} 
		else if( SelectedSkin._SkinNumber == 9 ) 
		{
			fb = FlightBehavior.Random;
		} 
		else 
		{
			fb = FlightBehavior.AttackEnemies;
		}
		
		switch( fb )
		{
		case FlightBehavior.Random:
			flightTarget = CalcRandomPosition();
			break;
		case FlightBehavior.PickupHumans:
			Vector3 mainPlanePos;
			float dist = float.PositiveInfinity;
			Vector3 pos = Vector3.zero;
			// PickupHumans is set only when the list is non-empty, so this always finds the
			// nearest human to this ship.
			for( int i = 0; i < m_vHumansVisible.Count; i++ ) 
			{
				float d = Vector3.Distance( Position, m_vHumansVisible[ i ]._Human.position );
				if( d < dist ) 
				{
					dist = d;
					pos = m_vHumansVisible[ i ]._Human.position;
				}
			}
			mainPlanePos = GameCamera.singleton.GetMainPlanePosition( pos );
			pos = mainPlanePos - GameCamera.singleton.Position + _HumanPickupOffset;
			// A human whose goal lies 5 or more ahead in z counts as too far, and the wingman
			// switches to Random.
			if( pos.z < 5 ) 
			{
				flightTarget = pos;
			} 
			else 
			{
				flightTarget = CalcRandomPosition();
				fb = FlightBehavior.Random;
			}
			break;
		case FlightBehavior.AttackEnemies:
			// Searches only when there is no target or it has gone invisible, and resets the hold
			// distance to 2.
			if( targetEnemy == null || !targetEnemy.isVisible ) 
			{
				FindTarget();
				attackTargetDistance = 2.0f;
			}
			if( target ) 
			{
				Vector3 mainPlanePos2 = GameCamera.singleton.GetMainPlanePosition( target.position );
				// The goal is the target clamped to the screen, pulled 5 units back in z and
				// clamped to the scene.
				Vector3 clamped = GameCamera.singleton.ClampScreenPosition( target.position );
				flightTarget = clamped;
				flightTarget.z -= 5.0f;
				flightTarget = ClampScenePosition( flightTarget );
			} 
			else 
			{
				flightTarget = CalcRandomPosition();
				fb = FlightBehavior.Random;
			}
			break;
		case FlightBehavior.ShieldPlayer:
			flightTarget = player;
			flightTarget += _ShieldPlayerOffset;
			flightTarget = ClampScenePosition( flightTarget );
			break;
		case FlightBehavior.HideBehindPlayer:
			flightTarget = player;
			flightTarget += _HideBehindPlayerOffset;
			flightTarget = ClampScenePosition( flightTarget );
			break;
		}
		// Fly-in overrides every behaviour with a point beside the player, flattened to y = 0.
		if( isFlyingIn ) 
		{
			flightTarget = player;
			if( flightTarget.x > 0 ) 
			{
				flightTarget.x -= 2;
			} 
			else 
			{
				flightTarget.x += 2;
			}
			flightTarget = ClampScenePosition( flightTarget );
			flightTarget.y = 0.0f;
		}
		m_vMoveTarget = flightTarget;
	}

	/// <summary>
	/// Gives a point one unit in x on the far side of the origin from the live player: player x =
	/// -3 gives (1, 0, 0), and x = 0 gives (-1, 0, 0), before clamping.
	/// </summary>
	private Vector3 CalcRandomPosition()
	{
		Vector3 target = Vector3.zero;
		Vector3 player = Vector3.zero;
		if( !Player.singleton.IsDestroyed ) 
		{
			player = Player.singleton.Position;
		} 
		else if( Player.secondPlayer != null && !Player.secondPlayer.IsDestroyed ) 
		{
			player = Player.secondPlayer.Position;
		}
		if( player.x < 0f ) 
		{
			target.x++;
		} 
		else 
		{
			target.x--;
		}
		return ClampScenePosition( target );
	}

	private Vector3 GetSineOffset( float time )
	{
		Vector3 sinOffset = Vector3.zero;
		
		// x = sin(at)·sin(5at) stays within ±1, and z = sin(bt) + sin(bt/5) stays within ±2.
		sinOffset.x = Mathf.Sin( time * MoveOscillationPeriod.x ) * Mathf.Sin( time * MoveOscillationPeriod.x * 5 );//Idea: A dolphin (Breeches and Breeds)
		sinOffset.z = Mathf.Sin( time * MoveOscillationPeriod.y ) + Mathf.Sin( time * MoveOscillationPeriod.y / 5 );//Idea: A flag (Battlefield 1942:Secret Weapons of WW2)
		
		return ( sinOffset );
	}

	protected override void				EvCollectedStar( BonusStar coStar )
	{
	}

	protected override void				InitWeaponsAndShield()
	{
		base.InitWeaponsAndShield();
		// Speed is fixed at the base speed times the global maximum speed multiplier.
		m_fCurrentSpeed = _BaseSpeed * GlobalGameData.singleton._MinMaxSpeedMultipier.y;

		((Weapon_Missile)weapons_dictionary[ eWeaponType.Missile ]).UseMiniMissiles = SelectedSkin._Effects.Contains( Skin.SkinEffects.MiniMissiles );

		// The single shot's level is the saved upgrade level times the cannon modifier for the
		// difficulty, truncated; for example 0.5 × 5 gives 2. Double shot is always off, and
		// missiles are on only with mini missiles equipped.
		float cannonMod = SelectedSkin.WingmanCannonModifier[ (int)GameSettings.SelectedDifficulty ];
		InitWeapon( eWeaponType.SingleShot, EquippedSingleShot(), (int)( cannonMod * SaveGame.UpgradeLevelSingleShot ), "mainGunOverride", true );
		InitWeapon( eWeaponType.DoubleShot, false, -1, string.Empty, false );
		InitWeapon( eWeaponType.Missile, EquippedMissile() && SelectedSkin._Effects.Contains( Skin.SkinEffects.MiniMissiles ), GlobalGameData.singleton._MaxUpgradeVal, string.Empty, false );
		InitWeapon( eWeaponType.Laser, false, m_nLaserUpgradeLvl, "laserOverride", false );
		InitWeapon( eWeaponType.MegaBomb, false, m_nMegaBombUpgradeLvl, "bombOverride", true );
	}

	protected override void 			UpdateCopilot()
	{
	}

	public override void 				EnablePrimaryWeapons(bool bEnable, bool fury = false)
	{
		m_bPrimaryWeaponsEnabled = bEnable;
		// The single shot fires only when both the global weapon flag and bEnable are set;
		// missiles follow the same rule only with the mini-missile effect, otherwise they are
		// forced off.
		weapons_dictionary[ eWeaponType.SingleShot ].Active = m_bWeaponsEnabled && bEnable;

		if( EquippedMissile() && SelectedSkin != null && SelectedSkin._Effects.Contains( Skin.SkinEffects.MiniMissiles ) )
		{
			weapons_dictionary[ eWeaponType.Missile ].Active = m_bWeaponsEnabled && bEnable;
		}
		else
		{
			weapons_dictionary[ eWeaponType.Missile ].Active = false;
		}
	}

	protected override void				EvStartGame()
	{
		InitShipEquipment();

		base.enabled = true;
		// Clears the velocity so the first flight starts from rest.
		current_velocity = Vector3.zero;

		InitFirerate();
	}

	/// <summary>
	/// Scans visible, missile-lockable enemies with active colliders. Each one is projected onto
	/// the main plane and 2 units back through attackTarget, and only enemies whose point is on
	/// screen count. With no current target the first such enemy wins. After that, a higher
	/// _LockByMissilesPriority wins, or equal priority with durability above the last pick's,
	/// starting from 0. targetEnemy updates inside the loop, so later enemies are compared with the
	/// latest pick.
	/// </summary>
	private void FindTarget()
	{
		List< Enemy > enemies = Stage.singleton.GetEnemyUnitsList();
		float bestDurability = 0f;

		foreach( Enemy u in enemies )
		{
			if( u != null && u.isVisible && u.lockByMissiles && u.colliderTransform && u.colliderTransform.gameObject.activeInHierarchy )
			{
				float durability = u.GetDurabilityForMissiles();
				bool useUnit = false;
				
				Vector3 pos = TSingleton< GameCamera >.singleton.MainCamera.WorldToScreenPoint( u.getRealPos() );
				Vector3 mainPlanePos;
				
				GetMainPlanePosition( (Vector2)pos, out mainPlanePos );
				this.attackTarget.position = mainPlanePos;
				mainPlanePos = this.attackTarget.localPosition;
				mainPlanePos.z -= 2;
				this.attackTarget.localPosition = mainPlanePos;
				
				pos = TSingleton< GameCamera >.singleton.MainCamera.WorldToScreenPoint( attackTarget.position );
				
				if( pos.x > 0f && pos.x < Screen.width && pos.y > 0f && pos.y < Screen.height )
				{
					if( this.targetEnemy != null )
					{
						if( u._LockByMissilesPriority > this.targetEnemy._LockByMissilesPriority )
						{
							useUnit = true;
						}
						else if( u._LockByMissilesPriority == this.targetEnemy._LockByMissilesPriority && durability > bestDurability )
						{
							useUnit = true;
						}
					}
					else
					{
						useUnit = true;
					}
				}
				
				if( useUnit == true )
				{
					this.target = u.transform;
					this.targetEnemy = u;
					bestDurability = u.GetDurabilityForMissiles();
				}
			}
		}
	}
}
