/// <summary>
/// BULLET
/// </summary>
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base projectile for the subclasses in this document: UpdateBullet counts down lifetime and
/// destroys the bullet when it expires or leaves view, and when the object has no Collider it
/// checks players and fired megabombs by distance. Subclasses add movement in Update or FixedUpdate
/// and damage in OnHit.
/// </summary>
public class Bullet : MonoBehaviour {

    /// <summary>
    /// Picks the side the bullet belongs to. Player bullets get a zero offscreen margin and a 0.15
    /// s offscreen grace, and their collider is switched off once they are off-screen.
    /// </summary>
    [HideInInspector] public bool projectedByPlayer;
    /// <summary>
    /// Used only by the distance checks. It is added to the player's ColliderRadius or the
    /// megabomb's BulletKillRadius before squaring.
    /// </summary>
    public float _ColliderRadius;
    /// <summary>
    /// Lifetime in seconds, copied into m_fTtl by Init.
    /// </summary>
    public float ttl = 1f;
    public GameObject trailFx;
    /// <summary>
    /// These FX indices are 1-based: 0 means no effect, and the value minus one is passed to
    /// FXManager.
    /// </summary>
    public int onHitFxIdx;
    public int onFireFxIdx;
    public int onTimeUpFxIdx;

    public bool _EnergyShieldBreaker;

    /// <summary>
    /// Velocity per second. Base SetSpeed stores it already multiplied by the static
    /// speedMultiplier.
    /// </summary>
    protected Vector3 m_vSpeed;

    /// <summary>
    /// Remaining lifetime. While it is positive, the bullet dies on expiry or on leaving view. If
    /// Init starts it at 0 or below, only the offscreen grace in m_fOffscreenTtl applies.
    /// </summary>
    protected float m_fTtl;
    protected float m_fOffscreenTtl;
    protected bool m_bDestroyOutsideView = true;
    protected bool m_bDestroyByMegabomb = true;

    private float m_fDamage;
    /// <summary>
    /// Unscrolled 2D position, used only when inheritScrollSpeed is false.
    /// </summary>
    private Vector3 m_vPosition = Vector3.zero;

    public float Damage {
        get { return m_fDamage; }
        set { m_fDamage = value; }
    }

    /// <summary>
    /// Multiplies GameCamera.ScrollSpeed in the subclasses' movement. BulletFrag sets it to 0 for
    /// player fragments.
    /// </summary>
    [HideInInspector] public float scrollSpeedModifier = 1f;
    [HideInInspector] public bool inheritScrollSpeed;
    /// <summary>
    /// Static, so it is shared by every bullet. It scales SetSpeed here and the speed and turn
    /// rates in BulletAccelerated.
    /// </summary>
    public static float speedMultiplier = 1;

    // Trail
    Transform m_Trail;

    // Collider
    protected Transform m_COTransform = null;
    protected Transform CoTransform { get { return m_COTransform; } }

    private Collider m_coCollider = null;
    protected Collider CoCollider { get { return m_coCollider;} }

    // Manual collision
    bool m_bManualCollision;
    /// <summary>
    /// Margin passed to IsInsideBox. Start sets it to 0 for player bullets and 1 for enemy bullets.
    /// </summary>
    float m_fOffscreenRadius = 1f;
    protected float m_fActivationOffset;

    /// <summary>
    /// Raised just before DestroyBullet when a manually colliding bullet falls inside a megabomb's
    /// kill radius.
    /// </summary>
    public static event System.Action<Bullet, BulletWave> EventDestroyedByMegabomb;
    /// <summary>
    /// Shared by all bullets and read each frame by UpdateBullet. Every listed wave is tested
    /// against every manual-collision bullet.
    /// </summary>
    protected static List<BulletWave> m_MegabomsFired = new List<BulletWave>();
    /// <summary>
    /// Raised first inside DestroyBullet, with the hit flag, before stats are updated and the
    /// object is removed.
    /// </summary>
    public event System.Action<Bullet, bool> EventDestroyed;

    /// <summary>
    /// With inheritScrollSpeed, this reads and writes the transform directly. Otherwise it stores
    /// the unscrolled value and places the transform at GetMainPlanePosition of it, so subclasses
    /// that add to Position move in the unscrolled plane.
    /// </summary>
    public Vector3 Position {
        get {
            return (inheritScrollSpeed)? CoTransform.position : m_vPosition;
        }
        set {
            if (inheritScrollSpeed) {
                CoTransform.position=value;
            } else {
                // Get 2D positions without the scrolling
                m_vPosition = value;
                // Reading Position back returns m_vPosition, not this mapped transform point;
                // RealPosition returns the mapped point.
                CoTransform.position = TSingleton<GameCamera>.singleton.GetMainPlanePosition(m_vPosition);
            }
        }
    }

