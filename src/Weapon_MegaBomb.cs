/*
 * Fires the area megabomb from a count of stored charges kept in SaveGame.CollectedNumMegaBomb;
 * each shot spawns a new BulletWave at the player, set up from the level stats that SetLevel
 * blends. Shots are requested by the virtual Megabomb button, the slow-motion dialog, pickups at
 * full capacity, and the public FireMegaBomb and FireFreeMegaBomb, and all of them pass through
 * EvBtnMegaBombPressed. The press handler is attached when the player finishes flying into the
 * stage or play resumes, and detached on pause, destruction, game over and completion.
 * DetonateEMPBomb spawns a separate zero-damage wave whose size follows a charge value.
 */
using System;
using UnityEngine;

public class Weapon_MegaBomb : WeaponPlayer
{
    [Serializable]
    public class WeaponLevel_MegaBomb : WeaponLevel
    {
        public float _Range;
        public float _Speed;
    }
    public WeaponLevel_MegaBomb[] _WeaponLevels;

    public GameObject _SfxNoMoreCharges;
    public Bullet _EMPMegabombBullet;

    public GamepadVibrations _Vibrations;

    /// <summary>
    /// Raised after each shot with the number of charges left.
    /// </summary>
    public static event System.Action<int> EventMegaBombActivated;

    public WeaponLevel_MegaBomb CurrentWeaponLevel
    {
        get { return m_CurrentWeaponLevel as WeaponLevel_MegaBomb; }
    }
    protected override void Awake()
    {
        base.Awake();
        m_CurrentWeaponLevel = new WeaponLevel_MegaBomb();
        BonusMegaBomb.EventMegaBombCollected += EvMegaBombCollected;
        MegaBombDetonator.EventDetonateMegabomb += EvDetonateMegabomb;

        Player.EventEndAnimFlyIntoStage += EvPlayerEndFlyingToStage;
        Player.EventPlayerDestroyed += EvPlayerDestroyed;

        DialogConsoleGamePanel.EventSloMotionEnabled += EvBtnSlowMotionEnabled;
        DialogSlomoPowerups.EventBtnResumePressed += EvBtnSlowMotionResumed;
        DialogConsoleGamePanel.EventBtnPausePressed += EvBtnPausePressed;
        DialogConsolePauseMenu.EventBtnResumePressed += EvBtnResumeFromPausePressed;
        DialogSlomoPowerups.EventBtnMegaBombPressed += EvBtnSlowMotionMegabombPressed;
    }

    protected override void OnDestroy()
    {
        BonusMegaBomb.EventMegaBombCollected -= EvMegaBombCollected;
        MegaBombDetonator.EventDetonateMegabomb -= EvDetonateMegabomb;

        Player.EventEndAnimFlyIntoStage -= EvPlayerEndFlyingToStage;
        Player.EventPlayerDestroyed -= EvPlayerDestroyed;

        DialogConsoleGamePanel.EventSloMotionEnabled -= EvBtnSlowMotionEnabled;
        DialogSlomoPowerups.EventBtnResumePressed -= EvBtnSlowMotionResumed;
        DialogConsoleGamePanel.EventBtnPausePressed -= EvBtnPausePressed;
        DialogConsolePauseMenu.EventBtnResumePressed -= EvBtnResumeFromPausePressed;
        DialogSlomoPowerups.EventBtnMegaBombPressed -= EvBtnSlowMotionMegabombPressed;

        GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;

        base.OnDestroy();
    }

    /// <summary>
    /// Shared by all instances and cleared every LateUpdate. It marks that a pickup in this frame
    /// was stored as a charge, so other instances do not also detonate for it.
    /// </summary>
    private static bool justCollected = false;
    protected override void LateUpdate()
    {
        justCollected = false;
    }

    /// <summary>
    /// Does nothing when no levels are configured. Range and speed are blended the same way as
    /// damage: range 4 and 8 at a blend of 0.5 gives 6.
    /// </summary>
    public override void SetLevel(int level)
    {
        if (_WeaponLevels.Length > 0)
        {
            m_nMaxWeaponLevel = TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel(UpgradeManager.EShipEquipmentType.MegaBomb);
            base.SetLevel(level);

            float fCoef = m_nCurrentWeaponUpgradeT;
            WeaponLevel_MegaBomb coBaseLevel = _WeaponLevels[m_nBaseWeaponLevelIdx];
            SetBulletPrefab(coBaseLevel._Prefab);

            coBaseLevel = _WeaponLevels[m_nCurrentWeaponLevelIdx];
            WeaponLevel_MegaBomb coNextLevel = _WeaponLevels[m_nNextWeaponLevelIdx];
            CurrentWeaponLevel._Damage = Mathf.Lerp(coBaseLevel._Damage, coNextLevel._Damage, fCoef);
            CurrentWeaponLevel._Range = Mathf.Lerp(coBaseLevel._Range, coNextLevel._Range, fCoef);
            CurrentWeaponLevel._Speed = Mathf.Lerp(coBaseLevel._Speed, coNextLevel._Speed, fCoef);
        }
    }

    protected override int GetMaxLevel()
    {
        return _WeaponLevels.Length;
    }

