/*
 * Moves the in-game camera forward along world Z at an eased, difficulty-scaled speed and answers
 * visibility and bounds queries from other objects. Awake fits the level width to the screen
 * aspect, captures frustum planes and a box once, and subscribes to the intro-finished event. Each
 * frame, Update moves the camera and recentres the box, then LateUpdate rebuilds the two FOV-based
 * planes. The events, SetScrollSpeed and AddScrollSpeed all steer one shared speed ease shaped by
 * _ScrollSpeedChange, while ScrollSpeedUp adds a separately damped extra. Visibility tests shift
 * points back by the distance scrolled since Awake so the planes captured there stay valid.
 */
using Rewired;
using UnityEngine;
using UnityEngine.Audio;

//===========================================================================
//! Camera Controller
//===========================================================================
public class GameCamera_Scrolling : GameCamera
{
    [Header("Vertical Scroll")]
    public float Speed;
    public float _GameOverSpeed;
    /// <summary>
    /// Maps the elapsed fraction (0..1) of a speed ease to the blend from start speed to target
    /// speed. Mathf.Lerp clamps the curve's output to 0..1, so keys outside that range have no
    /// effect.
    /// </summary>
    public AnimationCurve _ScrollSpeedChange;
    /// <summary>
    /// Half the horizontal span used to place the camera during fly-in. Awake pulls it toward 1.8
    /// on screens narrower than 3:4.
    /// </summary>
    public float LevelWidth;

    [Header("Start Clouds")]
    public GameObject _StartChmuryPrefab;
    public Vector3 _StartCloudsOffset;

    /// <summary>
    /// The speed the camera snaps to when the intro flight ends; it then eases from there over
    /// _IntroSmoothTime seconds.
    /// </summary>
    public float _IntroStartSpeed = 4.0f;
    public float _IntroSmoothTime = 3.0f;

    /// <summary>
    /// Used by EvStartGame on non-intro stages. A _StageStartSmoothTime of 0.1 or less turns that
    /// snap off.
    /// </summary>
    public float _StageStartSpeed = 4.0f;
    public float _StageStartSmoothTime = 3.0f;

    public float _GameOverSmoothTime = 1.0f;

    public float _SpeedUpMultiplier = 2.0f;
    /// <summary>
    /// The damping time passed to Mathf.SmoothDamp each frame when ScrollSpeedUp changes.
    /// </summary>
    public float _SpeedUpSmoothTime = 0.25f;

    [Header("Horizontal Scroll")]
    public float _HScrollMinMargin = 0.25f;
    public float _HScrollMaxMargin = 1.0f;
    public float _HScrollMinSmoothTime = 0.15f;
    public float _HScrollMaxSmoothTime = 0.4f;

    // -------------------------------------------------------------------------
    Plane[] frustrumPlanes;
    /// <summary>
    /// frustrumPlanes holds up to four planes from the Awake frustum: those facing mostly along
    /// world Z, plus those facing mostly along world X pushed out by one unit. The wide array holds
    /// only the first two Z-facing ones. Neither array is rebuilt after Awake.
    /// </summary>
    Plane[] wideFrustrumPlanes;
    Plane m_FrustrumUpPlane;
    Plane m_FrustrumDownPlane;
    /// <summary>
    /// Camera Z at Awake. The gap between the current Z and this value is subtracted from every
    /// tested point.
    /// </summary>
    float frustrumOffset;

    /// <summary>
    /// Awake overwrites offset.z and range.z from the frustum, so only their x and y come from the
    /// Inspector.
    /// </summary>
    [Header("AABB Bounds")]
    public Vector3 offset = new Vector3(0f, 0f, 2f);
    public Vector3 range = new Vector3(7.5f, 2.5f, 6.0f);

    // -------------------------------------------------------------------------
    float m_fCurrentSpeed;
    /// <summary>
    /// m_fCurrentSpeed is the base speed before the difficulty multiplier. m_fScrollSpeedUp is the
    /// extra speed, damped toward its target, and m_fSpeedUpAccel is the velocity that SmoothDamp
    /// carries between frames.
    /// </summary>
    float m_fScrollSpeedUp;
    float m_fTargetScrollSpeedUp;
    float m_fSpeedUpAccel;

