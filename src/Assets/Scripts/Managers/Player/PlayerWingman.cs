/*
 * A drone that flies beside a parent Player at a fixed offset, copies the parent's skin, and fires
 * its single shot whenever the parent toggles primary weapons. Awake builds the weapons without
 * calling base Awake, announces the drone as a created player, then removes it from _Players. Init
 * must then attach it to its parent, which subscribes to the parent's weapon and flying-state
 * events. Each LateUpdate either pins the drone to the parent during fly-in or, after the parent
 * reports FLYING, applies its yaw behaviour and a spring follow on X and Z. Destroying the parent
 * destroys the drone with it.
 */
using UnityEngine;
using System;

public class PlayerWingman : Player
{
    public enum BehaviorType
    {
        Default,
        Rotate,
        TrackEnemies
    }

	public Transform _WingmanShadow;
	public Transform _WingmanShadowRotator;
	public Wrecked _WingmanWrecked;
	public Transform _WingmanWreckedModel;
    public BehaviorType _Behavior;
    /// <summary>
    /// The yaw that the Default behaviour eases toward. It is the skin's _DroneAngle, negated when
    /// the offset x is 0 or below.
    /// </summary>
    private float targetDroneAngle;

    /// <summary>
    /// The current sweep angle of the Rotate behaviour, kept within
    /// _MinRotationAngle.._MaxRotationAngle.
    /// </summary>
    private float rotation;
    public float _TrackingSpeed;
    [Range(0f, 180f)]
    public float _MinRotationAngle;

    [Range(0f, 180f)]
    public float _MaxRotationAngle = 90f;

    /// <summary>
    /// Signed sweep speed. It starts at _TrackingSpeed in Start and flips sign at each limit.
    /// </summary>
    private float rotationSpeed;
    /// <summary>
    /// Chooses the right-hand model paths in setSkin. The yaw behaviours mirror by the sign of the
    /// offset instead.
    /// </summary>
    public bool isRight;

    public ShadowMaster _ShadowMaster;

	private int m_nUpgradeLevelMagnet = 0;

	private Player m_ParentPlayer;
    private Transform m_CoParentShipTransform;
	private Vector3 m_vParentOffset;
	/// <summary>
	/// Blend weight toward the exact target. It is set to 1 when following starts and falls to 0
	/// over about one second, which fades the spring in.
	/// </summary>
	private float m_fSpringActivationDelay = 0.0f;
	
	/// <summary>
	/// Only X and Z are sprung; Y follows the target directly.
	/// </summary>
	private RK4 m_IntegratorX = new RK4();
	private RK4 m_IntegratorZ = new RK4();
	
	/// <summary>
	/// Both values are copied into the integrators every frame, so changes take effect immediately.
	/// </summary>
	public float _SpringB = 19.0f;
	public float _SpringK = 400.0f;

	public int _SingleShotLevel = 7;
	
	public override bool IsInvincible { get { return true; } }
	
	protected override void Awake()
	{
		invincibility = true;//don't give this player damage
		
		m_COAnimation = GetComponent<Animation>();
		m_COTransform = transform;
		m_CameraMain = Camera.main;

		m_bUsedLuckyEnergyShield = true;

		weapons_dictionary = new System.Collections.Generic.Dictionary<eWeaponType, WeaponPlayer>();//tworzenie slownika "bron - jej typ"
		weapons_list = new System.Collections.Generic.List<WeaponPlayer>();//tworzy liste przechowujaca bronie
		
		// Dictionary.Add throws if two slots hold the same weapon type.
		for(int i = 0; i < WeaponSlots.Length; ++i)//tworzenie bonu i wrzucanie go do list
		{
			WeaponPlayer weapon = (WeaponPlayer) Instantiate(WeaponSlots[i]._WeaponPrefab, 
			                                                 WeaponSlots[i]._Pivot.position, 
			                                                 WeaponSlots[i]._Pivot.rotation);
			weapon._Player = this;
			weapon.transform.parent = WeaponSlots[i]._Pivot;

			weapons_dictionary.Add(weapon.type, weapon);
			weapons_list.Add(weapon);

			weapon.gameObject.SetActive(false);
			weapon.Active = false;
		}

		enemy_layer = GameSettings.EnemyLayer;

		// Starting in fly-in makes LateUpdate pin the drone to the parent until the parent enters
		// FLYING.
		FlyingState = EState.WINGMAN_FLYING_INTO;

		EventPlayerDestroyed += EvPlayerDestroyed;
		// Removing before adding guarantees at most one copy of this handler on the event.
		EventSkinChanged -= EvSkinChanged;
		EventSkinChanged += EvSkinChanged;
		
		BonusSingleShot.EventSingleShotCollected += EvSingleShotCollected;
		Stage.EventStartGame += EvStartGame;
		
		// The created-player event goes out first, and then the drone removes itself from
		// _Players.
		LaunchPlayerCreatedEvent();
		_Players.Remove(this);
	}


