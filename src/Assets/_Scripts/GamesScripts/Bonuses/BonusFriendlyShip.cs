/*
 * Drives a drifting wingman pickup whose cube face keeps switching between random skins until it
 * is collected or its lifetime runs out. Start shows the first skin without animation, sets it
 * moving and, outside the menu, hooks the pause menu's quit event so that leaving the stage
 * destroys it. Update either counts down the lifetime, changes the skin every _ChangeDuration
 * seconds and bounces it inside _BounceBorders, or, after collection, glides it toward a
 * camera-space point and raises EventFriendlyShip when it arrives.
 */
using UnityEngine;

public class BonusFriendlyShip : Bonus
{
    public static event System.Action<BonusFriendlyShip> EventFriendlyShip;

    public float _LifeTime = 15f;
    public float _LifeTimeEnding = 3f;
    public float _ChangeDuration = 3f;
    public int SkinId;
    /// <summary>
    /// x is the half width of the sideways range around the camera; on z the range runs from -y/2
    /// to y, so 7 gives -3.5 to 7.
    /// </summary>
    public Vector2 _BounceBorders = new Vector2(3f, 7f);
    public float _Velocity = 1f;
    private Vector3 current_velocity = Vector3.zero;

    private float changeTimer;
    private float lifetimeTimer;

    public GameObject _PrefabSfxSkinChange;
    public Texture2D[] _SkinTextures;
    public Color[] _SkinColors;
    public DialogInOut _GlowInOut;
    public Renderer _GlowRenderer;
    public ParticleSystem _Particles;
    public ParticleSystem _CollectedParticles;
    /// <summary>
    /// When set, the ship never moves or expires, and it picks skin indices 0 to 8 at random
    /// instead of asking SkinsManager.
    /// </summary>
    public bool _IsShownInMenu;
    public RubiksRotator _Rubik;
    private Renderer GlowRenderer2;
    private bool startedHiding;
    private bool isCollected;

    /// <summary>
    /// Does not call base.EvCollected. It disables the collider, plays the collect animation and
    /// parents the ship to the main camera, so Update can fly it in local space; the event and
    /// destruction come later.
    /// </summary>
    protected override void EvCollected(Player player)
    {
        if (_PrefabSfxOnCollected)
            SfxManager.singleton.Play(_PrefabSfxOnCollected);
        FireEventonCollectedEvent();
        Collider col = GetComponent<Collider>();
        if (col)
            col.enabled = false;
        _Rubik.Collect();
        _GlowInOut.Visible = false;
        _Particles.Stop();
        isCollected = true;

        m_COTransform.parent = GameCamera.singleton.MainCameraTransform;
        _CollectedParticles.gameObject.SetActive(true);
    }

    public override bool isPrimaryWeapon()
    {
        return false;
    }

    protected override void Start()
    {
        base.Start();
        _IgnoreMagnet = true;
        _GlowInOut.Visible = true;
        SkinId = -1;
        SelectSkin(false);
        // Starts at 0.75 to 1 × _Velocity sideways in a random direction, and at 1.5 times that
        // forward along z.
        m_vVelocity.x = Random.Range(0.75f, 1f) * (Random.value > 0.5f ? 1 : -1) * _Velocity;
        m_vVelocity.z = Random.Range(0.75f, 1f) * 1.5f * _Velocity;
        m_vVelocity.y = 0;
        changeTimer = 0f;
        lifetimeTimer = _LifeTime;
        startedHiding = false;
        if (!_IsShownInMenu)
        {
            SfxManager.singleton.Play(_PrefabSfxSkinChange);
            // A child under the glow renderer, if any, is tinted along with it in ShowNewSkin.
            if (_GlowRenderer.transform.childCount > 0)
                GlowRenderer2 = _GlowRenderer.transform.GetChild(0).GetComponent<Renderer>();
            DialogConsolePauseMenu.EventQuitStage += EvQuitStage;
        }
    }
    
    /// <summary>
    /// Unsubscribes before destroying. OnDestroy repeats the removal for ships that end any other
    /// way, and removing an absent handler has no effect.
    /// </summary>
    void EvQuitStage()
    {
        DialogConsolePauseMenu.EventQuitStage -= EvQuitStage;
        DestroyBonus();
    }

    protected override void OnDestroy()
    {
        _GlowInOut._EvEndHiding -= ShowGlow;
        DialogConsolePauseMenu.EventQuitStage -= EvQuitStage;
        base.OnDestroy();
    }