    float m_fTargetSpeed;

    /// <summary>
    /// The speed the current ease began from. Together with m_fSmoothTime (duration) and
    /// m_fSmoothTimeLerping (elapsed seconds), it defines the ease that Update samples.
    /// </summary>
    float m_fSmoothSpeedAtStart;
    /// <summary>
    /// Difficulty scroll multiplier, taken from GetDifficultyLevel in EvStartGame.
    /// </summary>
    float m_fSpeedMultiplier = 1.0f;

    /// <summary>
    /// World-space box spanning offset ± range around the camera, with x held at 0. The box and
    /// behind-the-player tests use it.
    /// </summary>
    Vector3 m_vBoxMin;
    Vector3 m_vBoxMax;
    Bounds m_CameraBounds;

    Vector3 m_vPrzyklejonaPosition;

    float m_fSmoothTime = 1.0f;
    float m_fSmoothTimeLerping = 1.0f;

    float m_fHorizontalScrollVelocity = 0f;

    GameObject m_WaveDir;
    GameObject m_BackgroundDir;
    GameObject m_TerrainDir;

    // -------------------------------------------------------------------------
    float m_fFastPosStep = 1.0f;
    int m_nFastPos = -100;

    public override int FastPos
    {
        get { return m_nFastPos; }
    }

    public override Vector3 PositionPrzyklejona
    {
        get { return m_vPrzyklejonaPosition; }
    }

    public Plane FrustrumUpPlane
    {
        get { return m_FrustrumUpPlane; }
    }

    public Plane FrustrumDownPlane
    {
        get { return m_FrustrumDownPlane; }
    }

    /// <summary>
    /// Setting changes only the target, and the getter returns that target, not the damped value
    /// that CurrentSpeed adds.
    /// </summary>
    public override float ScrollSpeedUp
    {
        set { m_fTargetScrollSpeedUp = value; }
        get { return m_fTargetScrollSpeedUp; }
    }

    public Bounds CameraBounds
    {
        get { return m_CameraBounds; }
    }

    /// <summary>
    /// Difficulty scales the base speed but not the speed-up. For example, base 1, multiplier 1.5
    /// and speed-up 0.5 give 2 units per second.
    /// </summary>
    private float CurrentSpeed
    {
        get
        {
            return m_fCurrentSpeed * m_fSpeedMultiplier + m_fScrollSpeedUp;
        }
    }

