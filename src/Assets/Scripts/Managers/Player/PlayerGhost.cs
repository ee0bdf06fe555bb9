using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class PlayerGhost : Player
{

    /// <summary>
    /// Both overrides return constants, so no hit or state change can make the ghost count as alive
    /// or vulnerable.
    /// </summary>
    public override bool IsDestroyed    { get { return true; } }
	public override bool IsInvincible 		{ get { return true;}}

	protected override void Awake()
	{
		m_COAnimation = GetComponent<Animation>();
		m_COTransform = transform;
		m_CameraMain = Camera.main;


		weapons_dictionary = new Dictionary<eWeaponType, WeaponPlayer>();
		weapons_list = new List<WeaponPlayer>();

		_BezStrzelania = true;

		// Each slot spawns one weapon at its pivot, parents it there and indexes it by type.
		// Dictionary.Add throws if two slots hold the same weapon type.
		for(int i = 0; i < WeaponSlots.Length; ++i)
		{
			WeaponPlayer weapon = (WeaponPlayer) Instantiate(WeaponSlots[i]._WeaponPrefab,
			                                                 WeaponSlots[i]._Pivot.position,
			                                                 WeaponSlots[i]._Pivot.rotation);
			weapon._Player = this;
			weapon.transform.parent = WeaponSlots[i]._Pivot;
			
			weapons_dictionary.Add(weapon.type, weapon);
			weapons_list.Add(weapon);

			weapon.gameObject.SetActive(false);
			weapon.enabled = false;
		}


		enemy_layer = GameSettings.EnemyLayer;
		
		m_eState = EState.FLYING;

		EnableInvincibilty();
		
		// These subscriptions pair one-to-one with the removals in OnDestroy. A handler added here
		// but not removed there stays attached to the static event after this object is gone.
		Stage.EventGameOver += EvGameOver;
		Stage.EventStageCompleted += EvGameCompleted;
		Stage.EventStartGame += EvStartGame;
		Stage.EventQuitGame += EvQuitGame;
        GameSettings.EventControlTypeChanged += EvControlTypeChanged;
	}


	protected override void Start()
	{
       
	}
	
	
	protected override void OnDestroy()
	{
		Stage.EventGameOver -= EvGameOver;
		Stage.EventStageCompleted -= EvGameCompleted;
		Stage.EventStartGame -= EvStartGame;
		Stage.EventQuitGame -= EvQuitGame;
        GameSettings.EventControlTypeChanged -= EvControlTypeChanged;

		base.OnDestroy();
	}

    public void Init(Player coPlayer)
    {
        FlyingState = EState.GHOST;

        m_bMovedByMouse = coPlayer.MouseControlled;
        ControllerIdx   = coPlayer.ControllerIdx;
        m_eControllerType = coPlayer.ControllerType;
        
        // Position and move target are set to the same point, so the ghost starts with nothing
        // left to move toward.
        m_COTransform.position = m_vMoveTarget = coPlayer.Position;
        m_COTransform.parent = coPlayer.transform.parent;
        
        RewiredPlayerID = coPlayer.RewiredPlayerID;
        
        // This runs after RewiredPlayerID is copied, so input binds to the source player's Rewired
        // slot.
        RegisterInput();

        PlayerID = coPlayer.PlayerID;
        // Clearing the last joystick input starts joystick movement from rest.
        m_vLastJoystickInput = Vector3.zero;
        m_bMovedByJoystick = true;
        
        InitShipEquipment();
        
        LaunchPlayerCreatedEvent();
    }

    protected override void InitShipEquipment()
    {
        // A magnet is made only when one is equipped and a prefab exists. Any previous magnet is
        // destroyed first, so repeated calls leave exactly one.
        if (EquippedMagnet() && _MagnetPrefab)
        {
            if (m_COMagnet)
            {
                Destroy(m_COMagnet.gameObject);
            }

            m_COMagnet = ((GameObject)Instantiate(_MagnetPrefab)).GetComponent<ShipEquipment_Magnet>();
            m_COMagnet.transform.parent = m_COTransform;
            m_COMagnet.transform.localPosition = Vector3.zero;
            m_COMagnet.SetUpgradeLvl(SaveGame.UpgradeLevelMagnet);
            m_COMagnet.Activate();
        }
    }
	protected override void InitWeaponsAndShield()
	{
		// The shield is reset to its base value, and speed uses the y component of the global
		// speed multiplier. No weapon is activated.
		m_fCurrentMaxShield = m_fCurrentShield = _BaseShield;
		
		m_fCurrentSpeed = _BaseSpeed * TSingleton<GlobalGameData>.singleton._MinMaxSpeedMultipier.y;
	}

	/// <summary>
	/// Both arguments are ignored, so the ghost can never fire its primary weapons.
	/// </summary>
	public override void EnablePrimaryWeapons(bool bEnable, bool fury = false)
	{
        m_bPrimaryWeaponsEnabled = false;
	}

	protected override void EvGameOver()
	{
		m_eState = EState.FLAYING_OUT;
		// The move target moves 20 units along world Z and base speed drops to 2. The base
		// game-over handler is not called.
		m_vMoveTarget += Vector3.forward * 20.0f;
		_BaseSpeed = 2.0f;
		
		UnregisterInput();
	}

}
