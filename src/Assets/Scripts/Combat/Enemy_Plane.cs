/*
 * A pooled enemy component that follows a trajectory assigned by its wave, takes damage, and
 * reports death or escape through static and per-instance events, its parent wave and PoolManager.
 * Awake caches components, rolls the lucky-shot wreck, subscribes to start-game or fire-rate
 * events and builds weapon instances. SetDifficulty runs once, from Start or from the start-game
 * event, to scale health and speed and configure those weapons. Update moves the unit along the
 * trajectory and applies the wrap mode at the end. Death runs as a coroutine across several frames
 * (bonus and FX, then kill events and wave notification, then the wreck), and it finishes by
 * returning the unit to the pool.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class Enemy : MonoBehaviour {
	/// <summary>
	/// Raised for every enemy one frame after death, together with the instance event
	/// EventEnemyDestroyed.
	/// </summary>
	public static event Action<Enemy> onKilledEvent;
	public static event Action<Enemy> onSpawnedEvent;
	/// <summary>
	/// Raised by both FireEventEnemyEscaped and EnemyEscaped.
	/// </summary>
	public static event Action<Enemy> EventEscaped;
	public static event Action<eBonusType> EventBonusRegistered;
	public static event Action<eBonusType> EventBonusUnregistered;
	public static event Action<Enemy> EventEnemyEnabled;
	public static event Action<Enemy> EventEnemyChainLost;
	/// <summary>
	/// Receives (current, max). It fires only through the Health setter, so direct writes to
	/// health, as in SetDifficulty, do not raise it.
	/// </summary>
	public event Action<float, float> EventEnemyHealthChanged;
	public event Action EventEnemySpawned;
	public event Action<Enemy> EventEnemyDestroyed;
	public event Action<Enemy> EventEnemyEscaped;
	public event Action<Enemy> EventEnemyDisabled;

	[Header( "Base Params" )]
	public Transform Model;
	/// <summary>
	/// Inspector value that Awake copies into m_fMaxHealth. SetDifficulty later rescales both.
	/// </summary>
	public float health=10;
	public float damage=10;
	/// <summary>
	/// Weapons receive 60 divided by the chosen rate. For example, a rate of 2 gives
	/// SetFireRate(30). Hard and Insane/Nightmare pick fireRateHard and fireRateInsane instead.
	/// </summary>
	public float fireRate=1;
	public float fireRateAdd=0;
	public float fireRateHard=1;
	public float fireRateInsane=1;

	[Header("Bonus")]
	public int		points = 0;
	/// <summary>
	/// When true, death drops a bonusType pickup, and FireEventEnemyEscaped unregisters that bonus.
	/// </summary>
	public bool		zostawiaBonus = false;
	public eBonusType bonusType;
	/// <summary>
	/// Scaled by difficulty and card multipliers in GetStartNo.
	/// </summary>
	public int bonusStarsNo;
	public float bonusStarsSpread = 1.0f;
	public bool		_AddPointsForStars = true;

	[Header("HealtBar")]
	public bool _ShowHealthBar = false;
	public Transform _HealthBarPivot = null;
	public SOEnemyPanelParam _HealthBarCustomParams = null;
	public Vector3 _HealthBarOffset = Vector3.zero;

	[Header( "Lucky Shot" )]
	public bool		allowLuckyShot = false;

	[Header( "FX" )]
	public GameObject onDestroyFx;
	public GameObject onWreckedFx;
	public CameraFX.ShakeType cameraShakeType;

	[Header( "Weapons" )]
	public WeaponSlot[] weaponSlots;

	[Header( "Lock By Missiles" )]
	public bool lockByMissiles = true;
	public int _LockByMissilesPriority = 10;
	/// <summary>
	/// Missiles currently homing on this enemy. incomingMissileDamage is the sum of their Damage
	/// values.
	/// </summary>
	List<Bullet> incomingMissiles;
	float incomingMissileDamage;

	public float Speed = 1;
	public bool _przechylaj = true;
	public bool destroyFxWhereHit = false;
	public Transform destryoFxSpawnPoint;
	public Transform colliderTransform;
	/// <summary>
	/// When positive, Awake makes the unit invincible until DisableInvincibility runs this many
	/// seconds later.
	/// </summary>
	public float SpawnInvincibleTimer = 1;

	public GameObject wreckObject;
	public Enemy.ReparentData[] parentToWreck;
	[SerializeField]
	public float WreckObjectProbability = 1.0f;

	public bool ignoreStats = false;

	public bool			_Beczka;
	public bool			_InheritRotationByExplosion = true;

	[Header( "Damage Modifiers" )]
	public float		_MegaBombDmgModifier = 1.0f;
	public float		_EnergyShieldDmgModifier = 1.0f;
	public float		_LaserDmgModifier = 1.0f;

	/// <summary>
	/// Any nonzero value enables use_scale_modifier, which copies the model scale and this value
	/// onto the wreck.
	/// </summary>
	public float ScaleAltitudeModifier;
	[Serializable]
	public class DifficultyModifiers
	{
		public float _HealthMultiplier = 1.0f;
	}
	[Header( "Difficulty Modifiers" )]
	public DifficultyModifiers	_DifficultyModifiersNormal;
	public DifficultyModifiers	_DifficultyModifiersHard;
	public DifficultyModifiers	_DifficultyModifiersInsane;
	public DifficultyModifiers	_DifficultyModifiersHardcore;

	/// <summary>
	/// Set by RegisterParentWave. It must be set before RegisterTrajectory, Update or
	/// getCurrentTrajectoryPoint, because all of them read getTrajectoryDelta from it.
	/// </summary>
	protected Wave parent_wave;

	private float sila_przechylu=1;
  	protected Trajektoria trajektoria;
 	public GameObject _OnTrajectoryFinished = null;

	[HideInInspector] public Trajektoria.eTrajectoryWrapMode trajectoryWrapMode;
	/// <summary>
	/// Seconds to wait after RegisterTrajectory before movement along the path starts.
	/// </summary>
	[HideInInspector] public float BlokadaRuchPoSciezce = 0.0f;
	[HideInInspector] public bool BlokujRotacje = false;

	protected float		m_fMaxHealth = 0;

	bool invincible = false;
	/// <summary>
	/// Set once health reaches zero. It blocks further damage and turns EnemyEscaped into a no-op.
	/// </summary>
	bool		m_bDestroyed = false;
	bool	m_bEscaped = false;
	bool use_scale_modifier = false;
	bool use_trajectory = false;
	/// <summary>
	/// Progress along trajektoria as a fraction of its maximum distance, where 1 is the end.
	/// </summary>
	float trajectory_pos = 0;
	float przechyl = 0;
	float wysokosc = 0;
	/// <summary>
	/// Starts as forward times Speed. Update re-aims it, and the wreck later inherits its
	/// magnitude.
	/// </summary>
	Vector3 velocity = new Vector3( 0, 0, 0 );
	FlashHit flash = null;
	Wrecked wrecked = null;
	Vector3 org_model_local_position;
	/// <summary>
	/// Per-frame displacement divided by deltaTime. It is handed to DeathRotation on the wreck.
	/// </summary>
	Vector3	real_velocity = Vector3.zero;
	AnimationCurve Przechyl, Wysokosc;
	TextMesh speedzior;
	bool m_bDestroyedByEnergyShield = false;
  
	protected bool difficulty_selected = false;
	/// <summary>
	/// Cleared every LateUpdate, so the camera visibility test runs at most once per frame.
	/// </summary>
	bool	isVisible_updated = false;
	bool	is_visible = false;
	public float Health
	{
		set
		{
			health = value;

			if (EventEnemyHealthChanged != null)
			{
				EventEnemyHealthChanged(health, m_fMaxHealth);
			}
		}
		get
		{
			return health;
		}
	}

	/// <summary>
	/// Health left after missiles already in flight land. For example, health 10 with two tracking
	/// missiles of 4 damage each gives 2.
	/// </summary>
	public float HealthForMissileTargeting
	{
		get
		{
			return health - incomingMissileDamage;
		}
	}

	/// <summary>
	/// Duplicates are ignored, so a missile's damage is counted only once. RemoveTrackingMissile
	/// subtracts the same Damage value.
	/// </summary>
	public void AddTrackingMissile(Bullet missile)
	{
		if (!incomingMissiles.Contains(missile))
		{
			incomingMissiles.Add(missile);
			incomingMissileDamage += missile.Damage;
		}
	}

	public void RemoveTrackingMissile(Bullet missile)
	{
		if (incomingMissiles.Contains(missile))
		{
			incomingMissiles.Remove(missile);
			incomingMissileDamage -= missile.Damage;
		}
	}

	/// <summary>
	/// The setter also refills current health to the new maximum.
	/// </summary>
	public float MaxHealth
	{
		get
		{
			return m_fMaxHealth;
		}
		set
		{
			m_fMaxHealth = health = value;
		}
	}

	public bool	IsDestroyed
	{
		get
		{
			return m_bDestroyed;
		}
	}

	public bool IsDestroyedByEnergyShield
	{
		get
		{
			return m_bDestroyedByEnergyShield;
		}
		set
		{
			m_bDestroyedByEnergyShield = value;
		}
	}

	protected virtual void OnDrawGizmos()
	{
		if (weaponSlots != null)
		{
			Gizmos.color = Color.red;

			foreach (WeaponSlot s in weaponSlots)
			{
				if (s.pivot)
				{
					Gizmos.DrawWireSphere(s.pivot.position, 0.1f);
					Gizmos.DrawLine(s.pivot.position, s.pivot.position + s.pivot.forward * 0.5f);
				}
			}
		}

		if (_ShowHealthBar && HealthBarPivot)
		{
			Gizmos.color = new Color32(0xFF, 0x5A, 0x41, 0xFF);
			Gizmos.color *= 2;
			Gizmos.DrawCube(HealthBarPivot.position + _HealthBarOffset, new Vector3(0.9f, 0.0f, 0.06f));
		}
	}

	/// <summary>
	/// Uses the visual model position when there is one, otherwise the collider or the root
	/// transform.
	/// </summary>
	public Vector3 getRealPos()
	{
		if (Model)
		{
			return Model.position;
		}
		else
		{
			return colliderTransform ? colliderTransform.position : m_COTransform.position;
		}
	}

	public Vector3 GetVelocity()
	{
		return velocity;
	}

	/// <summary>
	/// Every slot needs a pivot here; the weapon objects sit under those pivots.
	/// </summary>
	public void EnableWeapons(bool enable)
	{
		foreach (WeaponSlot slot in weaponSlots)
		{
			slot.pivot.gameObject.SetActive(enable);
		}
	}

	/// <summary>
	/// Disabling collisions also makes GetDurabilityForMissiles return 0.
	/// </summary>
	public virtual void Activate(bool activate)
	{
		EnableWeapons(activate);

		if (CoRigidbody)
		{
			CoRigidbody.detectCollisions = activate;
		}
	}

	public Transform HealthBarPivot
	{
		get
		{
			return _HealthBarPivot ? _HealthBarPivot : Model;
		}
	}

	private Transform m_COTransform;
	private void Awake()
	{
		m_COTransform = transform;

		// Keeps the inspector health as the maximum until SetDifficulty rescales it.
		m_fMaxHealth = health;
		m_coRigidbody = GetComponent<Rigidbody>();

		if (wreckObject)
		{
			wrecked = wreckObject.GetComponent<Wrecked>();
		}

		// This must run after wrecked is fetched above, because CheckLuckyShot requires it.
		CheckLuckyShot();

		if(Model!=null)
			org_model_local_position = Model.localPosition;	
		if (Mathf.Abs(ScaleAltitudeModifier) > Mathf.Epsilon)
		{
			use_scale_modifier = true;
		}

		Collider coCollider = colliderTransform ? colliderTransform.GetComponent<Collider>() : GetComponent<Collider>();

		if (SpawnInvincibleTimer>0)
		{
			invincible = true;
			Invoke("DisableInvincibility",SpawnInvincibleTimer);
		}

		// Tilting stays off until SetPrzechyl supplies a non-empty curve. Update evaluates
		// Przechyl only while this flag is true.
		_przechylaj = false;

		if (Wysokosc != null)
		{
			wysokosc = Wysokosc.Evaluate(0);
		}

		// In tournament stages, weapons follow WaveLooper fire-rate changes, and OnEnable handles
		// the start-game subscription. Elsewhere the handler is subscribed here. Removing it
		// before adding prevents a double subscription when the pooled object is reused.
		if (GameSettings.IsSelectedTournamentStage)
		{
			WaveLooper.FireRateChangedEvent += EvFireRateChanged;
		}
		else
		{
			Stage.EventStartGame -= EvStartGame;
			Stage.EventStartGame += EvStartGame;
		}

		incomingMissiles = new List<Bullet>();

		velocity = m_COTransform.forward * Speed;

		// Enemies marked ignoreStats do not collide with any megabomb already fired. An inactive
		// collider is switched on around the IgnoreCollision call and switched off again.
		if (ignoreStats && coCollider)
		{
			foreach (BulletWave bullet in BulletWave.MegabomsFired)
			{
				if (coCollider.gameObject.activeSelf)
				{
					Physics.IgnoreCollision(coCollider, bullet.GetComponent<Collider>());
				}
				else
				{
					coCollider.gameObject.SetActive(true);

					Physics.IgnoreCollision(coCollider, bullet.GetComponent<Collider>());

					coCollider.gameObject.SetActive(false);
				}
			}
		}

		InitWeapons();
	}

	/// <summary>
	/// Weapons detached to the PoolManager by InitWeapons before the stage started are reattached
	/// to their slot pivot with zero local offset and rotation.
	/// </summary>
	public virtual void OnEnable()
	{
		if (GameSettings.IsSelectedTournamentStage)
		{
			Stage.EventStartGame -= EvStartGame;
			Stage.EventStartGame += EvStartGame;
		}

		if (EventEnemyEnabled != null)
		{
			EventEnemyEnabled(this);
		}

		for (int i = 0; i < weaponSlots.Length; ++i)
		{
			if (weaponSlots[i] != null && weaponSlots[i].CoWeapon && weaponSlots[i].CoWeapon.Detached)
			{
				weaponSlots[i].CoWeapon.transform.parent = weaponSlots[i].pivot;
				weaponSlots[i].CoWeapon.transform.localPosition = Vector3.zero;
				weaponSlots[i].CoWeapon.transform.localRotation = Quaternion.identity;
				weaponSlots[i].CoWeapon.Detached = false;
			}
		}
	}

	/// <summary>
	/// Outside tournaments, an enemy without a culling node that gets disabled during a running
	/// stage counts as escaped. Enemies with a culling node report escape through
	/// EvCullingNodeShown instead.
	/// </summary>
	public virtual void OnDisable()
	{
		if (GameSettings.IsSelectedTournamentStage)
		{
			Stage.EventStartGame -= EvStartGame;
		}
		else if (!m_coCullingNode && !ignoreStats && Stage.singleton.isStarted())
		{
			EnemyEscaped();
		}

		if (EventEnemyDisabled != null)
		{
			EventEnemyDisabled(this);
		}
	}

	/// <summary>
	/// Hiding the node is treated as escape. The handler unsubscribes first, so it reacts only
	/// once.
	/// </summary>
	public void EvCullingNodeShown(bool bShown)
	{
		if (!bShown)
		{
			if (m_coCullingNode != null)
			{
				m_coCullingNode.EventCullingNodeShown -= EvCullingNodeShown;
			}

			EnemyEscaped();
		}
	}

	private CullingNode m_coCullingNode = null;
	/// <summary>
	/// If the stage is already running, difficulty is applied now. Otherwise EvStartGame applies it
	/// later. FlashHit is cached here, so hits only flash after Start.
	/// </summary>
	public virtual void Start()
	{
		if(Stage.singleton!=null && Stage.singleton.isStarted() && !difficulty_selected)
		{
			SetDifficulty(GameSettings.SelectedDifficulty);
		}

		flash = gameObject.GetComponent<FlashHit>();

		if (onSpawnedEvent != null)
		{
			onSpawnedEvent(this);
		}

		if (EventEnemySpawned != null)
		{
			EventEnemySpawned();
		}
	}

	/// <summary>
	/// EnemyEscaped checks the destroyed and escaped flags, so units that were already killed or
	/// escaped send nothing more here.
	/// </summary>
	protected virtual void OnDestroy()
	{
		Stage.EventStartGame -= EvStartGame;
		if (GameSettings.IsSelectedTournamentStage)
		{
			WaveLooper.FireRateChangedEvent -= EvFireRateChanged;
		}
		EnemyEscaped();
	}

	/// <summary>
	/// Example: WreckObjectProbability 0.2 with LuckModifier 0.1 gives 0.3, and Random.value below
	/// 0.3 makes the unit lucky. A zero probability skips the modifier and can never pass. On
	/// failure the wreck and its FX are cleared, so death uses onDestroyFx.
	/// </summary>
	private void CheckLuckyShot()
	{
		if (allowLuckyShot && wreckObject!=null && wrecked!=null)
		{
            bool bAllowLuckyShot = true;

            if (QualityManager._Selected != null)
            {
                bAllowLuckyShot = QualityManager._Selected.EnableLuckyShot;
            }

            float fProbability = WreckObjectProbability;

            if (fProbability > Mathf.Epsilon)
            {
                fProbability += TechniciansManager.singleton.SelectedTechnician.LuckModifier;
            }

			if (bAllowLuckyShot && UnityEngine.Random.value < fProbability)
			{
				m_bLuckyShot = true;
			}
			else
			{
				wreckObject = null;
				onWreckedFx = null;
			}
		}
	}

	public void SetCullingNode(CullingNode coCullingNode)
	{
		m_coCullingNode = coCullingNode;

		if (coCullingNode != null)
		{
			coCullingNode.EventCullingNodeShown -= EvCullingNodeShown;
			coCullingNode.EventCullingNodeShown += EvCullingNodeShown;
		}
	}

	/// <summary>
	/// Invincibility only skips the health loss; the death check below still runs. The FX position
	/// is the collider or root position, or the main-plane projection when the unit belongs to a
	/// wave. This overload reports playerHit as true.
	/// </summary>
	public virtual void TakeDamage(float dmg)
	{
		if (m_bDestroyed)
		{
			return;
		}

		if (!invincible)
		{
			Health -= dmg;

			//debil shot
			if (m_bLuckyShot)
			{
				Health = 0.0f;
			}
		}

		if (health <= Mathf.Epsilon)
		{
			m_bDestroyed = true;

			Vector3 position = colliderTransform ? colliderTransform.position : m_COTransform.position;
			if (parent_wave)
			{
				position = GameCamera.singleton.GetMainPlanePosition(getRealPos());
			}

			onDestroyed(position, true);
		}
		else if (flash)
		{
			flash.FlashOnce(0.1f);
		}
	}

	/// <summary>
	/// With destroyFxWhereHit the hit point is kept for the explosion. Otherwise it is replaced as
	/// in the other overload. This path goes through the private onDestroyed, which passes
	/// playerHit as false.
	/// </summary>
	public virtual void TakeDamage(float dmg, Vector3 pos)
	{
		if (m_bDestroyed)
		{
			return;
		}

		if (!invincible)
		{
			Health -= dmg;

			//debil shot
			if (m_bLuckyShot)
			{
				Health = 0.0f;
			}
		}

		if (health <= Mathf.Epsilon)
		{
			m_bDestroyed = true;

			if (!destroyFxWhereHit)
			{
				if (parent_wave)
				{
					pos = GameCamera.singleton.GetMainPlanePosition(getRealPos());
				}
				else
				{
					pos = colliderTransform ? colliderTransform.position : m_COTransform.position;
				}
			}

			onDestroyed(pos);
		}
		else if (flash)
		{
			flash.FlashOnce(0.1f);
		}
	}

	protected virtual void LateUpdate()
	{
		isVisible_updated = false;
	}

	/// <summary>
	/// An empty curve is ignored, and the previous curve and strength stay in effect.
	/// </summary>
	public void SetPrzechyl(AnimationCurve _Przechyl, float _SilaPrzechylu)
	{
		if (_Przechyl.length > 0)
		{
			Przechyl = _Przechyl;
			sila_przechylu = _SilaPrzechylu;
			_przechylaj = true;
		}
	}

	public bool isVisible
	{
		get
		{
			if (!isVisible_updated)
			{
				Vector3	vPos = colliderTransform ? colliderTransform.position : Position;
				is_visible = GameCamera.singleton.IsVisible(vPos);
				isVisible_updated = true;
			}
			return is_visible;
		}
	}

	/// <summary>
	/// After this, death spawns only onDestroyFx and no wreck.
	/// </summary>
	public void RemoveWreck()
	{
		wrecked = null;
		wreckObject = null;
		onWreckedFx = null;
	}

	/// <summary>
	/// The forced flag is passed on to putBonus when the bonus drops.
	/// </summary>
	public void SetBonus(eBonusType eType)
	{
		if(EventBonusRegistered != null)
		{
            EventBonusRegistered(eType);
		}

		bonusType = eType;
		zostawiaBonus = true;

		m_bBonusForced = true;
	}

	public void SetWysokosc(AnimationCurve _Wysokosc)
	{
		if (_Wysokosc.length > 0)
		{
			Wysokosc = _Wysokosc;
		}
	}

	/// <summary>
	/// delta is in the same normalized units as trajectory_pos. The wave's delta shifts the point
	/// along world forward.
	/// </summary>
	public Vector3 getCurrentTrajectoryPoint(float delta)
	{
		Vector3 offset = Vector3.forward * parent_wave.getTrajectoryDelta();
		return trajektoria.GetPosition(trajectory_pos + delta) + offset;
	}

	bool m_bBonusForced = false;
	bool m_bLuckyShot = false;
	private Rigidbody m_coRigidbody = null;
	private Rigidbody CoRigidbody
	{
		get
		{
			return m_coRigidbody;
		}
	}

	public UnityEngine.Vector3 Position
	{
		get
		{
			return m_COTransform.position;
		}
		set
		{
			m_COTransform.position = value;
		}
	}

    /// <summary>
    /// Example advance: Speed 2, deltaTime 0.02 and a max distance of 40 add 0.001 to
    /// trajectory_pos. The points sampled 0.005 behind and ahead set facing and, for _Beczka, the
    /// roll.
    /// </summary>
    public virtual void Update()
	{
      
		if (!use_trajectory)
		{
			Position = Position;
			return;
		}

		float delta = Time.deltaTime;

		Vector3	realPosOldPlax = getRealPos();
		Vector3 offset = Vector3.forward * parent_wave.getTrajectoryDelta();
		Vector3 next_old = Vector3.zero;
		if (_Beczka)
		{
			next_old = trajektoria.GetPosition(trajectory_pos - 0.005f) + offset;
		}
		Vector3 next = trajektoria.GetPosition(trajectory_pos) + offset;
		Vector3 next2 = trajektoria.GetPosition(trajectory_pos + 0.005f) + offset;

		
		// Measured before the transform moves, so it holds this frame's real displacement rate.
		real_velocity = (next - m_COTransform.position) * (1.0f / delta);

		m_COTransform.position = next;

		if (Model == null)
		{
			return;
		}

		// wysokosc is still the previous frame's value here; it is refreshed further down.
		Model.localPosition = org_model_local_position + Vector3.up * wysokosc;

		if ( !BlokujRotacje )
		{
			if (_Beczka)
			{
				// The midpoint of the points behind and ahead, minus the position, points into the
				// curve. Used as the up vector, it rolls the unit toward the bend.
				Vector3 normal = (next2 + next_old) * 0.5f - transform.position;

				m_COTransform.LookAt(next2, normal.normalized);
			}
			else
			{
				m_COTransform.LookAt(next2);
			}
		}

		if (_przechylaj)
		{
			przechyl = Przechyl.Evaluate(trajectory_pos) * sila_przechylu;
       
			Model.localRotation = Quaternion.AngleAxis(-przechyl, Vector3.forward);
		}
		else
		{
			Model.localRotation = Quaternion.identity;
		}
		
		if (Wysokosc != null)
		{
			wysokosc = Wysokosc.Evaluate(trajectory_pos);

			float wysokosc1 = Wysokosc.Evaluate(trajectory_pos + 0.03f);
			float zmiana = wysokosc1 - wysokosc;
			
			// The height change over the next 0.03 of the path, times 50, gives the pitch in
			// degrees, so the model noses up while climbing.
			Model.localRotation *= Quaternion.AngleAxis(-zmiana * 50, Vector3.right);
		}
		
		Vector3	realPosDelta = getRealPos() - realPosOldPlax;
		// velocity is re-aimed only when the model moved faster than Speed. Example: with Speed 2,
		// moving 0.1 in 0.02 s is 5, so velocity becomes that direction times 2, and its magnitude
		// stays at Speed.
		if (delta > 0.001f && realPosDelta.sqrMagnitude > 0.001f)
		{
			if((realPosDelta / delta).sqrMagnitude > Speed * Speed)
			{
				velocity = realPosDelta.normalized * Speed;
			}
		}

		next = next2;
		trajectory_pos += Speed * delta / trajektoria.GetMaxDistance();

		// LoopAnim keeps the overshoot, so 1.003 becomes 0.003. MoveForward leaves the value above
		// 1, so this block runs again each frame. Unknown modes are treated as DestroyUnit.
		if (trajectory_pos >= 1)
		{
			if (_OnTrajectoryFinished)
			{
				_OnTrajectoryFinished.SetActive(true);
			}

			switch (trajectoryWrapMode)
			{
				case Trajektoria.eTrajectoryWrapMode.LoopAnim:
					trajectory_pos -= 1;
					break;
				case Trajektoria.eTrajectoryWrapMode.StopAnim:
					trajectory_pos = 1;
					trajektoria = null;
					use_trajectory = false;

					break;
				case Trajektoria.eTrajectoryWrapMode.MoveForward:
 					break;
				case Trajektoria.eTrajectoryWrapMode.RandomBossTrajectory:
					trajectory_pos = 0;
					onWaveTrajectoryComplete();
					break;
				case Trajektoria.eTrajectoryWrapMode.DestroyUnit: // fall trough
				default:
					FireEventEnemyEscaped();
					break;
			}
		}
	}

	/// <summary>
	/// Sets m_bEscaped without checking it first, so later calls to EnemyEscaped from OnDisable or
	/// OnDestroy do nothing. With ignoreStats, neither the wave nor the chain-lost event hears
	/// about the escape.
	/// </summary>
	public void FireEventEnemyEscaped()
	{
		m_bEscaped = true;
		if (EventEnemyEscaped != null)
		{
			EventEnemyEscaped(this);
		}

		if ( EventEscaped != null )
		{
			EventEscaped( this );
		}

		if(zostawiaBonus)
		{
			if(EventBonusUnregistered != null)
			{
				EventBonusUnregistered(bonusType);
			}
		}

		if (!ignoreStats)
		{
			if (parent_wave != null)
			{
				parent_wave.onUnitEscaped();
			}
			else if (EventEnemyChainLost != null)
			{
				EventEnemyChainLost(this);
			}
		}


		PoolManager.Remove(this);			
	}

	public virtual void onWaveTrajectoryComplete()
	{
	}

	private void onDestroyed(Vector3 fxPos)
	{
		onDestroyed(fxPos, false);
	}

	Vector3 _fxPos;
	bool _playerHit;
	/// <summary>
	/// Stores the FX data in fields for the coroutine. Removing FlashHit stops further hit flashes.
	/// </summary>
	public virtual void onDestroyed(Vector3 fxPos, bool playerHit)
	{
		_fxPos = fxPos;
		_playerHit = playerHit;

		FlashHit flash_hit = gameObject.GetComponent<FlashHit>();
		if (flash_hit)
		{
			Destroy(flash_hit);
		}

		StartCoroutine(_onDestroyed());
	}

	/// <summary>
	/// Frame one drops the bonus and spawns FX. After one end-of-frame wait it raises the kill
	/// events and notifies the wave. After another wait it places the wreck, and one more wait
	/// comes before the reparenting. The unit is returned to the pool last.
	/// </summary>
	IEnumerator _onDestroyed()
	{
		if(zostawiaBonus)
		{
			bool _s = true;
			// Weapon bonuses drop only if the player has that weapon equipped.
			if(bonusType == eBonusType.WeaponMissile)
				_s = Player.singleton.EquippedMissile();
			else if(bonusType == eBonusType.WeaponLaser || bonusType == eBonusType.WeaponLaserForced)
				_s = Player.singleton.EquippedLaser();
			if(_s)
				BonusManager.singleton.putBonus(bonusType, _fxPos, false, 1.0f, m_bBonusForced, false);
		}

		if (destryoFxSpawnPoint)
		{
			_fxPos = destryoFxSpawnPoint.position;
		}


		if (onWreckedFx)
		{
			FXManager.singleton.ExplosionFx(onWreckedFx, _fxPos, m_COTransform.rotation);
		}
		else if (onDestroyFx && QualityManager._EnableExplosions)
		{
			CameraFX.Shake (cameraShakeType, _fxPos);

			Quaternion rot = onDestroyFx.transform.rotation;

			if (_InheritRotationByExplosion && Model)
			{
				rot = Model.rotation;
			}

			FXManager.singleton.ExplosionFx (onDestroyFx, _fxPos, rot);
		}

		yield return new WaitForEndOfFrame();

		if (onKilledEvent != null)
		{
			onKilledEvent(this);
		}

		if (EventEnemyDestroyed != null)
		{
			EventEnemyDestroyed(this);
		}

		if (parent_wave)
		{
			parent_wave.onUnitDestroyedByPlayer(this, GameCamera.singleton.GetMainPlanePosition(getRealPos()));
		}

		yield return new WaitForEndOfFrame();

		if (wreckObject)
		{
			// Only wreck objects that live in a loaded scene, shown by a non-empty scene name, are
			// placed and activated.
			if (!string.IsNullOrEmpty(wreckObject.scene.name))
			{
			
				if (parent_wave && Model != null)
				{
					wreckObject.transform.position = getRealPos();

					if (use_scale_modifier)
					{
						wreckObject.transform.localScale = Model.localScale;
					}
				}

				wreckObject.transform.parent = transform.parent;
				wreckObject.SetActive(true);

				DeathRotation dr = wreckObject.GetComponentInChildren<DeathRotation>();
				if (dr)
				{
					dr.real_velocity = real_velocity;
				}

				if (wrecked != null)
				{
					// Example: a velocity of magnitude 5 gives a wreck speed of 4.
					wrecked.speed = velocity.magnitude * 0.8f;
					wrecked.startRotation = Model.rotation;

					if (use_scale_modifier)
					{
						wrecked.scaleAltitudeModifier = ScaleAltitudeModifier;
					}
				}

				yield return new WaitForEndOfFrame();
			// reparent

				for (int i = 0; i < parentToWreck.Length; i++)
				{
					ReparentData r = parentToWreck[i];
                   
					if (r.objectToMove && wreckObject)
					{
						r.objectToMove.parent = r.targetParent != null ? r.targetParent : wreckObject.transform;
					}
				}
			}
		}

		PoolManager.Remove(this);
	}

	#region missiles

	/// <summary>
	/// An enemy whose collisions are off reports 0. Otherwise it reports the full maximum health,
	/// not the current health.
	/// </summary>
	public float GetDurabilityForMissiles()
	{
		if (CoRigidbody && !CoRigidbody.detectCollisions)
		{
			return 0.0f;
		}

		return m_fMaxHealth;
	}

	#endregion

	public void RegisterParentWave(Wave parent)
	{
		parent_wave = parent;
	}

	/// <summary>
	/// A null trajectory is stored, and positioning is skipped. Otherwise the unit jumps to the
	/// path start and begins moving now or after BlokadaRuchPoSciezce.
	/// </summary>
	public void RegisterTrajectory(Trajektoria traj)
	{	
		trajektoria = traj;

		if (trajektoria == null)
		{
			return;
		}

		m_COTransform.position = trajektoria.GetPosition(0) + Vector3.forward * parent_wave.getTrajectoryDelta();

		if (BlokadaRuchPoSciezce > 0)
		{
			Invoke("UnlockTrajectoryMove",BlokadaRuchPoSciezce);
		}
		else
		{
			use_trajectory = true;
		}
	}

	bool difficulty_mult_added = false;
	/// <summary>
	/// Example: health 10 with a Hard multiplier of 1.5 gives 15, and a DurabilityMultiplier of 2
	/// then gives 30 for both health and max. The health multiplier applies to the current health,
	/// so callers use difficulty_selected to run this only once.
	/// </summary>
	protected virtual void SetDifficulty(EGameDifficulty mode)
	{
		DifficultyModifiers diffModifier = null;
		switch (mode)
		{
			case EGameDifficulty.Normal:
			{
				diffModifier = _DifficultyModifiersNormal;
				break;
			}
			case EGameDifficulty.Hard:
			{
				diffModifier = _DifficultyModifiersHard;
				break;
			}
			case EGameDifficulty.Insane:
			{
				diffModifier = _DifficultyModifiersInsane;
				break;
			}
			case EGameDifficulty.Nightmare:
			{
				diffModifier = _DifficultyModifiersHardcore;
				break;
			}
		}

		if (diffModifier != null)
		{
			MaxHealth = health * diffModifier._HealthMultiplier;
		}

		difficulty_selected = true;

		DifficultyLevel level = GlobalGameData.singleton.GetDifficultyLevel(mode);


		health = m_fMaxHealth = m_fMaxHealth * StageParams.singleton.DurabilityMultiplier;

		float fFireRate = fireRate;

		if (GameSettings.IsSelectedTournamentStage)
		{
			// Tournament stages blend between fireRate and fireRateInsane by the looper's current
			// lerp, not by the difficulty.
			fFireRate = Mathf.Lerp(fireRate, fireRateInsane, WaveLooper._FireRateLerp);
		}
		else
		{
			if (mode == EGameDifficulty.Hard)
			{
				fFireRate = fireRateHard;
			}
			else if (mode == EGameDifficulty.Insane || mode == EGameDifficulty.Nightmare)
			{
				fFireRate = fireRateInsane;
			}
		}

		// m_Weapons is index-aligned with weaponSlots by InitWeapons. The weapons were created
		// inactive and are switched on here.
		for (int i = 0; i < weaponSlots.Length; ++i)
		{
			WeaponSlot slot = weaponSlots[i];
			if (slot.pivot && m_Weapons[i])
			{
				float fireDelay = UnityEngine.Random.Range(slot._MinMaxFireDelay.x, slot._MinMaxFireDelay.y);

				WeaponHostile weapon = m_Weapons[i];
				if (weapon)
				{
                    weapon.gameObject.SetActive(true);

					weapon.SetFireRate(60.0f / fFireRate);
					weapon.animOnFire = slot.animOnFire;
					weapon._FireFxSequence = slot._FireFxSequence;
					weapon.SharedSequencer = slot._SharedSequencer;
					weapon.RegisterEnemyEvents(this);

					weapon.InheritScrollSpeed = slot.inheritScrollSpeed;
					weapon.InheritRotation = slot.inheritRotation;
					weapon.ActivationOffset = slot._ActivationOffset;
					weapon.SetDelay(fireDelay);
					weapon.FireSimultaneously = slot._FireSimultaneously;
					weapon.UsePivotOrientation = slot._UsePivotOrientation;

					weapon.DamageMultiplier = level.damageMultiplier;
	
					// Overheat
					weapon.SetClip(slot.clipSize, slot.clipReloadTime);

					// Map specific reload FX
					if (slot.reloadSequence != null)
					{
						weapon.ReloadSequence = slot.reloadSequence;
					}
				}
			}
		}

		if (parent_wave)
		{
			// Speed scales with the difficulty scroll multiplier unless the wave is
			// PrzyklejonaDoEkranu without KorektaPredkosciTrajektori.
			if (!parent_wave.PrzyklejonaDoEkranu || parent_wave.KorektaPredkosciTrajektori)
			{
				Speed *= level.scrollMultiplier;
			}
		}
	}

	#region BonusStuff
	/// <summary>
	/// Example: 5 stars with a difficulty multiplier of 1.5 gives 7.5, floored to 7. With an active
	/// card multiplier of 2 it gives 15.
	/// </summary>
	public int GetStartNo()
	{	
		if(!CardsManager.singleton.IsMoreStarsFromEnemiesActive)
		{
			return Mathf.FloorToInt(bonusStarsNo * GlobalGameData.singleton.GetDifficultyLevel(GameSettings.SelectedDifficulty).starsMultiplier);
		}
		else
		{	
			return Mathf.FloorToInt(bonusStarsNo * GlobalGameData.singleton.GetDifficultyLevel(GameSettings.SelectedDifficulty).starsMultiplier * CardsManager.singleton.MoreStarsFromEnemiesMultiplier);
		}
	}
	
	public int DebugGetStartNo(float fStartMultiplier)
	{
		return Mathf.FloorToInt(bonusStarsNo * fStartMultiplier);
	}	
	#endregion

	public void DisableTrajectory()
	{
		use_trajectory = false;
	}

	void UnlockTrajectoryMove()
	{
		use_trajectory = true;
	}

	void DisableInvincibility()
	{
		invincible = false;
	}

    void EvStartGame()
	{
		if (!difficulty_selected)
		{
			SetDifficulty(GameSettings.SelectedDifficulty);
		}
	}

	/// <summary>
	/// Example: fireRate 1, fireRateInsane 3 and a lerp of 0.5 blend to 2, so every weapon gets
	/// SetFireRate(30).
	/// </summary>
	void EvFireRateChanged(float fFireRateLerp)
	{
		float		fRateToSet = 60.0f / Mathf.Lerp(fireRate, fireRateInsane, fFireRateLerp);

		for(int i = 0; i < m_Weapons.Length; ++i)
		{
			if (m_Weapons[i] != null)
			{
				m_Weapons[i].SetFireRate(fRateToSet);
			}
		}
	}

	/// <summary>
	/// Runs at most once, and only for a unit that is neither destroyed nor already escaped. The
	/// parent wave is notified even with ignoreStats. Only the chain-lost event respects
	/// ignoreStats.
	/// </summary>
	void EnemyEscaped()
	{
        if (!m_bDestroyed && !m_bEscaped)
		{
			m_bEscaped = true;

			if (EventEnemyEscaped != null)
			{
				EventEnemyEscaped(this);
			}

			if (EventEscaped != null)
			{
				EventEscaped(this);
			}

			if (parent_wave != null)
			{
				parent_wave.onUnitEscaped();
			}
			else if (EventEnemyChainLost != null && !ignoreStats)
			{
				EventEnemyChainLost(this);
			}

			PoolManager.Remove(this);
		}
	}

	#region Weapons
	/// <summary>
	/// Inspector setup for one weapon mount. CoWeapon holds the instance that InitWeapons creates
	/// for it.
	/// </summary>
	[Serializable]
	public class WeaponSlot
	{
		public Transform pivot;
		public Transform[] firePivots;
		public bool _FireSimultaneously = false;
		public bool _UsePivotOrientation = false;
		public float _ActivationOffset = 0;
		public Vector2 _MinMaxFireDelay = Vector2.zero;
		public GameObject weaponPrefab;
		public bool inheritScrollSpeed;
		public bool inheritRotation = true;
		public GameObject animOnFire;

		public ZALNORIA_FxSequencer _FireFxSequence;
		public bool _SharedSequencer;

		public int clipSize;
		public float clipReloadTime;
		public ZALNORIA_FxSequencer reloadSequence;

		private WeaponHostile m_coWeapon;
		public WeaponHostile CoWeapon
		{
			set
			{
				m_coWeapon = value;
			}
			get
			{
				return m_coWeapon;
			}
		}
	}

	/// <summary>
	/// At death, objectToMove is reparented to targetParent, or to the wreck when no target is set.
	/// </summary>
	[Serializable]
	public class ReparentData
	{
		public Transform objectToMove;
		public Transform targetParent;
	}

	/// <summary>
	/// Index-aligned with weaponSlots. Entries stay null for slots without a pivot or prefab.
	/// </summary>
	public WeaponHostile[] m_Weapons = null;
	/// <summary>
	/// In tournament stages, the weapons from a previous call are destroyed before rebuilding. Each
	/// weapon spawns inactive on the slot's first fire pivot, and SetDifficulty activates it later.
	/// </summary>
	protected void InitWeapons()
	{
		// Destroy old weapons
		if (GameSettings.IsSelectedTournamentStage && m_Weapons != null)
		{
			for (int i = 0; i < m_Weapons.Length; ++i)
			{
				if (m_Weapons[i] != null && m_Weapons[i].gameObject)
				{
					Destroy(m_Weapons[i].gameObject);
				}
			}
		}

		m_Weapons = new WeaponHostile[weaponSlots.Length];

		for (int i = 0; i < weaponSlots.Length; ++i)
		{
			WeaponSlot slot = weaponSlots[i];
			if (slot.pivot && slot.weaponPrefab)
			{
				// A slot with no fire pivots fires from its own pivot.
				if(slot.firePivots==null || slot.firePivots.Length==0)
				{
					slot.firePivots = new Transform[1];
					slot.firePivots[0] = slot.pivot;
				}

				float fireDelay = UnityEngine.Random.Range(slot._MinMaxFireDelay.x, slot._MinMaxFireDelay.y);

				Transform coParent = slot.firePivots[0];
				GameObject obj = (GameObject) GameObject.Instantiate(slot.weaponPrefab, coParent.position, coParent.rotation);
				obj.transform.parent = coParent;
				obj.SetActive(false);//wheather weapon is enabled depends on enemy

				WeaponHostile weapon = obj.GetComponent<WeaponHostile>();
				m_Weapons[i] = weapon;
				slot.CoWeapon = weapon;

				// Before the stage starts, the weapon is parked under the PoolManager and marked
				// Detached. OnEnable moves it back onto the slot pivot.
				if (Stage.singleton == null || !Stage.singleton.isStarted())
				{
					slot.CoWeapon.Detached = true;
					slot.CoWeapon.transform.parent = PoolManager.singleton.transform;
				}

				weapon._FirePivots = slot.firePivots;
			}
		}
	}

	#endregion
}
