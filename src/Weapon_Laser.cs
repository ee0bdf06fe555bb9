/*
 * Runs a player laser that keeps one beam object alive while the laser button is held, paying for
 * it from an energy pool in charges. The pool is static, so every instance shares it, and every
 * change is written back to SaveGame.CollectedNumLaser rounded to a whole number. Fire starts the
 * beam and takes one charge, LateUpdate burns the charge down and takes the next one while the
 * button stays held, and Stop turns the beam off. Button handlers are hooked up after the fly-in
 * and removed on pause, on the player's destruction or when the game is completed. Pickups either
 * add a charge or, when the pool is full, give a short free burst.
 */
using System;
using UnityEngine;

public class Weapon_Laser : WeaponPlayer
{
    [Serializable]
    public class WeaponLevel_Laser : WeaponLevel
    {
        public float _MaxEnergy;
    }
    /// <summary>
    /// Set from the inspector but overwritten by SetLevel with the value interpolated between
    /// levels.
    /// </summary>
    public float _MaxEnergy = 3.0f;
    public GameObject _SfxNoMoreCharges;

    public WeaponLevel_Laser[] _WeaponLevels;

    public AnimationCurve _UpgradeProbabilityCurve;
    public float[] _UpgradeProbability;

    /// <summary>
    /// One charge: the amount taken from the pool and also the seconds of beam it buys, because
    /// LateUpdate subtracts Time.deltaTime from it.
    /// </summary>
    private float m_fDeltaEnergy = 1.0f;

    /// <summary>
    /// True only while the button is held; the beam can keep running after release until the
    /// current charge is used up.
    /// </summary>
    private bool m_bIsFiring = false;
    /// <summary>
    /// Raised only inside FireOnce, so Fire skips both the energy check and the deduction.
    /// </summary>
    private bool m_bFreeShot = false;

    public event System.Action EventFireStarted;
    public event System.Action EventFireStopped;
    public static event System.Action<Weapon_Laser> EventLaserStarted;
    public static event System.Action<Weapon_Laser> EventLaserStopped;
    public static event System.Action<Weapon_Laser> EventLaserReused;

    /// <summary>
    /// Static, so every Weapon_Laser instance reads and writes the same pool.
    /// </summary>
    static float m_fTotalEnergy = 0;
    public float TotalEnergy
    {
        get { return m_fTotalEnergy; }
        set { m_fTotalEnergy = value; }
    }

    /// <summary>
    /// Counts the charge still burning. Example: total 1, current 0.5 and max 3 gives 0.5. The
    /// setter writes only the pool and ignores the burning charge.
    /// </summary>
    public float energyPercent
    {
        get
        {
            return Mathf.Clamp01((m_fTotalEnergy + m_fCurrentEnergy) / _MaxEnergy);
        }
        set
        {
            m_fTotalEnergy = Mathf.Clamp01(value) * _MaxEnergy;
        }
    }

    /// <summary>
    /// Seconds left in the charge that is burning now.
    /// </summary>
    float m_fCurrentEnergy = 0.0f;
    public bool IsFiring
    {
        get
        {
            // Stays true after release while a charge is still burning.
            return m_bIsFiring || m_fCurrentEnergy > 0.0f;
        }
    }

    public bool HaveEnergy
    {
        get { return m_fTotalEnergy > 0.0f; }
    }

    private WeaponLevel_Laser CurrentWeaponLevel
    {
        get { return m_CurrentWeaponLevel as WeaponLevel_Laser; }
    }

    BulletLaser m_COLaser;
    protected override void Awake()
    {
        base.Awake();
        m_CurrentWeaponLevel = new WeaponLevel_Laser();
        m_fTotalEnergy = SaveGame.CollectedNumLaser;
        SetLevel(0);

        Stage.EventStartGame += EvStartGame;
        BonusLaser.EventLaserCollected += EvCollectedBonusLaser;
        PowerStation.EventLaserCollected += EvCollectedBonusLaser;

        Player.EventEndAnimFlyIntoStage += EvPlayerEndFlyingToStage;
        Player.EventPlayerDestroyed += EvPlayerDestroyed;

        DialogConsoleGamePanel.EventSloMotionEnabled += EvBtnSlowMotionEnabled;
        DialogSlomoPowerups.EventBtnResumePressed += EvBtnSlowMotionResumed;
        DialogConsoleGamePanel.EventBtnPausePressed += EvBtnPausePressed;
        DialogConsolePauseMenu.EventBtnResumePressed += EvBtnResumeFromPausePressed;
        DialogSlomoPowerups.EventBtnLaserPressed += EvBtnSlowMotionLaserPressed;
    }

