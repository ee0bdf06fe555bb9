using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Damages players hit by laser particles. Each LateUpdate, particles within _TargetRadius of a
/// target are killed and their damage is summed into one TakeDamage call per target. While a
/// BulletWave exists, particles near it are cleared instead.
/// </summary>
public class ParticleLaser : MonoBehaviour
{
    public class LaserTarget
    {
        public Player _Player;
        public Transform _Transform;
        public float _FrameDamage;
        public Vector3 _LastHitPosition;
    }
    public float _DamagePerParticle;
    public float _TargetRadius;
    public int _HitFxIndex = -1;

    public float _LifetimeLandscape = 2.0f;
    public float _LifetimePortrait = 2.0f;

    List<BulletWave> m_MegaBombList = new List<BulletWave>();

    public bool LaserEnabled
    {
        get { return m_bLaserEnabled; }
        set
        {
            // After Detonate, the emission state can no longer be changed.
            if (!m_bDetondated)
            {
                m_bLaserEnabled = value;
                ParticleSystem.EmissionModule emod = _LaserEmitter.emission;
                emod.enabled = m_bLaserEnabled;
                if (_GlowEmitter != null)
                {
                    emod = _GlowEmitter.emission;
                    emod.enabled = m_bLaserEnabled;
                }
                foreach (ParticleSystem em in _StartingEmitters)
                {
                    emod = em.emission;
                    emod.enabled = m_bLaserEnabled;
                }
            }
        }
    }

    private void EvPlayerFriendChanged(bool alive)
    {
    }

    // holds all reference to targets needed to fire on.
    List<LaserTarget> m_Targets = new List<LaserTarget>();
    /// <summary>
    /// Targets exist only while the component is enabled. Each enable rebuilds the list from
    /// Player._Players, and each disable empties it, including the disable in Start and the one on
    /// trigger exit.
    /// </summary>
    private void OnEnable()
    {
        foreach (Player player in Player._Players)
        {
            InitTargetPlayer(player);
        }
    }

    private void OnDisable()
    {
        if (m_Targets != null)
        {
            for (int i = 0; i < m_Targets.Count; ++i)
            {
                m_Targets[i] = null;
            }
            m_Targets.Clear();
        }
    }

    void Start()
    {
        RegisterEvents();

        // grab the particle emitter from the gameobject
        m_Shuriken = GetComponent<ParticleSystem>();
        // public the transform for later use
        m_CoTransform = transform;
        // calculate the radius as a squared number
        m_fSqrRadius = _TargetRadius * _TargetRadius;
        // store the emitters property for use in doing local to world space
        // transformations
        m_UseWorldSpace = m_Shuriken.simulationSpace ==
                          ParticleSystemSimulationSpace.World;

        // Starts disabled; OnTriggerStay enables it again while something stays inside the
        // trigger.
        enabled = false;

        // Lifetime is chosen once here, so a later change of orientation does not update it.
        float tempLifetime = GameSettings.LandscapeMode ?
                             _LifetimeLandscape :
                             _LifetimePortrait;
        if (_LaserEmitter != null)
        {
            _LaserEmitter.startLifetime = tempLifetime;
        }
        if (_GlowEmitter != null)
        {
            _GlowEmitter.startLifetime = tempLifetime;
        }
    }

    void OnDestroy()
    {
        UnregisterEvents();
    }

    void InitTargetPlayer(Player coPlayer)
    {
        // grab target and prepare storage
        if (coPlayer != null && !coPlayer.IsDestroyed)
        {
            LaserTarget tempTarget = new LaserTarget();
            tempTarget._Player = coPlayer;
            tempTarget._Transform = coPlayer.transform;
            tempTarget._FrameDamage = 0.0f;
            m_Targets.Add(tempTarget);
        }
    }

    public ParticleSystem _LaserEmitter;

    public ParticleSystem _GlowEmitter;

    public ParticleSystem[] _StartingEmitters;

