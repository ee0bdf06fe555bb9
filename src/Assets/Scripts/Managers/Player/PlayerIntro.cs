/*
 * A scripted Player for the intro: fixed upgrade levels replace the saved ones, and firing is
 * driven straight from virtual button events. Base Awake runs first, then the button handlers and
 * the intro fly-in handler are added; OnDestroy removes them after the base cleanup. When the
 * intro's fly-in event fires, the ship rebuilds its equipment and is enabled from zero velocity.
 * On game over it unhooks the buttons, marks the intro as played, resets ship and stage selection,
 * and then hands over to the base game-over handling.
 */
using UnityEngine;
using Rewired;

public class PlayerIntro : Player
{
	public Material _IntroDamageMat;
	/// <summary>
	/// With these levels, InitWeaponsAndShield turns single shot (27) and double shot (29) on and
	/// leaves missile (-1) and mega bomb (0) off. Any level of 0 or below keeps its weapon
	/// deactivated.
	/// </summary>
	private int m_nIntroUpgradeLevelMegaBomb = 0;
	private int m_nIntroUpgradeLevelSingleShotFrequency = 27;
	private int m_nIntroUpgradeLevelDoubleShotFrequency = 29;
	private int m_nIntroUpgradeLevelMissileShotFrequency = -1;
	private int m_nIntroUpgradeLevelMagnet = 15;


	protected override void Awake()
	{
		base.Awake();

		GameInput.EventVirtualButtonPressed += EvGamePadButtonPressed;
		GameInput.EventVirtualButtonReleased += EvGamePadButtonReleased;
		
		Intro.EventIntroFlyInto += EvIntroFlyInto;

		// This runs after base.Awake, so it overwrites any Z offset the base set.
		m_vFlyingIntoOffset.z = 0.0f;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		GameInput.EventVirtualButtonPressed -= EvGamePadButtonPressed;
		GameInput.EventVirtualButtonReleased -= EvGamePadButtonReleased;
		Intro.EventIntroFlyInto -= EvIntroFlyInto;
	}
	
	protected override void InitShipEquipment()
	{
        GameInput.SetJoystickMapCategory(1, -1);

        // The intro uses a fixed shield of 3000 instead of the base value.
        m_fCurrentMaxShield = m_fCurrentShield = 3000;
		
		// The magnet is added whenever a prefab exists, with the fixed intro level rather than the
		// saved one.
		if (_MagnetPrefab)
		{
			if (m_COMagnet)
			{
				Destroy(m_COMagnet.gameObject);
			}

			m_COMagnet = ((GameObject)Instantiate(_MagnetPrefab)).GetComponent<ShipEquipment_Magnet>();
			m_COMagnet.transform.parent = m_COTransform;
			m_COMagnet.transform.localPosition = Vector3.zero;
			m_COMagnet.SetUpgradeLvl(m_nIntroUpgradeLevelMagnet);
			m_COMagnet.Activate();
		}

		// The first four damage materials are overwritten with the intro material, so
		// _DamageMaterials must hold at least four entries.
		for (int i = 0; i < 4; ++i)
		{
			_DamageMaterials[i] = _IntroDamageMat;
		}
	}

	protected override void InitWeaponsAndShield()
	{
		m_fCurrentSpeed = _BaseSpeed * TSingleton<GlobalGameData>.singleton._MinMaxSpeedMultipier.y;
		
		weapons_dictionary[eWeaponType.Missile].gameObject.SetActive(m_nIntroUpgradeLevelMissileShotFrequency > 0);
		weapons_dictionary[eWeaponType.SingleShot].gameObject.SetActive(m_nIntroUpgradeLevelSingleShotFrequency > 0);
		weapons_dictionary[eWeaponType.DoubleShot].gameObject.SetActive(m_nIntroUpgradeLevelDoubleShotFrequency > 0);
		weapons_dictionary[eWeaponType.MegaBomb].gameObject.SetActive(m_nIntroUpgradeLevelMegaBomb > 0);

		// Power is the level as a fraction of the global maximum, for example 27 / _MaxUpgradeVal
		// for single shot. Mega bomb gets no power value.
		weapons_dictionary[eWeaponType.SingleShot].setPower(((float)m_nIntroUpgradeLevelSingleShotFrequency)/TSingleton<GlobalGameData>.singleton._MaxUpgradeVal);
		weapons_dictionary[eWeaponType.DoubleShot].setPower(((float)m_nIntroUpgradeLevelDoubleShotFrequency)/TSingleton<GlobalGameData>.singleton._MaxUpgradeVal);
		weapons_dictionary[eWeaponType.Missile].setPower(((float)m_nIntroUpgradeLevelMissileShotFrequency)/TSingleton<GlobalGameData>.singleton._MaxUpgradeVal);
	}

	private void EvIntroFlyInto()
	{
		// The energy shield prefab is cleared before equipment is rebuilt. Velocity is zeroed so
		// the fly-in starts from rest.
		_EnergyShieldPrefab = null;
		
		InitShipEquipment();
		
		enabled = true;
		current_velocity = Vector3.zero;
	}

	protected override void EvStartGame()
	{
		RegisterInput();
		GameInput.IsActive = true;
		// Invoke looks the method up by its string name, so renaming _DelayedFlyingStart breaks
		// this delayed start.
		Invoke("_DelayedFlyingStart", 0.5f);
	}

	protected override void EvCollectedStar(BonusStar coStar)
	{
		// Stars are reported with 0 for both numeric arguments.
		LaunchStarCollectedEvent(coStar, 0, 0);
	}

	private void EvGamePadButtonPressed(GameInput.EVirtualButton eButton, int playerId = -1)
	{
		// playerId is ignored, so Select or Fire from any source turns firing on.
		if (eButton == GameInput.EVirtualButton.Select || eButton == GameInput.EVirtualButton.Fire)
		{
			EnablePrimaryWeapons(true);
		}
	}

	private void EvGamePadButtonReleased(GameInput.EVirtualButton eButton, int playerId = -1)
	{
		// When auto-fire is on for this player, releasing the button keeps the weapons firing.
		if (GameInput.AutoFire(PlayerID) == false)
		{
	        
			if (eButton == GameInput.EVirtualButton.Select || eButton == GameInput.EVirtualButton.Fire)
			{
				EnablePrimaryWeapons(false);
			}
		}
	}

	protected override void EvGameOver()
	{
		// The handlers are removed here and again in OnDestroy. Removing a handler that is not
		// attached does nothing.
		GameInput.EventVirtualButtonPressed -= EvGamePadButtonPressed;
		GameInput.EventVirtualButtonReleased -= EvGamePadButtonReleased;

		EnablePrimaryWeapons(false);

		//reset the intro ship
		SaveGame.IsIntroPlayed = true;
		GameSettings.SelectedShip = 0;
		GameSettings.SelectedStage = 1;
		// Selection and collected upgrades are reset before base.EvGameOver runs.
		Player.CleanupCollectedUpgrades();


	    base.EvGameOver();
	}

    /// <summary>
    /// Left empty, so the base skin reset never runs for the intro ship.
    /// </summary>
    protected override void ResetSkin()
    {
    }
}