    // -------------------------------------------------------------------------
    protected override void Awake()
    {
        base.Awake();

        m_fFastPosStep = 1f;
        m_nFastPos = -100;
        m_WaveDir = GameObject.Find("Wave");
        m_BackgroundDir = GameObject.Find("Bkg");
        m_TerrainDir = GameObject.Find("Terrain");
        // Current and target speed both start at Speed, so there is no ease until an event or
        // SetScrollSpeed begins one.
        m_fCurrentSpeed = m_fTargetSpeed = Speed;

        // aspect becomes 0.75 divided by width over height, so 1 means a 3:4 screen and larger
        // values mean narrower screens. Its cube is remapped from 1..2.37 to 0..1. A 1080x1920
        // screen gives aspect 1.333 and cube 2.37, a full blend to 1.8. A 1920x1080 screen gives
        // 0.42, clamped to 0, which leaves LevelWidth unchanged.
        float aspect = (float)Screen.width / Screen.height;
        aspect = 0.75f / aspect;
        float aspectInv = Mathf.InverseLerp(1.0f, 2.37f, aspect * aspect * aspect);

        LevelWidth = Mathf.Lerp(LevelWidth, 1.8f, aspectInv);
        range.z *= aspect;

        // PROPER FRUSTRUM
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(_MainCamera);
        frustrumPlanes = new Plane[4];
        wideFrustrumPlanes = new Plane[2];

        int index = 0;
        int wideIndex = 0;
        // Loosening an X-facing plane's distance by 1 lets points up to one unit beyond it still
        // pass. The index check stops the arrays at four and two entries.
        foreach (Plane pl in planes)
        {
            float dot = Vector3.Dot(pl.normal, Vector3.forward);
            if (Mathf.Abs(dot) > 0.5f && index < 4)
            {
                frustrumPlanes[index++] = pl;
                if (wideIndex < 2)
                {
                    wideFrustrumPlanes[wideIndex++] = pl;
                }
            }
            else
            {
                dot = Vector3.Dot(pl.normal, Vector3.right);
                if (Mathf.Abs(dot) > 0.5f && index < 4)
                {
                    frustrumPlanes[index] = pl;
                    frustrumPlanes[index].distance += 1.0f;
                    index++;
                }
            }
        }

        // Determine frustrum-sized box dimensions
        Ray forwardRay = new Ray(new Vector3(0f, 0f, -100f), Vector3.forward);
        // A ray from z = -100 along +Z hits the two wide planes. Half the gap between the hits
        // becomes range.z, and the midpoint, converted back to world Z, becomes the box centre.
        // For example, hits at 95 and 115 give range.z 10 and centre z 5, so offset.z is 5 when
        // the camera is at z 0.
        float nearZ = 0f, farZ = 0f;
        wideFrustrumPlanes[0].Raycast(forwardRay, out nearZ);
        wideFrustrumPlanes[1].Raycast(forwardRay, out farZ);
        range.z = (farZ - nearZ) * 0.5f;
        nearZ += -100f + range.z;
        offset.z = nearZ - Position.z;
        frustrumOffset = Position.z;

        // Removed in OnDestroy so the event cannot call into a destroyed camera.
        Intro.EventIntroFlightFinished += EvIntroFlightFinished;

        // Add Start Chmury
        if (_StartChmuryPrefab)
        {
            // The clouds are parented to the camera so they scroll with it, and their local Z is
            // shifted by CameraOffset.z.
            GameObject pGo = GameObject.Instantiate(_StartChmuryPrefab) as GameObject;
            pGo.transform.parent = transform;

            Vector3 localPos = _StartCloudsOffset;
            localPos.z += CameraOffset.z;

            pGo.transform.localPosition = localPos;
            pGo.transform.rotation = Quaternion.identity;
        }

        // Stores entry [2,1] of the matrix for a 90° X turn times the inverse main camera rotation
        // times a half-FOV X tilt, into the base field m_fFastPosAlpha.
        Quaternion fastPosRot = Quaternion.Euler(90f, 0f, 0f) * Quaternion.Inverse(Camera.main.transform.rotation) * Quaternion.Euler(Camera.main.fieldOfView * 0.5f, 0f, 0f);
        m_fFastPosAlpha = Matrix4x4.TRS(Vector3.zero, fastPosRot, Vector3.one)[2, 1];

        //--------------------------------------------------------

        // Bounds
        Vector3 pos = CoTransform.position;
        pos.x = 0f;
        m_vBoxMin = pos + offset - range;
        m_vBoxMax = pos + offset + range;

        m_CameraBounds.center = pos;
        // The bounds are 1.2 times the box in x and z but 40 units in y. Update later recentres
        // them on the camera position plus offset.
        Vector3 extents = range * 1.2f;
        extents.y = 40f;
        m_CameraBounds.extents = extents;

        // Frustrum planes for other culling operations
        Vector3 vMainCameraPos = MainCameraTransform.position;
        // The first planes are built from a point pushed back to z = -1000; LateUpdate replaces
        // them with the real camera position.
        vMainCameraPos.z = -1000f;
        UpdateFrustrum(vMainCameraPos);
    }

    // -------------------------------------------------------------------------
    protected override void OnDestroy()
    {
        Intro.EventIntroFlightFinished -= EvIntroFlightFinished;

        base.OnDestroy();
    }