	protected override void Start()
	{
		// ResetSkin reads m_ParentPlayer, so Init must have run before Start. ResetSkin replaces
		// the single shot and calls InitWeaponsAndShield again for the new weapon.
		InitWeaponsAndShield();
		ResetSkin();
		
		//adding camera forward offset
		if (TSingleton<GameCamera>.IsSingletonCreated)
		{
			m_fCloudsIdleOffsetZ += TSingleton<GameCamera>.singleton.CameraOffset.z;
		}

        // The Rotate sweep starts moving toward larger angles.
        rotationSpeed = _TrackingSpeed;
	}


	protected override void OnDestroy()
	{
		EventSkinChanged -= EvSkinChanged;
		EventPlayerDestroyed -= EvPlayerDestroyed;
		
		Stage.EventQuitGame -= EvQuitGame;
        BonusSingleShot.EventSingleShotCollected -= EvSingleShotCollected;
        Stage.EventStartGame -= EvStartGame;

		// This is null if Init never ran.
		if (m_ParentPlayer != null)
		{
			m_ParentPlayer.EventEnablePrimaryWeapons -= EvEnablePrimaryWeapons;
			m_ParentPlayer.EventFlyingStateChanged -= EvFlyingStateChanged;
		}
		
		base.OnDestroy();
	}

	/// <summary>
	/// Empty override, so the base Update is not called; all movement happens in LateUpdate.
	/// </summary>
	protected override void Update()
	{
	}

	protected void LateUpdate()
	{
		// LateUpdate runs after every Update in the frame, so the parent transform read here
		// already holds this frame's values.
		if (FlyingState == EState.WINGMAN_FLYING_INTO)
		{
			m_COTransform.position = m_CoParentShipTransform.position + m_vParentOffset;
			
			// A factor of 20 * deltaTime means that at 60 fps about a third of the remaining turn
			// is covered each frame.
			ShipModel.rotation = Quaternion.Slerp(ShipModel.rotation, m_CoParentShipTransform.rotation, 20.0f * Time.deltaTime);
		}
		else
		{
		    UpdateBehavior();
            Spring();
			
			if (m_fSpringActivationDelay > Mathf.Epsilon)
			{
				m_fSpringActivationDelay = Mathf.Max(m_fSpringActivationDelay - Time.deltaTime, 0.0f);
			}
		}
		
		// The collider position and radius are refreshed after moving and before RamEnemies runs.
		m_vColliderPosition = m_COTransform.position + m_COTransform.rotation * _ShipCollider.center;
		m_fColliderRadius = _ShipCollider.radius;
		
		RamEnemies();
	}

	private void UpdateBehavior()
	{
		switch (_Behavior)
		{
            case BehaviorType.Default:
                // Eases the local yaw at a rate of 3 * deltaTime and stops within 0.1 degrees.
                // localEulerAngles.y lies in 0..360, so a target of -30 leaves a raw difference of
                // about 330 and the check keeps passing; LerpAngle still turns the short way.
                float rotY = transform.localEulerAngles.y;
                if (Mathf.Abs(rotY - targetDroneAngle) > 0.1f)
                {
                    rotY = Mathf.LerpAngle(rotY, targetDroneAngle, Time.deltaTime * 3.0f);
                    transform.localRotation = Quaternion.Euler(0, rotY, 0);
                }
                break;

            case BehaviorType.Rotate:
                // Example with min 0, max 90 and speed 45: at 2.1 s rotation reaches 94.5, the
                // speed flips to -45 and rotation is clamped back to 90. A drone with offset x of
                // 0 or below uses the mirrored angle.
                rotation += rotationSpeed * Time.deltaTime;
                if (rotation < _MinRotationAngle || rotation > _MaxRotationAngle)
                    rotationSpeed = -rotationSpeed;
                rotation = Mathf.Clamp(rotation, _MinRotationAngle, _MaxRotationAngle);
                if (m_vParentOffset.x > 0)
                {
                    transform.localRotation = Quaternion.Euler(0, rotation, 0);
                }
                else
                {
                    transform.localRotation = Quaternion.Euler(0, -rotation, 0);
                }
                break;

            case BehaviorType.TrackEnemies:
                break;
		}
	}

