/// <summary>
/// BULLET FRAG 
/// This bullets fragments on impact
/// </summary>
using UnityEngine;
using System;

/// <summary>
/// Accelerated bullet with a random lifetime. Whenever it is destroyed, unless the game is over, it
/// spawns one fragment from the pool, aimed along -Z or at the player.
/// </summary>
public class BulletFrag : BulletAccelerated {



    public Bullet _FragBulletPrefab;
    public bool _FragInheritScrollSpeed;
    public bool _FragTrackPlayer;

    [Header("Fragmentation")]
    public Vector2 _FragDelayMinMax = Vector2.one;
    public float _FragBulletSpeed = 1f;
    public float _FragBulletDamage = 1f;

    public sealed override void Init() {
        base.Init();
        // Replaces the lifetime set by base Init. Example: (0.5, 1.5) gives a random value in that
        // range; the default (1,1) gives 1 s.
        m_fTtl = UnityEngine.Random.Range(_FragDelayMinMax.x, _FragDelayMinMax.y);
    }

    public sealed override void DestroyBullet(bool hit) {
        // Base destruction (events, stats, removal) runs before the fragment is spawned from the
        // transform position.
        base.DestroyBullet(hit);

        if (_FragBulletPrefab && !Stage.singleton.isGameOver()) {

            Vector3 position = m_COTransform.position;
            Vector3 dir = -Vector3.forward;

            if (_FragTrackPlayer) {
                Transform target = Player.FindPlayerTarget();
                if (target) {
                    Vector3 targetPos = target.position;
                    // Leads the target only for non-scrolling fragments with positive speed, since
                    // UpdateTrajectory divides by that speed.
                    if (!_FragInheritScrollSpeed && _FragBulletSpeed > 0.001f) {
                        targetPos = UpdateTrajectory(position, targetPos, _FragBulletSpeed, 0f);
                    }
                    dir = (targetPos - position).normalized;
                }
            }

            // Fragment damage is scaled by the multiplier for the selected difficulty.
            float dmg = _FragBulletDamage * TSingleton<GlobalGameData>.singleton.GetDamageMultiplier(GameSettings.SelectedDifficulty);

            CreateBullet(position,
                         dir * _FragBulletSpeed, _FragBulletPrefab,
                         dmg);
        }
    }

    /// <summary>
    /// Flattens the direction to the XZ plane for the rotation, then restores its magnitude. It
    /// copies this bullet's side and activation offset to the new bullet, and scales speed by
    /// camera distance over camera height.
    /// </summary>
    private Bullet CreateBullet(Vector3 position, Vector3 direction, Bullet prefab, float fDamage) {

        Vector3 instantiatePos = position;
        Quaternion rotation = Quaternion.identity;

        if (!inheritScrollSpeed) {
            instantiatePos = TSingleton<GameCamera>.singleton.GetMainPlanePosition(position);
        }


        float magnitude = direction.magnitude;

        direction.y = 0f;
        direction = direction.normalized;


        rotation.SetLookRotation(direction);

        direction *= magnitude; //restore original magnitude

        Bullet bullet = PoolManager.Create(prefab, position, rotation);

        if (bullet) {
            bullet.projectedByPlayer = projectedByPlayer;

            bullet.gameObject.SetActive(true);

            bullet.Damage = fDamage;

            bullet.ActivationOffset = m_fActivationOffset;

            float distance = (TSingleton<GameCamera>.singleton.CameraPosition - position).magnitude;
            Vector3 speed = direction;

            if (projectedByPlayer) {
                // Player fragments ignore camera scroll.
                bullet.scrollSpeedModifier = 0f;
            } else {
                if (inheritScrollSpeed) {
                    bullet.scrollSpeedModifier = 1f;
                    // Example: camera height 10 and distance 12 give a factor of 1.2. Which branch
                    // runs depends on this parent bullet's inheritScrollSpeed.
                    speed = direction * (1f / (TSingleton<GameCamera>.singleton.CameraPosition.y / distance));
                } else {
                    speed = direction * (1f / (TSingleton<GameCamera>.singleton.CameraPosition.y / distance));
                }
            }

            bullet.SetSpeed(speed);

            // Speed is set first; Init then resets lifetime and re-enables the collider.
            bullet.Init();


            if (prefab.onFireFxIdx > 0) {
                TSingleton<FXManager>.singleton.FireFX(prefab.onFireFxIdx - 1, instantiatePos, bullet.Rotation);
            }
        }


        return bullet;
    }

    /// <summary>
    /// Predicts how far the target drifts with camera scroll during the flight time dist / speed,
    /// then scales that drift by the ratio of the new distance to the old one. Example: dist 10 at
    /// speed 5 is 2 s, so scroll (0,0,1) gives (0,0,2); a new distance of 11 scales it to
    /// (0,0,2.2).
    /// </summary>
    Vector3 UpdateTrajectory(Vector3 start_pos, Vector3 target_pos, float bullet_spd, float barrel_length) {
        Vector3 ret = target_pos;
        Vector3 dir = ret - start_pos;
        float dist = dir.magnitude - barrel_length;

        // Ignore height difference
        dir.y = 0;

        //time of receiving target
        Vector3 camera_speed = GameCamera.ScrollSpeed * (dist / bullet_spd);
        ret = ret + camera_speed;
        dir = ret - start_pos;

        // adjustment of point of predicted target position
        camera_speed = camera_speed * ((dir.magnitude - barrel_length) / dist);

        return target_pos + camera_speed;
    }


}
