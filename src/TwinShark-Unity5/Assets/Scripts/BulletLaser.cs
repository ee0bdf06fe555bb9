/// <summary>
/// BULLET LASER
/// Handles the destruction of enemies and destructables when they collide
/// with the laser beam
/// </summary>
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Beam that tracks enemies touching its triggers and damages them every physics step. It is exempt
/// from megabomb and off-view destruction, and is driven by TurnOn and TurnOff with animations.
/// </summary>
public class BulletLaser : Bullet {

    public float volume;

    public ParticleSystem[] emitters;

    public static event Action<BulletLaser> EventLaserActivated;
    public static event Action<BulletLaser> EventLaserDeactivated;

    SfxStage m_sfxBeam;

    /// <summary>
    /// Reset by TurnOn. It counts enemies destroyed right after one of this laser's damage ticks.
    /// </summary>
    int m_nNumKilledEnemies;
    public int NumKilledEnemies {
        get { return m_nNumKilledEnemies; }
    }

    /// <summary>
    /// Maps each enemy to its colliders currently inside the beam. An enemy stays a target while at
    /// least one collider remains, and each key holds one EventEnemyDestroyed subscription.
    /// </summary>
    Dictionary<Enemy, List<Collider>> m_vHitEnemies = new Dictionary<Enemy, List<Collider>>();

    protected sealed override void Awake() {
        base.Awake();

        m_sfxBeam = gameObject.GetComponent<SfxStage>();
        // Set in Awake so the flags are in place before the first UpdateBullet.
        m_bDestroyByMegabomb = false;
        m_bDestroyOutsideView = false;
    }

    protected sealed override void Start() {
        base.Start();

        // Turn off the emitters
        for (int i = 0; i < emitters.Length; i++) {
            ParticleSystem.EmissionModule module = emitters[i].emission;
            module.enabled = false;
        }

        // Multiplied once in Start by the card modifier.
        Damage *= TSingleton<CardsManager>.singleton.LaserForceModificator;
    }


    protected sealed override void OnDestroy() {
        base.OnDestroy();

        // Clear enemies
        Dictionary<Enemy, List<Collider>>.Enumerator e = m_vHitEnemies.GetEnumerator();
        while (e.MoveNext()) {
            Enemy enemy = e.Current.Key;
            if (enemy) {
                enemy.EventEnemyDestroyed -= EvEnemyDestroyed;
            }
        }
        m_vHitEnemies.Clear();
    }

    protected sealed override void FixedUpdate() {
        base.FixedUpdate();

        m_sfxBeam.SetVolume(volume);

        Dictionary<Enemy, List<Collider>>.Enumerator e = m_vHitEnemies.GetEnumerator();
        // Damage is applied over a copy of the keys, so the dictionary can change during the loop
        // without breaking enumeration.
        List<Enemy> aux = new List<Enemy>();
        while (e.MoveNext()) {
            if (e.Current.Key) {
                aux.Add(e.Current.Key);
            }
        }

        Enemy enemy = null;
        for (int i = 0; i < aux.Count; i++) {
            enemy = aux[i];

            if (enemy != null && enemy.isVisible && !enemy.IsDestroyed) {
                // Damage is per second. Example: 50 at a 0.02 s step gives 1, then it is
                // multiplied by the enemy's _LaserDmgModifier.
                float laserDmg = Damage * Time.fixedDeltaTime;
                enemy.TakeDamage(laserDmg* enemy._LaserDmgModifier);

                // Destroyed enemies are skipped on later steps, so each kill is counted once.
                if (enemy.IsDestroyed) {
                    m_nNumKilledEnemies++;
                }
            }
        }
    }

    void OnTriggerEnter(Collider other) {
        if (other.attachedRigidbody) {
            Enemy enemy = other.attachedRigidbody.GetComponent<Enemy>();
            if (enemy != null) {
                List<Collider> beams = null;

                // Only the first collider of an enemy subscribes; a collider already listed is
                // ignored.
                if (m_vHitEnemies.ContainsKey(enemy)) {
                    beams = m_vHitEnemies[enemy];
                } else {
                    beams = new List<Collider>();
                    enemy.EventEnemyDestroyed += EvEnemyDestroyed;
                }

                if (!beams.Contains(other)) {
                    beams.Add(other);
                    m_vHitEnemies[enemy] = beams;
                }
            }
        }
    }

    void OnTriggerExit(Collider other) {
        if (other.attachedRigidbody) {
            Enemy enemy = other.attachedRigidbody.GetComponent<Enemy>();
            if (enemy != null && m_vHitEnemies.ContainsKey(enemy)) {
                if (m_vHitEnemies[enemy].Contains(other)) {
                    m_vHitEnemies[enemy].Remove(other);
                }
                // When an enemy's last collider leaves, the enemy is dropped and unsubscribed.
                if (m_vHitEnemies[enemy].Count == 0) {
                    enemy.EventEnemyDestroyed -= EvEnemyDestroyed;
                    m_vHitEnemies.Remove(enemy);
                }
            }
        }
    }

    /// <summary>
    /// Removes the enemy whatever colliders are still listed for it.
    /// </summary>
    void EvEnemyDestroyed(Enemy coEnemy) {
        if (coEnemy != null) {
            coEnemy.EventEnemyDestroyed -= EvEnemyDestroyed;
        }

        // Just clear the list. The laser disappears when it leaves the screen
        if (m_vHitEnemies.ContainsKey(coEnemy)) {
            m_vHitEnemies[coEnemy].Clear();
            m_vHitEnemies.Remove(coEnemy);
        }
    }


    /// <summary>
    /// Resets the kill count, activates the object, starts the beam sound and show animation, then
    /// raises the event.
    /// </summary>
    public void TurnOn() {

        m_nNumKilledEnemies = 0;
        gameObject.SetActive(true);
        m_sfxBeam.Play(null, 1, 1);

        GetComponent<Animation>().Play("LaserShow");

        if (EventLaserActivated != null) {
            EventLaserActivated(this);
        }
    }

    /// <summary>
    /// Only starts the return animation; the object stays active until Deactivate runs.
    /// </summary>
    public void TurnOff() {
        if (GetComponent<Animation>()) {
            GetComponent<Animation>().Play("LaserGoHome");
        }
    }

    void EnableEmitter(int index) {
        ParticleSystem.EmissionModule module = emitters[index].emission;
        module.enabled = true;
    }

    void DisableEmitter(int index) {
        ParticleSystem.EmissionModule module = emitters[index].emission;
        module.enabled = false;
    }

    /// <summary>
    /// Stops the sound, disables the object and raises EventLaserDeactivated.
    /// </summary>
    void Deactivate() {
        m_sfxBeam.Stop();
        gameObject.SetActive(false);

        if (EventLaserDeactivated != null) {
            EventLaserDeactivated(this);
        }
    }
}