	/// <summary>
	/// Each axis springs toward the parent position plus offset. The result is then capped to 0.5
	/// units from the target: a lag of (0.6, 0, 0.8), which has length 1, becomes (0.3, 0, 0.4).
	/// Finally it is blended toward the exact target by m_fSpringActivationDelay, where 1 gives the
	/// target itself and 0 gives the capped spring position.
	/// </summary>
	private void Spring()
	{
		Vector3 vTarget = m_CoParentShipTransform.position + m_vParentOffset;
		Vector3 vSpringedPos = vTarget;

		float springLimitation = 0.5f;
		
		m_IntegratorX.setTarget(vTarget.x);
		m_IntegratorX.b = _SpringB;
		m_IntegratorX.k = _SpringK;
		m_IntegratorX.Update(Time.deltaTime);
		vSpringedPos.x = m_IntegratorX.getValue();
		
		m_IntegratorZ.setTarget(vTarget.z);
		m_IntegratorZ.b = _SpringB;
		m_IntegratorZ.k = _SpringK;
		m_IntegratorZ.Update(Time.deltaTime);
		vSpringedPos.z = m_IntegratorZ.getValue();
		
		Vector3 vDiff = vSpringedPos - vTarget;
		if (vDiff.magnitude > springLimitation)
		{
			vSpringedPos = vTarget + vDiff.normalized * springLimitation;
		}
		
		vSpringedPos = Vector3.Lerp(vSpringedPos, m_CoParentShipTransform.position + m_vParentOffset, m_fSpringActivationDelay);
		
		m_COTransform.position = vSpringedPos;
		
		// The model follows the parent's rotation with the same slerp, but its yaw is replaced by
		// this transform's yaw, which UpdateBehavior sets.
		Quaternion rot = Quaternion.Slerp(ShipModel.rotation, m_CoParentShipTransform.rotation, 20.0f * Time.deltaTime);
		Vector3 vEuler = rot.eulerAngles;
		vEuler.y = transform.rotation.eulerAngles.y;
		rot.eulerAngles = vEuler;
		ShipModel.rotation = rot;
	}

	/// <summary>
	/// Places the drone exactly on its target and resets both integrators to that point.
	/// </summary>
	public void Init(Vector3 vOffset, Player CoPlayer)
	{
		m_ParentPlayer = CoPlayer;
		m_CoParentShipTransform = CoPlayer.ShipModel;
		m_vParentOffset = vOffset;
		PlayerID = CoPlayer.PlayerID;

		CoPlayer.EventEnablePrimaryWeapons += EvEnablePrimaryWeapons;
		CoPlayer.EventFlyingStateChanged += EvFlyingStateChanged;

		Vector3 vNewPosition;
		Vector3 vTarget = m_CoParentShipTransform.position + m_vParentOffset;
		m_COTransform.position = vTarget;
		vNewPosition = vTarget;
		m_IntegratorX.Reset(vNewPosition.x, 0.0f);
		m_IntegratorZ.Reset(vNewPosition.z, 0.0f);
		
		// Removing before adding keeps one subscription to each stage event even if Init is called
		// more than once.
		Stage.EventQuitGame -= EvQuitGame;
		Stage.EventQuitGame += EvQuitGame;

		Stage.EventCleanupStage -= EvCleanupStage;
		Stage.EventCleanupStage += EvCleanupStage;
	}

	/// <summary>
	/// Snaps the drone back to the parent offset and restarts both integrators there, as Init does.
	/// </summary>
	public void ResetSpring()
	{
		Vector3 vNewPosition;
		Vector3 vTarget = m_CoParentShipTransform.position + m_vParentOffset;
		m_COTransform.position = vTarget;
		vNewPosition = vTarget;
		m_IntegratorX.Reset(vNewPosition.x, 0.0f);
		m_IntegratorZ.Reset(vNewPosition.z, 0.0f);
	}