    // -------------------------------------------------------------------------
    protected override void Update()
    {
        base.Update();

        Vector3 playerHorizontalPos = Player.singleton.Position;
        playerHorizontalPos.x = 0f;
        playerHorizontalPos = _MainCamera.WorldToViewportPoint(playerHorizontalPos);

        //--------------------------------------------------------
        // While moving into -> just align to the leader
        if (!Stage.singleton.isStarted() || (m_bBonusStage && Player.singleton.IsFlyingInto))
        {
            // Reached before the stage starts or during a bonus-stage fly-in. Here the camera does
            // not scroll: it only keeps FastPos current and sets its horizontal place.
            m_nFastPos = DistanceToFastPos(Position.z);

            if (Stage.singleton.isGameOver())
            {
                // After game over, PositionPrzyklejona keeps advancing at CurrentSpeed even though
                // Position no longer moves.
                m_vPrzyklejonaPosition += Vector3.forward * (CurrentSpeed * Time.deltaTime);
            }

            Vector3 localPos = LocalPosition;
            // Viewport x 0.5 gives 0, 0 gives -LevelWidth and 1 gives +LevelWidth. The result is
            // multiplied by Player.singleton.FlyingIntoNormalizedTime.
            localPos.x = Mathf.Lerp(-LevelWidth, LevelWidth, playerHorizontalPos.x) * Player.singleton.FlyingIntoNormalizedTime;
            LocalPosition = localPos;
            return;
        }

        // -------------------------------------------------------------------------
        // CAMERA SCROLLING
        //--------------------------------------------------------
        // Vertical Scrolling

        Position = Position + Vector3.forward * (CurrentSpeed * Time.deltaTime);

        // This one is supposed to 'stick' to the scroll position if parented to main camera
        m_vPrzyklejonaPosition = Position;
        Vector3 relativePos = LocalPosition;
        m_nFastPos = DistanceToFastPos(Position.z);

        // Add the distance to the wrecks
        if (WrecksManager.singleton)
        {
            // Reports this frame's distance with the speed-up included. For example, 2 units per
            // second at 60 fps is about 0.033 units.
            WrecksManager.singleton.AddDistance(CurrentSpeed * Time.deltaTime);
        }

        // The published scroll velocity leaves out the speed-up.
        GameCamera.m_vScrollSpeed = Vector3.forward * (m_fCurrentSpeed * m_fSpeedMultiplier);
        //--------------------------------------------------------
        // Horizontal Scrolling

        float offsetX = Mathf.Lerp(-LevelWidth, LevelWidth, playerHorizontalPos.x);

        float intoCenter = Mathf.Clamp01(Mathf.Abs(playerHorizontalPos.x - 0.5f) * 2f);
        // Margin affects camera smoothing; the further to margins, the quicker we smooth
        intoCenter = Mathf.Clamp01(Mathf.InverseLerp(_HScrollMinMargin, _HScrollMaxMargin, intoCenter));
        float smoothTime = Mathf.Lerp(_HScrollMaxSmoothTime, _HScrollMinSmoothTime, intoCenter);

        // While scrolling, the camera is held at local x 0 inside its parent.
        relativePos.x = 0;
        LocalPosition = relativePos;

        //--------------------------------------------------------
        // Speed Scrolling
        if (m_fSmoothTime > 0.1f)
        {
            // For eases longer than 0.1 s, the curve is sampled at elapsed time over duration,
            // clamped at 1 once the ease runs out. For example, easing from 4 to 1 over 3 s with a
            // linear curve gives 2.5 after 1.5 s. Shorter eases jump straight to the target.
            float normalizedTime = Mathf.Clamp01(m_fSmoothTimeLerping / m_fSmoothTime);
            m_fCurrentSpeed = Mathf.Lerp(m_fSmoothSpeedAtStart, m_fTargetSpeed, _ScrollSpeedChange.Evaluate(normalizedTime));
            m_fSmoothTimeLerping += Time.deltaTime;
        }
        else
        {
            m_fCurrentSpeed = m_fTargetSpeed;
        }

        // A new ScrollSpeedUp target is reached gradually over about _SpeedUpSmoothTime instead of
        // at once.
        m_fScrollSpeedUp = Mathf.SmoothDamp(m_fScrollSpeedUp, m_fTargetScrollSpeedUp, ref m_fSpeedUpAccel, _SpeedUpSmoothTime);

        // Bounds
        Vector3 currentCameraPos = CoTransform.position;
        // The box follows the camera along Z each frame, with x pinned to 0 so it stays on the
        // level axis.
        currentCameraPos.x = 0f;
        m_vBoxMin = currentCameraPos + offset - range;
        m_vBoxMax = currentCameraPos + offset + range;
        m_CameraBounds.center = currentCameraPos + offset;

        m_qInverseRotation = Quaternion.Inverse(CoTransform.rotation);

        // Zero-ing FOV offset
        m_fTargetFOV = m_fStartFOV;
    }

