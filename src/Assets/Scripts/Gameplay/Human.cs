/*
 * Drives a rescuable figure that a player collects by staying within a radius for a set time, then
 * pulls it onto the player and awards chained points. Each frame, Update calls CollectHuman, which
 * finds the nearest living player and runs one of three branches: pulling in an already collected
 * human, filling a progress ring while in range, or a short pulsing grace period after leaving
 * range. The same pass also drives a speech-bubble sprite animation, turns a pivot toward the
 * player and plays idle animations. Static events report when a human is shown, hidden, collected,
 * lost or destroyed, and a static point value is shared by all instances to build the chain bonus.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class Human : MonoBehaviour {

    /// <summary>
    /// States that select a bubble row in the speech-bubble atlas through the _TextBubbleStoryAnim
    /// table.
    /// </summary>
    [Serializable]
    public enum eCollectHumanState {
        None = 0,
        Idle,
        Collecting,
        Angry,
        OutOfRange
    }

    [Serializable]
    public class BubbleAnim {
        public eCollectHumanState _State;
        public int _Index;
        public float _Speed = 5f;
    }

    [Serializable]
    public class GradientKey {
        public float time;
        public Color color;
    }


    public enum eHumanStatus
    {
        Default,
        Shown,
        Collected,
        LostInAction,
    }

    /// <summary>
    /// Static, so subscribers hear about every human instance. Each raise is guarded by a null
    /// check.
    /// </summary>
    public static Action<Human> EventCollected;
    public static Action<Human> EventShown;
    public static Action<Human> EventHidden;
    public static Action<Human> EventDestroyed;
    public static Action<Human> EventCollectedVip;
    public static Action<Human> EventLostInAction;


    //Bubble params
    public Vector2 _TextBubbleDelayMinMax = new Vector2(4f, 6f);
    public Vector2 _TextBubbleVisibilityTimeMinMax = new Vector2(4f, 5f);

    public float _TextBubbleFadeOutSpeed = 1f;
    public float _TextBubbleFadeInScaleSpeed = 1f;
    public float _TextBubbleSwitchScaleSpeed = 1f;

    public Vector2 _TextBubbleAgryTimeMinMax = new Vector2(8f, 10f);
    public int Points;
    public GameObject CollectFxPrefab;

    public float collectRadius = 3f;
    public float collectTime = 2f;

    public bool ignoreStats = true;
    public bool VIP;

    public Transform _RotationPivot;
    public Transform _Human;

    public Vector2 _TrackingAngularSpdMinMax = new Vector2(160f, 180f);
    public Vector2 _TrackingSmoothTimeMinMax = new Vector2(0.4f, 0.6f);

    public Transform TextBubble;
    public Gradient _TextBubbleFadeOut;
    public AnimationCurve _TextBubbleFadeInScale;
    public AnimationCurve _TextBubbleSwitchScale;
    public BubbleAnim[] _TextBubbleStoryAnim;

    public Transform Shadow;
    public GameObject ring;
    public ProgressRing progressRing;
    public GUILineRenderer lineRenderer;

    public AudioClip sfxOutOfRange;
    public AudioClip sfxProgressStart;

    public GradientKey[] gradient;

    public Material[] randomMaterials;  //materials for robots and humans
    public Renderer replaceInRenderer;

    public int _ChainPointsIncrease = 100;
    public int _ChainMaxValue = 5000;

    public string[] _IdleAnimNames;

    /// <summary>
    /// Chain value shared by all humans. Collecting raises it in tournament stages, while starting
    /// a game or losing an uncollected human resets it to Points.
    /// </summary>
    private static int currentPoints;

    private float lineLenght;
    private float lineVelocity;
    /// <summary>
    /// Counts down from m_collectTime while a player is in range. Collection triggers once the
    /// previous frame's value is at or below zero.
    /// </summary>
    private float collectTimer;
    /// <summary>
    /// Grace period of 0.5 s after a player leaves range, during which the ring pulses and progress
    /// is kept.
    /// </summary>
    private float outOfRangeTimer;

    private bool collected;
    private bool inRange;

    /// <summary>
    /// Inspector radius and time after scaling by card modifiers in Start.
    /// </summary>
    private float m_collectRadius;
    private float m_collectTime;

    private Transform m_COTransform;
    private AudioSource m_COAudio;

    private Renderer m_rendRingAnim;
    private Renderer m_rendRing;
    private Renderer m_rendLine;

    private eCollectHumanState m_State;
    private eCollectHumanState m_NextState;
    /// <summary>
    /// Delay before a queued m_NextState replaces m_State on the bubble.
    /// </summary>
    private float m_fStateChangeTimer;

    /// <summary>
    /// Starts negative. The bubble appears once the value passes -1 and fades out after
    /// m_fTextBubbleVisibilityTime.
    /// </summary>
    private float m_fTextBubbleTimer;
    private Vector3 m_vTextBubbleStartScale;
    private float m_fTextBubbleVisibilityTime;
    private float m_fTextBubbleAngryTime;
    private AnimationCurve m_TextBubbleAnim;
    private float m_fTextBubbleAnimSpeed;

    /// <summary>
    /// Atlas row (0 to 3) for the current state's bubble.
    /// </summary>
    private int m_nBubbleStoryAnimIdx;
    /// <summary>
    /// Running frame position, wrapped into [0, 4) by AnimBubble.
    /// </summary>
    private float m_fBubbleStoryAnimFrame;
    private float m_fBubbleStoryAnimSpeed;

    private bool m_bTrackPlayer;
    private float m_fAngularSpeed;
    private float m_fSmoothTime;
    /// <summary>
    /// Angular speed in degrees per second applied to _RotationPivot about Y.
    /// </summary>
    private float m_fAngularVelocity;

    private bool m_bHumanVisible;

    private eHumanStatus m_eHumanStatus;

    private Vector3 lineOffset = new Vector3(0f, 0f, 0.1f);
    private List<GUILineRenderer.GUILinePoint> linePoints = new List<GUILineRenderer.GUILinePoint>();

    private float[] playerDistances = new float[3];

    private Renderer m_coRendererTextBubble;

    /// <summary>
    /// Lazily cached renderer of the bubble, so it can be used before Start runs.
    /// </summary>
    private Renderer CoRendererTextBubble {
        get {
            if (m_coRendererTextBubble == null) {
                m_coRendererTextBubble = TextBubble.GetComponent<Renderer>();
            }
            return m_coRendererTextBubble;
        }
    }

    private Material m_TextBubbleMaterial;

    private Animation m_coAnimationHuman;

    private Animation CoAnimationHuman
    {
        get { 
            if (m_coAnimationHuman == null)
            {
                m_coAnimationHuman = _Human.GetComponent<Animation>();
            }
            return m_coAnimationHuman;
        }
    }

    private int m_nFastPos;
    private int m_nFastPosOffset;

    private CullingNode m_coCullingNode;

    private CullingNode CoCullingNode
    {
        get { 
            if (m_coCullingNode == null)
            {
                m_coCullingNode = GetComponent<CullingNode>();
            }
            return m_coCullingNode;
        }
    }

    #region Mono methods

    private void Awake()
    {
        // Subscribed in Awake rather than Start so that visibility changes raised before the first
        // frame still reach ShowHuman.
        CoCullingNode.EventCullingNodeShown += EvCullingNodeShown;
    }

    void Start() {
        if (randomMaterials != null && randomMaterials.Length > 0 && replaceInRenderer)
        {
            // Picks one of the materials at random. The int overload of Random.Range excludes the
            // upper bound, so every index is valid.
            replaceInRenderer.material = randomMaterials[UnityEngine.Random.Range(0, randomMaterials.Length)];
        }

        // The card modifiers scale the inspector values. For example, a 3 radius with a 1.2 range
        // modifier gives 3.6.
        m_collectRadius = collectRadius * TSingleton<CardsManager>.singleton.ShipRescueRangeModificator;
        m_collectTime = collectTime * TSingleton<CardsManager>.singleton.SaveHumansSpeedModificator;

        collectTimer = m_collectTime;
        m_COTransform = transform;

        m_rendRingAnim = progressRing.GetComponent<Renderer>();

        if (ring)
        {
            m_rendRing = ring.GetComponent<Renderer>();
            // Assigns the local rotation value as the world rotation, so the ring's orientation
            // does not depend on the parent's rotation.
            ring.transform.rotation = ring.transform.localRotation;
        }

        m_rendLine = lineRenderer.GetComponent<Renderer>();
        // The line's points are written as world offsets from this transform, so the renderer is
        // kept at identity rotation for them to line up.
        lineRenderer.transform.rotation = Quaternion.identity;

        m_COAudio = GetComponent<AudioSource>();

        // Exactly two points, a start and an end, which CollectHuman overwrites each frame.
        linePoints.Add(new GUILineRenderer.GUILinePoint(Vector3.zero, 1f));
        linePoints.Add(new GUILineRenderer.GUILinePoint(Vector3.zero, 1f));

        ShowRing(false);

        Stage.EventStartGame += EvStartGame;

        Stage.EventStageCompleted += EvMissionEnd;
        Stage.EventGameOver += EvMissionEnd;

        // Uses a per-instance copy so that colour and texture offset changes do not affect other
        // bubbles. Because of HideAndDontSave it must be destroyed by hand, which OnDestroy does.
        m_TextBubbleMaterial = new Material(CoRendererTextBubble.material);
        m_TextBubbleMaterial.hideFlags = HideFlags.HideAndDontSave;
        // A queue of 4500 sorts after Unity's Overlay queue (4000), so the bubble draws on top.
        m_TextBubbleMaterial.renderQueue = 4500;

        CoRendererTextBubble.material = m_TextBubbleMaterial;

        // With a delay of 5 s the timer starts at -6, so the bubble appears 5 s later when it
        // crosses -1.
        m_fTextBubbleTimer = -UnityEngine.Random.Range(_TextBubbleDelayMinMax.x, _TextBubbleDelayMinMax.y) - 1f;
        m_fTextBubbleVisibilityTime = UnityEngine.Random.Range(_TextBubbleVisibilityTimeMinMax.x, _TextBubbleVisibilityTimeMinMax.y);
        m_fTextBubbleAngryTime = UnityEngine.Random.Range(_TextBubbleAgryTimeMinMax.x, _TextBubbleAgryTimeMinMax.y);

        CoRendererTextBubble.enabled = false;
        m_vTextBubbleStartScale = TextBubble.localScale;

        m_bTrackPlayer = true;

        // Forced, so the bubble row and frame speed are set immediately instead of after the
        // state-change delay.
        SetState(eCollectHumanState.Idle, true);

        m_fAngularSpeed = UnityEngine.Random.Range(_TrackingAngularSpdMinMax.x, _TrackingAngularSpdMinMax.y);
        m_fSmoothTime = UnityEngine.Random.Range(_TrackingSmoothTimeMinMax.x, _TrackingSmoothTimeMinMax.y);

        UpdateFastPos();
    }

    void OnEnable()
    {
        UpdateFastPos();
    }

    void OnDestroy() {

        // Unsubscribes from the static stage events so that destroyed instances are not invoked.
        Stage.EventStartGame -= EvStartGame;

        Stage.EventStageCompleted -= EvMissionEnd;
        Stage.EventGameOver -= EvMissionEnd;

        CoCullingNode.EventCullingNodeShown -= EvCullingNodeShown;

        if (EventDestroyed != null)
        {
            EventDestroyed(this);
        }

        // An uncollected human that is destroyed breaks the chain by resetting the shared value.
        if (!collected) {
            currentPoints = Points;
        }

        if (m_TextBubbleMaterial != null) {
            Destroy(m_TextBubbleMaterial);
            m_TextBubbleMaterial = null;
        }

        // Reports a loss only if the status is still Shown, so a human that was already collected
        // or reported is not counted twice.
        EvLostInAction();
    }

    void PulseRing() {
        // outOfRangeTimer runs from 0.5 down to 0, so the blink speed climbs from 40 to near 50.
        // The ring is visible during the non-negative half of each sine cycle.
        float pulseSpeed = Mathf.Lerp(50f, 30f, outOfRangeTimer);
        bool show = Mathf.Sin(outOfRangeTimer * pulseSpeed) >= 0f;
        ShowRing(show);
    }

    public virtual void ShowRing(bool show)
    {
        m_rendRingAnim.enabled = show;
        if (m_rendRing != null)
        {
            m_rendRing.enabled = show;
        }

        m_rendLine.enabled = show;
    }

    public virtual void Update() {
        // Nothing runs before the stage starts or after game over, so timers and bubbles stay
        // frozen.
        if (!Stage.singleton.isStarted() || Stage.singleton.isGameOver()) {
            return;
        }

        CollectHuman();
    }

    private void CollectHuman()
    {
        Vector3 humanPos = _Human.position;
        Vector3 playerPos = Player.singleton.Position;

        // Starts at infinity, so if every player is destroyed the fallback Player.singleton is
        // never within range.
        float playerDistSqr = float.PositiveInfinity;

        Player playerNearestToMe = Player.singleton;
        foreach (Player player in Player._Players)
        {
            if (!player.IsDestroyed)
            {

                // Squared distance from the human projected onto the main plane, which avoids a
                // square root per player.
                float dist = (TSingleton<GameCamera>.singleton.GetMainPlanePosition(humanPos) - player.Position).sqrMagnitude;
                if (dist < playerDistSqr)
                {
                    playerNearestToMe = player;
                    playerPos = player.Position;
                    playerDistSqr = dist;
                }
            }
        }

        float oldTimer = collectTimer;
        float totalTime = m_collectTime;
        float deltaTime = Time.deltaTime;
        Vector3 localPlayerPos = TSingleton<GameCamera>.singleton.GetMainPlanePosition(humanPos);

        // Collected: the distance shrinks toward zero with a 0.1 s smooth time, and the human is
        // placed that far from the player along their current direction.
        if (collected) 
        {
            lineLenght = Mathf.SmoothDamp(lineLenght, 0f, ref lineVelocity, 0.1f);
            Vector3 lineEnd = (humanPos - playerPos).normalized * lineLenght;
            _Human.position = playerPos + lineEnd;
            // At 0.5 units or less the collection finishes. Awarding happens before the chain
            // update, so this human is scored with the current chain value.
            if (lineLenght <= 0.5f)
            {
                OnCollected();
                Stage.singleton.AddPoints(currentPoints);

                // Outside tournaments the value is always reset. Inside them it grows, for example
                // with Points 100: 100, then 200, 300, and so on up to _ChainMaxValue.
                if (currentPoints < Points || !GameSettings.IsSelectedTournamentStage)
                {
                    currentPoints = Points;
                }
                else
                {
                    currentPoints = Mathf.Min(currentPoints + _ChainPointsIncrease, _ChainMaxValue);
                }
                
                Destroy(gameObject);
                // Destroy takes effect at the end of the frame, so the component is also disabled
                // to stop further Updates.
                enabled = false;
            }
        }
        else if (playerDistSqr <= m_collectRadius * m_collectRadius)  // In collecting zone
        {
            // Progress is based on the previous frame's timer. For example, with 2 s total and 0.5
            // s left, progress is 0.75.
            float progress = 1f - Mathf.Clamp01(oldTimer / totalTime);

            //calculate and set color
            Color ringColor = gradient[0].color;
            progressRing.SetProgress(progress);

            if (progress <= Mathf.Epsilon)
            {
            }
            else if (progress >= 1f - Mathf.Epsilon)
            {
                ringColor = gradient[gradient.Length - 1].color;
            }
            else
            {
                // Finds the first stop at or after progress and blends from the stop before it.
                // For example, with stops at 0.5 and 1, a progress of 0.75 gives InverseLerp 0.5,
                // halfway between their colours.
                for (int j = 1; j < gradient.Length; j++)
                {
                    if (progress <= gradient[j].time)
                    {
                        GradientKey key1 = gradient[j - 1];
                        GradientKey key2 = gradient[j];
                        float kProgress = Mathf.InverseLerp(key1.time, key2.time, progress);
                        ringColor = Color.Lerp(key1.color, key2.color, kProgress);
                        break;
                    }
                }
            }

            m_rendRingAnim.material.color = ringColor;


            // A skin multiplier of 2 halves the countdown rate, so collection takes twice as long.
            collectTimer -= deltaTime / playerNearestToMe.SelectedSkin.HumanCollectTimeMultiplier;
 
            // Only on the frame the player enters range, so the start sound and Collecting state
            // fire once per entry.
            if (!inRange)
            {
                OnProgressStart();
            }
            inRange = true;
            ShowRing(true);
            // Testing oldTimer means the full bar is shown for one frame before the pull-in
            // starts.
            if (oldTimer <= 0f)
            {
                collected = true;
                if (Shadow)
                {
                    Shadow.gameObject.SetActive(false);
                }
                ShowRing(false);
                m_rendLine.enabled = true;
                lineLenght = (_Human.position - playerPos).magnitude;
                // Pushes the bubble timer far past its visibility time, so the bubble fades out
                // during the pull-in.
                m_fTextBubbleTimer = 100f;

            }
        }
        else
        {
            // Leaving range pauses the loop sound, plays the out-of-range cue and starts the grace
            // pulse, while keeping collectTimer. Returning within 0.5 s resumes progress.
            if (inRange) 
            {
                inRange = false;
                outOfRangeTimer = 0.5f;
                m_COAudio.Pause();
                m_COAudio.PlayOneShot(sfxOutOfRange);

                SetState(eCollectHumanState.OutOfRange);
            }

            if (outOfRangeTimer > 0f) 
            {
                PulseRing();
                outOfRangeTimer -= deltaTime;

                // When the grace period ends, progress is fully reset and the ring is hidden.
                if (outOfRangeTimer <= Mathf.Epsilon) 
                {
                    collectTimer = m_collectTime;
                    m_COAudio.Stop();
                    progressRing.SetProgress(0f);
                    ShowRing(false);
                    outOfRangeTimer = 0f;
                }
            }
        }

        if (m_rendLine.enabled)
        {
            // Draws from the player, nudged 0.1 on z, to the human's plane position. Both points
            // are made relative to this transform to match the renderer's local space.
            Vector3 p1 = playerPos + lineOffset;
            Vector3 p2 = localPlayerPos;

            linePoints[0].pos = p1 - m_COTransform.position;
            linePoints[1].pos = p2 - m_COTransform.position;

            lineRenderer.SetPoints(linePoints);
        }

        //Bubbles
        if (m_fStateChangeTimer > 0f)
        {
            m_fStateChangeTimer -= Time.deltaTime;
            if (m_NextState != m_State)
            {
                if (m_fStateChangeTimer <= 0f)
                {
                    SetBubble(m_NextState);
                }
            }
        }

        m_fTextBubbleTimer += Time.deltaTime;


        // Between -1 and 0 the scale curve plays in. tAnim = (timer + 1) × speed, so a speed of 1
        // completes the curve in one second.
        if (m_fTextBubbleTimer > -1f)
        {
            CoRendererTextBubble.enabled = true;
            float tAnim = Mathf.Clamp01((m_fTextBubbleTimer + 1f) * m_fTextBubbleAnimSpeed);
            TextBubble.localScale = m_vTextBubbleStartScale * m_TextBubbleAnim.Evaluate(tAnim);
        }

        if (m_fTextBubbleTimer > m_fTextBubbleVisibilityTime)
        {
            CoRendererTextBubble.enabled = true;
            // Past the visibility time the colour is sampled from the fade-out gradient, clamped
            // to its end.
            float tFadeOut = Mathf.Clamp01((m_fTextBubbleTimer - m_fTextBubbleVisibilityTime) * _TextBubbleFadeOutSpeed);
            m_TextBubbleMaterial.color = _TextBubbleFadeOut.Evaluate(tFadeOut);
        }
        else
        {
            m_TextBubbleMaterial.color = Color.Lerp(m_TextBubbleMaterial.color, Color.white, 20f * Time.timeScale);
        }

        AnimBubble();
        
        // After the angry time, the bubble turns angry if the human is not more than one unit
        // ahead of the player on z. Forcing it resets the bubble timer to -1, so this fires once
        // per cycle.
        if (m_fTextBubbleTimer > m_fTextBubbleAngryTime && localPlayerPos.z < playerPos.z + 1f)
        {
            SetState(eCollectHumanState.Angry, true);
        }

        if (m_bTrackPlayer)
        {
            // The direction from the player to the human is flattened and then expressed in the
            // pivot's local space, so x measures how far off to the side it is.
            Vector3 dir = localPlayerPos - playerPos;
            dir.y = 0;
            dir.Normalize();

            dir = Quaternion.Inverse(_RotationPivot.rotation) * dir;
            
            dir.y = 0;
            dir.Normalize();

            //make robot to look forward more often even when player behind
            if (dir.z < 0f) {
                // When the target is behind, x is forced to ±1, so the turn runs at full angular
                // speed.
                dir.x = Mathf.Sign(dir.x);
            }

            // Below 0.3 sideways in front, the velocity is left unchanged. Only the velocity
            // written back through ref is used, not the returned angle.
            if (dir.z < 0f || Mathf.Abs(dir.x) > 0.3f)
            {
                float targetRot = m_fAngularSpeed * dir.x;
                Mathf.SmoothDampAngle(0f, targetRot, ref m_fAngularVelocity, m_fSmoothTime);
            }

            if (Mathf.Abs(m_fAngularVelocity) > Mathf.Epsilon)
            {
                _RotationPivot.rotation = Quaternion.Euler(0f, m_fAngularVelocity * Time.deltaTime, 0f) * _RotationPivot.rotation;
            }
        }

        // Starts a random idle clip whenever nothing is playing, so idles chain one after another.
        if (CoAnimationHuman != null && !CoAnimationHuman.isPlaying && _IdleAnimNames.Length > 0)
        {
            string animName = _IdleAnimNames[UnityEngine.Random.Range(0, _IdleAnimNames.Length)];
            CoAnimationHuman.Play(animName);
        }
    }

    private void SetState(eCollectHumanState eState, bool force = false)
    {
        // Only the latest request is kept. Apart from forced calls, it is applied when
        // m_fStateChangeTimer runs out in CollectHuman.
        m_NextState = eState;

        // A fresh 0.15 to 0.25 s delay is only set when little delay remains. Within the 0.5 s
        // that SetBubble sets, requests wait out the existing delay.
        if (m_fStateChangeTimer < 0.1f)
        {
            m_fStateChangeTimer = UnityEngine.Random.Range(0.15f, 0.25f);
        }

        if (force)
        {
            SetBubble(m_NextState);
        }
    }

    private void SetBubble(eCollectHumanState eState)
    {
        if (collected)
        {
            return;
        }

        int nBubbleFrame = 0;

        // All entries are checked, so if several match the state, the last one wins. If none
        // match, the frame stays 0 and the bubble is hidden.
        foreach (BubbleAnim anim in _TextBubbleStoryAnim)
        {
            if (eState == anim._State)
            {
                nBubbleFrame = anim._Index;
                // Maps _Index 1 to 4 onto atlas rows 3 down to 0. For example, _Index 1 gives row
                // 3.
                m_nBubbleStoryAnimIdx = 3 - Mathf.Clamp(nBubbleFrame - 1, 0, 4);
                m_fBubbleStoryAnimSpeed = anim._Speed;
            }
        }


        m_State = m_NextState;
        m_fStateChangeTimer = 0.5f;

        // The scale-in curve is chosen when the bubble is hidden or has finished fading. The
        // switch curve is chosen while it is visible, and between -1 and 0 the current curve is
        // kept.
        if (m_fTextBubbleTimer <= -1f + Mathf.Epsilon ||
            m_fTextBubbleTimer > m_fTextBubbleVisibilityTime + 1f)
        {
            m_TextBubbleAnim = _TextBubbleFadeInScale;
            m_fTextBubbleAnimSpeed = _TextBubbleFadeInScaleSpeed;
        }
        else if (m_fTextBubbleTimer >= 0f)
        {
            m_TextBubbleAnim = _TextBubbleSwitchScale;
            m_fTextBubbleAnimSpeed = _TextBubbleSwitchScaleSpeed;
        }

        // Restarts the visible bubble's animation from -1 so the new state pops in at once.
        if (m_fTextBubbleTimer >= 0f)
        {
            m_fTextBubbleTimer = -1f;
        }

        TextBubble.gameObject.SetActive(nBubbleFrame != 0);
    }

    private void AnimBubble()
    {
        // The atlas is four columns wide. Frames advance at _Speed per second and the column runs
        // 3, 2, 1, 0, with each cell being 0.25 of the texture.
        m_fBubbleStoryAnimFrame = Mathf.Repeat(m_fBubbleStoryAnimFrame + Time.deltaTime * m_fBubbleStoryAnimSpeed, 4);

        int nBubbleFrame = 3 - Mathf.Clamp(Mathf.FloorToInt(m_fBubbleStoryAnimFrame), 0, 4);
        m_TextBubbleMaterial.SetTextureOffset("_MainTex", new Vector2(nBubbleFrame * 0.25f, m_nBubbleStoryAnimIdx * 0.25f));
    }

    private void UpdateFastPos()
    {
        // Skipped when the camera singleton does not exist yet. OnEnable may run before that, and
        // Start calls this again.
        if (TSingleton<GameCamera>.IsSingletonCreated)
        {
            m_nFastPosOffset = Mathf.FloorToInt(GameCamera.GetFastPosWaterOffset(_Human.position));
            m_nFastPos = TSingleton<GameCamera>.singleton.DistanceToFastPos(_Human.position.z);
        }
    }
    
    public virtual void OnCollected() {
        // Falls back to this object's position if _Human is missing, and then projects it onto the
        // main plane.
        Vector3 position = _Human ? _Human.position : m_COTransform.position;

        position = TSingleton<GameCamera>.singleton.GetMainPlanePosition(position);

        if (CollectFxPrefab != null) {
            Instantiate(CollectFxPrefab, position, Quaternion.identity);
        }

        BonusManager.singleton.OnTournamentHumanRescued(this, currentPoints);

        if (VIP && TSingleton<Promocje>.IsSingletonCreated)
        {
            // VIP rewards scale with the stage number. For example, stage 3 gives 150 extra stars.
            BonusManager.singleton.EmitStarsBold(position, GameSettings.SelectedStage * 50, 2f, false);
            Stage.singleton.AddExtraStageStars(GameSettings.SelectedStage * 50);	//only vip humans give extra stars
            if (EventCollectedVip != null)
            {
                EventCollectedVip(this);
            }
        }

        m_eHumanStatus = eHumanStatus.Collected;

        if (EventCollected != null)
        {
            EventCollected(this);
        }
    }

    void ShowHuman(bool bShow) {
        // Acts only on a change, so repeated culling notifications do not re-raise events.
        if (m_bHumanVisible != bShow) {
            m_bHumanVisible = bShow;
            _Human.gameObject.SetActive(m_bHumanVisible);
            if (ring)
            {
                ring.SetActive(m_bHumanVisible);
            }

            if (m_bHumanVisible)
            {
                // Each time the human becomes visible, collection progress restarts and the status
                // returns to Shown.
                collectTimer = m_collectTime;
                m_eHumanStatus = eHumanStatus.Shown;

                if (EventShown != null) {
                    EventShown(this);
                }
            }
            else if (EventHidden != null)
            {
                EventHidden(this);
            }
        }
    }

    void _VIPCollected() {
    }

    public virtual void OnProgressStart() {
        m_COAudio.Play();
        if (sfxProgressStart)
        {
            m_COAudio.PlayOneShot(sfxProgressStart);
        }

        SetState(eCollectHumanState.Collecting);
    }

    #endregion

    #region EVENTS

    public void EvStartGame() {
        // Every instance sets the same static value at game start, so the chain restarts at
        // Points.
        currentPoints = Points;
    }

    public void EvCullingNodeShown(bool bShown) {

        ShowHuman(bShown);

        if (!bShown)
        {
            EvLostInAction();
        }
    }

    void EvLostInAction() {
        // Only non-VIP humans that are still Shown are reported, and only during a started stage
        // with a listener. Setting LostInAction and unsubscribing prevents repeat reports from
        // later culling, OnDisable or OnDestroy.
        if (!VIP && m_eHumanStatus == eHumanStatus.Shown && EventLostInAction != null && Stage.singleton.isStarted())
        {
            m_eHumanStatus = eHumanStatus.LostInAction;
            CoCullingNode.EventCullingNodeShown -= EvCullingNodeShown;

            EventLostInAction(this);

        }
    }

    void EvMissionEnd() {
        // Cleans up only if a pull-in, active collection or grace pulse is under way, then
        // disables this component so its Update stops.
        if (m_rendLine.enabled || outOfRangeTimer > 0f) {
            ShowRing(false);
            m_COAudio.Stop();
            enabled = false;
        }
    }


    #endregion

    #region GIZMO

    void OnDrawGizmos() {
    }

    #endregion

    #region DEBUG

    /// <summary>
    /// With Conditional, calls to this method are removed unless DEBUG_HUMANS is defined.
    /// </summary>
    [Conditional("DEBUG_HUMANS")]
    void DebugHumans() {
        if (Camera.main != null) {
            Vector3 center = GameCamera.GetMainPlanePosition(Camera.main.transform.position, _Human.position);

            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(center, collectRadius);
        }
    }

    #endregion

    public void OnDisable()
    {
        // In tournament stages, a human that is disabled without being collected breaks the chain.
        if (GameSettings.IsSelectedTournamentStage && !collected)
        {
            currentPoints = Points;
        }

        EvLostInAction();
    }
}