	protected override void InitShipEquipment()
	{
		// A magnet is made only when its level is above 0; the field starts at 0.
		if (_MagnetPrefab && m_nUpgradeLevelMagnet > 0)
		{
			if (m_COMagnet)
			{
				Destroy(m_COMagnet.gameObject);
			}
			
			m_COMagnet = ((GameObject)Instantiate(_MagnetPrefab)).GetComponent<ShipEquipment_Magnet>();
			m_COMagnet.transform.parent = m_COTransform;
			m_COMagnet.transform.localPosition = Vector3.zero;
			m_COMagnet.SetUpgradeLvl(m_nUpgradeLevelMagnet);
			m_COMagnet.Activate();
		}
	}

	protected override void InitWeaponsAndShield()
	{
		// Example: _SingleShotLevel 7 activates the weapon with power 7 / _MaxUpgradeVal. It stays
		// non-firing until the parent enables primary weapons.
		m_fCurrentMaxShield = m_fCurrentShield = _BaseShield;
		m_fCurrentSpeed = _BaseSpeed * TSingleton<GlobalGameData>.singleton._MinMaxSpeedMultipier.y;


		weapons_dictionary[eWeaponType.SingleShot].gameObject.SetActive(_SingleShotLevel > 0);
		weapons_dictionary[eWeaponType.SingleShot].setPower(((float)_SingleShotLevel)/TSingleton<GlobalGameData>.singleton._MaxUpgradeVal);
        weapons_dictionary[eWeaponType.SingleShot].Active = false;
	}

    private void EvEnablePrimaryWeapons(bool bEnable)
    {
        // Only the single shot follows the parent's primary-weapon toggle.
        weapons_dictionary[eWeaponType.SingleShot].Active =  bEnable;
    }
	
	protected override void EvShipDestroyed()
	{
		// The drone unhooks from the parent first, so a destroyed drone receives no more parent
		// events.
		if (m_ParentPlayer != null)
		{
			m_ParentPlayer.EventEnablePrimaryWeapons -= EvEnablePrimaryWeapons;
			m_ParentPlayer.EventFlyingStateChanged -= EvFlyingStateChanged;
		}
		
		FlyingState = EState.DESTROYED;
		
		ShipModel.gameObject.SetActive(false);
		_ShipCollider.enabled = false;
		gameObject.SetActive(false);
		
		CameraFX.Shake(CameraFX.ShakeType.Small, Position);
		Instantiate(KillPrefab, m_COTransform.position, Quaternion.identity);
		// The hit effect is placed at the model's position, not at the root transform.
		TSingleton<FXManager>.singleton.HitFX(13, ShipModel.position);
		
		weapons_dictionary[eWeaponType.SingleShot].gameObject.SetActive(false);
		
		Destroy(gameObject);
	}

	protected override void EvQuitGame()
	{
		gameObject.SetActive(false);
	}

	protected override void EvStartGame()
	{
		InitFirerate();
	}

	protected override void EvGameOver()
	{
		base.EvGameOver();
	}

	private void EvPlayerDestroyed(Player player)
	{
		// Only the parent's destruction matters here. The shield is zeroed before the drone tears
		// itself down.
		if (player && player == m_ParentPlayer)
		{
			Shield = 0.0f;
			EvShipDestroyed();
		}
	}

	private void EvFlyingStateChanged(EState eState)
	{
		// Spring follow starts only when the parent switches to FLYING.
		if (eState != EState.FLYING)
		{
			return;
		}
		
		// The integrators restart from wherever the fly-in left the drone, and the blend weight of
		// 1 eases it into the spring.
		m_IntegratorX.Reset(m_COTransform.position.x, 0.0f);
		m_IntegratorZ.Reset(m_COTransform.position.z, 0.0f);
		m_fSpringActivationDelay = 1.0f;
		
		FlyingState = EState.WINGMAN_FLYING;
	}

	protected void EvSkinChanged(Player plr)
	{
		// Only skin changes from this drone's parent are followed.
		if (plr == m_ParentPlayer)
		{
			ResetSkin();
		}
	}
	