    // holds the particle emitter
    ParticleSystem m_Shuriken;
    // holds the transform so we dont have to fetch it every frame
    Transform m_CoTransform;
    // holds the particle info so i dont have to allocate or deallocate
    // memory every frame
    ParticleSystem.Particle[] m_Particles;
    // holds the radius as a squared size
    float m_fSqrRadius;
    // holds the toal damage done per frame wo avoid a player spuring multiple
    // events when one particle should kill the player
    float m_fFrameDamage;
    // tiny flag to allow me not to assign the particles each frame
    bool m_AssignParticles;
    // holds the simulation space
    bool m_UseWorldSpace;

    bool m_bLaserEnabled;

    bool m_bDetondated;

    private void InitializeIfNeeded()
    {
        // fetch the particle emitter if it doesnt exist
        if (m_Shuriken == null && !m_bDetondated)
        {
            m_Shuriken = GetComponent<ParticleSystem>();
        }

        // resize particle store if needed
        if (m_Particles == null ||
            m_Particles.Length < m_Shuriken.maxParticles)
        {
            // After Detonate, the particle buffer is no longer resized.
            if (!m_bDetondated)
            {
                m_Particles = new ParticleSystem.Particle[m_Shuriken.maxParticles];
            }
        }
    }

    void LateUpdate()
    {
        if (m_Targets.Count == 0)
        {
            return;
        }

        // Reset every frame so only this frame's hits are sent as damage.
        foreach (LaserTarget tr in m_Targets)
        {
            tr._FrameDamage = 0.0f;
        }

        InitializeIfNeeded();
        // Number of live particles returned by GetParticles. Only that many entries of m_Particles
        // are valid.
        int failsafe = 0;

        // even though we dont want to fire on stuff if the object is not
        // active use LateUpdate instead of Update to make sure the
        // particles are really gone. Update can cause 1 frame where the
        // particles are visble but the LateUpdate wont fire since the go
        // is inactive
        if (m_Shuriken != null)
        {
            // get particles
            failsafe = m_Shuriken.GetParticles(m_Particles);
        }

        m_AssignParticles = false;
        // While any BulletWave exists, particles inside its BulletKillRadius are cleared and no
        // player damage is dealt this frame.
        if (m_MegaBombList.Count > 0)
        {
            if (m_UseWorldSpace)
            {
                for (int i = 0; i < failsafe; i++)
                {
                    for (int j = 0; j < m_MegaBombList.Count; j++)
                    {
                        if (Vector3.Magnitude(m_Particles[i].position -
                                              m_MegaBombList[j].transform.position) <
                            m_MegaBombList[j].BulletKillRadius)
                        {
                            m_Particles[i].remainingLifetime = 0;
                            // and assign them back to the particle system
                            m_AssignParticles = true;
                            if (_HitFxIndex > -1)
                            {
                                FXManager.singleton.HitFX(_HitFxIndex,
                                                          m_Particles[i].position);
                            }
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < failsafe; i++)
                {
                    for (int j = 0; j < m_MegaBombList.Count; j++)
                    {
                        // Local-space particle positions are converted to world space before
                        // comparing them with the wave position.
                        if (Vector3.Magnitude(m_CoTransform.TransformPoint(m_Particles[i].position) -
                                              m_MegaBombList[j].transform.position) <
                            m_MegaBombList[j].BulletKillRadius)
                        {
                            m_Particles[i].remainingLifetime = 0;
                            // and assign them back to the particle system
                            m_AssignParticles = true;
                            if (_HitFxIndex > -1)
                            {
                                FXManager.singleton.HitFX(_HitFxIndex,
                                                          m_CoTransform.TransformPoint(m_Particles[i].position));
                            }
                        }
                    }
                }
            }
        }
        // go through all the remaining particles
        else if (m_UseWorldSpace)
        {
            for (int i = 0; i < failsafe; i++)
            {
                // A particle is checked against every target, so one inside two targets' radii
                // damages both.
                foreach (LaserTarget tr in m_Targets)
                {
                    if (tr._Player != null && !tr._Player.IsDestroyed &&
                        Vector3.SqrMagnitude(m_Particles[i].position -
                                             tr._Transform.position) < m_fSqrRadius)
                    {
                        // when a particle hits the target destroy it
                        m_Particles[i].remainingLifetime = 0;
                        // add the damage this particle does to the total damage
                        // this frame
                        tr._FrameDamage += _DamagePerParticle;
                        tr._LastHitPosition = m_Particles[i].position;
                        // and assign them back to the particle system
                        m_AssignParticles = true;
                        if (_HitFxIndex > -1)
                        {
                            FXManager.singleton.HitFX(_HitFxIndex,
                                                      m_Particles[i].position);
                        }
                    }
                }
            }
        }
        else
        {
            // if we are in local space then we need to convert the variables
            // back to world space. Ideally we would need to do a world to local
            // conversion for every comparison since positions vary i use a
            // local bufffer variable to hold the position
            for (int i = 0; i < failsafe; i++)
            {
                foreach (LaserTarget tr in m_Targets)
                {
                    if (tr._Player != null &&
                        Vector3.SqrMagnitude(m_CoTransform.TransformPoint(m_Particles[i].position) -
                                             tr._Transform.position) < m_fSqrRadius)
                    {
                        m_Particles[i].remainingLifetime = 0;
                        tr._FrameDamage += _DamagePerParticle;
                        tr._LastHitPosition = m_CoTransform.TransformPoint(m_Particles[i].position);
                        m_AssignParticles = true;
                        if (_HitFxIndex > -1)
                        {
                            FXManager.singleton.HitFX(_HitFxIndex,
                                                      m_CoTransform.TransformPoint(m_Particles[i].position));
                        }
                    }
                }
            }
        }
        // if sometihng was changed then move the particles back into the
        // emitter
        if (m_AssignParticles)
        {
            // Writes back only the valid particles; those with zero remaining lifetime are removed
            // by the system.
            m_Shuriken.SetParticles(m_Particles, failsafe);
            {
                bool bDisable = true;
                // send a damage event to the targets
                foreach (LaserTarget tr in m_Targets)
                {
                    // Every target with a shield above zero gets a TakeDamage call, even one not
                    // hit this frame (its damage is then 0).
                    if (tr._Player != null && tr._Player.Shield > 0)
                    {
                        bDisable = false;
                        tr._Player.TakeDamage(tr._FrameDamage,
                                              tr._LastHitPosition,
                                              0.0f, false, false);
                    }
                }
                if (bDisable)
                {
                    // Disabling also empties the target list through OnDisable.
                    enabled = false;
                }
            }
        }
    }

    public void Detonate()
    {
        // Freezes LaserEnabled and stops the particle system and buffer from being fetched again.
        m_bDetondated = true;
    }

    private void OnTriggerStay(Collider other)
    {
        enabled = true;
    }

    private void OnTriggerExit(Collider other)
    {
        enabled = false;
    }

    private void EvBulletWaveCreated(BulletWave wave)
    {
        m_MegaBombList.Add(wave);
    }

    private void EvBulletWaveDestroyed(BulletWave wave)
    {
        m_MegaBombList.Remove(wave);
    }

    void EvPlayerDestroyed(Player player)
    {
        for (int i = 0; i < m_Targets.Count; i++)
        {
            if (m_Targets[i] != null && m_Targets[i]._Player == player)
            {
            }
        }
    }

    void RegisterEvents()
    {
        BulletWave.EventBulletWaveCreated += EvBulletWaveCreated;
        BulletWave.EventBulletWaveDestroyed += EvBulletWaveDestroyed;
        Player.EventPlayerDestroyed += EvPlayerDestroyed;
        PlayerFriend.EventPlayerFriendStateChanged += EvPlayerFriendChanged;
    }

    void UnregisterEvents()
    {
        BulletWave.EventBulletWaveCreated -= EvBulletWaveCreated;
        BulletWave.EventBulletWaveDestroyed -= EvBulletWaveDestroyed;
        Player.EventPlayerDestroyed -= EvPlayerDestroyed;
        PlayerFriend.EventPlayerFriendStateChanged -= EvPlayerFriendChanged;
    }
}