    void Update()
    {
        Vector3 newPos = m_COTransform.position;

        if (isCollected)
        {
            // locally follow
            newPos = m_COTransform.localPosition;
            Vector3 predictedPos = Vector3.zero;
            predictedPos.x = 2.0f;
            predictedPos.y = -4.0f;
            predictedPos.z = 9.0f;

            newPos = Vector3.SmoothDamp(newPos, predictedPos, ref current_velocity, 0.3f, 1500 * Time.deltaTime);
            m_COTransform.localPosition = newPos;

            // The ship eases toward the fixed local point (2, -4, 9); once it is within 0.2 units,
            // listeners are told and the object is destroyed.
            if ((newPos - predictedPos).magnitude < 0.2f)
            {
                if (EventFriendlyShip != null)
                    EventFriendlyShip.Invoke(this);
                Object.Destroy(gameObject);
            }
        }
        else
        {
            if (!_IsShownInMenu)
            {
                lifetimeTimer -= Time.deltaTime;
                if (lifetimeTimer < 0f)
                {
                    _Rubik.StartHiding();
                    _GlowInOut.Visible = false;
                    Object.Destroy(gameObject, 1.0f);
                }
                // With the defaults of 15 and 3, shaking starts after 12 seconds, and
                // startedHiding makes it start only once.
                if (lifetimeTimer < _LifeTimeEnding && !startedHiding)
                {
                    startedHiding = true;
                    _Rubik.StartShaking();
                }
            }

            changeTimer += Time.deltaTime;
            if (changeTimer > _ChangeDuration)
            {
                changeTimer = 0f;
                SelectSkin(true);
            }

            if (!_IsShownInMenu)
            {
                // some funny movement
                if (m_vVelocity.sqrMagnitude > 0.01f)
                {
                    newPos = newPos + (m_vVelocity * Time.deltaTime);
                }

                // Movement stays at y = 0. The point on the main plane, taken relative to the
                // camera's x and z, is tested against the borders, and crossing one sends the
                // velocity back inward with a new random size.
                newPos.y = 0;
                if (GameCamera.IsSingletonCreated)
                {
                    Vector3 intersection = GameCamera.singleton.GetMainPlanePosition(newPos);
                    intersection.z -= GameCamera.singleton.transform.position.z;
                    intersection.x -= GameCamera.singleton.transform.position.x;

                    if (intersection.x < -_BounceBorders.x)
                        m_vVelocity.x = Random.Range(0.75f, 1f) * _Velocity;
                    else if (intersection.x > _BounceBorders.x)
                        m_vVelocity.x = -Random.Range(0.75f, 1f) * _Velocity;
                    if (intersection.z < -(_BounceBorders.y / 2f))
                        m_vVelocity.z = Random.Range(0.75f, 1f) * 1.5f * _Velocity;
                    else if (intersection.z > _BounceBorders.y)
                        m_vVelocity.z = -Random.Range(0.75f, 1f) * 0 * _Velocity;
                }

                // On bonus stages the ship copies the camera rotation.
                if (Stage.singleton && Stage.singleton._BonusStage)
                    m_COTransform.rotation = GameCamera.singleton.Rotation;

                m_COTransform.position = newPos;
            }
        }
    }

    private void SelectSkin(bool animated = true)
    {
        if (!_IsShownInMenu)
        {
            Skin skin = SkinsManager.singleton.getRandomUnlockedSkin(SkinId);
            // _SkinNumber is treated as 1-based, so skin 1 uses index 0; _SkinTextures and
            // _SkinColors must cover every index used.
            SkinId = skin._SkinNumber - 1;
        }
        else SkinId = Random.Range(0, 9);
        ShowNewSkin(animated);
    }

    private void ShowNewSkin(bool animated = true)
    {
        _Rubik.StartRotation(_SkinTextures[SkinId], animated);
        _GlowRenderer.material.color = _SkinColors[SkinId];
        if (GlowRenderer2)
            GlowRenderer2.material.color = _SkinColors[SkinId];
        _Particles.startColor = _SkinColors[SkinId];
        _CollectedParticles.startColor = _SkinColors[SkinId];
        // Hides the glow and hooks ShowGlow, removing it first so only one subscription exists;
        // the glow returns once _EvEndHiding fires.
        _GlowInOut.Visible = false;
        _GlowInOut._EvEndHiding -= ShowGlow;
        _GlowInOut._EvEndHiding += ShowGlow;
    }

    private void ShowGlow()
    {
        _GlowInOut._EvEndHiding -= ShowGlow;
        _GlowInOut.Visible = true;
    }
}