	protected override void ResetSkin()
	{
		// The parent's skin is copied before base.ResetSkin runs, so the base works with that
		// skin.
		SelectedSkin = m_ParentPlayer.SelectedSkin;

		base.ResetSkin();

	    if (m_ParentPlayer.SelectedSkin != null)
	    {
	        if (m_vParentOffset.x > 0)
	        {
	            targetDroneAngle = m_ParentPlayer.SelectedSkin._DroneAngle;
	        }
	        else
	        {
	            targetDroneAngle = -m_ParentPlayer.SelectedSkin._DroneAngle;
	        }
	    }

        // Every skin reset rebuilds the single-shot weapon.
        SetMainWeapon();
	}

    private void SetMainWeapon()
    {
        WeaponPlayer weapon;
        // The old weapon is taken out of the list and destroyed. Its dictionary entry is
        // overwritten below.
        WeaponPlayer originalWeapon = weapons_dictionary[eWeaponType.SingleShot];
        weapons_list.Remove(originalWeapon);
        Destroy(originalWeapon.gameObject);

        var sk = m_ParentPlayer.SelectedSkin;

        // The skin's drone weapon is used only when it exists and either the skin is not final or
        // the last permanent card has been collected. Otherwise the slot 0 default prefab is used.
        if (sk != null && 
            (TSingleton<CardsManager>.singleton.LastPermanentCardCollected || !sk._IsFinalSkin) && 
            sk.DroneWeaponOverride != null)
        {
            weapon = (WeaponPlayer)Instantiate(m_ParentPlayer.SelectedSkin.DroneWeaponOverride,
                                                WeaponSlots[0]._Pivot.position,
                                                WeaponSlots[0]._Pivot.rotation);
        }
        else
        {
            weapon = (WeaponPlayer)Instantiate(WeaponSlots[0]._WeaponPrefab,
                                                WeaponSlots[0]._Pivot.position,
                                                WeaponSlots[0]._Pivot.rotation);
        }

        // With no skin, the behaviour falls back to Default.
        if (sk)
        {
            _Behavior = sk.DroneBehavior;
        }
        else
        {
            _Behavior = BehaviorType.Default;
        }

        weapon._Player = this;
        weapon.transform.parent = WeaponSlots[0]._Pivot;

        weapons_dictionary[eWeaponType.SingleShot] = weapon;
        weapons_list.Add(weapon);

        weapon.gameObject.SetActive(false);
        weapon.Active = false;

        // This sets activation and power for the newly created weapon.
        InitWeaponsAndShield();
    }

    protected override void setSkin(Skin skin)
    {
        Destroy(_currentModel);

        GameObject droneModelPrefab;
        // The final-skin paths are used only when the skin is final and the last permanent card
        // has been collected. isRight then chooses the side.
        if (!skin._IsFinalSkin || !TSingleton<CardsManager>.singleton.LastPermanentCardCollected)
        {
            if (isRight)
            {
                droneModelPrefab = Resources.Load<GameObject>(skin._DroneModelPathRight);
            }
            else
            {
                droneModelPrefab = Resources.Load<GameObject>(skin._DroneModelPath);
            }
        }
        else
        {
            if (isRight)
            {
                droneModelPrefab = Resources.Load<GameObject>(skin._DroneModelPathRightFinalSkin);
            }
            else
            {
                droneModelPrefab = Resources.Load<GameObject>(skin._DroneModelPathFinalSkin);
            }
        }

        // If the path loads nothing, Instantiate receives null and throws. The model must carry a
        // PlayerSkinMaterialSetup component.
        GameObject newModel = Instantiate(droneModelPrefab) as GameObject;
        newModel.transform.parent = transform;
        newModel.transform.localPosition = Vector3.zero;
        newModel.transform.localRotation = Quaternion.identity;
        newModel.transform.localScale = Vector3.one;
        _currentModel = newModel;
        ShipModel = newModel.transform;
        MaterialSetup = newModel.GetComponent<PlayerSkinMaterialSetup>();
        MaterialSetup.SwitchMaterials();

        // Round drones show the rotating shadow, and all others show the plain one.
        _WingmanShadowRotator.gameObject.SetActive(MaterialSetup._DroneIsRound);
        _WingmanShadow.gameObject.SetActive(!MaterialSetup._DroneIsRound);
        _ShadowMaster.Parent = ShipModel;
    }

	/// <summary>
	/// Empty, so taking damage never changes the drone's material.
	/// </summary>
	protected override void SetDamageMaterial(float phase)
	{
	}
}