    protected override void OnDestroy()
    {
        Stage.EventStartGame -= EvStartGame;
        BonusLaser.EventLaserCollected -= EvCollectedBonusLaser;
        PowerStation.EventLaserCollected -= EvCollectedBonusLaser;
        Player.EventEndAnimFlyIntoStage -= EvPlayerEndFlyingToStage;
        Player.EventPlayerDestroyed -= EvPlayerDestroyed;

        DialogConsoleGamePanel.EventSloMotionEnabled -= EvBtnSlowMotionEnabled;
        DialogSlomoPowerups.EventBtnResumePressed -= EvBtnSlowMotionResumed;
        DialogConsoleGamePanel.EventBtnPausePressed -= EvBtnPausePressed;
        DialogConsolePauseMenu.EventBtnResumePressed -= EvBtnResumeFromPausePressed;
        DialogSlomoPowerups.EventBtnLaserPressed -= EvBtnSlowMotionLaserPressed;

        GameInput.EventVirtualButtonReleased -= EvBtnSlowMotionLaserReleased;

        GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
        GameInput.EventVirtualButtonReleased -= GameInput_EventVirtualButtonReleased;

        base.OnDestroy();
    }

    /// <summary>
    /// Static and cleared every LateUpdate, so a pickup that topped up the pool this frame cannot
    /// also set off a full-pool burst in another instance's handler for the same event.
    /// </summary>
    private static bool justCollected = false;
    protected override void LateUpdate()
    {
        justCollected = false;

        // Example with a charge of 1 and a pool of 2, button held: Fire leaves pool 1 and current
        // 1. About 1 s later current drops to zero or below, another charge is added (the
        // overshoot carries over) and the pool falls to 0. About 1 s after that, HaveEnergy is
        // false and Stop runs.
        if (IsFiring)
        {
            m_fCurrentEnergy -= Time.deltaTime;
            if (m_fCurrentEnergy <= 0.0f)
            {
                if (HaveEnergy && m_bIsFiring)
                {
                    m_fCurrentEnergy += m_fDeltaEnergy;
                    m_fTotalEnergy = Mathf.Clamp(m_fTotalEnergy - m_fDeltaEnergy, 0, _MaxEnergy);
                    SaveGame.CollectedNumLaser = Mathf.RoundToInt(m_fTotalEnergy);
                    if (EventLaserReused != null)
                    {
                        EventLaserReused(this);
                    }
                }
                else
                {
                    Stop();
                }
            }
        }

        // Keeps the active beam following the weapon transform every frame.
        if (m_COLaser && m_COLaser.gameObject.activeSelf)
        {
            m_COLaser.Position = m_COTransform.position;
            m_COLaser.Rotation = m_COTransform.rotation;
        }

        DebugUpdate();
    }
    public override void Fire()
    {
        // A new charge starts only if the button isn't already held and either this is a free shot
        // or the pool has energy and no charge is burning.
        if (!Detonated && !m_bIsFiring && (m_bFreeShot || (HaveEnergy && m_fCurrentEnergy <= 0.0f)))
        {
            base.Fire();
            m_bIsFiring = true;

            m_COLaser.Position = m_COTransform.position;
            m_COLaser.Rotation = m_COTransform.rotation;
            m_COLaser.TurnOn();
            m_COLaser.Damage = m_CurrentWeaponLevel._Damage;
            m_fCurrentEnergy = m_fDeltaEnergy;
            if (!m_bFreeShot)
            {
                m_fTotalEnergy = Mathf.Clamp(m_fTotalEnergy - m_fDeltaEnergy, 0, _MaxEnergy);
                SaveGame.CollectedNumLaser = Mathf.RoundToInt(m_fTotalEnergy);
            }
            if (EventFireStarted != null)
            {
                EventFireStarted();
            }
            if (EventLaserStarted != null)
            {
                EventLaserStarted(this);
            }
        }
        else
        {
            // The button was pressed again while a released charge is still burning, so holding
            // resumes without taking a new charge.
            if (m_fCurrentEnergy > 0.0f)
            {
                m_bIsFiring = true;
            }
            else if(!m_bIsFiring && !HaveEnergy && SaveGame.HasUpgradedAnyPowerup)
            {
                // The empty sound plays only once the save records some powerup upgrade.
                TSingleton<SfxManager>.singleton.Play(_SfxNoMoreCharges);
            }
        }
    }

