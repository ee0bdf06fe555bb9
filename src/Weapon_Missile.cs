/*
 * Fires homing missiles from the player ship at an angle to the aim direction, either alternating
 * left and right on each shot or firing both sides at once. SetLevel picks the normal or the
 * mini-missile prefab and blends damage, fire rate, speeds and turn rates from the level table
 * into the current level. FireMissile then copies those values onto each missile it spawns.
 * TargetFound reports whether any enemy can currently be locked.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class Weapon_Missile : WeaponPlayer
{
    [Serializable]
    public class WeaponLevel_Missile : WeaponLevel
    {
        public float _FireRate;
        public float _StartSpeed;
        public float _EndSpeed;
        public Bullet _MiniMissilePrefab;
        public float _MiniMissileFireRateMultiplier;
        public float _AngularSpeedDelta = 2.0f;
        public float _AngularSpeedMax = 9.0f;
        public float _FireAngle = 45.0f;
    }

    public WeaponLevel_Missile[] _WeaponLevels;
    /// <summary>
    /// Flipped after every single-sided shot so that the sides alternate.
    /// </summary>
    private bool m_bLeftSide;
    /// <summary>
    /// Set by SetLevel; when true, each Fire launches a pair of missiles.
    /// </summary>
    private bool m_bBothSides;

    private bool m_bUseMiniMissiles;

    /// <summary>
    /// The setter only stores the flag. FireMissile reads it at once, but the prefab, fire rate and
    /// both-sides mode change only on the next SetLevel. The missile is configured only when
    /// CreateBullet's result casts to the type that matches the flag.
    /// </summary>
    public bool UseMiniMissiles
    {
        get
        {
            return m_bUseMiniMissiles;
        }
        set
        {
            m_bUseMiniMissiles = value;
        }
    }

    private WeaponLevel_Missile CurrentWeaponLevel
    {
        get { return m_CurrentWeaponLevel as WeaponLevel_Missile; }
    }

    protected override void Awake()
    {
        base.Awake();
        m_bUseMiniMissiles = false;
        // Keeps an existing level holder; SetLevel also creates one if it is still missing.
        if(m_CurrentWeaponLevel == null)
        {
            m_CurrentWeaponLevel = new WeaponLevel_Missile();
        }
    }

    /// <summary>
    /// Aim uses the weapon's own rotation, or a fixed 180° yaw when InheritRotation is off, and
    /// each missile is turned by ±_FireAngle around Y. With 45, single-sided shots go -45, +45, -45
    /// and so on, while both-sided shots send one each way.
    /// </summary>
    public override void Fire()
    {
        base.Fire();

        if (!Detonated)
        {
            float fFireAngle = CurrentWeaponLevel._FireAngle;
            Quaternion qCurrentFire = m_COTransform.rotation;

            if (!InheritRotation)
            {
                qCurrentFire = Quaternion.Euler(0, 180, 0);
            }

            if (m_bBothSides)
            {
                FireMissile(Quaternion.Euler(0, -fFireAngle, 0) * qCurrentFire);
                FireMissile(Quaternion.Euler(0, fFireAngle, 0) * qCurrentFire);
            }
            else
            {
                if (m_bLeftSide)
                {
                    FireMissile(Quaternion.Euler(0, -fFireAngle, 0) * qCurrentFire);
                }
                else
                {
                    FireMissile(Quaternion.Euler(0, fFireAngle, 0) * qCurrentFire);
                }
                m_bLeftSide = !m_bLeftSide;
            }
        }
    }

    /// <summary>
    /// Copies speeds and turn rates onto the new missile; if the cast fails, the missile keeps its
    /// prefab values.
    /// </summary>
    void FireMissile(Quaternion qRotation)
    {
        if(m_bUseMiniMissiles)
        {
            BulletMissileCluster coMissile = CreateBullet(m_COTransform.position, qRotation * Vector3.forward, CurrentWeaponLevel._StartSpeed) as BulletMissileCluster;
            if(coMissile != null)
            {
                coMissile.startSpeed = CurrentWeaponLevel._StartSpeed;
                coMissile.endSpeed = CurrentWeaponLevel._EndSpeed;
                coMissile.deltaDRot = coMissile.returnDRot = CurrentWeaponLevel._AngularSpeedDelta;
                coMissile.maxDRot = CurrentWeaponLevel._AngularSpeedMax;
            }
        }
        else
        {
            BulletMissile coMissile = CreateBullet(m_COTransform.position, qRotation * Vector3.forward, CurrentWeaponLevel._StartSpeed) as BulletMissile;
            if (coMissile != null)
            {
                coMissile.startSpeed = CurrentWeaponLevel._StartSpeed;
                coMissile.endSpeed = CurrentWeaponLevel._EndSpeed;
                coMissile.deltaDRot = coMissile.returnDRot = CurrentWeaponLevel._AngularSpeedDelta;
                coMissile.maxDRot = CurrentWeaponLevel._AngularSpeedMax;
            }
        }
        
    }

    /// <summary>
    /// Stops at the first enemy that is visible, lockable by missiles and has an active collider
    /// transform; an empty list gives false.
    /// </summary>
    protected override bool TargetFound()
    {
        bool bFound = false;
        List<Enemy> coEnemyUnits = Stage.singleton.GetEnemyUnitsList();
        foreach (Enemy coEnemy in coEnemyUnits)
        {
            if (coEnemy != null && coEnemy.isVisible && coEnemy.lockByMissiles && coEnemy.colliderTransform && coEnemy.colliderTransform.gameObject.activeInHierarchy)
            {
                bFound = true;
                break;
            }
        }
        return bFound;
    }

    public override void SetLevel(int level)
    {
        if (_WeaponLevels.Length > 0)
        {
            // Above level 30, or with mini missiles, two missiles fire per shot, so each one does
            // half damage: 12 becomes 6.
            m_bBothSides = (level > 30 || m_bUseMiniMissiles);
            float fDamageMultiplicator = m_bBothSides ? 0.5f : 1.0f;

            m_nMaxWeaponLevel = TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel(UpgradeManager.EShipEquipmentType.Missile);
            base.SetLevel(level);

            float fCoef = m_nCurrentWeaponUpgradeT;
            WeaponLevel_Missile coBaseLevel = _WeaponLevels[m_nBaseWeaponLevelIdx];
            if(m_bUseMiniMissiles)
            {
                SetBulletPrefab(coBaseLevel._MiniMissilePrefab);
            }
            else
            {
                SetBulletPrefab(coBaseLevel._Prefab);
            }
            coBaseLevel = _WeaponLevels[m_nCurrentWeaponLevelIdx];

            WeaponLevel_Missile coNextLevel = _WeaponLevels[m_nNextWeaponLevelIdx];

            if(m_CurrentWeaponLevel == null)
            {
                m_CurrentWeaponLevel = new WeaponLevel_Missile();
            }

            CurrentWeaponLevel._Damage = Mathf.Lerp(coBaseLevel._Damage, coNextLevel._Damage, fCoef) * fDamageMultiplicator;
            // Fire rate also takes the card modifier and, for mini missiles, the blended
            // multiplier: a rate of 2 with modifier 1.5 and multiplier 0.5 gives 1.5.
            CurrentWeaponLevel._FireRate = Mathf.Lerp(coBaseLevel._FireRate, coNextLevel._FireRate, fCoef) * TSingleton<CardsManager>.singleton.MissileExtraFirerateModificator;
            if(m_bUseMiniMissiles)
            {
                CurrentWeaponLevel._FireRate *= Mathf.Lerp(coBaseLevel._MiniMissileFireRateMultiplier, coNextLevel._MiniMissileFireRateMultiplier, fCoef);
            }
            CurrentWeaponLevel._StartSpeed = Mathf.Lerp(coBaseLevel._StartSpeed, coNextLevel._StartSpeed, fCoef);
            CurrentWeaponLevel._EndSpeed = Mathf.Lerp(coBaseLevel._EndSpeed, coNextLevel._EndSpeed, fCoef);
            CurrentWeaponLevel._AngularSpeedDelta = Mathf.Lerp(coBaseLevel._AngularSpeedDelta, coNextLevel._AngularSpeedDelta, fCoef);
            CurrentWeaponLevel._AngularSpeedMax = Mathf.Lerp(coBaseLevel._AngularSpeedMax, coNextLevel._AngularSpeedMax, fCoef);
            // The fire angle is not blended; it is taken from the current entry.
            CurrentWeaponLevel._FireAngle = coBaseLevel._FireAngle;

            // Copies the final rate into m_fFireRate.
            m_fFireRate = CurrentWeaponLevel._FireRate;
        }
    }

    protected override int GetMaxLevel()
    {
        return _WeaponLevels.Length;
    }
}