    // -------------------------------------------------------------------------
    private void LateUpdate()
    {
        // Runs after all Update calls, so the planes use this frame's final main camera position.
        UpdateFrustrum(MainCameraTransform.position);
    }

    // -------------------------------------------------------------------------
    public override int DistanceToFastPos(float distance)
    {
        // Multiplies by the step (1) and rounds. Mathf.RoundToInt sends exact halves to the even
        // integer, so 12.6 gives 13 and 12.5 gives 12.
        return Mathf.RoundToInt(distance * m_fFastPosStep);
    }

    // -------------------------------------------------------------------------
    void UpdateFrustrum(Vector3 vCameraPosition)
    {
        // Tilting down and up by half the current FOV about X, then rotating by the main camera
        // rotation, gives the normals of the lower and upper view edges.
        Vector3 frustrumNormal = Quaternion.Euler(-m_fCurrentFOV * 0.5f, 0f, 0f) * Vector3.down;
        Vector3 frustrumTopNormal = Quaternion.Euler(m_fCurrentFOV * 0.5f, 0f, 0f) * Vector3.up;

        frustrumNormal = MainCameraTransform.rotation * frustrumNormal;
        frustrumTopNormal = MainCameraTransform.rotation * frustrumTopNormal;

        // Each plane passes one unit from the camera position against its normal, so the camera
        // itself sits one unit on the positive side.
        m_FrustrumUpPlane = new UnityEngine.Plane(frustrumNormal, vCameraPosition - frustrumNormal);
        m_FrustrumDownPlane = new UnityEngine.Plane(frustrumTopNormal, vCameraPosition - frustrumTopNormal);


        // These planes pass through the camera's local position and are raycast from the local
        // origin along +Z and -Z. The hits become the max Z and the negated min Z. A missed ray,
        // such as one parallel to the plane, keeps the previous value.
        Plane virtualFrustrumUpPlane = new Plane(frustrumNormal, MainCameraTransform.localPosition);
        Ray upRay = new Ray(Vector3.zero, Vector3.forward);
        float hitZ;
        if (virtualFrustrumUpPlane.Raycast(upRay, out hitZ))
        {
            m_vMainPlaneMinMaxZ.y = hitZ;
        }

        virtualFrustrumUpPlane = new Plane(frustrumTopNormal, MainCameraTransform.localPosition);
        upRay = new Ray(Vector3.zero, Vector3.back);
        if (virtualFrustrumUpPlane.Raycast(upRay, out hitZ))
        {
            m_vMainPlaneMinMaxZ.x = -hitZ;
        }
    }

    // wide / test for external objects
    public override bool IsVisible(Vector3 point)
    {
        //If still not set
        if (wideFrustrumPlanes == null)
        {
            return false;
        }

        bool ret = true;
        // Shifts the point back by the distance scrolled since Awake. With the camera moved from z
        // 0 to 30, a point at z 35 is tested as z 5.
        float zOffset = CoTransform.position.z - frustrumOffset;
        point.z -= zOffset;

        // take the two planes; two planes on forward orientation
        foreach (Plane p in wideFrustrumPlanes)
        {
            if (p.GetDistanceToPoint(point) < 0.0f)
            {
                ret = false;
                break;
            }
        }
        // also test a bounding box shape
        if (point.x > m_vBoxMax.x || point.x < m_vBoxMin.x)
        {
            ret = false;
        }
        return ret;
    }