    /// <summary>
    /// base.SetLevel fills in the level indices and the blend factor. The prefab comes from the
    /// base level, while damage and max energy are blended between the current and next levels.
    /// Example: damage 10 to 20 at a blend of 0.25 gives 12.5. All indices must be valid for
    /// _WeaponLevels.
    /// </summary>
    public override void SetLevel(int level)
    {
        m_nMaxWeaponLevel = TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel(UpgradeManager.EShipEquipmentType.Laser);
        base.SetLevel(level);

        float fCoef = m_nCurrentWeaponUpgradeT;
        WeaponLevel_Laser coBaseLevel = _WeaponLevels[m_nBaseWeaponLevelIdx];
        SetBulletPrefab(coBaseLevel._Prefab);

        coBaseLevel = _WeaponLevels[m_nCurrentWeaponLevelIdx];
        WeaponLevel_Laser coNextLevel = _WeaponLevels[m_nNextWeaponLevelIdx];
        CurrentWeaponLevel._Damage = Mathf.Lerp(coBaseLevel._Damage, coNextLevel._Damage, fCoef);
        // The pool is not re-clamped here; later clamps use the new maximum.
        _MaxEnergy = CurrentWeaponLevel._MaxEnergy = Mathf.Lerp(coBaseLevel._MaxEnergy, coNextLevel._MaxEnergy, fCoef);

        InstantiateLaser();
    }

    protected override int GetMaxLevel()
    {
        return _WeaponLevels.Length;
    }

    /// <summary>
    /// Clears the burning charge, so whatever is left of it is lost.
    /// </summary>
    public void Stop()
    {
        m_bIsFiring = false;
        m_COLaser.TurnOff();
        m_fCurrentEnergy = 0.0f;
        if (EventFireStopped != null)
        {
            EventFireStopped();
        }
        if (EventLaserStopped != null)
        {
            EventLaserStopped(this);
        }
    }

    /// <summary>
    /// Remove then add keeps exactly one release subscription, however many presses arrive.
    /// </summary>
    void GameInput_EventVirtualButtonPressed(GameInput.EVirtualButton eButton, int nPlayerID)
    {
        if (!_Player.IsDestroyed && nPlayerID == _Player.RewiredPlayerID && eButton == GameInput.EVirtualButton.Laser && _Player.WeaponsEnabled)
        {
            Fire();
            OnFire();
            GameInput.EventVirtualButtonReleased -= GameInput_EventVirtualButtonReleased;
            GameInput.EventVirtualButtonReleased += GameInput_EventVirtualButtonReleased;
        }
    }

    void GameInput_EventVirtualButtonReleased(GameInput.EVirtualButton eButton, int nPlayerID)
    {
        if (nPlayerID == _Player.RewiredPlayerID && eButton == GameInput.EVirtualButton.Laser)
        {
            // Releasing only ends the hold; LateUpdate lets the current charge run out before
            // stopping.
            m_bIsFiring = false;
            GameInput.EventVirtualButtonReleased -= GameInput_EventVirtualButtonReleased;
        }
    }

    void EvPlayerEndFlyingToStage(Player pPlayer)
    {
        // Button input is taken only after the player has finished flying into the stage;
        // remove-before-add avoids duplicate handlers.
        GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
        GameInput.EventVirtualButtonPressed += GameInput_EventVirtualButtonPressed;
    }

    void EvPlayerDestroyed(Player pPlayer)
    {
        if (pPlayer == _Player)
        {
            GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
            GameInput.EventVirtualButtonReleased -= GameInput_EventVirtualButtonReleased;
            if (IsFiring)
            {
                Stop();
            }
        }
    }
    void EvBtnPausePressed()
    {
        // Only the press handler is removed, so a release during pause still ends the hold.
        GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
    }

    void EvBtnResumeFromPausePressed()
    {
        GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
        GameInput.EventVirtualButtonPressed += GameInput_EventVirtualButtonPressed;
    }

    void EvBtnSlowMotionEnabled()
    {
    }

    void EvBtnSlowMotionResumed()
    {
    }

    void EvBtnSlowMotionLaserPressed()
    {
        // Only the instance whose player id matches GameInput.siriRewiredPlayerId reacts to the
        // slow-motion laser button.
        if (!_Player.IsDestroyed && _Player.RewiredPlayerID == GameInput.siriRewiredPlayerId)
        {
            if (!IsFiring)
            {
                Fire();
                OnFire();
            }

            GameInput.EventVirtualButtonReleased -= EvBtnSlowMotionLaserReleased;
            GameInput.EventVirtualButtonReleased += EvBtnSlowMotionLaserReleased;
        }
    }