    // This is the ACTUAL position considering the scroll speed
    public Vector3 RealPosition {
        get {
            return CoTransform.position;
        }

    }

    public Quaternion Rotation {
        get { return CoTransform.rotation; }
        set { CoTransform.rotation = value; }
    }

    public float ActivationOffset {
        set { m_fActivationOffset = value; }
    }

    protected virtual void Awake() {
        m_COTransform = transform;
        m_coCollider = GetComponent<Collider>();
    }

    /// <summary>
    /// Pushes the current transform position through the setter so a re-enabled pooled bullet
    /// resyncs m_vPosition. This is skipped until the GameCamera singleton exists, because the
    /// setter needs it.
    /// </summary>
    void OnEnable() {
        if (TSingleton<GameCamera>.IsSingletonCreated) {
            this.Position = CoTransform.position;
        }
    }

    /// <summary>
    /// If trailFx is an unparented prefab, a copy is instantiated; if it is already a child in the
    /// scene, it is reused. Either way the trail is parented to this bullet.
    /// </summary>
    protected virtual void Start() {

        if (trailFx) {
            if (!trailFx.transform.parent) {
                GameObject trailObj = Instantiate(trailFx, CoTransform.position, CoTransform.rotation) as GameObject;
                m_Trail = trailObj.transform;
            } else {
                m_Trail = trailFx.transform;
            }
            m_Trail.parent = transform;
        }

        m_fOffscreenRadius = projectedByPlayer ? 0 : 1;


        // Without a Collider, hits come from the distance checks in UpdateBullet instead of
        // physics callbacks.
        if (!CoCollider) {
            m_bManualCollision = true;
        }
    }

    public Transform GetTrail() {
        return m_Trail;
    }

    protected virtual void OnDestroy() {
    }

    /// <summary>
    /// Call after spawning or reuse. It resets lifetime and offscreen grace, reactivates child
    /// objects when a trail exists, and re-enables the collider that UpdateBullet may have switched
    /// off.
    /// </summary>
    public virtual void Init() {
        m_fTtl = ttl;
        m_fOffscreenTtl = projectedByPlayer ? 0.15f : 1f;

        if (m_Trail != null) {
            foreach (Transform tc in transform) {
                tc.gameObject.SetActive(true);
            }
        }

        if (CoCollider) {
            CoCollider.enabled = true;
        }
    }

    protected virtual void Update() {
        UpdateBullet();
    }
    
    protected virtual void FixedUpdate() {
    }

    /// <summary>
    /// Runs in order: on-screen test, lifetime countdown, then manual collisions. Destruction by
    /// lifetime or grace returns early, so no collision is tested afterwards.
    /// </summary>
    protected void UpdateBullet() {

        bool bInside = IsOnScreen();

        if (m_fTtl > 0f) {
            m_fTtl -= Time.deltaTime;
            // Example: with ttl 1 and destroy-outside-view on, the bullet dies after about 1 s or
            // on the first frame it is outside the box. The time-up FX plays only if it is still
            // inside the frustum.
            if (m_fTtl <= 0f || (m_bDestroyOutsideView && !bInside)) {
                if (onTimeUpFxIdx > 0 && TSingleton<GameCamera>.singleton.IsInsideFrustrum(CoTransform.position, 0f)) {
                    TSingleton<FXManager>.singleton.HitFX(onTimeUpFxIdx - 1, this, true);
                }
                Stage.EventGameOver -= EvGameOver;
                DestroyBullet(false);
                return;
            }
        }
        else {

            if (m_bDestroyOutsideView && !bInside) {
                if (m_fOffscreenTtl <= 0) {
                    DestroyBullet(false);
                    return;
                }

                // While in its grace period off-screen, a player bullet's trigger is disabled so
                // it can't register hits.
                if (projectedByPlayer && CoCollider != null && CoCollider.enabled) {
                    CoCollider.enabled = false;
                }

                m_fOffscreenTtl -= Time.deltaTime;
            }
        }

        if (m_bManualCollision) {
            // The loop walks over an array copy of the players list.
            Player[] players = Player._Players.ToArray();
            for (int i=0; i<players.Length; i++) {
                if (players[i] != null && !players[i].IsInvincible) {
                    CheckPlayerCollision(players[i]);
                }
            }

            if (m_bDestroyByMegabomb) {

                // Check megabomb collisions
                for (int i = 0; i < m_MegabomsFired.Count; i++) {

                    BulletWave wave = m_MegabomsFired[i];
                    float dstSqr;
                    // The radii are summed and then squared, so they can be compared with the
                    // squared distance. Example: 0.2 + 1.8 = 2, which squares to 4; a bullet 1.9
                    // units away (3.61) is destroyed.
                    float killRadiusSqr = _ColliderRadius + wave.BulletKillRadius;
                    killRadiusSqr *= killRadiusSqr;

                    dstSqr = (CoTransform.position - wave.ColliderPosition).sqrMagnitude;

                    if (dstSqr <= killRadiusSqr) {
                        if (onTimeUpFxIdx > 0 && TSingleton<GameCamera>.singleton.IsInsideFrustrum(CoTransform.position, 0f)) {
                            TSingleton<FXManager>.singleton.HitFX(onTimeUpFxIdx - 1, this, false);
                        }
                        if (EventDestroyedByMegabomb != null) {
                            EventDestroyedByMegabomb(this, wave);
                        }
                        DestroyBullet(false);
                        // The bullet is already destroyed, so no further waves are checked.
                        break;
                    }
                }
            }
        }

    }

