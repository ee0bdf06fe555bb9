/// <summary>
/// BULLET DOUBLESHOT
/// </summary>
using UnityEngine;

/// <summary>
/// Single-contact bullet. Player shots damage enemies and keep flying while damage is left over;
/// enemy shots hurt players and are then destroyed.
/// </summary>
public class BulletDoubleshot : Bullet {
    protected sealed override void Update() {
        base.Update();
    }

    protected sealed override void FixedUpdate() {
        // Manual speed to update movement
        Position += (m_vSpeed + GameCamera.ScrollSpeed*scrollSpeedModifier) * Time.fixedDeltaTime;
    }

    void OnTriggerEnter(Collider other) {
        OnHit(other);
    }


    protected sealed override void OnHit(Collider other, Player player = null) {

        float shield = 0f;
        float damage = Damage;

        // Enemy
        if (projectedByPlayer) {
            Rigidbody rg = other.attachedRigidbody;
            if (rg) {
                Enemy enemy = rg.GetComponent<Enemy>();
                if (enemy != null) {
                    // Leftover damage decides whether the bullet survives. Example: Damage 5
                    // against health 3 leaves 2 and the bullet continues; against health 8 it
                    // leaves -3 and the bullet is destroyed.
                    damage -= enemy.health;
                    enemy.TakeDamage(Damage, m_COTransform.position);
                    if (damage <= 0 && enemy.IsDestroyed) {
                        // Lifts the leftover above zero, so the destroy check below does not fire
                        // when this shot killed the enemy.
                        damage = 0.01f; // Hack to hit FX if the enemy was killed instantly
                    }
                    shield = enemy.health;
                }
                // Env Obj
                else {
                    // Check if cargo
                    Cargo cargo = rg.GetComponent<Cargo>();
                    if (cargo != null) {
                        cargo.OnHit(m_COTransform.position);
                    }
                    // For non-enemy rigidbodies, shield 1 triggers the hit FX and damage 0
                    // destroys the bullet.
                    shield = 1f;
                    damage = 0f;
                }
            }
        }
        // Enemy bullet
        else {

            // Manual collision passes the player in; the trigger path looks it up on the
            // collider's object.
            if (player == null) {
                player = other.gameObject.GetComponent<Player>() as Player;
            }

            if (player != null) {
                player.TakeBulletDamage(this);
                shield = player.Shield;
                damage = 0f;
            }
        }

        if (onHitFxIdx > 0 && shield > 0f) {
            TSingleton<FXManager>.singleton.HitFX(onHitFxIdx-1, this, true);
        }

        // Destroys with hit true, so it is not counted as a missed shot.
        if (damage <= 0f) {
            DestroyBullet(true);
        }
    }

}