    override protected void EvGameCompleted()
    {
        // Detaches both press sources so no bomb can fire after the game ends, then lets the base
        // class finish.
        DialogSlomoPowerups.EventBtnMegaBombPressed -= EvBtnSlowMotionMegabombPressed;
        GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
        base.EvGameCompleted();
    }

    override protected void EvGameOver()
    {
        DialogSlomoPowerups.EventBtnMegaBombPressed -= EvBtnSlowMotionMegabombPressed;
        GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
        base.EvGameOver();
    }

    /// <summary>
    /// Below the cap set in GlobalGameData, only player 0's instance stores the charge. At the cap,
    /// the pickup detonates a bomb at once, and the increment that follows cancels the decrement in
    /// EvBtnMegaBombPressed. With a cap of 3, the count goes 3, 2, 3, and EventMegaBombActivated
    /// reports 2.
    /// </summary>
    void EvMegaBombCollected(BonusMegaBomb coMegaBomb)
    {
        if (_Player.PlayerID == 0)
        {
            justCollected = false;
        }
        if (SaveGame.CollectedNumMegaBomb < TSingleton<GlobalGameData>.singleton._MaxNumCollectedMegaBomb)
        {
            if (_Player.PlayerID == 0)
            {
                justCollected = true;
                SaveGame.CollectedNumMegaBomb++;
            }
        }
        else
        {
            if (!justCollected && !_Player.IsDestroyed)
            {
                EvBtnMegaBombPressed();
                SaveGame.CollectedNumMegaBomb++;
            }
        }
    }

    bool m_bFreeFire = false;
    public void FireFreeMegaBomb(Player player)
    {
        // The flag is set only around this call, so the shot costs no charge.
        m_bFreeFire = true;
        EvBtnMegaBombPressed();
        m_bFreeFire = false;
    }

    public void FireMegaBomb(Player player)
    {
        EvBtnMegaBombPressed();
    }

    /// <summary>
    /// A free shot or a stored charge fires; otherwise the no-charges sound plays. Each shot
    /// creates a new wave object, placed at the player and given the blended speed, damage and
    /// range.
    /// </summary>
    void EvBtnMegaBombPressed()
    {
        if (m_bFreeFire || SaveGame.CollectedNumMegaBomb > 0)
        {
            Fire();
            OnFire();
            if(!m_bFreeFire)
            {
                SaveGame.CollectedNumMegaBomb--;
            }
            BulletWave coBullet = GameObject.Instantiate(m_coBulletPrefab.gameObject).GetComponent<BulletWave>();
            coBullet.GrowthSpeed = CurrentWeaponLevel._Speed;
            coBullet.transform.position = _Player.Position;
            coBullet.ActivateBullet();
            coBullet.Damage = CurrentWeaponLevel._Damage;
            coBullet.Range = CurrentWeaponLevel._Range;
            _Vibrations.Vibrate();
            if (EventMegaBombActivated != null)
            {
                EventMegaBombActivated(SaveGame.CollectedNumMegaBomb);
            }
        }
        else if(SaveGame.CollectedNumMegaBomb <= 0)
        {
            TSingleton<SfxManager>.singleton.Play(_SfxNoMoreCharges);
        }
    }

    /// <summary>
    /// Only the owning player's weapon reacts, and stored charges are left untouched. The wave
    /// scales with charge: 0.5 gives a growth speed of 5 and a range of 2.5, with no damage.
    /// </summary>
    public void DetonateEMPBomb(Player player, float charge)
    {
        if (_Player == player)
        {
            Fire();
            OnFire();
            BulletWave coBullet = GameObject.Instantiate(_EMPMegabombBullet.gameObject).GetComponent<BulletWave>();
            coBullet.GrowthSpeed = charge * 10;
            coBullet.transform.position = _Player.Position;
            coBullet.ActivateBullet();
            coBullet.Damage = 0;
            coBullet.Range = charge * 5;
        }
    }

    void EvBtnSlowMotionMegabombPressed()
    {
        // Only the player whose Rewired id equals GameInput.siriRewiredPlayerId fires from the
        // slow-motion dialog.
        if (!_Player.IsDestroyed && _Player.RewiredPlayerID == GameInput.siriRewiredPlayerId)
        {
            EvBtnMegaBombPressed();
        }
    }

    void GameInput_EventVirtualButtonPressed(GameInput.EVirtualButton eButton, int nPlayerID)
    {
        if (!_Player.IsDestroyed && nPlayerID == _Player.RewiredPlayerID && eButton == GameInput.EVirtualButton.Megabomb && _Player.WeaponsEnabled)
        {
            EvBtnMegaBombPressed();
        }
    }

    void EvPlayerEndFlyingToStage(Player pPlayer)
    {
        // Removing before adding keeps a single press subscription.
        GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
        GameInput.EventVirtualButtonPressed += GameInput_EventVirtualButtonPressed;
    }

    void EvPlayerDestroyed(Player pPlayer)
    {
        if (pPlayer == _Player)
        {
            GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;
        }
    }

    void EvBtnPausePressed()
    {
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

    void EvDetonateMegabomb()
    {

    }

    void DebugUpdate()
    {

    }
}