    // test against "frustrum"
    public override bool IsInsideFrustrum(Vector3 point, float radius, bool wide = false)
    {
        //If still not set
        if (frustrumPlanes == null || wideFrustrumPlanes == null)
        {
            return false;
        }

        bool ret = true;
        float zOffset = CoTransform.position.z - frustrumOffset;
        point.z -= zOffset;

        // A point passes a plane if it lies at most radius behind it. wide uses only the two
        // Z-facing planes; otherwise the side planes, already loosened by one unit, are tested
        // too.
        Plane[] frustrumPass = frustrumPlanes;
        if (wide) { frustrumPass = wideFrustrumPlanes; }

        foreach (Plane p in frustrumPass)
        {
            if (p.GetDistanceToPoint(point) < -radius)
            {
                ret = false;
                break;
            }
        }
        return ret;
    }

    public override bool IsInsideBox(Vector3 point)
    {
        // Checks only x and z, with boundaries inclusive; y is ignored.
        if (point.z > m_vBoxMax.z || point.z < m_vBoxMin.z || point.x < m_vBoxMin.x || point.x > m_vBoxMax.x)
            return false;

        return true;
    }

    /// <summary>
    /// radius widens every side, while fOffset extends only the far (max z) edge.
    /// </summary>
    public override bool IsInsideBox(Vector3 point, float radius, float fOffset = 0f)
    {
        if (point.z > m_vBoxMax.z + radius + fOffset || point.z < m_vBoxMin.z - radius || point.x < m_vBoxMin.x - radius || point.x > m_vBoxMax.x + radius)
            return false;

        return true;
    }

    /// <summary>
    /// True only once the point is more than radius past the min-z edge of the box; x is not
    /// checked.
    /// </summary>
    public override bool IsBehindPlayer(Vector3 point, float radius)
    {
        if (point.z < m_vBoxMin.z - radius)
            return true;

        return false;
    }

    /// <summary>
    /// Works in CoRaycastCamera screen pixels. With width 1000 and margin 0.1, x velocity flips at
    /// or left of 100 when moving left, or at or right of 900 when moving right. z velocity flips
    /// only in the bottom band and only when it is negative.
    /// </summary>
    public override Vector3 FixPopupVelocity(Vector3 position, Vector3 velocity, float margin)
    {
        Vector3 result = velocity;
        Vector3 screenPoint = CoRaycastCamera.WorldToScreenPoint(position);

        if ((screenPoint.x <= m_vScreenSize.x * margin && velocity.x < 0f) || (screenPoint.x >= m_vScreenSize.x * (1f - margin) && velocity.x > 0f))
        {
            result.x *= -1f;
        }

        if (screenPoint.y <= m_vScreenSize.y * margin && velocity.z < 0f)
        {
            result.z *= -1f;
        }

        return result;
    }

    // -------------------------------------------------------------------------
    void SetScrollSpeed(float[] param)
    {
        // Expects [speed, smoothTime]; an array shorter than two elements throws
        // IndexOutOfRangeException.
        SetScrollSpeed(param[0], param[1]);
    }

    /// <summary>
    /// Starts a new ease from the current base speed. A smoothTime of 0.1 or less makes Update jump
    /// straight to the target.
    /// </summary>
    void SetScrollSpeed(float speed, float smoothTime = 1f)
    {
        m_fTargetSpeed = speed;
        m_fSmoothTime = smoothTime;
        m_fSmoothTimeLerping = 0f;
        m_fSmoothSpeedAtStart = m_fCurrentSpeed;
    }

    // -------------------------------------------------------------------------
    public void AddScrollSpeed(float add)
    {
        // Moves the target without restarting the ease and clamps it to 0..2. Once an ease has run
        // out the curve is sampled at 1, so with a curve ending at 1 the new target applies at
        // once.
        m_fTargetSpeed += add;
        m_fTargetSpeed = Mathf.Clamp(m_fTargetSpeed, 0f, 2f);
    }

