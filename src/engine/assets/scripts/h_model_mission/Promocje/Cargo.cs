using UnityEngine;
using System;

/// <summary>
/// A single cargo instance.
/// Lifecycle:
///		Start() will check the promotions system and determine if the cargo is available.  If not, we bail
///		
///		There is a waiting phase where the cargo is sitting around in gameplay, waiting to be picked up by the player.
///		When the player approaches, the cargo flies towards the player, with an acceleration that's dependent on the distance between
///		the cargo and the player.
///		
///		
/// Note that the primary means of collecting cargo is through the Power Station, so most of the logic
/// behind the cargo lies in the Power Station.
///		
/// Once collected, we fly towards the PS (in screen space).
/// </summary>
public class Cargo : MonoBehaviour
{
	// The effective range at which the cargo begins to notice that the player is near
	public float _PickupRange = 2f;
	// The animation curve that is evaulated by a percentage from 0..1 and returns a range that us to accelerate at
	public AnimationCurve _PickupRangeResponse;
	// The 'strength' at which the cargo attempts to close in on the player
	public float _PickupForce = 8f;
	
	// Once collected, the speed at which we approach the PS
	public float _CollectedSpeed = 2f;
	
	// How quickly we stop, to give these cubes a little wobble
	public float _VelocityDamp = 0.95f;
	
	// How many points to grant the player when we are collected
	public int _Points = 1000;
		
	public Vector3 _PosOffset = Vector3.zero;
	
	public static event Action<Cargo> EventCollected;
	public static event Action<Cargo> EventPlayerInRange;
	
	/// <summary>
	/// Recomputed in Awake from _PickupRange. Later changes to the range at runtime are not picked
	/// up.
	/// </summary>
	private float m_fSqrPickupRange = 2f*2f;
	
	private enum EState
	{
		WAITING,    // sitting around in gameplay
		FOLLOWING,   // approaching player
		COLLECTED,  // approaching secret destination
		DISABLED  // no longer active
	}
		
	private Transform m_COTransform;
		
	private Transform m_Target = null;
	private Vector3 m_vCollectedDest;		
	private Vector3 m_vVelocity;
	private float m_fAcceleration;
	
	private EState m_eState = EState.WAITING;

	/// <summary>
	/// Gets the position.
	/// </summary>
	/// <value>
	/// The position in world space.
	/// </value>
	public Vector3 Position {
		get {
			return m_COTransform.position;
		}
	}
	
	void Awake()
	{
		m_COTransform = transform;
		m_fSqrPickupRange = _PickupRange * _PickupRange;

		Stage.EventCleanupStage += EvCleanupStage;
	}
	
	void Start()
	{
		if( !TSingleton<Promocje>.singleton.IsCargoAvailable(GameSettings.SelectedStage))
		{
			m_eState = EState.DISABLED;
			gameObject.SetActive(false);
		}
		else
		{
			Stage.EventStartGame += EvStartGamePressed;
			// Cargo stays inert until the game starts, when EvStartGamePressed re-enables Update.
			enabled = false;
		}
	}
	
	
	void OnDestroy()
	{
		Stage.EventStartGame -= EvStartGamePressed;
		Stage.EventCleanupStage -= EvCleanupStage;
	}
	
	/// <summary>
	/// Collect the specified PS. This makes us move towards the power station screenspace location.
	/// </summary>
	/// <param name='coPowerStation'>
	/// The power station collecting us.
	/// </param>
	public void Collect( PowerStation_Cargo coPowerStation )
	{
		// Flag us as no longer collectable, or useful, ect		
		m_eState = EState.COLLECTED;			
		// The destination is captured once. If the power station moves later, the cargo does not
		// follow it.
		m_vCollectedDest = coPowerStation.Position;
	}
	
	
	void Update()
	{
		switch( m_eState )
		{
		case EState.WAITING: UpdateWaiting(); break;
		case EState.FOLLOWING: UpdateFollowing(); break;
		case EState.COLLECTED: UpdateCollected(); break;
		case EState.DISABLED: enabled = false; break;
		}
		
		// Damping is applied per frame, not per second. At 60 frames, 0.95^60 leaves about 4.6% of
		// the speed after one second.
		m_vVelocity *= _VelocityDamp;
		
		m_COTransform.position += m_vVelocity * Time.deltaTime;
	}
	
	void UpdateWaiting()
	{			
		m_fAcceleration = 0f;
		
		// If the player is near..
		if( (m_COTransform.position - Player.singleton.Position).sqrMagnitude < m_fSqrPickupRange )
		{
			m_Target = Player.singleton.transform;
			m_eState = EState.FOLLOWING;
			
			if( EventPlayerInRange != null )
				EventPlayerInRange(this);
		}
		else if( TSingleton<GameCamera>.singleton.IsBehindPlayer( m_COTransform.position, 4f ) )
		{
			gameObject.SetActive(false);
		}
	}
	
	
	void UpdateFollowing()
	{	
		Vector3 src = TSingleton<GameCamera>.singleton.GetMainPlanePosition(m_COTransform.position);
		Vector3 dst = TSingleton<GameCamera>.singleton.GetMainPlanePosition(m_Target.position+_PosOffset);
		Vector3 vDif = dst - src;
		
		// The curve input is the squared-distance ratio: 0 at the target and 1 at the range edge.
		// With range 2 and distance 1 the input is 0.25. A curve value of 0.5 then gives 0.5*2*8 =
		// 8 units/s² of acceleration.
		float accelForce = _PickupRangeResponse.Evaluate( vDif.sqrMagnitude / m_fSqrPickupRange ) * _PickupRange;		
		m_fAcceleration = accelForce * _PickupForce;
		
		Vector3 vAccel = vDif.normalized * m_fAcceleration;
		m_vVelocity += vAccel * Time.deltaTime;
		
		
		if( TSingleton<GameCamera>.singleton.IsBehindPlayer(m_COTransform.position, 4f))
		{
			gameObject.SetActive(false);
		}
	}
	
	void UpdateCollected()
	{
		Vector3 src = TSingleton<GameCamera>.singleton.GetMainPlanePosition(m_COTransform.position);
		Vector3 dst = TSingleton<GameCamera>.singleton.GetMainPlanePosition(m_vCollectedDest);

		// MoveTowards never overshoots, so the exact equality test below becomes true once dst is
		// within one step. The check runs before Update adds velocity.
		m_COTransform.position = Vector3.MoveTowards( src, dst, _CollectedSpeed * Time.deltaTime );
		
		if( m_COTransform.position == dst )
		{
			if(EventCollected != null)
				EventCollected(this);

			m_eState = EState.DISABLED;			
			gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Hit the specified hit_position. This moves the cargo out of your way (generally, though it could make a powerstation
	/// overshoot! )
	/// </summary>
	/// <param name='hit_position'>
	/// Hit_position.
	/// </param>
	public void OnHit(Vector3 hit_position)
	{
		Vector3 vDir = (transform.position - hit_position).normalized;
		// Knockback keeps only 20% of the sideways push and never pushes backward in z. The total
		// speed is capped at 4.
		vDir.x *= 0.2f;
		vDir.z = Mathf.Clamp01(vDir.z);
		
		m_vVelocity += vDir * 4f;			
		m_vVelocity= Vector3.ClampMagnitude( m_vVelocity, 4f );
	}
	
	private void EvStartGamePressed()
	{
		enabled = true;
	}

	private void EvCleanupStage()
	{
		Destroy(gameObject);
	}
}
