/// <summary>
/// BULLET CHARGED FIREBALL
/// </summary>
using UnityEngine;

/// <summary>
/// Player-side continuous-damage bullet. It moves in physics steps and damages every enemy it
/// overlaps on each step, and it never destroys itself on a hit.
/// </summary>
public class BulletChargedFireball : Bullet {
    
    public ParticleSystem trailParticles;

    
    /// <summary>
    /// Use this for initialization
    /// </summary>
    protected sealed override void Start () {
        base.Start();
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    protected sealed override void Update () {
        base.Update();
    }

    /// <summary>
    /// Moves using fixedDeltaTime plus the scaled camera scroll.
    /// </summary>
    protected sealed override void FixedUpdate() {
        // Manual speed to update movement
        Position += (m_vSpeed + GameCamera.ScrollSpeed * scrollSpeedModifier) * Time.fixedDeltaTime;
    }

    void OnTriggerStay(Collider other) {
        OnHit(other);
    }

    protected sealed override void OnHit(Collider other, Player player = null) {

        float sh = 0f;
        float dmg = Damage;

        if (projectedByPlayer) {
            Rigidbody rg = other.attachedRigidbody;

            if (rg) {
                Enemy enemy = rg.GetComponent<Enemy>();

                if (enemy != null) {
                    // Damage is treated as per second. Example: 30 at a 0.02 s step deals 0.6 per
                    // call.
                    enemy.TakeDamage(Damage * Time.deltaTime, m_COTransform.position);
                    sh = enemy.health;
                }
            }
        }

        // Hit FX plays only while the enemy still has health; enemy-side fireballs never play it.
        if (onHitFxIdx > 0 && sh > 0f) {
            TSingleton<FXManager>.singleton.HitFX(onHitFxIdx - 1, this, true);
        }
    }
}