    //---------------------------------------------------------------------- -------------------
    public override void EnableCameras(bool bEnable = true, bool bSceneObjects = true, bool bCutscene = false)
    {
        base.EnableCameras(bEnable, bSceneObjects, bCutscene);

        // The Wave object follows every toggle. The background is left alone during cutscenes, and
        // the terrain during cutscenes and tournament stages.
        if (bSceneObjects)
        {
            if (m_WaveDir) m_WaveDir.SetActive(bEnable);
            if (m_BackgroundDir && !bCutscene) m_BackgroundDir.SetActive(bEnable);
            if (m_TerrainDir && !GameSettings.IsSelectedTournamentStage && !bCutscene)
                m_TerrainDir.SetActive(bEnable);
        }
    }

    //---------------------------------------------------------------------- -------------------
    public override void CleanupScene()
    {
        base.CleanupScene();

        // Unity destroys these at the end of the frame. After that the fields compare equal to
        // null, so EnableCameras skips them.
        if (m_WaveDir)
        {
            GameObject.Destroy(m_WaveDir);
        }
        if (m_BackgroundDir)
        {
            GameObject.Destroy(m_BackgroundDir);
        }
        if (m_TerrainDir)
        {
            GameObject.Destroy(m_TerrainDir);
        }
    }

    // -------------------------------------------------------------------------
    protected override void EvStartGame()
    {
        // On non-intro stages the base speed snaps to _StageStartSpeed and eases back toward the
        // current target. The difficulty multiplier is set in every case.
        if (!Stage._IntroStage && _StageStartSmoothTime > 0.1f)
        {
            m_fSmoothSpeedAtStart = m_fCurrentSpeed = _StageStartSpeed;
            m_fSmoothTime = _StageStartSmoothTime;
            m_fSmoothTimeLerping = 0f;
        }

        DifficultyLevel difficultyLevel = TSingleton<GlobalGameData>.singleton.GetDifficultyLevel(GameSettings.SelectedDifficulty);
        m_fSpeedMultiplier = difficultyLevel.scrollMultiplier;

        base.EvStartGame();
    }

    // -------------------------------------------------------------------------
    protected override void EvGameOver()
    {
        base.EvGameOver();

        // Eases from the current base speed to _GameOverSpeed and sets the speed-up target to 0,
        // so the extra speed damps away.
        m_fTargetSpeed = _GameOverSpeed;
        m_fSmoothTime = _GameOverSmoothTime;
        m_fSmoothTimeLerping = 0.0f;
        m_fSmoothSpeedAtStart = m_fCurrentSpeed;
        m_fTargetScrollSpeedUp = 0.0f;
    }

    // -------------------------------------------------------------------------
    void EvIntroFlightFinished()
    {
        // The base speed snaps to _IntroStartSpeed and eases toward the target, and then the Stage
        // component is enabled.
        m_fSmoothTime = _IntroSmoothTime;
        m_fSmoothTimeLerping = 0.0f;
        m_fSmoothSpeedAtStart = m_fCurrentSpeed = _IntroStartSpeed;

        Stage.singleton.enabled = true;
    }

    // -------------------------------------------------------------------------
    void OnDrawGizmos()
    {
        // Draws the camera bounds in yellow and the two FOV plane normals as unit rays from the
        // main camera: red for the up plane, blue for the down plane.
        if (CoTransform != null)
        {
            Vector3 pos = CoTransform.position;
            pos.x = 0f;
            Bounds cameraBounds = CameraBounds;
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireCube(cameraBounds.center, cameraBounds.extents);

            Gizmos.color = Color.red;
            Gizmos.DrawRay(MainCameraTransform.position, m_FrustrumUpPlane.normal);
            Gizmos.color = Color.blue;
            Gizmos.DrawRay(MainCameraTransform.position, m_FrustrumDownPlane.normal);
        }
    }
}
