/*
 * Flies and runs one player ship. Each frame, Update dispatches on the flying state: to the
 * fly-in, to player-driven flight with fury and the technician's decoys, or to the fly-out. It
 * then caches the collider's world position and rams any enemy it overlaps. Stage events drive the
 * life cycle: Awake runs Init to wire components, weapons and handlers, Start applies the skin and
 * stats, and EvStartGame fits equipment and starts the fly-in. Damage, skin, bonus and stage-end
 * handlers then change shield, weapons and state. Static fields hold the ships by role, the list
 * of live ships and the decoys that FindPlayerTarget hands to enemies.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// The player's ship: flown by its Rewired player (axes, the mouse), kept on screen, with its weapons (made from
// WeaponSlots), equipment (hull shield, magnet, energy shield, health regen), skin, fury, damage and death.
// Base of PlayerCoop, PlayerFriend, PlayerGhost, PlayerIntro and PlayerWingman.
//
// Prefab: the Player on the root with a trigger SphereCollider (_ShipCollider) and a ShipEquipment_Shield; ShipModel
// a child that banks and rolls (the skin's model is made under it); WeaponSlots' pivots anywhere below the root.
public class Player : MonoBehaviour
{
	/// <summary>
	/// The state that the FlyingState setter and Update switch on; only FLYING and FURY take
	/// damage, ram enemies and run fury, while FLYING_INTO and FLAYING_OUT move the ship along
	/// their own paths.
	/// </summary>
	public enum EState
	{
		FLYING_INTO,
		FLYING,
		FURY,
		FLAYING_OUT,
		DESTROYED,
		GHOST,
		WINGMAN_FLYING_INTO,
		WINGMAN_FLYING
	}

	/// <summary>
	/// One weapon of the prefab; Init instantiates _WeaponPrefab under _Pivot, or under the ship
	/// root when _Pivot is unset, and skips slots with no prefab.
	/// </summary>
	[Serializable]
	public class PlayerWeaponSlot
	{
		public WeaponPlayer _WeaponPrefab;
		public Transform _Pivot;
	}

	#region Events
	public static event Action<Player> EventPlayerCreated;
	public static event Action<Player> EventPlayerDestroyed;
	public static event Action<Player> EventEndAnimFlyIntoStage;
	/// <summary>
	/// Arguments: the star, the stars it earned after the doubler, and
	/// SaveGame.CurrentNumCollectedStarsNotSafe.
	/// </summary>
	public static event Action<BonusStar, int, int> EventStarCollected;
	/// <summary>
	/// The bool is true when the Blacharz technician kept this hit off the untouched bonus; the
	/// damage is still applied.
	/// </summary>
	public static event Action<Player, bool> EventShipTookDamage;
	public static event Action<Player> EventSavedByBlacharz;
	/// <summary>
	/// Sent by the Shield setter with Shield01() after each real change of the hull shield.
	/// </summary>
	public static event Action<float, Player> EventHealthChanged;
	public static event Action<Transform> EventDummySpawned;
	public static event Action<Transform> EventDummyDespawned;
	/// <summary>
	/// Arguments: whether weapons are now enabled, and whether an EMP caused the change.
	/// </summary>
	public static event Action<bool, bool> EventWeaponsActivated;
	public static event Action<eWeaponType> EventFireRateChanged;
	public static event Action<Player> EventSkinChanged;
	public static event Action EventSkinChangeComplete;
	/// <summary>
	/// Sent with the hit position when an active energy shield absorbs part of a hit, when a shield
	/// breaker bullet bursts it, or when the lucky shield catches a fatal hit.
	/// </summary>
	public static event Action<ShipEquipment_EnergyShield, Vector3> EventEnergyShieldPreventedDamage;

	/// <summary>
	/// Instance event, fired with the resulting active flag each time EnablePrimaryWeapons runs,
	/// including when fury charging forces the guns off.
	/// </summary>
	public event Action<bool> EventEnablePrimaryWeapons;
	public event Action<EState> EventFlyingStateChanged;
	#endregion

	#region Players
	/// <summary>
	/// Set in Awake by each ship whose Awake reaches the base one, so the last such ship wins;
	/// cleared in OnDestroy only if it still points at the dying ship.
	/// </summary>
	public static Player singleton;
	public static Player secondPlayer;
	public static PlayerFriend friendPlayer;
	/// <summary>
	/// Ships that have run LaunchPlayerCreatedEvent and have not been destroyed; FindPlayerTarget
	/// picks among them.
	/// </summary>
	public static List<Player> _Players = new List<Player>();

	// decoys of the Dummy technician, the newest last
	private static List<Transform> s_vDummies = new List<Transform>();
	#endregion

	#region Inspector
	[Header("Ship")]
	public Transform ShipModel;
	public SphereCollider _ShipCollider;
	public PlayerWeaponSlot[] WeaponSlots = new PlayerWeaponSlot[0];
	public ParticleSystem[] EngineFx = new ParticleSystem[0];
	public GameObject KillPrefab;
	/// <summary>
	/// Indexed by damage, from whole at the start to wrecked at the end; a skin's
	/// PlayerSkinMaterialSetup or the extra texture card can replace the array.
	/// </summary>
	public Material[] _DamageMaterials = new Material[4];

	/// <summary>
	/// _BaseSpeed is multiplied in InitWeaponsAndShield by the global, skin, technician and card
	/// modifiers; it is also the fallback flight speed and a floor for the joystick lead.
	/// </summary>
	[Header("Flight")]
	public float _BaseSpeed = 8.0f;
	/// <summary>
	/// Hull shield used when the ShipEquipment_Shield has no levels or UpgradeManager is absent.
	/// </summary>
	public float _BaseShield = 100.0f;
	/// <summary>
	/// SmoothDamp smoothing time used in UpdateFlying.
	/// </summary>
	public float AccelerationTime = 0.1f;
	public float ratio = 6.0f;				// banking: degrees per unit of side speed

	[Header("Barrel Roll")]
	public float _AngleToPerformBarrelRoll = 40.0f;
	public float _TimeAngleToPerformBarrelRoll = 0.5f;
	public float _MinTimeBtwBarrelRolls = 2.0f;

	[Header("Equipment")]
	public GameObject _MagnetPrefab;
	public GameObject _EnergyShieldPrefab;

	// level strategy of WaveLooper: the ship does not shoot
	public bool _BezStrzelania;
	#endregion

	#region Constants
	/// <summary>
	/// Seconds the fly-in lasts; FlyingIntoNormalizedTime divides the timer by it.
	/// </summary>
	private const float FLYING_INTO_TIME = 2.0f;
	private const float MAX_BANK_ANGLE = 50.0f;
	private const float BARREL_ROLL_SPEED = 720.0f;		// degrees a second
	private const float JOYSTICK_LEAD_TIME = 0.25f;		// how far ahead of the ship the stick puts its target, in seconds of flight
	/// <summary>
	/// Fractions of the camera rect that ClampScenePosition keeps free at each edge; the top margin
	/// is the widest.
	/// </summary>
	private const float SCREEN_MARGIN_X = 0.04f;
	private const float SCREEN_MARGIN_BOTTOM = 0.06f;
	private const float SCREEN_MARGIN_TOP = 0.12f;
	private const float EMP_REBOOT_TIME = 5.0f;
	/// <summary>
	/// Seconds of charge below which releasing Fury fires nothing.
	/// </summary>
	private const float MIN_FURY_CHARGE = 0.25f;
	private const float RAM_DAMAGE_TO_ENEMY = 100.0f;	// a second of contact
	private const float RAM_DAMAGE_RATE = 2.0f;			// enemy's damage taken a second of contact
	#endregion

	#region Members
	protected Transform m_COTransform;
	protected Animation m_COAnimation;
	protected Camera m_CameraMain;
	protected ShipEquipment_Shield m_COShield;
	protected ShipEquipment_Magnet m_COMagnet;
	protected PlayerSkinMaterialSetup MaterialSetup;
	protected GameObject _currentModel;

	/// <summary>
	/// Maps each weapon type to its weapon; a second slot of the same type replaces the first here,
	/// but both stay in weapons_list.
	/// </summary>
	protected Dictionary<eWeaponType, WeaponPlayer> weapons_dictionary = new Dictionary<eWeaponType, WeaponPlayer>();
	protected List<WeaponPlayer> weapons_list = new List<WeaponPlayer>();

	/// <summary>
	/// Init writes this directly, bypassing the FlyingState setter, so m_bFlightStarted stays false
	/// and the ship waits until a stage start flies it in.
	/// </summary>
	protected EState m_eState = EState.FLYING;
	/// <summary>
	/// Stays -1 until Init copies GameSettings.EnemyLayer; RamEnemies treats a negative value as
	/// unset.
	/// </summary>
	protected int enemy_layer = -1;

	protected float m_fCurrentSpeed;
	protected float m_fCurrentShield;
	protected float m_fCurrentMaxShield;

	protected bool m_bWeaponsEnabled;
	protected bool m_bPrimaryWeaponsEnabled;
	/// <summary>
	/// invincibility and god_mode both make TakeDamage return early; god_mode is set while the ship
	/// flies out.
	/// </summary>
	protected bool invincibility;
	protected bool god_mode;
	/// <summary>
	/// Limits the lucky shield to once a stage; EvStartGame clears it.
	/// </summary>
	protected bool m_bUsedLuckyEnergyShield;

	/// <summary>
	/// -1 means no level set here; InitWeaponsAndShield raises these to the saved levels, and
	/// EquippedLaser and EquippedMegaBomb take the larger of the two.
	/// </summary>
	protected int m_nLaserUpgradeLvl = -1;
	protected int m_nMegaBombUpgradeLvl = -1;

	// flight
	protected Vector3 m_vMoveTarget;
	protected Vector3 m_vMoveTargetOffset;
	protected Vector3 current_velocity;
	/// <summary>
	/// Drives the bank angle przechyl: its target is the side speed times ratio, and it is stepped
	/// each frame; UpdateFlying sets b back to 5.
	/// </summary>
	protected RK4 integrator = new RK4 { k = 60.0f, b = 5.0f };
	protected float przechyl;
	/// <summary>
	/// Cached in Update after movement, so RamEnemies and readers of ColliderPosition use this
	/// frame's place.
	/// </summary>
	protected Vector3 m_vColliderPosition;
	protected float m_fColliderRadius;

	// input
	protected bool m_bMovedByMouse;
	/// <summary>
	/// Starts true, so the stick drives the target until the mouse moves.
	/// </summary>
	protected bool m_bMovedByJoystick = true;
	protected Vector3 m_vLastJoystickInput;
	protected Rewired.ControllerType m_eControllerType = Rewired.ControllerType.Keyboard;

	// flying into the stage
	protected Vector3 m_vFlyingIntoOffset = new Vector3(0.0f, 0.0f, -3.0f);
	/// <summary>
	/// The fly-in starts at m_vFlyingIntoOffset from the ship's place (3 units behind by default, x
	/// set through FlyingIntoOffsetX), moved along z by this value; Start adds the GameCamera's
	/// CameraOffset.z to it.
	/// </summary>
	protected float m_fCloudsIdleOffsetZ;

	// barrel roll
	protected float m_fTimerBtwBarrelRolls;
	protected float m_fTimerAngleToPerformBarrelRoll;
	/// <summary>
	/// Degrees one barrel roll turns; UpdateFlying sets it to 360 before each roll.
	/// </summary>
	protected float m_fBarrelRollAngle = 360.0f;
	protected float m_fBarrelRollDir = 1.0f;

	// fury
	protected float m_fFuryTimer;

	private int m_nPlayerID;
	private int m_nRewiredPlayerID;
	private int m_nControllerIdx;
	private Skin m_SelectedSkin;
	private ShipEquipment_EnergyShield m_COEnergyShield;
	private ShipEquipment_HealthRegen m_COHealthRegen;
	private PlayerFuryGlow m_COFuryGlow;
	private int m_nEnergyShieldUpgradeLvl = -1;
	/// <summary>
	/// The slot pivot of each weapon, kept so weapons moved onto a skin model's override pivot can
	/// be put back, and so a replaced main gun reuses its place.
	/// </summary>
	private Dictionary<WeaponPlayer, Transform> m_vWeaponPivots = new Dictionary<WeaponPlayer, Transform>();
	/// <summary>
	/// Prefab of the current main gun; SetMainWeapon skips the swap when the wanted prefab is
	/// already this one.
	/// </summary>
	private WeaponPlayer m_MainWeaponPrefab;
	/// <summary>
	/// ShipModel's rest rotation, captured in Init; banking and rolling are composed onto it.
	/// </summary>
	private Quaternion m_qShipModelRotation = Quaternion.identity;
	/// <summary>
	/// -1 forces the next SetDamageMaterial call to assign, since that method skips an index equal
	/// to this one.
	/// </summary>
	private int m_nDamageMaterialIdx = -1;
	private bool m_bSavedByBlacharz;
	/// <summary>
	/// False until FlyingState first becomes FLYING; until then Update and RamEnemies do nothing
	/// for the FLYING and FURY states.
	/// </summary>
	private bool m_bFlightStarted;
	private Vector3 m_vLastMousePos;
	private Vector3 m_vFlyingIntoStart;
	private Vector3 m_vFlyingIntoTarget;
	/// <summary>
	/// Starts at the full time, so FlyingIntoNormalizedTime reads 1 when no fly-in has run.
	/// </summary>
	private float m_fFlyingIntoTimer = FLYING_INTO_TIME;
	private bool m_bBarrelRoll;
	private float m_fBarrelRollCurrent;
	/// <summary>
	/// Seconds Fury has been held (counted double for a charger technician), capped at the main
	/// gun's _FuryLoadingMaxTime; while above zero, fire button presses are only remembered.
	/// </summary>
	private float m_fFuryCharge;
	/// <summary>
	/// This ship's live decoy, also listed in s_vDummies; m_fDummyTimer counts down to the next
	/// decoy and m_fDummyLifeTimer to this one's removal.
	/// </summary>
	private Transform m_Dummy;
	private float m_fDummyTimer;
	private float m_fDummyLifeTimer;
	#endregion

	#region Properties
	/// <summary>
	/// Falls back to transform when m_COTransform is not yet cached, as before Init runs.
	/// </summary>
	public Vector3 Position
	{
		get { return m_COTransform ? m_COTransform.position : transform.position; }
	}

	public virtual bool IsDestroyed
	{
		get { return m_eState == EState.DESTROYED; }
	}

	public virtual bool IsInvincible
	{
		get { return invincibility; }
	}

	// 0 the main player, the number of lives for a co-op one, -10 the friend
	public int PlayerID
	{
		get { return m_nPlayerID; }
		set { m_nPlayerID = value; }
	}

	public int RewiredPlayerID
	{
		get { return m_nRewiredPlayerID; }
		set { m_nRewiredPlayerID = value; }
	}

	public int ControllerIdx
	{
		get { return m_nControllerIdx; }
		set { m_nControllerIdx = value; }
	}

	public Rewired.ControllerType ControllerType
	{
		get { return m_eControllerType; }
	}

	public bool MouseControlled
	{
		get { return m_bMovedByMouse; }
	}

	public Skin SelectedSkin
	{
		get { return m_SelectedSkin; }
		set { m_SelectedSkin = value; }
	}

	public EState FlyingState
	{
		get { return m_eState; }
		set
		{
			// Does nothing when the value is unchanged, so StartFlyingInto and the event run only
			// on a real change; entering FLYING also marks the flight as started.
			if (m_eState != value)
			{
				m_eState = value;

				if (value == EState.FLYING_INTO)
					StartFlyingInto();
				else if (value == EState.FLYING)
					m_bFlightStarted = true;

				if (EventFlyingStateChanged != null)
					EventFlyingStateChanged(value);
			}
		}
	}

	public bool IsFlyingInto
	{
		get { return m_eState == EState.FLYING_INTO; }
	}

	/// <summary>
	/// Example: 0.5 s into the 2 s fly-in gives 0.25.
	/// </summary>
	public float FlyingIntoNormalizedTime
	{
		get { return Mathf.Clamp01(m_fFlyingIntoTimer / FLYING_INTO_TIME); }
	}

	public float FlyingIntoOffsetX
	{
		set { m_vFlyingIntoOffset.x = value; }
	}

	// where the ship flies to, in its parent's space (the camera pivot), and the wobble added to it
	public Vector3 MoveTarget
	{
		get { return m_vMoveTarget; }
	}

	public Vector3 MoveTargetOffset
	{
		get { return m_vMoveTargetOffset; }
	}

	public Vector3 ColliderPosition
	{
		get { return m_vColliderPosition; }
	}

	public float ColliderRadius
	{
		get { return m_fColliderRadius; }
	}

	public float Shield
	{
		get { return m_fCurrentShield; }
		set
		{
			// Clamps to the range from 0 to the current max, then updates the damage material and
			// fires EventHealthChanged only when the stored value changes. For a max of 100,
			// setting 130 stores 100 and setting -5 stores 0.
			float fShield = Mathf.Clamp(value, 0.0f, m_fCurrentMaxShield);
			if (fShield != m_fCurrentShield)
			{
				m_fCurrentShield = fShield;
				SetDamageMaterial(1.0f - Shield01());

				if (EventHealthChanged != null)
					EventHealthChanged(Shield01(), this);
			}
		}
	}

	public float CurrentMaxShield
	{
		get { return m_fCurrentMaxShield; }
	}

	/// <summary>
	/// The 0.001 tolerance lets float drift still count as full.
	/// </summary>
	public bool IsMaxShield
	{
		get { return m_fCurrentShield >= m_fCurrentMaxShield - 0.001f; }
	}

	public bool WeaponsEnabled
	{
		get { return m_bWeaponsEnabled; }
	}

	public bool PrimaryWeaponsEnabled
	{
		get { return m_bPrimaryWeaponsEnabled; }
	}

	/// <summary>
	/// Stores the level and re-inits the laser at once, showing it when this level or the saved one
	/// is at least 0.
	/// </summary>
	public int LaserUpgradeLvl
	{
		set
		{
			m_nLaserUpgradeLvl = value;
			InitWeapon(eWeaponType.Laser, EquippedLaser(), m_nLaserUpgradeLvl, "laserOverride", false);
		}
	}

	public int MegaBombUpgradeLvl
	{
		set
		{
			m_nMegaBombUpgradeLvl = value;
			InitWeapon(eWeaponType.MegaBomb, EquippedMegaBomb(), m_nMegaBombUpgradeLvl, "bombOverride", true);
		}
	}

	/// <summary>
	/// Stores the level and reapplies it through InitEnergyShield, which creates the shield if the
	/// prefab is set and the shield is bought or the lucky card is on.
	/// </summary>
	public int EnergyShiedUpgradeLvl
	{
		set
		{
			m_nEnergyShieldUpgradeLvl = value;
			InitEnergyShield();
		}
	}

	protected bool IsPerformingBarrelRoll
	{
		get { return m_bBarrelRoll; }
	}

	// how strongly fury slows the ship down (the technician's)
	protected float FuryDamping
	{
		// Used as the exponent of the fury slowdown in UpdateFlying; 1 without a technician.
		get { return Technician != null ? Technician.FuryMoveDamping : 1.0f; }
	}

	// what cards, skin and technician give; the friend's ship turns them off
	protected virtual bool HasShipExtraTexture
	{
		get { return TSingleton<CardsManager>.IsSingletonCreated && TSingleton<CardsManager>.singleton.HasShipExtraTexture; }
	}

	protected virtual bool HasHealthRegen
	{
		get { return TSingleton<CardsManager>.IsSingletonCreated && TSingleton<CardsManager>.singleton.HasHealthRegen; }
	}

	protected virtual float HealthRegenSpeed
	{
		get { return TSingleton<CardsManager>.IsSingletonCreated ? TSingleton<CardsManager>.singleton.HealthRegenSpeed : 0.0f; }
	}

	protected virtual bool LuckyShieldAvailable
	{
		get { return TSingleton<CardsManager>.IsSingletonCreated && TSingleton<CardsManager>.singleton.LuckyEnergyShieldAvailable; }
	}

	/// <summary>
	/// Example: a card value of 0.2 and a luck modifier of 0.5 give 0.3, which TakeDamage compares
	/// with UnityEngine.Random.value.
	/// </summary>
	protected virtual float LuckyShieldProbability
	{
		get
		{
			if (!TSingleton<CardsManager>.IsSingletonCreated)
				return 0.0f;

			float fLuck = Technician != null ? Technician.LuckModifier : 0.0f;
			return TSingleton<CardsManager>.singleton.LuckyEnergyShieldModificator * (1.0f + fLuck);
		}
	}

	protected virtual float LuckyEShieldActiveTime
	{
		get { return TSingleton<CardsManager>.IsSingletonCreated ? TSingleton<CardsManager>.singleton._LuckyEShieldActiveTime : 0.0f; }
	}

	protected virtual bool FuryModeAvailable
	{
		get { return TSingleton<CardsManager>.IsSingletonCreated && TSingleton<CardsManager>.singleton.FuryModeAvailable; }
	}

	/// <summary>
	/// The larger of the cards' count and the skin's StartFireRate; InitFirerate clamps it to the
	/// maximum.
	/// </summary>
	protected virtual int NumExtraFirerates
	{
		get
		{
			int nFireRates = TSingleton<CardsManager>.IsSingletonCreated ? TSingleton<CardsManager>.singleton.NumExtraFirerates : 0;
			if (SelectedSkin != null)
				nFireRates = Mathf.Max(nFireRates, SelectedSkin.StartFireRate);
			return nFireRates;
		}
	}

	protected virtual float ShipSpeedModificator
	{
		get { return TSingleton<CardsManager>.IsSingletonCreated ? TSingleton<CardsManager>.singleton.ShipSpeedModificator : 1.0f; }
	}

	private Copilot Technician
	{
		get { return TSingleton<TechniciansManager>.IsSingletonCreated ? TSingleton<TechniciansManager>.singleton.SelectedTechnician : null; }
	}

	/// <summary>
	/// Prefers the GameCamera's camera; otherwise uses a cached Camera.main and looks it up again
	/// only once the cached one is gone.
	/// </summary>
	private Camera MainCamera
	{
		get
		{
			if (TSingleton<GameCamera>.IsSingletonCreated && TSingleton<GameCamera>.singleton.MainCamera)
				return TSingleton<GameCamera>.singleton.MainCamera;
			if (!m_CameraMain)
				m_CameraMain = Camera.main;
			return m_CameraMain;
		}
	}
	#endregion

	#region Unity
	/// <summary>
	/// Claims singleton, then runs Init so that components, weapons and event handlers exist before
	/// any Start reads them.
	/// </summary>
	protected virtual void Awake()
	{
		singleton = this;
		Init();
	}

	/// <summary>
	/// The skin goes first because it can swap the main gun, replace the damage materials and
	/// supply the model whose override pivots InitWeaponsAndShield looks up.
	/// </summary>
	protected virtual void Start()
	{
		ResetSkin();
		InitWeaponsAndShield();

		// adding camera forward offset
		if (TSingleton<GameCamera>.IsSingletonCreated)
			m_fCloudsIdleOffsetZ += TSingleton<GameCamera>.singleton.CameraOffset.z;

		// The target starts at the ship's own place, so the first flight frame does not pull the
		// ship anywhere.
		m_vMoveTarget = m_COTransform.localPosition;
		LaunchPlayerCreatedEvent();
	}

	/// <summary>
	/// Undoes the subscriptions that Init and RegisterInput made, removes the decoy and the list
	/// entry, and clears only those static roles that still point here.
	/// </summary>
	protected virtual void OnDestroy()
	{
		Stage.EventGameOver -= EvGameOver;
		Stage.EventStageCompleted -= EvGameCompleted;
		Stage.EventStartGame -= EvStartGame;
		Stage.EventQuitGame -= EvQuitGame;
		Stage.EventCleanupStage -= EvCleanupStage;
		GameSettings.EventControlTypeChanged -= EvControlTypeChanged;
		BonusStar.EventStarCollected -= EvCollectedStar;
		BonusSingleShot.EventSingleShotCollected -= EvSingleShotCollected;
		BonusShield.EventShieldCollected -= EvShieldCollected;
		SkinsManager.EventSkinSelected -= EvSkinSelected;
		UnregisterInput();

		DespawnDummy();
		_Players.Remove(this);

		if (singleton == this)
			singleton = null;
		if (secondPlayer == this)
			secondPlayer = null;
		if (friendPlayer == this)
			friendPlayer = null;
	}

	protected virtual void Update()
	{
		switch (m_eState)
		{
		case EState.FLYING_INTO:
			UpdateFlyingInto();
			break;

		case EState.FLYING:
		case EState.FURY:
			if (!m_bFlightStarted)
				break;		// waiting in its place for the stage to start

			UpdateFlying();
			UpdateFury();
			if (m_bWeaponsEnabled)
				UpdateCopilot();
			break;

		case EState.GHOST:
			UpdateFlying();
			break;

		case EState.FLAYING_OUT:
			UpdateFlyingOut();
			break;
		}

		// The collider's center, rotated with the ship and added to its position, computed after
		// this frame's movement.
		if (_ShipCollider && m_COTransform)
		{
			m_vColliderPosition = m_COTransform.position + m_COTransform.rotation * _ShipCollider.center;
			m_fColliderRadius = _ShipCollider.radius;
		}

		// Ramming runs after the cache above, so it tests this frame's place.
		if ((m_eState == EState.FLYING || m_eState == EState.FURY) && m_bFlightStarted)
			RamEnemies();
	}
	#endregion

	#region Init
	// Components, weapons and events; every ship but the wingman and the ghost starts here
	protected void Init()
	{
		m_COTransform = transform;
		m_COAnimation = GetComponent<Animation>();
		m_CameraMain = Camera.main;

		// Without a ShipModel a bare child is made, so banking and skin models have a parent to
		// use.
		if (!ShipModel)
		{
			ShipModel = new GameObject("ShipModel").transform;
			ShipModel.parent = m_COTransform;
			ShipModel.localPosition = Vector3.zero;
			ShipModel.localRotation = Quaternion.identity;
		}
		m_qShipModelRotation = ShipModel.localRotation;

		// Uses the assigned collider, else one on the root, else a new trigger of radius 0.3.
		if (!_ShipCollider)
			_ShipCollider = GetComponent<SphereCollider>();
		if (!_ShipCollider)
		{
			_ShipCollider = gameObject.AddComponent<SphereCollider>();
			_ShipCollider.radius = 0.3f;
			_ShipCollider.isTrigger = true;
		}

		// The shield upgrade levels come from a ShipEquipment_Shield; one is added when none is
		// found.
		m_COShield = GetComponentInChildren<ShipEquipment_Shield>();
		if (!m_COShield)
			m_COShield = gameObject.AddComponent<ShipEquipment_Shield>();

		m_COFuryGlow = GetComponentInChildren<PlayerFuryGlow>(true);

		// Only fills an empty skin; the co-op skin is taken only if secondPlayer already points at
		// this ship.
		if (SelectedSkin == null && TSingleton<SkinsManager>.IsSingletonCreated)
			SelectedSkin = (this == secondPlayer) ? TSingleton<SkinsManager>.singleton.SelectedSkinCoop : TSingleton<SkinsManager>.singleton.SelectedSkinMainPlayer;

		// Fresh containers, so the type lookup and weapon list are rebuilt from the slots below.
		weapons_dictionary = new Dictionary<eWeaponType, WeaponPlayer>();
		weapons_list = new List<WeaponPlayer>();
		m_vWeaponPivots.Clear();

		if (WeaponSlots != null)
		{
			for (int i = 0; i < WeaponSlots.Length; ++i)
			{
				if (WeaponSlots[i] == null || !WeaponSlots[i]._WeaponPrefab)
					continue;

				Transform pivot = WeaponSlots[i]._Pivot ? WeaponSlots[i]._Pivot : m_COTransform;
				WeaponPlayer weapon = CreateWeapon(WeaponSlots[i]._WeaponPrefab, pivot, WeaponSlots[i]._WeaponPrefab.type);

				// The main gun's prefab is remembered for SetMainWeapon's comparison and as its
				// default.
				if (weapon.type == eWeaponType.SingleShot)
					m_MainWeaponPrefab = WeaponSlots[i]._WeaponPrefab;
			}
		}

		enemy_layer = GameSettings.EnemyLayer;
		m_eState = EState.FLYING;
		m_vMoveTarget = m_COTransform.localPosition;
		// Mouse movement is measured from here, so the pointer's place at start is not read as a
		// move.
		m_vLastMousePos = Input.mousePosition;
		integrator.Reset(0.0f, 0.0f);

		// Each handler added here has a matching removal in OnDestroy.
		Stage.EventGameOver += EvGameOver;
		Stage.EventStageCompleted += EvGameCompleted;
		Stage.EventStartGame += EvStartGame;
		Stage.EventQuitGame += EvQuitGame;
		Stage.EventCleanupStage += EvCleanupStage;
		GameSettings.EventControlTypeChanged += EvControlTypeChanged;
		BonusStar.EventStarCollected += EvCollectedStar;
		BonusSingleShot.EventSingleShotCollected += EvSingleShotCollected;
		BonusShield.EventShieldCollected += EvShieldCollected;
		SkinsManager.EventSkinSelected += EvSkinSelected;
	}

	/// <summary>
	/// Instantiates the weapon at the pivot, links it back to this ship, indexes it by type
	/// (replacing any older entry), remembers its pivot, and leaves it hidden and inactive until
	/// InitWeapon and EnablePrimaryWeapons switch it on.
	/// </summary>
	private WeaponPlayer CreateWeapon(WeaponPlayer prefab, Transform pivot, eWeaponType eType)
	{
		WeaponPlayer weapon = (WeaponPlayer)Instantiate(prefab, pivot.position, pivot.rotation);
		weapon._Player = this;
		weapon.transform.parent = pivot;

		weapons_dictionary[eType] = weapon;
		weapons_list.Add(weapon);
		m_vWeaponPivots[weapon] = pivot;

		weapon.gameObject.SetActive(false);
		weapon.Active = false;

		return weapon;
	}

	// Speed, hull shield and the weapons at the levels bought
	protected virtual void InitWeaponsAndShield()
	{
		// Example: a base of 8, a global multiplier of 1.25, a skin modifier of 1.1 and no
		// technician or card change give 11.
		float fSpeed = _BaseSpeed;
		if (TSingleton<GlobalGameData>.IsSingletonCreated)
			fSpeed *= TSingleton<GlobalGameData>.singleton._MinMaxSpeedMultipier.y;
		// A modifier of 0 or less leaves the speed alone.
		if (SelectedSkin != null && SelectedSkin.SpeedModifier > 0.0f)
			fSpeed *= SelectedSkin.SpeedModifier;
		if (Technician != null)
			fSpeed *= Technician.ShipSpeedModifier;
		m_fCurrentSpeed = fSpeed * ShipSpeedModificator;

		// Example: 100 from the shield level, a skin HealthModifier of 1.2 and a technician
		// ShieldModifier of 0.1 give 132.
		float fShield = _BaseShield;
		if (m_COShield && m_COShield._ShieldLevels != null && m_COShield._ShieldLevels.Length > 0 && TSingleton<UpgradeManager>.IsSingletonCreated)
		{
			m_COShield.SetUpgradeLvl(SaveGame.UpgradeLevelShield);
			fShield = m_COShield.Energy;
		}
		if (SelectedSkin != null && SelectedSkin.HealthModifier > 0.0f)
			fShield *= SelectedSkin.HealthModifier;
		if (Technician != null)
			fShield *= 1.0f + Technician.ShieldModifier;
		// The hull is refilled, so each call, including those from SetSkin and SetMainWeapon,
		// restores full shield.
		m_fCurrentMaxShield = m_fCurrentShield = fShield;
		SetDamageMaterial(0.0f);

		// Levels set through the properties before this call are kept when they are higher than
		// the saved ones.
		m_nLaserUpgradeLvl = Mathf.Max(m_nLaserUpgradeLvl, SaveGame.UpgradeLevelLaser);
		m_nMegaBombUpgradeLvl = Mathf.Max(m_nMegaBombUpgradeLvl, SaveGame.UpgradeLevelMegaBomb);
		m_nEnergyShieldUpgradeLvl = Mathf.Max(m_nEnergyShieldUpgradeLvl, SaveGame.UpgradeLevelEnergyShield);

		// Set before the missile's InitWeapon call below.
		Weapon_Missile coMissile = GetWeaponOfType(eWeaponType.Missile) as Weapon_Missile;
		if (coMissile)
			coMissile.UseMiniMissiles = HasSkinEffect(Skin.SkinEffects.MiniMissiles);

		InitWeapon(eWeaponType.SingleShot, EquippedSingleShot(), SaveGame.UpgradeLevelSingleShot, "mainGunOverride", true);
		InitWeapon(eWeaponType.DoubleShot, EquippedDoubleShot(), SaveGame.UpgradeLevelDoubleShot, string.Empty, false);
		InitWeapon(eWeaponType.Missile, EquippedMissile(), SaveGame.UpgradeLevelMissile, string.Empty, false);
		InitWeapon(eWeaponType.Laser, EquippedLaser(), m_nLaserUpgradeLvl, "laserOverride", false);
		InitWeapon(eWeaponType.MegaBomb, EquippedMegaBomb(), m_nMegaBombUpgradeLvl, "bombOverride", true);

		// Reapplies the active flags now that weapons may have been shown or replaced.
		EnablePrimaryWeapons(m_bPrimaryWeaponsEnabled);
	}

	// One weapon: its place on the model (a child of the skin's model of that name, else its slot), its level, shown when equipped
	// (bKeepActive: kept in the ship even when not bought, at level 0 at least, e.g. the main gun or the megabomb for collected bombs)
	protected void InitWeapon(eWeaponType eType, bool bEquipped, int nLevel, string strPivotOverride, bool bKeepActive)
	{
		WeaponPlayer weapon = GetWeaponOfType(eType);
		if (!weapon)
			return;

		// The pivot is the named child of the skin model (or of ShipModel), else the weapon's slot
		// pivot.
		Transform pivot = null;
		if (!string.IsNullOrEmpty(strPivotOverride))
		{
			Transform model = _currentModel ? _currentModel.transform : ShipModel;
			if (model)
				pivot = model.FindChildRecursively(strPivotOverride);
		}
		if (!pivot)
			m_vWeaponPivots.TryGetValue(weapon, out pivot);
		// Reparents and zeroes only when the parent changes, so a weapon already in place keeps
		// its local offset.
		if (pivot && weapon.transform.parent != pivot)
		{
			weapon.transform.parent = pivot;
			weapon.transform.localPosition = Vector3.zero;
			weapon.transform.localRotation = Quaternion.identity;
		}

		weapon.gameObject.SetActive(bEquipped || bKeepActive);

		// Example: a level of -1 without bKeepActive leaves the weapon hidden and its level
		// untouched; with bKeepActive the weapon is shown at level 0.
		if (nLevel >= 0 || bKeepActive)
			weapon.SetLevel(Mathf.Max(nLevel, 0));
	}

	// Main weapons start with the extra fire rates of cards and skin (the bars of the game panel)
	protected void InitFirerate()
	{
		// Example: cards giving 3 with a max of 10 set FireRateUpgradeLevel to 2, which
		// GetSingleShotFireRate reports as 3; the timed max card sets it to 9.
		int nMax = TSingleton<GlobalGameData>.IsSingletonCreated ? TSingleton<GlobalGameData>.singleton._MaxUpgradeVal : 10;
		bool bMaxFireRate = TSingleton<CardsManager>.IsSingletonCreated && TSingleton<CardsManager>.singleton.IsTimedMaxFirerate;
		int nFireRates = bMaxFireRate ? nMax : Mathf.Clamp(NumExtraFirerates, 0, nMax);

		WeaponPlayer weapon = GetWeaponOfType(eWeaponType.SingleShot);
		if (weapon)
			weapon.FireRateUpgradeLevel = nFireRates - 1;

		if (EventFireRateChanged != null)
			EventFireRateChanged(eWeaponType.SingleShot);
	}

	// Magnet, energy shield and health regen, when the stage starts
	protected virtual void InitShipEquipment()
	{
		// The magnet is remade at each stage start and the old one destroyed; its level adds the
		// skin's and the cards' extra power to the saved one.
		if (EquippedMagnet() && _MagnetPrefab)
		{
			if (m_COMagnet)
				Destroy(m_COMagnet.gameObject);

			int nLevel = SaveGame.UpgradeLevelMagnet;
			if (SelectedSkin != null)
				nLevel += SelectedSkin.ExtraMagnetPower;
			if (TSingleton<CardsManager>.IsSingletonCreated)
				nLevel += TSingleton<CardsManager>.singleton.MagnesExtraUpgrade;

			m_COMagnet = ((GameObject)Instantiate(_MagnetPrefab)).GetComponent<ShipEquipment_Magnet>();
			m_COMagnet.transform.parent = m_COTransform;
			m_COMagnet.transform.localPosition = Vector3.zero;
			m_COMagnet.SetUpgradeLvl(nLevel);
			m_COMagnet.Activate();
		}

		InitEnergyShield();

		// Health regen reuses a component already on the ship before adding one.
		if (HasHealthRegen)
		{
			if (!m_COHealthRegen)
				m_COHealthRegen = GetComponent<ShipEquipment_HealthRegen>();
			if (!m_COHealthRegen)
				m_COHealthRegen = gameObject.AddComponent<ShipEquipment_HealthRegen>();
			m_COHealthRegen.Init(this, HealthRegenSpeed);
		}
	}

	// The energy shield when bought (or only for the lucky shield card)
	private void InitEnergyShield()
	{
		// Made once and kept; later calls only reapply the level (at least 0) and the collected
		// count.
		if (!_EnergyShieldPrefab || !(EquippedEnergyShield() || LuckyShieldAvailable))
			return;

		if (!m_COEnergyShield)
		{
			m_COEnergyShield = ((GameObject)Instantiate(_EnergyShieldPrefab)).GetComponent<ShipEquipment_EnergyShield>();
			m_COEnergyShield.transform.parent = m_COTransform;
			m_COEnergyShield.transform.localPosition = Vector3.zero;
			m_COEnergyShield._Player = this;
		}
		m_COEnergyShield.SetUpgradeLvl(Mathf.Max(0, m_nEnergyShieldUpgradeLvl), SaveGame.CollectedNumEnergyShield);
	}
	#endregion

	#region Equipment
	/// <summary>
	/// A saved level of -1 means the item is not equipped.
	/// </summary>
	public bool EquippedSingleShot()
	{
		return SaveGame.UpgradeLevelSingleShot >= 0;
	}

	public bool EquippedDoubleShot()
	{
		return SaveGame.UpgradeLevelDoubleShot >= 0;
	}

	public bool EquippedMissile()
	{
		return SaveGame.UpgradeLevelMissile >= 0;
	}

	public bool EquippedMagnet()
	{
		return SaveGame.UpgradeLevelMagnet >= 0;
	}

	// the powerups may also come from the lottery of the equip dialog
	public bool EquippedLaser()
	{
		return Mathf.Max(m_nLaserUpgradeLvl, SaveGame.UpgradeLevelLaser) >= 0;
	}

	public bool EquippedMegaBomb()
	{
		return Mathf.Max(m_nMegaBombUpgradeLvl, SaveGame.UpgradeLevelMegaBomb) >= 0;
	}

	public bool EquippedEnergyShield()
	{
		return Mathf.Max(m_nEnergyShieldUpgradeLvl, SaveGame.UpgradeLevelEnergyShield) >= 0;
	}

	/// <summary>
	/// The Unity null check also drops entries whose weapon object has been destroyed.
	/// </summary>
	public WeaponPlayer GetWeaponOfType(eWeaponType eType)
	{
		WeaponPlayer weapon;
		if (weapons_dictionary != null && weapons_dictionary.TryGetValue(eType, out weapon) && weapon)
			return weapon;
		return null;
	}

	/// <summary>
	/// One more than the main gun's upgrade level, or 0 without a main gun.
	/// </summary>
	public int GetSingleShotFireRate()
	{
		WeaponPlayer weapon = GetWeaponOfType(eWeaponType.SingleShot);
		return weapon ? weapon.FireRateUpgradeLevel + 1 : 0;
	}

	// Powerups lost with the ship (and after the intro)
	public static void CleanupCollectedUpgrades()
	{
		SaveGame.CollectedNumLaser = 0;
		SaveGame.CollectedNumEnergyShield = 0;
		SaveGame.CollectedNumMegaBomb = 0;
	}
	#endregion

	#region Weapons
	// The weapons of the fire button (main gun, double shot, missiles); they fire while it is held (or with autofire)
	public virtual void EnablePrimaryWeapons(bool bEnable, bool fury = false)
	{
		// The request is stored even when the weapons stay off, so later callers such as
		// EnableWeapons and the fury release can reapply it.
		m_bPrimaryWeaponsEnabled = bEnable;
		// Example: fire held during an EMP stores true but keeps the guns off until the reboot
		// calls back in.
		bool bActive = m_bWeaponsEnabled && bEnable && !_BezStrzelania && !fury;

		SetPrimaryWeaponActive(eWeaponType.SingleShot, bActive, fury);
		SetPrimaryWeaponActive(eWeaponType.DoubleShot, bActive, fury);
		SetPrimaryWeaponActive(eWeaponType.Missile, bActive, fury);

		if (EventEnablePrimaryWeapons != null)
			EventEnablePrimaryWeapons(bActive);
	}

	/// <summary>
	/// Only shown weapons are switched, so weapons that are not equipped stay hidden and inactive.
	/// </summary>
	private void SetPrimaryWeaponActive(eWeaponType eType, bool bActive, bool bFury)
	{
		WeaponPlayer weapon = GetWeaponOfType(eType);
		if (weapon && weapon.gameObject.activeSelf)
		{
			weapon.Active = bActive;
			weapon.ChargingFury = bFury;
		}
	}

	// All weapons on or off; an EMP turns them off for fTimeout seconds
	public void EnableWeapons(bool bEnable = true, bool bEMP = false, float fTimeout = 0.0f)
	{
		// CancelInvoke runs first, so any call drops a pending reboot, and only a timed disable
		// schedules a new one.
		m_bWeaponsEnabled = bEnable;

		CancelInvoke("EvWeaponsRebooted");
		if (!bEnable && fTimeout > 0.0f)
			Invoke("EvWeaponsRebooted", fTimeout);

		EnablePrimaryWeapons(m_bPrimaryWeaponsEnabled);

		if (EventWeaponsActivated != null)
			EventWeaponsActivated(bEnable, bEMP);
	}

	public void DisableWeapons()
	{
		EnableWeapons(false);
	}

	public void DisableWeaponsEMP()
	{
		EnableWeapons(false, true, EMP_REBOOT_TIME);
	}

	/// <summary>
	/// The reboot turns weapons back on only if the ship still flies; after destruction or the
	/// stage end they stay off.
	/// </summary>
	private void EvWeaponsRebooted()
	{
		if (!IsDestroyed && (m_eState == EState.FLYING || m_eState == EState.FURY))
			EnableWeapons(true, true);
	}
	#endregion

	#region Input
	/// <summary>
	/// Removing before adding keeps a single subscription, since each stage start calls this again.
	/// </summary>
	protected virtual void RegisterInput()
	{
		GameInput.EventVirtualButtonPressed -= EvVirtualButtonPressed;
		GameInput.EventVirtualButtonPressed += EvVirtualButtonPressed;
		GameInput.EventVirtualButtonReleased -= EvVirtualButtonReleased;
		GameInput.EventVirtualButtonReleased += EvVirtualButtonReleased;
	}

	protected virtual void UnregisterInput()
	{
		GameInput.EventVirtualButtonPressed -= EvVirtualButtonPressed;
		GameInput.EventVirtualButtonReleased -= EvVirtualButtonReleased;
	}

	// Fire held (or autofire) fires the primary weapons; while fury charges it is only remembered
	private void EvVirtualButtonPressed(GameInput.EVirtualButton eButton, int nPlayerId)
	{
		if (nPlayerId != RewiredPlayerID || eButton != GameInput.EVirtualButton.Fire)
			return;

		// While Fury charges the guns must stay off, so only the request changes; UpdateFury
		// applies it on release.
		if (m_fFuryCharge > 0.0f)
			m_bPrimaryWeaponsEnabled = true;
		else
			EnablePrimaryWeapons(true);
	}

	private void EvVirtualButtonReleased(GameInput.EVirtualButton eButton, int nPlayerId)
	{
		// With autofire the release is ignored, so the guns keep firing.
		if (nPlayerId != RewiredPlayerID || eButton != GameInput.EVirtualButton.Fire || GameInput.AutoFire(RewiredPlayerID))
			return;

		if (m_fFuryCharge > 0.0f)
			m_bPrimaryWeaponsEnabled = false;
		else
			EnablePrimaryWeapons(false);
	}

	// The stick moves the ship's target ahead of it; the mouse (of the player who owns it) puts it under the pointer
	private void UpdateMoveTarget()
	{
		if (!GameInput.IsActive || !m_COTransform)
			return;

		// Reads the Rewired player's move axes and remembers the type and id of its last active
		// controller.
		Rewired.Player player = Rewired.ReInput.players.GetPlayer(RewiredPlayerID);
		Vector3 vInput = Vector3.zero;
		if (player != null)
		{
			vInput.x = player.GetAxis(RewiredConsts.Action.Move_Horizontal);
			vInput.z = player.GetAxis(RewiredConsts.Action.Move_Vertical);

			Rewired.Controller controller = player.controllers.GetLastActiveController();
			if (controller != null)
			{
				m_eControllerType = controller.type;
				ControllerIdx = controller.id;
			}
		}
		// Inputs longer than 1, as when both axes are full, are scaled to length 1.
		if (vInput.sqrMagnitude > 1.0f)
			vInput.Normalize();

		// Only the player GameInput gives the mouse to can steer with it.
		bool bMouse = GameInput.MousePlayerId >= 0 && GameInput.MousePlayerId == RewiredPlayerID;
		Vector3 vMouse = Input.mousePosition;

		// A stick tilt past 0.1 switches to stick control, and a pointer move of more than 0.1
		// pixels by the mouse owner switches to mouse control; otherwise the last mode holds.
		if (vInput.sqrMagnitude > 0.01f)
		{
			m_bMovedByJoystick = true;
			m_bMovedByMouse = false;
		}
		else if (bMouse && (vMouse - m_vLastMousePos).sqrMagnitude > 0.01f)
		{
			m_bMovedByMouse = true;
			m_bMovedByJoystick = false;
		}

		if (m_bMovedByMouse && bMouse)
		{
			Vector3 vWorld;
			// Relative touch moves the target by the world-space shift between the last and the
			// current pointer points on the plane, times _SiriRelativeSpeed; otherwise the target
			// sits under the pointer.
			if (GameSettings.ControlType == GameSettings.EControlType.RELATIVE_TOUCH)
			{
				Vector3 vLastWorld;
				if (GetMainPlanePosition(vMouse, out vWorld) && GetMainPlanePosition(m_vLastMousePos, out vLastWorld))
				{
					float fRelative = TSingleton<GlobalGameData>.IsSingletonCreated ? TSingleton<GlobalGameData>.singleton._SiriRelativeSpeed : 1.0f;
					m_vMoveTarget += (vWorld - vLastWorld) * fRelative;
				}
			}
			else if (GetMainPlanePosition(vMouse, out vWorld))
			{
				m_vMoveTarget = ToLocal(vWorld);
			}
		}
		else if (m_bMovedByJoystick)
		{
			m_vLastJoystickInput = vInput;
			// Example: a speed of 8 and a full right tilt put the target 2 units right of the
			// ship, so the ship keeps moving while the stick is held.
			m_vMoveTarget = m_COTransform.localPosition + vInput * (Mathf.Max(m_fCurrentSpeed, _BaseSpeed) * JOYSTICK_LEAD_TIME);
		}

		// The target stays on the ship's plane in each mode.
		m_vMoveTarget.y = 0.0f;
		m_vLastMousePos = vMouse;
	}

	/// <summary>
	/// Drops back to stick mode and re-anchors the target and the last pointer place, so the ship
	/// does not jump to the pointer.
	/// </summary>
	protected void EvControlTypeChanged(GameSettings.EControlType eControlType)
	{
		m_bMovedByMouse = false;
		m_bMovedByJoystick = true;
		m_vLastMousePos = Input.mousePosition;
		if (m_COTransform)
			m_vMoveTarget = m_COTransform.localPosition;
	}
	#endregion

	#region Flight
	protected virtual void UpdateFlying()
	{
		// motion and tilt till no bend
		if (!IsPerformingBarrelRoll)
		{
			// Banking follows the previous frame's side speed and freezes while a barrel roll
			// runs; for example, a side speed of 5 with ratio 6 aims the bank at 30 degrees.
			integrator.b = 5.0f;
			integrator.setTarget(current_velocity.x * ratio);
			integrator.Update(Time.deltaTime);
			przechyl = integrator.getValue();
		}

		float accelerationModifier = 1.0f;
		// Example: 3 seconds of fury left and a damping of 1 divide the top speed by 4.
		if (FlyingState == EState.FURY)
			accelerationModifier /= Mathf.Pow(m_fFuryTimer + 1.0f, FuryDamping);

		UpdateMoveTarget();
		// Clamped after input, so neither the stick lead nor the pointer can take the target off
		// screen; the offset added below is not clamped.
		m_vMoveTarget = ClampScenePosition(m_vMoveTarget);

		// a ship never set up (the ghost) flies at its base speed
		float fSpeed = m_fCurrentSpeed > 0.0f ? m_fCurrentSpeed : _BaseSpeed;
		Vector3 new_pos = Vector3.SmoothDamp(m_COTransform.localPosition, m_vMoveTarget + m_vMoveTargetOffset, ref current_velocity, AccelerationTime, fSpeed * accelerationModifier);
		new_pos.y = 0.0f;

		// Engine particles get a start speed of -1.5 at a forward speed of 1 or more, -1 when
		// standing still, and -0.5 when backing at 1 or more.
		float particleSpeedOffset = Mathf.InverseLerp(-1.0f, 1.0f, -current_velocity.z);
		foreach (ParticleSystem ps in EngineFx)
		{
			if (ps)
				ps.startSpeed = Mathf.Lerp(-1.5f, -0.5f, particleSpeedOffset);
		}

		m_COTransform.localPosition = new_pos;

		if (!IsPerformingBarrelRoll)
		{
			// A roll needs more than _MinTimeBtwBarrelRolls since the last one, then a bank of at
			// least _AngleToPerformBarrelRoll held for _TimeAngleToPerformBarrelRoll; with the
			// defaults that is 2 s, then 40 degrees held for 0.5 s.
			if (m_fTimerBtwBarrelRolls <= _MinTimeBtwBarrelRolls)
			{
				m_fTimerBtwBarrelRolls += Time.deltaTime;
			}
			else if (Mathf.Abs(Mathf.Clamp(-przechyl, -MAX_BANK_ANGLE, MAX_BANK_ANGLE)) >= _AngleToPerformBarrelRoll)
			{
				m_fTimerAngleToPerformBarrelRoll += Time.deltaTime;
				if (m_fTimerAngleToPerformBarrelRoll >= _TimeAngleToPerformBarrelRoll)
				{
					// The ship rolls the way it banks, by the sign of -przechyl.
					m_fBarrelRollDir = Mathf.Sign(przechyl * -1.0f);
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
	/// Only starts the roll; UpdateShipRotation advances it and ends it.
	/// </summary>
	protected void DoBarrelRoll()
	{
		m_bBarrelRoll = true;
		m_fBarrelRollCurrent = 0.0f;
	}

	// Banking by the side speed, plus the barrel roll under way
	protected void UpdateShipRotation()
	{
		// At 720 degrees a second a 360 degree roll lasts 0.5 s; its end restarts both the wait
		// between rolls and the hold timer.
		if (m_bBarrelRoll)
		{
			m_fBarrelRollCurrent += BARREL_ROLL_SPEED * Time.deltaTime;
			if (m_fBarrelRollCurrent >= m_fBarrelRollAngle)
			{
				m_bBarrelRoll = false;
				m_fBarrelRollCurrent = 0.0f;
				m_fTimerBtwBarrelRolls = 0.0f;
				m_fTimerAngleToPerformBarrelRoll = 0.0f;
			}
		}

		if (ShipModel)
		{
			// The bank, clamped to 50 degrees either way, plus the roll so far, applied about z on
			// top of the rest rotation.
			float fRoll = Mathf.Clamp(-przechyl, -MAX_BANK_ANGLE, MAX_BANK_ANGLE) + m_fBarrelRollDir * m_fBarrelRollCurrent;
			ShipModel.localRotation = m_qShipModelRotation * Quaternion.Euler(0.0f, 0.0f, fRoll);
		}
	}

	// A place in the parent's space (the camera pivot) kept inside the visible screen, on the main plane
	protected Vector3 ClampScenePosition(Vector3 vLocalPos)
	{
		vLocalPos.y = 0.0f;

		Camera cam = MainCamera;
		if (!cam || !m_COTransform)
			return vLocalPos;

		Vector3 vScreen = cam.WorldToScreenPoint(ToWorld(vLocalPos));
		// A point behind the camera is returned as it is.
		if (vScreen.z <= 0.0f)
			return vLocalPos;

		Rect r = cam.rect;
		// Example: a full-screen 1920x1080 camera keeps x between 76.8 and 1843.2 pixels and y
		// between 64.8 and 950.4 pixels.
		float fMinX = (r.xMin + r.width * SCREEN_MARGIN_X) * Screen.width;
		float fMaxX = (r.xMax - r.width * SCREEN_MARGIN_X) * Screen.width;
		float fMinY = (r.yMin + r.height * SCREEN_MARGIN_BOTTOM) * Screen.height;
		float fMaxY = (r.yMax - r.height * SCREEN_MARGIN_TOP) * Screen.height;

		// A point already inside is returned unchanged, without a round trip through screen space.
		if (vScreen.x >= fMinX && vScreen.x <= fMaxX && vScreen.y >= fMinY && vScreen.y <= fMaxY)
			return vLocalPos;

		// A point outside is clamped in screen space and projected back to the plane; if that ray
		// misses, the input is returned.
		vScreen.x = Mathf.Clamp(vScreen.x, fMinX, fMaxX);
		vScreen.y = Mathf.Clamp(vScreen.y, fMinY, fMaxY);

		Vector3 vWorld;
		if (!GetMainPlanePosition(vScreen, out vWorld))
			return vLocalPos;

		Vector3 vClamped = ToLocal(vWorld);
		vClamped.y = 0.0f;
		return vClamped;
	}

	// The point of the ship's plane (through the camera pivot) seen at a screen position, in world space
	protected bool GetMainPlanePosition(Vector2 vScreenPos, out Vector3 vPosition)
	{
		vPosition = Vector3.zero;

		Camera cam = MainCamera;
		if (!cam)
			return false;

		Ray ray = cam.ScreenPointToRay(new Vector3(vScreenPos.x, vScreenPos.y, 0.0f));
		Transform parent = m_COTransform ? m_COTransform.parent : null;
		// The plane is horizontal through the parent's position, or through the world origin
		// without a parent; Raycast fails when the ray runs parallel to the plane or away from it.
		Plane plane = new Plane(Vector3.up, parent ? parent.position : Vector3.zero);

		float fEnter;
		if (!plane.Raycast(ray, out fEnter))
			return false;

		vPosition = ray.GetPoint(fEnter);
		return true;
	}

	/// <summary>
	/// From parent space to world space; without a parent the point is already in world space.
	/// </summary>
	private Vector3 ToWorld(Vector3 vLocalPos)
	{
		Transform parent = m_COTransform.parent;
		return parent ? parent.TransformPoint(vLocalPos) : vLocalPos;
	}

	private Vector3 ToLocal(Vector3 vWorldPos)
	{
		Transform parent = m_COTransform ? m_COTransform.parent : null;
		return parent ? parent.InverseTransformPoint(vWorldPos) : vWorldPos;
	}
	#endregion

	#region Flying into the stage and out
	/// <summary>
	/// Public way into EvStartGame.
	/// </summary>
	public void DoStartGame()
	{
		EvStartGame();
	}

	// From behind its place (and out of the clouds) the ship flies to where it will play
	private void StartFlyingInto()
	{
		if (!m_COTransform)
			return;

		// Example: a place of (1, 0, -2) with the default offset and no cloud offset starts the
		// ship at (1, 0, -5).
		m_vFlyingIntoTarget = m_COTransform.localPosition;
		m_vFlyingIntoTarget.y = 0.0f;
		m_vFlyingIntoStart = m_vFlyingIntoTarget + m_vFlyingIntoOffset + Vector3.forward * m_fCloudsIdleOffsetZ;
		m_fFlyingIntoTimer = 0.0f;
		// The old velocity is dropped; UpdateFlyingInto derives a new one from each frame's move.
		current_velocity = Vector3.zero;

		// The ship is placed at the start at once.
		m_COTransform.localPosition = m_vFlyingIntoStart;
	}

	private void UpdateFlyingInto()
	{
		m_fFlyingIntoTimer += Time.deltaTime;
		// Example: at t = 0.25 the eased curve below has covered about 16% of the way.
		float t = FlyingIntoNormalizedTime;

		Vector3 vOld = m_COTransform.localPosition;
		Vector3 vNew = Vector3.Lerp(m_vFlyingIntoStart, m_vFlyingIntoTarget, t * t * (3.0f - 2.0f * t));	// eased in and out
		// Velocity comes from the frame's move, so the ship banks into sideways travel; a
		// zero-length frame keeps the last velocity.
		if (Time.deltaTime > 0.0f)
			current_velocity = (vNew - vOld) / Time.deltaTime;
		m_COTransform.localPosition = vNew;

		integrator.setTarget(current_velocity.x * ratio);
		integrator.Update(Time.deltaTime);
		przechyl = integrator.getValue();
		UpdateShipRotation();

		// After 2 s, t reaches 1 and control passes to the player.
		if (t >= 1.0f)
			_DelayedFlyingStart();
	}

	// The end of flying into the stage: the player takes the ship, the weapons come on
	protected void _DelayedFlyingStart()
	{
		// The timer is set to full, so FlyingIntoNormalizedTime reads 1 even when this runs before
		// the fly-in ends.
		m_fFlyingIntoTimer = FLYING_INTO_TIME;
		FlyingState = EState.FLYING;
		m_bFlightStarted = true;

		// Target and velocity are reset to the ship's place, so the first flight frame does not
		// jump.
		m_vMoveTarget = m_COTransform.localPosition;
		m_vMoveTargetOffset = Vector3.zero;
		current_velocity = Vector3.zero;
		m_vLastMousePos = Input.mousePosition;

		EnableWeapons(true);
		// Primary weapons come on if fire was held during the fly-in or autofire is set.
		EnablePrimaryWeapons(m_bPrimaryWeaponsEnabled || GameInput.AutoFire(RewiredPlayerID));

		if (EventEndAnimFlyIntoStage != null)
			EventEndAnimFlyIntoStage(this);
	}

	/// <summary>
	/// Moves straight to m_vMoveTarget at max(_BaseSpeed, 2) units a second while the bank eases to
	/// level; at a base of 8, the 20 units set by EvGameCompleted take 2.5 s.
	/// </summary>
	private void UpdateFlyingOut()
	{
		m_COTransform.localPosition = Vector3.MoveTowards(m_COTransform.localPosition, m_vMoveTarget, Mathf.Max(_BaseSpeed, 2.0f) * Time.deltaTime);

		integrator.setTarget(0.0f);
		integrator.Update(Time.deltaTime);
		przechyl = integrator.getValue();
		UpdateShipRotation();
	}
	#endregion

	#region Fury
	// Held Fury charges the main gun (it stops shooting); let go it fires the charge and the ship is slowed for a while
	private void UpdateFury()
	{
		// Nothing happens without a WeaponPlayerMain main gun or the fury card.
		WeaponPlayerMain coMainWeapon = GetWeaponOfType(eWeaponType.SingleShot) as WeaponPlayerMain;
		if (!coMainWeapon || !FuryModeAvailable)
			return;

		// During fury the main gun's FuryTimer drives the glow and the slowdown, and at 0 the ship
		// returns to FLYING; the button is not read here, so a new charge can start only after
		// that.
		if (m_eState == EState.FURY)
		{
			m_fFuryTimer = Mathf.Max(0.0f, coMainWeapon.FuryTimer);
			SetFuryGlow(coMainWeapon._FuryMaxTime > 0.0f ? m_fFuryTimer / coMainWeapon._FuryMaxTime : 0.0f, true);

			if (m_fFuryTimer <= 0.0f)
			{
				coMainWeapon.SetFuryMode(0.0f);
				SetFuryGlow(0.0f, false);
				FlyingState = EState.FLYING;
			}
			return;
		}

		Rewired.Player player = Rewired.ReInput.players.GetPlayer(RewiredPlayerID);
		bool bHeld = player != null && GameInput.IsActive && m_bWeaponsEnabled && player.GetButton(RewiredConsts.Action.Fury);

		if (bHeld)
		{
			// The first charging frame passes fury to EnablePrimaryWeapons, which turns the guns
			// off and flags them ChargingFury.
			if (m_fFuryCharge <= 0.0f)
				EnablePrimaryWeapons(m_bPrimaryWeaponsEnabled, true);

			// Example: a charger technician fills a 2 s maximum in 1 s of holding.
			float fSpeed = (Technician != null && Technician.FuryCharger) ? 2.0f : 1.0f;
			m_fFuryCharge = Mathf.Min(m_fFuryCharge + Time.deltaTime * fSpeed, coMainWeapon._FuryLoadingMaxTime);
			SetFuryGlow(coMainWeapon._FuryLoadingMaxTime > 0.0f ? m_fFuryCharge / coMainWeapon._FuryLoadingMaxTime : 1.0f, false);
		}
		else if (m_fFuryCharge > 0.0f)
		{
			// On release the charge is cleared before the guns come back on, so
			// EvVirtualButtonPressed again applies requests directly.
			float fCharge = m_fFuryCharge;
			float fCharge01 = coMainWeapon._FuryLoadingMaxTime > 0.0f ? fCharge / coMainWeapon._FuryLoadingMaxTime : 1.0f;
			m_fFuryCharge = 0.0f;

			EnablePrimaryWeapons(m_bPrimaryWeaponsEnabled || GameInput.AutoFire(RewiredPlayerID));

			// Example: with a 2 s maximum, a 1 s charge fires fury and gives an EMP skin's bomb
			// 0.5, while a 0.2 s charge fires nothing and puts the glow out.
			if (fCharge >= MIN_FURY_CHARGE)
			{
				coMainWeapon.SetFuryMode(fCharge);
				m_fFuryTimer = coMainWeapon.FuryTimer;
				FlyingState = EState.FURY;

				if (SelectedSkin != null && SelectedSkin._HasEMPFury)
				{
					Weapon_MegaBomb coMegaBomb = GetWeaponOfType(eWeaponType.MegaBomb) as Weapon_MegaBomb;
					if (coMegaBomb)
						coMegaBomb.DetonateEMPBomb(this, fCharge01);
				}
			}
			else
			{
				SetFuryGlow(0.0f, false);
			}
		}
	}

	/// <summary>
	/// Does nothing without a PlayerFuryGlow child that has its FuryGlowFX.
	/// </summary>
	private void SetFuryGlow(float fIntensity, bool bCooldown)
	{
		if (m_COFuryGlow && m_COFuryGlow.FuryGlowFX)
			m_COFuryGlow.SetFury(fIntensity, bCooldown);
	}
	#endregion

	#region Technician
	// What the selected technician does in flight: the Dummy one drops decoys the enemies aim at
	protected virtual void UpdateCopilot()
	{
		// Update calls this only while weapons are enabled.
		Copilot coTechnician = Technician;
		if (coTechnician == null || !coTechnician.DummySpawner)
			return;

		// One decoy at a time; when it expires, the next one waits its lifetime times 2 to 3. For
		// example, a _ModifierValue of 4 makes each decoy last 4 s, with 8 to 12 s between decoys.
		if (m_Dummy)
		{
			m_fDummyLifeTimer -= Time.deltaTime;
			if (m_fDummyLifeTimer <= 0.0f)
			{
				DespawnDummy();
				m_fDummyTimer = Mathf.Max(coTechnician._ModifierValue, 1.0f) * UnityEngine.Random.Range(2.0f, 3.0f);
			}
			return;
		}

		// m_fDummyTimer starts at 0, so the first decoy appears on the first frame this runs.
		m_fDummyTimer -= Time.deltaTime;
		if (m_fDummyTimer <= 0.0f)
		{
			m_Dummy = new GameObject("PlayerDummy").transform;
			// The decoy sits in the ship's parent space at the ship's place mirrored across x,
			// kept on screen.
			m_Dummy.parent = m_COTransform.parent;

			Vector3 vPos = m_COTransform.localPosition;
			vPos.x = -vPos.x;
			m_Dummy.localPosition = ClampScenePosition(vPos);

			m_fDummyLifeTimer = Mathf.Max(coTechnician._ModifierValue, 1.0f);
			s_vDummies.Add(m_Dummy);

			if (EventDummySpawned != null)
				EventDummySpawned(m_Dummy);
		}
	}

	/// <summary>
	/// The field is cleared before the event, so handlers see no live decoy; the object is
	/// destroyed last.
	/// </summary>
	private void DespawnDummy()
	{
		if (m_Dummy == null)
			return;

		Transform dummy = m_Dummy;
		m_Dummy = null;
		s_vDummies.Remove(dummy);

		if (EventDummyDespawned != null)
			EventDummyDespawned(dummy);

		if (dummy)
			Destroy(dummy.gameObject);
	}

	// What enemies aim at: the newest decoy, else one of the ships still flying
	public static Transform FindPlayerTarget()
	{
		// Newest first; entries whose object is gone are removed along the way.
		for (int i = s_vDummies.Count - 1; i >= 0; --i)
		{
			if (s_vDummies[i])
				return s_vDummies[i];
			s_vDummies.RemoveAt(i);
		}

		// Each call picks a random ship among those not destroyed and active, so the target can
		// change from call to call; returns null when there are none.
		List<Player> vAlive = new List<Player>();
		foreach (Player player in _Players)
		{
			if (player && !player.IsDestroyed && player.gameObject.activeInHierarchy)
				vAlive.Add(player);
		}

		if (vAlive.Count == 0)
			return null;

		return vAlive[UnityEngine.Random.Range(0, vAlive.Count)].transform;
	}
	#endregion

	#region Damage
	/// <summary>
	/// Example: 30 of 120 gives 0.25; a max of 0 gives 0.
	/// </summary>
	public float Shield01()
	{
		return m_fCurrentMaxShield > 0.0f ? Mathf.Clamp01(m_fCurrentShield / m_fCurrentMaxShield) : 0.0f;
	}

	public void EnableInvincibilty()
	{
		invincibility = true;
	}

	public void DisableInvincibilty()
	{
		invincibility = false;
	}

	public void TakeBulletDamage(Bullet coBullet)
	{
		if (!coBullet)
			return;

		// a shield breaker bursts an energy shield and is stopped by it
		if (coBullet._EnergyShieldBreaker && m_COEnergyShield && m_COEnergyShield.IsActive && !IsDestroyed)
		{
			m_COEnergyShield.DeactivateNow(true);
			if (EventEnergyShieldPreventedDamage != null)
				EventEnergyShieldPreventedDamage(m_COEnergyShield, coBullet.RealPosition);
			return;
		}

		// Other bullets go through TakeDamage with no penetration, no shield wear and a camera
		// shake.
		TakeDamage(coBullet.Damage, coBullet.RealPosition, 0.0f, false, true);
	}

	// fEnergyShieldPenetration: part of the damage an active energy shield lets through; bEatShield: what it stops
	// uses up its time; bShake: a hit that shakes the camera (not a continuous one)
	public void TakeDamage(float fDamage, Vector3 vHitPosition, float fEnergyShieldPenetration, bool bEatShield, bool bShake)
	{
		// The order below is: ignored hits, the energy shield's share, the lucky shield, the
		// Blacharz technician, then the hull. Only FLYING and FURY ships take damage, so a ship
		// flying in or out, or a ghost, is untouched.
		if (fDamage <= 0.0f || IsDestroyed || IsInvincible || god_mode)
			return;
		if (m_eState != EState.FLYING && m_eState != EState.FURY)
			return;

		if (m_COEnergyShield && m_COEnergyShield.IsActive)
		{
			// Example: 20 damage with a penetration of 0.25 stops 15 and lets 5 through; with
			// bEatShield, a max hull of 100 and a time slot of 10, the shield loses 1.5 s.
			float fStopped = fDamage * (1.0f - Mathf.Clamp01(fEnergyShieldPenetration));
			if (bEatShield && m_fCurrentMaxShield > 0.0f)
				m_COEnergyShield.CurrentActiveTime -= fStopped / m_fCurrentMaxShield * m_COEnergyShield.MaxActiveTimeSlot;

			fDamage -= fStopped;

			if (EventEnergyShieldPreventedDamage != null)
				EventEnergyShieldPreventedDamage(m_COEnergyShield, vHitPosition);

			if (fDamage <= 0.0f)
				return;
		}

		// the lucky shield card may save the ship from the hit that would destroy it, once a stage
		if (m_fCurrentShield - fDamage <= 0.0f && !m_bUsedLuckyEnergyShield && LuckyShieldAvailable && m_COEnergyShield &&
			UnityEngine.Random.value < LuckyShieldProbability)
		{
			// Checked against the damage left after the energy shield; it needs the energy shield
			// object that InitEnergyShield makes when the card is on, and the whole hit is then
			// dropped.
			m_bUsedLuckyEnergyShield = true;
			m_COEnergyShield.ActivateOnce(true);
			if (LuckyEShieldActiveTime > 0.0f)
				m_COEnergyShield.CurrentActiveTime = LuckyEShieldActiveTime;

			if (EventEnergyShieldPreventedDamage != null)
				EventEnergyShieldPreventedDamage(m_COEnergyShield, vHitPosition);
			return;
		}

		// the Blacharz technician keeps the first hit of a stage off the untouched bonus
		bool bSavedByBlacharz = false;
		// Once a stage, cleared in EvStartGame, and not for the friend ship; the hit still lands.
		if (!m_bSavedByBlacharz && this != friendPlayer && Technician != null && Technician.SavesUntouch)
		{
			m_bSavedByBlacharz = true;
			bSavedByBlacharz = true;

			if (EventSavedByBlacharz != null)
				EventSavedByBlacharz(this);
		}

		// Goes through the setter: clamped, damage material updated, EventHealthChanged sent.
		Shield -= fDamage;

		if (EventShipTookDamage != null)
			EventShipTookDamage(this, bSavedByBlacharz);

		if (bShake && TSingleton<CameraFX>.IsSingletonCreated)
			CameraFX.Shake(CameraFX.ShakeType.Small, vHitPosition);

		// The hull reaching 0 destroys the ship; the state change in EvShipDestroyed makes later
		// hits return early.
		if (m_fCurrentShield <= 0.0f)
			EvShipDestroyed();
	}

	// Contact with enemy planes: both take damage while they touch
	protected void RamEnemies()
	{
		if (!Stage.singleton || !_ShipCollider || !_ShipCollider.enabled)
			return;

		// Falls back to layer 9 while enemy_layer is unset.
		int nLayer = enemy_layer >= 0 ? enemy_layer : 9;
		// A skin with NoCollisionDamage still hurts enemies but takes no ram damage.
		bool bCollisionDamage = SelectedSkin == null || !SelectedSkin.NoCollisionDamage;
		float fDamageMultiplier = TSingleton<GlobalGameData>.IsSingletonCreated ? TSingleton<GlobalGameData>.singleton.GetDamageMultiplier(GameSettings.SelectedDifficulty) : 1.0f;

		Enemy[] tEnemies = Stage.singleton.GetEnemyUnits();
		for (int i = 0; i < tEnemies.Length; ++i)
		{
			Enemy coEnemy = tEnemies[i];
			if (coEnemy == null || !coEnemy.isVisible || !coEnemy.colliderTransform || !coEnemy.colliderTransform.gameObject.activeInHierarchy ||
				coEnemy.gameObject.layer != nLayer)
				continue;

			Collider coCollider = coEnemy.colliderTransform.GetComponent<Collider>();
			if (coCollider && !coCollider.enabled)
				continue;

			// The enemy's reach is the larger horizontal half-extent of its collider bounds, or
			// 0.5 without a collider.
			float fRadius = coCollider ? Mathf.Max(coCollider.bounds.extents.x, coCollider.bounds.extents.z) : 0.5f;
			Vector3 vEnemyPos = coEnemy.getRealPos();
			// Both positions are compared on the main plane, in x and z only.
			if (TSingleton<GameCamera>.IsSingletonCreated)
				vEnemyPos = TSingleton<GameCamera>.singleton.GetMainPlanePosition(vEnemyPos);

			Vector3 vDelta = vEnemyPos - m_vColliderPosition;
			vDelta.y = 0.0f;
			float fReach = fRadius + m_fColliderRadius;
			if (vDelta.sqrMagnitude > fReach * fReach)
				continue;

			// Applied on each frame of contact, scaled by the frame time. Example: an enemy damage
			// of 10 at a multiplier of 1 costs the ship 20 a second and the enemy 100 a second.
			coEnemy.TakeDamage(RAM_DAMAGE_TO_ENEMY * Time.deltaTime, vEnemyPos);

			if (bCollisionDamage && !IsDestroyed)
				TakeDamage(coEnemy.damage * fDamageMultiplier * RAM_DAMAGE_RATE * Time.deltaTime, vEnemyPos, 0.0f, false, false);
		}
	}

	// Damage shown on the model: the materials of _DamageMaterials from whole (0) to wrecked (1)
	protected virtual void SetDamageMaterial(float phase)
	{
		if (_DamageMaterials == null || _DamageMaterials.Length == 0 || !ShipModel)
			return;

		// Example: with 4 materials, a phase of 0.6 picks index 2, and a phase of 1 picks the
		// last, 3.
		int nIdx = Mathf.Clamp(Mathf.FloorToInt(phase * _DamageMaterials.Length), 0, _DamageMaterials.Length - 1);
		// Skips repeats and null slots; a null slot leaves the stored index unchanged, so the next
		// call tries again.
		if (nIdx == m_nDamageMaterialIdx || !_DamageMaterials[nIdx])
			return;

		m_nDamageMaterialIdx = nIdx;
		GameObject model = _currentModel ? _currentModel : ShipModel.gameObject;
		// Each MeshRenderer of the model gets the material through .material.
		foreach (MeshRenderer coRenderer in model.GetComponentsInChildren<MeshRenderer>())
			coRenderer.material = _DamageMaterials[nIdx];
	}

	protected virtual void EvShipDestroyed()
	{
		// The state changes first, so TakeDamage and ramming stop for this ship at once.
		FlyingState = EState.DESTROYED;

		if (m_COEnergyShield)
			m_COEnergyShield.Deactivate();
		m_fFuryCharge = 0.0f;
		SetFuryGlow(0.0f, false);
		DespawnDummy();

		UnregisterInput();
		DisableWeapons();

		if (ShipModel)
			ShipModel.gameObject.SetActive(false);
		if (_ShipCollider)
			_ShipCollider.enabled = false;

		if (TSingleton<CameraFX>.IsSingletonCreated)
			CameraFX.Shake(CameraFX.ShakeType.Big, Position);

		if (KillPrefab)
		{
			GameObject destructionFX = (GameObject)Instantiate(KillPrefab, m_COTransform.position, Quaternion.identity);
			foreach (ParticleSystem ps in destructionFX.GetComponentsInChildren<ParticleSystem>())
			{
				// Particle systems tagged BodyParts take the first damage material.
				if (ps.gameObject.CompareTag("BodyParts") && _DamageMaterials != null && _DamageMaterials.Length > 0)
				{
					ParticleSystemRenderer coRenderer = ps.GetComponent<ParticleSystemRenderer>();
					if (coRenderer != null)
						coRenderer.material = _DamageMaterials[0];
				}
			}
		}

		// Listeners hear of the destruction before the primary weapons are hidden and the ship
		// leaves _Players; the laser and megabomb are left as they are.
		TriggerPlayerDestroyed();

		foreach (WeaponPlayer weapon in weapons_list)
		{
			if (weapon && (weapon.type == eWeaponType.SingleShot || weapon.type == eWeaponType.DoubleShot || weapon.type == eWeaponType.Missile))
				weapon.gameObject.SetActive(false);
		}

		_Players.Remove(this);
	}

	protected void TriggerPlayerDestroyed()
	{
		if (EventPlayerDestroyed != null)
			EventPlayerDestroyed(this);
	}
	#endregion

	#region Skin
	/// <summary>
	/// Applies model, materials and main gun, then recomputes speed, shield and weapons for the new
	/// skin before sending EventSkinChangeComplete; null is ignored.
	/// </summary>
	public void SetSkin(Skin skin)
	{
		if (skin == null)
			return;

		SelectedSkin = skin;
		ResetSkin();
		InitWeaponsAndShield();

		if (EventSkinChangeComplete != null)
			EventSkinChangeComplete();
	}

	// by index of SkinsManager's skins (the friendly ship bonus's SkinId)
	public void SetSkin(int nSkinIdx)
	{
		// An index out of range, or no SkinsManager, leaves the skin unchanged.
		if (!TSingleton<SkinsManager>.IsSingletonCreated)
			return;

		Skin[] tSkins = TSingleton<SkinsManager>.singleton._AllSkins;
		if (tSkins != null && nSkinIdx >= 0 && nSkinIdx < tSkins.Length)
			SetSkin(tSkins[nSkinIdx]);
	}

	protected virtual void ResetSkin()
	{
		if (SelectedSkin != null)
		{
			// setSkin may set _DamageMaterials from the model; the card check below runs after it
			// and can replace them.
			setSkin(SelectedSkin);

			// the extra texture card paints the ship with the skin's own set
			if (HasShipExtraTexture && SelectedSkin.damageMaterials != null && SelectedSkin.damageMaterials.Length > 0)
				_DamageMaterials = SelectedSkin.damageMaterials;

			// Forgets the applied index, so the new model gets its damage material even when the
			// phase is the same.
			m_nDamageMaterialIdx = -1;
			SetDamageMaterial(m_fCurrentMaxShield > 0.0f ? 1.0f - Shield01() : 0.0f);
		}

		// Sent even when no skin is set.
		if (EventSkinChanged != null)
			EventSkinChanged(this);
	}

	// The skin's model under ShipModel, its materials for day or night, and its main gun
	protected virtual void setSkin(Skin skin)
	{
		// The model comes from Resources; a skin with no path, or one that fails to load, keeps
		// the current model but still gets materials and main gun.
		GameObject prefab = string.IsNullOrEmpty(skin._ModelPath) ? null : Resources.Load<GameObject>(skin._ModelPath);
		if (prefab && ShipModel)
		{
			// Weapons on the old model's override pivots are moved back first; otherwise
			// destroying the model would take them with it.
			ReturnWeaponsToSlots();
			if (_currentModel)
				Destroy(_currentModel);

			GameObject newModel = (GameObject)Instantiate(prefab);
			newModel.transform.parent = ShipModel;
			newModel.transform.localPosition = Vector3.zero;
			newModel.transform.localRotation = Quaternion.identity;
			newModel.transform.localScale = Vector3.one;
			_currentModel = newModel;
		}

		GameObject model = _currentModel ? _currentModel : (ShipModel ? ShipModel.gameObject : null);
		if (model)
		{
			MaterialSetup = model.GetComponentInChildren<PlayerSkinMaterialSetup>();
			if (MaterialSetup)
			{
				// SwitchMaterials picks the model's materials; its player materials, if any,
				// become the damage set.
				MaterialSetup.SwitchMaterials();

				Material[] tMaterials = MaterialSetup.GetPlayerMaterials();
				if (tMaterials != null && tMaterials.Length > 0)
					_DamageMaterials = tMaterials;
			}

			if (m_COFuryGlow)
				m_COFuryGlow.SetSkinMaterials(model);
		}

		SetMainWeapon(skin);
	}

	// A skin may bring its own main gun
	private void SetMainWeapon(Skin skin)
	{
		WeaponPlayer current = GetWeaponOfType(eWeaponType.SingleShot);
		if (!current)
			return;

		// A final skin's own gun is used only after the last permanent card is collected.
		bool bFinal = skin._IsFinalSkin && !(TSingleton<CardsManager>.IsSingletonCreated && TSingleton<CardsManager>.singleton.LastPermanentCardCollected);
		WeaponPlayer prefab = (skin.MainWeaponOverride && !bFinal) ? skin.MainWeaponOverride : DefaultMainWeaponPrefab();
		if (!prefab || prefab == m_MainWeaponPrefab)
			return;

		Transform pivot;
		// The new gun takes the old one's slot pivot.
		if (!m_vWeaponPivots.TryGetValue(current, out pivot))
			pivot = m_COTransform;

		weapons_list.Remove(current);
		m_vWeaponPivots.Remove(current);
		Destroy(current.gameObject);

		// CreateWeapon overwrites the SingleShot entry; InitWeaponsAndShield then shows the new
		// gun and sets its level.
		CreateWeapon(prefab, pivot, eWeaponType.SingleShot);
		m_MainWeaponPrefab = prefab;

		InitWeaponsAndShield();
	}

	/// <summary>
	/// Returns the prefab of the first SingleShot slot, else the current main gun prefab.
	/// </summary>
	private WeaponPlayer DefaultMainWeaponPrefab()
	{
		if (WeaponSlots != null)
		{
			foreach (PlayerWeaponSlot slot in WeaponSlots)
			{
				if (slot != null && slot._WeaponPrefab && slot._WeaponPrefab.type == eWeaponType.SingleShot)
					return slot._WeaponPrefab;
			}
		}
		return m_MainWeaponPrefab;
	}

	// Weapons put on the old model go back to their slots before it goes
	private void ReturnWeaponsToSlots()
	{
		if (!_currentModel)
			return;

		foreach (WeaponPlayer weapon in weapons_list)
		{
			Transform pivot;
			// Only weapons under the current model that have a known pivot are moved.
			if (weapon && weapon.transform.IsChildOf(_currentModel.transform) && m_vWeaponPivots.TryGetValue(weapon, out pivot))
			{
				weapon.transform.parent = pivot;
				weapon.transform.localPosition = Vector3.zero;
				weapon.transform.localRotation = Quaternion.identity;
			}
		}
	}

	private bool HasSkinEffect(Skin.SkinEffects eEffect)
	{
		return SelectedSkin != null && SelectedSkin._Effects != null && SelectedSkin._Effects.Contains(eEffect);
	}

	// A skin picked in the equip dialog goes on the ship of its player
	private void EvSkinSelected(int nSkinId)
	{
		// Only the main and co-op ships react, each taking its own selection, and only when it
		// differs from the current skin.
		if (!TSingleton<SkinsManager>.IsSingletonCreated || (this != singleton && this != secondPlayer))
			return;

		Skin skin = (this == secondPlayer) ? TSingleton<SkinsManager>.singleton.SelectedSkinCoop : TSingleton<SkinsManager>.singleton.SelectedSkinMainPlayer;
		if (skin != null && skin != SelectedSkin)
			SetSkin(skin);
	}
	#endregion

	#region Created, stars
	protected void LaunchPlayerCreatedEvent()
	{
		// Adds the ship only once, so a repeated call does not list it twice.
		if (!_Players.Contains(this))
			_Players.Add(this);

		if (EventPlayerCreated != null)
			EventPlayerCreated(this);
	}

	protected void LaunchStarCollectedEvent(BonusStar coStar, int nEarnedStars, int nTotalStars)
	{
		if (EventStarCollected != null)
			EventStarCollected(coStar, nEarnedStars, nTotalStars);
	}

	// A star is counted once (by the main ship) into the player's stars
	protected virtual void EvCollectedStar(BonusStar coStar)
	{
		// Counted by the singleton ship, or by each ship when singleton is null. Example: a Star2x
		// gives 5, or 10 with the star doubler.
		if (singleton != null && singleton != this)
			return;

		int nStars = coStar.Type == eBonusType.Star2x ? 5 : 1;
		if (TSingleton<CardsManager>.IsSingletonCreated && TSingleton<CardsManager>.singleton.IsStarDoublerActive)
			nStars *= 2;

		SaveGame.CurrentNumCollectedStars += nStars;

		LaunchStarCollectedEvent(coStar, nStars, SaveGame.CurrentNumCollectedStarsNotSafe);
	}

	/// <summary>
	/// Each live ship with a main gun calls UpgradeFireRate, whichever ship took the bonus.
	/// </summary>
	protected void EvSingleShotCollected(BonusSingleShot coBonus)
	{
		if (IsDestroyed)
			return;

		WeaponPlayer weapon = GetWeaponOfType(eWeaponType.SingleShot);
		if (!weapon)
			return;

		weapon.UpgradeFireRate();

		if (EventFireRateChanged != null)
			EventFireRateChanged(eWeaponType.SingleShot);
	}

	// the shield bonus repairs the ship that took it (Shields: percent of the hull)
	private void EvShieldCollected(BonusShield coBonus, Player player)
	{
		if (player != this || IsDestroyed)
			return;

		// Example: Shields of 25 on a max of 200 adds 50 through the clamping setter; a value of 0
		// or less refills the hull.
		if (coBonus.Shields > 0)
			Shield += m_fCurrentMaxShield * coBonus.Shields * 0.01f;
		else
			Shield = m_fCurrentMaxShield;
	}
	#endregion

	#region Stage
	/// <summary>
	/// Equipment is fitted first, per-stage flags are cleared, fire rate and input are set, and
	/// then FLYING_INTO places the ship behind its spot and the fly-in begins.
	/// </summary>
	protected virtual void EvStartGame()
	{
		InitShipEquipment();

		// Re-enables Update after EvQuitGame turned it off.
		enabled = true;
		current_velocity = Vector3.zero;
		m_bUsedLuckyEnergyShield = false;
		m_bSavedByBlacharz = false;

		InitFirerate();
		RegisterInput();

		FlyingState = EState.FLYING_INTO;
	}

	/// <summary>
	/// Stops input and firing and drops the decoy; the ship's state and m_bWeaponsEnabled are left
	/// as they are.
	/// </summary>
	protected virtual void EvGameOver()
	{
		UnregisterInput();
		m_fFuryCharge = 0.0f;
		EnablePrimaryWeapons(false);
		DespawnDummy();
	}

	// The stage is done: the ship flies off the top of the screen
	protected void EvGameCompleted()
	{
		UnregisterInput();
		EnablePrimaryWeapons(false);
		DespawnDummy();

		if (!IsDestroyed && m_COTransform)
		{
			// god_mode keeps hits off while the ship leaves.
			god_mode = true;
			FlyingState = EState.FLAYING_OUT;
			m_vMoveTarget = m_COTransform.localPosition + Vector3.forward * 20.0f;
		}
	}

	/// <summary>
	/// Turning the component off stops Update.
	/// </summary>
	protected virtual void EvQuitGame()
	{
		UnregisterInput();
		DisableWeapons();
		DespawnDummy();
		enabled = false;
	}

	/// <summary>
	/// Unsubscribes itself first; OnDestroy removes the other handlers when the object goes.
	/// </summary>
	protected void EvCleanupStage()
	{
		Stage.EventCleanupStage -= EvCleanupStage;
		Destroy(gameObject);
	}
	#endregion
}
