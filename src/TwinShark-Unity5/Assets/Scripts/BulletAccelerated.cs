/// <summary>
/// BULLET ACCELERATED
/// </summary>
using UnityEngine;

/// <summary>
/// Velocity eases from a start speed to an end speed along the _Acceleration curve over
/// _AccelerationTime. Optionally, it steers toward a target for trackingTime seconds.
/// </summary>
public class BulletAccelerated : BulletSimple {


    float m_fAccelerationTimer;
    float m_fStartSpeed;
    Vector3 m_vDir;
    Transform target;
    Enemy targetEnemy;
    /// <summary>
    /// The default of -1 means no tracking until Init sets it for _TrackPlayer bullets.
    /// </summary>
    float m_fTrackingTime = -1f;

    float m_fAngularSpeed;

    [Header("Acceleration")]
    public AnimationCurve _Acceleration;
    public float _AccelerationTime = 1f;
    public float _EndSpeed = 4f;

    [Header("Tracking")]
    public bool _TrackPlayer;

    public float trackingTime = 1f;
    public float startDRot;
    public float deltaDRot;

    public float returnDRot;
    public float maxDRot;

    float m_fEndSpeed;



    protected sealed override void Awake() {
        base.Awake();
    }

    protected sealed override void OnDestroy() {
        base.OnDestroy();
    }

    /// <summary>
    /// On despawn the bullet falls back to FindPlayerTarget; on spawn the given transform becomes
    /// the target.
    /// </summary>
    public void EvDummyDespawned(Transform t) {
        target = Player.FindPlayerTarget();
    }
    public void EvDummySpawned(Transform t) {
        target = t;
    }

    public override void Init() {
        base.Init();

        m_fAngularSpeed = startDRot;
        m_fAccelerationTimer = 0f;
        // Example: with _EndSpeed 4 and multipliers 1.2 and 0.9, the smaller one is used, giving
        // 3.6.
        m_fEndSpeed = _EndSpeed * Mathf.Min(TSingleton<TechniciansManager>.singleton.SelectedTechnician.BulletSpeedMultiplier,
                                            TSingleton<StageParams>.singleton._GlobalBulletSpeedMultiplier);

        if (_TrackPlayer) {
            target = Player.FindPlayerTarget();
            m_fTrackingTime = trackingTime;
        }
    }


    protected sealed override void Update() {

        // UpdateBullet may destroy the bullet, but the rest of this Update still runs for the
        // frame.
        UpdateBullet();

        // Accelerate
        if (_AccelerationTime > Mathf.Epsilon) {
            // Example: 0.5 s into a 1 s acceleration gives t = 0.5 before the curve is applied.
            // Once the timer passes the time, the clamp holds t at 1 and the speed stays at the
            // end value. Each frame m_vSpeed is rebuilt from m_vDir, replacing the vector stored
            // by SetSpeed.
            float t = Mathf.Clamp01(m_fAccelerationTimer / _AccelerationTime);
            t = _Acceleration.Evaluate(t);

            float speed = Mathf.Lerp(m_fStartSpeed, m_fEndSpeed, t) * speedMultiplier;

            m_vSpeed = m_vDir * speed;

            m_fAccelerationTimer += Time.deltaTime;
        }

        // Tracking
        if (m_fTrackingTime > 0f) {
            // Tracking lasts trackingTime seconds; after that the target is cleared.
            m_fTrackingTime -= Time.deltaTime;
            TrackTarget();
        } else {
            target = null;
        }

        // Modifier to take level speed into account
        Position+=(m_vSpeed + GameCamera.ScrollSpeed * scrollSpeedModifier) * Time.deltaTime;
    }

    protected sealed override void FixedUpdate() {
        
    }

    public sealed override void SetSpeed(Vector3 vSpeed) {
        base.SetSpeed(vSpeed);

        // Start speed is half the given magnitude, and direction is kept for acceleration.
        // Example: (0,0,-6) gives start speed 3 and direction (0,0,-1).
        m_fStartSpeed = vSpeed.magnitude * 0.5f;
        m_vDir = vSpeed.normalized;
    }

    /// <summary>
    /// Only the start speed changes; m_vDir keeps its previous value.
    /// </summary>
    public sealed override void SetSpeed(float fSpeed) {
        m_fStartSpeed = fSpeed;
    }

    /// <summary>
    /// Returns the unscaled _EndSpeed, not the current speed.
    /// </summary>
    public sealed override float GetSpeed() {
        return _EndSpeed;
    }

    /// <summary>
    /// Turns the heading about Y by m_fAngularSpeed × 60 × delta degrees, for example 2 degrees per
    /// frame at speed 2 and 60 fps. The side is chosen by the sign of the target direction against
    /// the transform's right, not the velocity. Turn speed grows by deltaDRot per second up to
    /// maxDRot, both scaled by speedMultiplier.
    /// </summary>
    void TrackTarget() {

        Vector3 direction = m_vSpeed.normalized;
        float delta = Time.deltaTime;

        if (target != null) {

            Vector3 position = target.position;
            if (targetEnemy != null) {
                if (targetEnemy.colliderTransform) {
                    position = targetEnemy.colliderTransform.position;
                }
            }
            Vector3 dir = (position - m_COTransform.position);
            // Height is dropped so only the heading in the XZ plane matters.
            dir.y = 0f;
            dir.Normalize();

            float dot = -Vector3.Dot(dir, m_COTransform.right);

            if (dot < -Mathf.Epsilon) {
                direction = Quaternion.Euler(0f, m_fAngularSpeed * 60f * delta, 0f) * direction;
            } else {
                if (dot > Mathf.Epsilon) {
                    direction = Quaternion.Euler(0f, -m_fAngularSpeed * 60f * delta, 0f) * direction;
                }
            }
            m_vDir = direction;

            // Accelerate the turn speed
            if (m_fAngularSpeed < maxDRot * speedMultiplier) {
                m_fAngularSpeed += deltaDRot * speedMultiplier * delta;
            }

            m_fAngularSpeed = Mathf.Clamp(m_fAngularSpeed, 0f, maxDRot * speedMultiplier);

        }

        // Keeps the current magnitude and only replaces the heading. Without a target, m_vDir is
        // unchanged.
        m_vSpeed = m_vDir * m_vSpeed.magnitude;
    }

    void OnDrawGizmos() {

        if (target) {
            Gizmos.color = Color.red;
            Vector3 point = target.position;
            if (targetEnemy != null) {
                if (targetEnemy.colliderTransform) {
                    point = targetEnemy.colliderTransform.position;
                }
            }

            Gizmos.DrawWireSphere(transform.position, 0.2f);

            Gizmos.DrawWireCube(point, Vector3.one * 0.5f);

            Gizmos.DrawLine(transform.position, point);

        } else {
            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(transform.position, 0.2f);
        }
    }


}