    public bool IsOnScreen() {
        return (TSingleton<GameCamera>.singleton.IsInsideBox(CoTransform.position, m_fOffscreenRadius, m_fActivationOffset));
    }

    /// <summary>
    /// Sphere-against-sphere test. On contact it calls OnHit with the player's ship collider and
    /// the player itself.
    /// </summary>
    void CheckPlayerCollision(Player player) {
        if (player != null) {

            float dstSqr = (CoTransform.position - player.ColliderPosition).sqrMagnitude;
            float collideRadiusSqr = this._ColliderRadius + player.ColliderRadius;
            collideRadiusSqr *= collideRadiusSqr;

            if (dstSqr <= collideRadiusSqr) {
                OnHit(player._ShipCollider, player);
            }
        }
    }

    /// <summary>
    /// Only this overload stores velocity here. The float overload and GetSpeed do nothing in the
    /// base class, for subclasses to override.
    /// </summary>
    public virtual void SetSpeed(Vector3 vSpeed) {
        m_vSpeed = vSpeed * speedMultiplier;
    }

    public virtual void SetSpeed(float fSpeed) {
    }

    public virtual float GetSpeed() {
        return 0;
    }

    /// <summary>
    /// A false hit counts as a missed shot in the stage stats. With a trail, the trail is moved to
    /// the bullet's parent so it outlives the bullet and is destroyed 3 s later. Without a trail,
    /// the bullet is handed back to PoolManager.
    /// </summary>
    public virtual void DestroyBullet(bool hit) {
        if (EventDestroyed != null) {
            EventDestroyed(this, hit);
        }
        if (!hit) {
            Stage.singleton._Stats_ShotsMissed++;
        }
        // Destroy trail if any
        if (m_Trail) {
            m_Trail.transform.parent = transform.parent;
            Destroy(gameObject);
            Destroy(m_Trail.gameObject, 3f);
        }
        // Destroy the bullet object
        else {
            PoolManager.Remove(this);
        }
    }

    public void GameOver() {
        EvGameOver();
    }

    /// <summary>
    /// Cuts remaining lifetime to at most 0.1 s, so 0.8 becomes 0.1. A value already at or below
    /// zero is left unchanged.
    /// </summary>
    protected virtual void EvGameOver() {
        m_fTtl = Mathf.Min(m_fTtl, 0.1f);
    }

    /// <summary>
    /// Both handlers unsubscribe from both events before destroying, so whichever fires first also
    /// detaches the other.
    /// </summary>
    void EvDialogGameOverEndShowing() {
        DialogGameOver.EventEndShowing -= EvDialogGameOverEndShowing;
        DialogConsolePauseMenu.EventQuitStage -= EQuitStage;
        DestroyBullet(false);
    }

    void EQuitStage() {
        DialogGameOver.EventEndShowing -= EvDialogGameOverEndShowing;
        DialogConsolePauseMenu.EventQuitStage -= EQuitStage;
        DestroyBullet(false);
    }

    protected virtual void OnHit(Collider other, Player player = null) {
    }

    /// <summary>
    /// Draws only for manual-collision bullets, using Position in play mode and the raw transform
    /// in the editor.
    /// </summary>
    void OnDrawGizmos() {
        Gizmos.color = Color.green;
        if (m_bManualCollision) {
            Vector3 position;
            if (Application.isPlaying) {
                position = Position;
            } else {
                position = transform.position;
            }
            Gizmos.DrawWireSphere(position, _ColliderRadius);
        }
    }
}