    private void EvBtnSlowMotionLaserReleased(GameInput.EVirtualButton eButton, int nPlayerID)
    {
        // eButton and nPlayerID are not checked, so any virtual button release ends this hold.
        if (_Player.RewiredPlayerID == GameInput.siriRewiredPlayerId)
        {
            GameInput.EventVirtualButtonReleased -= EvBtnSlowMotionLaserReleased;
            m_bIsFiring = false;
        }
    }

    void EvStartGame()
    {
        // Reloads the shared pool from the save and rebuilds the beam at each game start.
        m_fTotalEnergy = SaveGame.CollectedNumLaser;
        InstantiateLaser();
    }
    override protected void EvGameCompleted()
    {
        GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
        GameInput.EventVirtualButtonReleased -= GameInput_EventVirtualButtonReleased;

        if (IsFiring)
        {
            Stop();
        }
    }
    override protected void EvGameOver()
    {
        if (IsFiring)
        {
            Stop();
        }
    }

    void EvCollectedBonusLaser(BonusLaser coLaser)
    {
        // Adapts the BonusLaser event to the shared parameterless handler that PowerStation calls
        // directly.
        EvCollectedBonusLaser();
    }
    void EvCollectedBonusLaser()
    {
        if (_Player.PlayerID == 0)
        {
            justCollected = false;
        }
        // Pickups do anything only when the singleton player has the laser equipped.
        if (Player.singleton.EquippedLaser())
        {
            if (energyPercent < 1.0f)
            {
                if (_Player.PlayerID == 0)
                {
                    // Only player 0 adds the charge, because the pool is shared and every instance
                    // receives the same event.
                    m_fTotalEnergy = Mathf.Clamp(m_fTotalEnergy + m_fDeltaEnergy, 0, _MaxEnergy);
                }
                justCollected = true;
            }
            else
            {
                if (!justCollected && !_Player.IsDestroyed)
                {
                    if (IsFiring)
                    {
                        // At a full pool, a pickup extends the burning charge by one second.
                        m_fCurrentEnergy += 1;
                    }
                    else
                    {
                        // Fire takes a charge, clearing the hold lets it burn for one charge, and
                        // the pool is then set back to max, so the burst is free. Example: max 3
                        // goes 3 to 2 to 3.
                        Fire();
                        m_bIsFiring = false;
                        m_fTotalEnergy = _MaxEnergy;
                        SaveGame.CollectedNumLaser = Mathf.RoundToInt(m_fTotalEnergy);
                    }
                }
            }
            SaveGame.CollectedNumLaser = Mathf.RoundToInt(m_fTotalEnergy);
        }
    }

    void InstantiateLaser()
    {
        // Any previous beam object is destroyed before a new one is instantiated from
        // m_coBulletPrefab.
        if(m_COLaser != m_coBulletPrefab)
        {
            if(m_COLaser != null)
            {
                Destroy(m_COLaser.gameObject);
            }
            m_COLaser = Instantiate(m_coBulletPrefab, Vector3.zero, Quaternion.identity) as BulletLaser;
        }

        if (m_COLaser)
        {
            m_COLaser.projectedByPlayer = IsPlayerWeapon;
            m_COLaser.transform.rotation = m_COTransform.rotation;
            m_COLaser.Damage = m_CurrentWeaponLevel._Damage;
            // Kept inactive until TurnOn; LateUpdate moves it only while it is active.
            m_COLaser.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fires one charge without a hold and without taking anything from the pool, even when the
    /// pool is empty. If the button is already held, Fire takes its other branch.
    /// </summary>
    public void FireOnce()
    {
        m_bFreeShot = true;
        Fire();
        OnFire();
        m_bIsFiring = false;
        m_bFreeShot = false;
    }

    void DebugUpdate()
    {

    }

    /// <summary>
    /// Spaces keys evenly at i/n, so the last key sits at (n-1)/n rather than 1. Example: n=4 gives
    /// times 0, 0.25, 0.5 and 0.75.
    /// </summary>
    [ContextMenu("Build Upgrade Probability Curve")]
    void BuildUpgrProbCurve()
    {
        if (_UpgradeProbability != null && _UpgradeProbability.Length > 0)
        {
            float t = 1.0f / _UpgradeProbability.Length;
            _UpgradeProbabilityCurve.keys = new Keyframe[0];
            for (int i = 0; i < _UpgradeProbability.Length; i++)
            {
                _UpgradeProbabilityCurve.AddKey(t * i, _UpgradeProbability[i]);
            }
        }
    }
}
