/*
 * Runs a radar-scan minigame in which a player spends stars for a chance to have a card forced
 * onto a stage. Moving the slider sets the beam width, and from it the scan price and the success
 * probability. Starting a scan deducts the price and spins the rotator through the Starting and
 * Rotating states. Stopping rolls an outcome and eases the spin down. Every frame, Update checks
 * whether the beam's edges have crossed the card's edges and keeps cardInRange in step. When the
 * stop phase ends, cardInRange decides success, and a random reachable card, stage and difficulty
 * is written to prefs and announced through EventScanSuccessful.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Controller for the radar
/// </summary>
public class RadarController : MonoBehaviour
{
    /// <summary>
    /// Min / max prices
    /// </summary>
    [Header("Prices")]
    public int[] _BasePriceRange;
    /// <summary>
    /// Added to _BasePriceRange[0] once per collected permanent card. For example, with a base of
    /// [100, 500] and 2 cards, the price range becomes 130 to 1100 with these defaults.
    /// </summary>
    public int _ExtraMinPriceForEachCollectedCard = 15;
    public int _ExtraMaxPriceForEachCollectedCard = 300;
    /// <summary>
    /// Maps the slider value (0..1) to the interpolation factor between the minimum and maximum
    /// price.
    /// </summary>
    public AnimationCurve _PriceCurve;
    /// <summary>
    /// When true, SelectLocation skips stage index 5 as a candidate location.
    /// </summary>
    public static bool DontSpawnOnStage5 = true;

    /// <summary>
    /// Misc Settings
    /// </summary>
    [Header("Other Settings")]
    public Transform _RadarRotator;
    /// <summary>
    /// Only indices 0 and 1 of _RadarLevels are read: [0] at slider 0 and [1] at slider 1, so the
    /// array needs at least two entries.
    /// </summary>
    [System.Serializable]
    public struct RadarLevels
    {
        public float startingAngle;
        public float textureOffset;
    }
    public RadarLevels[] _RadarLevels;
    /// <summary>
    /// Turns the slider value into the blend factor that is used both for the two radar levels and
    /// for the scan probability.
    /// </summary>
    public AnimationCurve _RadarLevelCurve;
    /// <summary>
    /// Range renderers get both the texture offset and the tint, while disablable renderers get
    /// only the tint.
    /// </summary>
    public Renderer[] _RangeRenderers;
    public Renderer[] _DisablableRenderers;
    public Transform[] _RangeTransforms;
    public SOColor _RangeColorEnabled;
    public SOColor _RangeColorDisabled;

    public Animator _CardAnimator;
    public ParticleSystem _CardRing;
    public Transform _CardTransform;
    /// <summary>
    /// Range for the card's distance from the radar centre along its direction.
    /// </summary>
    public Vector2 _CardMinMaxPos;
    /// <summary>
    /// Range of the angular error, in degrees, that CalculateOutcome uses to place _RotationTarget
    /// relative to the beam edge.
    /// </summary>
    public Vector2 _AngleErrorMinMax;

    /// <summary>
    /// Range for the full spin speed in degrees per second, rolled again on each StartRotation.
    /// </summary>
    public Vector2 _RotationMaxSpeed = new Vector2(1080, 1440);
    public float _RotationStoppingDeceleration = 0.95f;
    public float _RotationStoppingMinSpeed = 1;
    /// <summary>
    /// The x value applies with no permanent cards collected and the y value with 23; the two
    /// ranges are then blended by beam width.
    /// </summary>
    public Vector2 _MinProbabilityRange;
    public Vector2 _MaxProbabilityRange;
    /// <summary>
    /// Full speed for the current scan; the stop curve also scales from it.
    /// </summary>
    float _RotationSpeedFull;
    float rotationSpeed;
    /// <summary>
    /// Half-width of the card in degrees; its edges are cardPosition minus and plus this value.
    /// </summary>
    public float _CardAngleSpan;
    public float _RotationStartTime;
    public float _RotationIdleSpeed;
    public float _RotationStopTime;
    public AnimationCurve _RotationStartCurve;
    public AnimationCurve _RotationStopCurve;
    /// <summary>
    /// Set by CalculateOutcome to an angle just inside or outside the beam edge, reduced with %
    /// 360.
    /// </summary>
    public float _RotationTarget;

    /// <summary>
    /// Idle is the slow spin while the radar panel is open, and Stopped means zero speed after a
    /// scan.
    /// </summary>
    public enum RotationState
    {
        Stopped,
        Starting,
        Rotating,
        Stopping,
        StoppingPhase2,
        Idle
    }
    /// <summary>
    /// Starts as Stopped, so nothing spins until Init switches the state to Idle.
    /// </summary>
    RotationState rotationState = RotationState.Stopped;

    /// <summary>
    /// Counts down every frame in every state; StartRotation, StopRotation and BackToIdle set it to
    /// the length of their phase.
    /// </summary>
    float rotationTimer = 0;

    float targetPosition = 0;
    /// <summary>
    /// Card angle in degrees around the rotator's y axis; it can exceed 360 because
    /// Mathf.DeltaAngle handles the wrap.
    /// </summary>
    float cardPosition = 0;
    float currentRot = 0;
    /// <summary>
    /// Offset of the beam edges from the rotator angle: the beam covers currentRot minus and plus
    /// angleSpan.
    /// </summary>
    float angleSpan = 0;
    /// <summary>
    /// Rolled in CalculateOutcome, then overwritten in Stopped with cardInRange, which is the value
    /// that counts.
    /// </summary>
    bool m_bScanSuccesfull;

    int currentStars = 0;

    [HideInInspector]
    public float _ScanProbability;
    [HideInInspector]
    public int _ScanPrice;

    /// <summary>
    /// Sfx Settings
    /// </summary>
    [Header("SFX Settings")]
    public AudioSource _AudioSourceCard;
    public AudioSource _AudioSource;
    public AudioSource _AudioSourceSlider;
    public AudioSource _AudioSourceLoop;
    public AudioClip _SfxRadarStart;
    public AudioClip _SfxRadarStop;
    public AudioClip _SfxRadarLoop;
    public AudioClip _SfxCardPing;
    public AudioClip _SfxCostChange;
    public AudioClip _SfxScanFailed;
    public AudioClip _SfxRangeCanAfford;
    public AudioClip _SfxRangeCantAfford;

    public Vector2 _CostSfxMinMaxPitch;
    public float _CostSFXDelay;
    float lastCostPlayed = 0;
    float lastCostVal = 0;

    bool firstRun = true;
    /// <summary>
    /// True between the frame the beam's leading edge passes the card and the frame its trailing
    /// edge leaves it.
    /// </summary>
    bool cardInRange = false;

    public static event Action EventScanFailed;
    public static event Action<int, EGameDifficulty> EventScanSuccessful;

    public static event Action<RadarController> EventScanPriceChanged;
    public static event Action<RadarController> EventStartScanning;
    public static event Action<RadarController> EventStopScanning;
    float stoppingTime = 0;

    /// <summary>
    /// One candidate reward: a card number on a stage index at a difficulty.
    /// </summary>
    struct CardLocation
    {
        public int CardNum;
        public int stageNum;
        public EGameDifficulty difficulty;
    }

    /// <summary>
    /// Persisted as 0 or 1 under "RadarDescriptionShown".
    /// </summary>
    public bool DescriptionShown
    {
        get { return (PlayerPrefsWrapper.GetInt("RadarDescriptionShown", 0) != 0); }
        set { PlayerPrefsWrapper.SetInt("RadarDescriptionShown", (value) ? 1 : 0); }
    }

    /// <summary>
    /// The UI events are static, so these handlers stay attached until OnDestroy removes them;
    /// without that, a destroyed radar would still receive button presses.
    /// </summary>
    private void Awake()
    {
        PanelConsoleRadarSearchSlider.EventSliderValueChanged += EvSliderValueChanged;
        ButtonConsoleRadarStop.EventButtonPressed += EvButtonRadarStopPressed;
        ButtonConsoleRadarSearch.EventButtonPressed += EvButtonRadarSearchPressed;
        ButtonConsoleSelectRadar.EventButtonSelected += EvRadarSelected;
        ButtonConsoleSelectRadar.EventButtonUnselected += EvRadarUnSelected;
        DlgRadarMsgSearchingFailed.EventEndShowing += BackToIdle;
    }

    private void OnDestroy()
    {
        PanelConsoleRadarSearchSlider.EventSliderValueChanged -= EvSliderValueChanged;
        ButtonConsoleRadarStop.EventButtonPressed -= EvButtonRadarStopPressed;
        ButtonConsoleRadarSearch.EventButtonPressed -= EvButtonRadarSearchPressed;
        ButtonConsoleSelectRadar.EventButtonSelected -= EvRadarSelected;
        ButtonConsoleSelectRadar.EventButtonUnselected -= EvRadarUnSelected;
        DlgRadarMsgSearchingFailed.EventEndShowing -= BackToIdle;
        RadarCard.EventCardHidden -= EvCardHidden;
        RadarCard.EventCardInvisible -= EvCardInvisible;
    }

    /// <summary>
    /// Card events are attached here, but they are removed in OnDestroy along with the UI events.
    /// </summary>
    protected void Start()
    {
        RadarCard.EventCardHidden += EvCardHidden;
        RadarCard.EventCardInvisible += EvCardInvisible;
    }

    void EvRadarSelected(ButtonConsoleSelectRadar btn)
    {
        Show();
    }
    void EvRadarUnSelected(ButtonConsoleSelectRadar btn)
    {
        _CardAnimator.SetTrigger("SetInvisible");
    }
    public void Show()
    {
        Init();
    }
    /// <summary>
    /// Puts the radar into the idle spin at slider 0, refreshes the price tint, hides the card and
    /// places it again. rotationTimer is not reset, so the idle ramp-up runs only if time is left
    /// on it.
    /// </summary>
    void Init()
    {
        rotationState = RotationState.Idle;
        firstRun = true;
        SetRadarWidth(0);
        UpdatePrice(false);
        _CardAnimator.SetTrigger("SetInvisible");
        RandomiseCardPos();
    }
    /// <summary>
    /// Card moves are refused while stopping, because moving it would reset cardInRange and change
    /// the result that Stopped reads.
    /// </summary>
    void RandomiseCardPos()
    {
        if (rotationState == RotationState.Stopping ||
            rotationState == RotationState.StoppingPhase2)
        {
            return;
        }
        // Places the card 30 to 119 degrees ahead of the leading edge (the int Random.Range
        // excludes 120). For example, currentRot 100 and angleSpan 45 give 175 to 264.
        cardPosition = currentRot + angleSpan + UnityEngine.Random.Range(30, 120);
        cardInRange = false;

        Quaternion finalRotation = Quaternion.Euler(0, cardPosition, 0);

        Vector3 cardPos = Vector3.forward * UnityEngine.Random.Range(_CardMinMaxPos.x, _CardMinMaxPos.y);
        cardPos = finalRotation * cardPos;
        _CardTransform.localPosition = cardPos;
    }

    /// <summary>
    /// The card is hidden only while idle; during a scan it stays in place until the scan ends.
    /// </summary>
    void EvCardHidden()
    {
        if (rotationState == RotationState.Idle)
        {
            _CardAnimator.SetTrigger("MakeInvisible");
        }
    }

    void EvCardInvisible()
    {
        RandomiseCardPos();
    }
    /// <summary>
    /// Cost sounds are throttled: one plays only when the price differs from the last one played
    /// and more than _CostSFXDelay seconds have passed, with pitch rising with the slider value.
    /// The price event fires on every change.
    /// </summary>
    void EvSliderValueChanged(float val)
    {
        SetRadarWidth(val);
        float t = Time.time;
        if (_ScanPrice != lastCostVal && (t - lastCostPlayed) > _CostSFXDelay)
        {
            lastCostVal = _ScanPrice;
            lastCostPlayed = t;

            _AudioSourceSlider.pitch = Mathf.Lerp(_CostSfxMinMaxPitch.x, _CostSfxMinMaxPitch.y, val);
            _AudioSourceSlider.PlayOneShot(_SfxCostChange);
        }
        if (EventScanPriceChanged != null)
        {
            EventScanPriceChanged(this);
        }
    }

    /// <summary>
    /// Toggles the scan: it starts from Idle or Stopped and stops otherwise.
    /// </summary>
    void EvBtnGo()
    {
        if (rotationState == RotationState.Idle || rotationState == RotationState.Stopped)
        {
            StartRotation();
        }
        else
        {
            StopRotation();
        }
    }

    /// <summary>
    /// Works only from Idle or Stopped, so repeated presses during a scan neither charge nor
    /// restart. The price is subtracted from the saved star count here.
    /// </summary>
    [ContextMenu("StartRotation")]
    public void StartRotation()
    {
        if (rotationState != RotationState.Idle &&
           rotationState != RotationState.Stopped)
        {
            return;
        }
        PlayAudio(_SfxRadarStart);
        LoopAudio(_SfxRadarLoop);

        rotationState = RotationState.Starting;
        _RotationSpeedFull = UnityEngine.Random.Range(_RotationMaxSpeed.x, _RotationMaxSpeed.y);
        rotationTimer = _RotationStartTime;


        SaveGame.CurrentNumCollectedStars -= _ScanPrice;
        if (EventStartScanning != null)
        {
            EventStartScanning(this);
        }
    }
    /// <summary>
    /// The outcome is rolled before the state changes. currentRot is sampled so that the stop phase
    /// continues from the present angle.
    /// </summary>
    [ContextMenu("StopRotation")]
    public void StopRotation()
    {
        if (rotationState == RotationState.Idle || rotationState == RotationState.Stopped)
        {
            return;
        }
        PlayAudio(_SfxRadarStop);
        StopLoop();
        CalculateOutcome();
        rotationState = RotationState.Stopping;
        rotationTimer = _RotationStopTime;
        currentRot = _RadarRotator.localEulerAngles.y;

        targetPosition = _RotationTarget + 720;

        if (EventStopScanning != null)
        {
            EventStopScanning(this);
        }
    }

    /// <summary>
    /// For example, with modVal 0.5 and level angles 0 and 60, the range transforms turn to 30 and
    /// angleSpan becomes 120. The price uses the separate _PriceCurve, while the probability uses
    /// modVal.
    /// </summary>
    void SetRadarWidth(float val)
    {
        float modVal = _RadarLevelCurve.Evaluate(val);

        float textureOffset = Mathf.Lerp(_RadarLevels[0].textureOffset, _RadarLevels[1].textureOffset, modVal);

        foreach (Renderer rend in _RangeRenderers)
        {
            Vector2 offset = rend.material.mainTextureOffset;
            offset.x = textureOffset;
            rend.material.mainTextureOffset = offset;
        }
        float startingAngle = Mathf.Lerp(_RadarLevels[0].startingAngle, _RadarLevels[1].startingAngle, modVal);
        foreach (Transform trans in _RangeTransforms)
        {
            trans.localRotation = Quaternion.Euler(0, startingAngle, 0);
        }
        // The + 90 turns the range transforms' starting angle into the half-width of the beam
        // measured from the rotator's forward direction.
        angleSpan = (startingAngle + 90) % 360;

        int numUnlockedPermaCards = TSingleton<CardsManager>.singleton.NumCollectedPermanentCards;
        int minPrice = _BasePriceRange[0] + (_ExtraMinPriceForEachCollectedCard * numUnlockedPermaCards);
        int maxPrice = _BasePriceRange[1] + (_ExtraMaxPriceForEachCollectedCard * numUnlockedPermaCards);

        // Affordability is compared before and after the price change, so the can or can't-afford
        // sound plays only when the slider crosses the player's star count.
        bool canAffordBefore = _ScanPrice < SaveGame.CurrentNumCollectedStars;
        _ScanPrice = (int)Mathf.Lerp(minPrice, maxPrice, _PriceCurve.Evaluate(val));
        bool canAffordNow = _ScanPrice < SaveGame.CurrentNumCollectedStars;


        // Collection progress is taken over 23 permanent cards; because Mathf.Lerp clamps, more
        // than 23 gives the same result as 23.
        float percentageUnlocked = ((float)(numUnlockedPermaCards) / 23f);
        float minprob = Mathf.Lerp(_MinProbabilityRange.x, _MinProbabilityRange.y, percentageUnlocked);
        float maxprob = Mathf.Lerp(_MaxProbabilityRange.x, _MaxProbabilityRange.y, percentageUnlocked);

        if (canAffordBefore != canAffordNow)
        {
            _AudioSource.PlayOneShot((canAffordNow) ? _SfxRangeCanAfford : _SfxRangeCantAfford);
        }

        _ScanProbability = Mathf.Lerp(minprob, maxprob, modVal);

        UpdatePrice();
    }

    /// <summary>
    /// The range and the price texts turn to the disabled colour when stars are short or when
    /// CardsManager reports that no card can spawn on an available stage.
    /// </summary>
    void UpdatePrice(bool playSound = false)
    {
        currentStars = SaveGame.CurrentNumCollectedStars;
        Color finalPriceColor = _RangeColorEnabled._Color;

        bool enoughStars = (_ScanPrice <= currentStars);
        if (!TSingleton<CardsManager>.singleton.CanSpawnAnyCardOnAvailableStages())
        {
            enoughStars = false;
        }

        if(enoughStars == false)
        {
            finalPriceColor = _RangeColorDisabled._Color;
        }
        else
        {
            finalPriceColor = _RangeColorEnabled._Color;
        }

        foreach (Renderer rend in _RangeRenderers)
        {
            rend.material.SetColor("_TintColor", finalPriceColor);
        }
        foreach (Renderer rend in _DisablableRenderers)
        {
            // Text meshes are tinted through TextMesh.color and other renderers through their
            // material colour.
            TextMesh tm = rend.GetComponent<TextMesh>();
            if (tm)
            {
                tm.color = finalPriceColor;
            }
            else
            {
                rend.material.color = finalPriceColor;
            }

        }
    }

    /// <summary>
    /// Each state sets a speed and turns the rotator by speed × deltaTime; afterwards,
    /// edge-crossing tests compare last frame's angle with this frame's to show or hide the card.
    /// </summary>
    public void Update()
    {
        float prevrotvalue = currentRot;

        rotationTimer -= Time.deltaTime;
        switch (rotationState)
        {
            case RotationState.Stopped:
                rotationSpeed = 0;
                break;

            case RotationState.Starting:
                // Progress runs from 0 to 1 over _RotationStartTime; for example, a 2 s start with
                // 1.5 s left gives 0.25.
                float starttime = 1 - (rotationTimer / _RotationStartTime);
                rotationSpeed = Mathf.Lerp(_RotationIdleSpeed, _RotationSpeedFull * _RotationStartCurve.Evaluate(starttime), starttime);

                if (rotationTimer < 0)
                {
                    // The loop clip is restarted once the start phase hands over to Rotating.
                    rotationState = RotationState.Rotating;
                    LoopAudio(_SfxRadarLoop);
                }
                _RadarRotator.Rotate(0, rotationSpeed * Time.deltaTime, 0);
                currentRot = _RadarRotator.localEulerAngles.y;
                break;
            case RotationState.Rotating:
                rotationSpeed = _RotationSpeedFull;
                _RadarRotator.Rotate(0, rotationSpeed * Time.deltaTime, 0);
                currentRot = _RadarRotator.localEulerAngles.y;
                break;
            case RotationState.Stopping:
                // Speed follows the stop curve times full speed as t goes from 0 to 1; once the
                // timer reaches zero, Stopped settles the result.
                float t = 1 - (rotationTimer / _RotationStopTime);
                rotationSpeed = (_RotationStopCurve.Evaluate(t) * _RotationSpeedFull);
                float rotAmnt = (rotationSpeed) * Time.deltaTime;
                _RadarRotator.Rotate(0, rotAmnt, 0);
                currentRot = _RadarRotator.localEulerAngles.y;

                if (rotationTimer <= 0)
                {
                    Stopped();
                }
                break;
            case RotationState.Idle:
                // After BackToIdle the timer is full, so the idle spin ramps up from 0 to
                // _RotationIdleSpeed.
                if (rotationTimer > 0)
                { // Starting up from idle
                    float startTime = 1 - (rotationTimer / _RotationStartTime);
                    rotationSpeed = (Mathf.Lerp(0, _RotationIdleSpeed * _RotationStartCurve.Evaluate(startTime), startTime));
                }
                else
                { // Full speed idle!
                    rotationSpeed = _RotationIdleSpeed;
                }
                _RadarRotator.Rotate(0, rotationSpeed * Time.deltaTime, 0);
                currentRot = _RadarRotator.localEulerAngles.y;
                break;
            default:
                rotationSpeed = 0;
                break;
        }




        // Entry test: the leading edge (rotation + angleSpan) is compared with the card's near
        // edge. If the shortest signed angle was positive last frame and is negative now, the edge
        // passed it this frame; for example, going from +10 to −5 shows the card.
        float startAngle = prevrotvalue + angleSpan;
        float endAngle = cardPosition - _CardAngleSpan;
        float deltaAngle = Mathf.DeltaAngle(startAngle, endAngle);
        float currDeltaAngle = Mathf.DeltaAngle(currentRot + angleSpan, cardPosition - _CardAngleSpan);

        if (Mathf.Sign(deltaAngle) != Mathf.Sign(currDeltaAngle) && Mathf.Sign(currDeltaAngle) < 0)
        {
            cardInRange = true;

            _CardAnimator.ResetTrigger("Hide");
            _CardAnimator.SetTrigger("Show");

            _CardRing.Emit(1);
            _AudioSourceCard.Play();
        }

        // Exit test: the trailing edge (rotation − angleSpan) is compared with the card's far edge
        // in the same way, clearing cardInRange and hiding the card.
        float startAngle2 = prevrotvalue - angleSpan;
        float endAngle2 = cardPosition + _CardAngleSpan;
        float deltaAngle2 = Mathf.DeltaAngle(startAngle2, endAngle2);
        float currDeltaAngle2 = Mathf.DeltaAngle(currentRot - angleSpan, cardPosition + _CardAngleSpan);

        if (Mathf.Sign(deltaAngle2) != Mathf.Sign(currDeltaAngle2) && Mathf.Sign(currDeltaAngle2) < 0)
        {
            cardInRange = false;

            _CardAnimator.ResetTrigger("Show");
            _CardAnimator.SetTrigger("Hide");
        }
    }

    /// <summary>
    /// Rolls a hit against _ScanProbability, then picks a random side. A hit aims inside the beam
    /// edge and a miss aims outside it. For example, card 200, angleSpan 60 and error 10 on the
    /// clockwise side give 270 for a miss and 250 for a hit.
    /// </summary>
    void CalculateOutcome()
    {
        // Calculate if the scan will hit or miss
        m_bScanSuccesfull = (UnityEngine.Random.value < _ScanProbability);

        float minErr = _AngleErrorMinMax.x;
        float maxErr = _AngleErrorMinMax.y;
        // In about 10% of scans the error is pinned to its minimum, which puts the target as close
        // to the edge as allowed.
        if(UnityEngine.Random.value > .9f)
        {
            maxErr = minErr;
        }
        float error;

        if (UnityEngine.Random.value > 0.5f)
        { // Go CW
            if (m_bScanSuccesfull == false)
            { // Keep outside limit
                error = UnityEngine.Random.Range(minErr, maxErr);

                _RotationTarget = (cardPosition + angleSpan + error) % 360;
            }
            else
            { // Limit inside limit
                // On a hit, the error is capped at angleSpan so the target cannot pass beyond the
                // card.
                maxErr = Mathf.Min(maxErr, angleSpan);
                error = UnityEngine.Random.Range(minErr, maxErr);

                _RotationTarget = (cardPosition + angleSpan - error) % 360;
            }
        }
        else
        {// Go CCW
            if (m_bScanSuccesfull == true)
            { // Limit inside limit
                maxErr = Mathf.Min(maxErr, angleSpan);
                error = UnityEngine.Random.Range(minErr, maxErr);

                _RotationTarget = (cardPosition - angleSpan + error) % 360;
            }
            else
            { // Keep outside limit
                error = UnityEngine.Random.Range(minErr, maxErr);

                _RotationTarget = (cardPosition - angleSpan - error) % 360;
            }
        }
    }

    /// <summary>
    /// The final result is whether the beam ends up covering the card. Success picks a reward;
    /// failure raises EventScanFailed, plays the failure sound and refreshes the tint because the
    /// star count has dropped.
    /// </summary>
    void Stopped()
    {
        rotationState = RotationState.Stopped;

        if (m_bScanSuccesfull != cardInRange)
        {
            m_bScanSuccesfull = cardInRange;
        }

        FadeOutAudio();
        if (m_bScanSuccesfull == true)
        {
            _CardAnimator.SetTrigger("Success");
            SelectLocation();
        }
        else
        {
            if (EventScanFailed != null)
            {
                EventScanFailed();
            }
            PlayAudio(_SfxScanFailed);

            UpdatePrice();
        }
    }
    /// <summary>
    /// Runs when the failure dialog finishes showing, and refills the timer so the idle spin ramps
    /// up again.
    /// </summary>
    void BackToIdle()
    {
        rotationState = RotationState.Idle;
        rotationTimer = _RotationStartTime;
        _CardAnimator.SetTrigger("MakeInvisible");
    }
    /// <summary>
    /// Collects every combination of card, stage and difficulty the player could earn, then picks
    /// one at random. Card 24 is left out until all 23 permanent cards are collected. Cards that
    /// are not timed-active and are already at their max number are skipped, and timed-active cards
    /// are never added.
    /// </summary>
    void SelectLocation()
    {
        List<CardLocation> achievableCards = new List<CardLocation>();
        TCard[] cards = TSingleton<CardsManager>.singleton._AllCards;
        int maxUnlocked = GameSettings.GetMaxStageUnlocked();
        int maxDifficulty = 2;
        if (SaveGame.NightmareUnlocked)
        {
            maxDifficulty = 3;
        }
        bool showSpecialCards = false;
        if (TSingleton<CardsManager>.singleton.NumCollectedPermanentCards == 23)
        {
            showSpecialCards = true;
        }

        for (int i = 0; i < cards.Length; i++)
        {
            TCard card = cards[i];
            if (showSpecialCards == false && card._CardNumber == 24)
            {
                continue;
            }
            if (!card.IsTimedActive && card.IsMaxNumber)
            {
                continue;
            }

            // Stage indices run from 0 to maxUnlocked inclusive.
            for (int j = 0; j <= maxUnlocked; j++)
            {
                if(DontSpawnOnStage5 == true && j == 5)
                {
                    continue;
                }
                int maxStageDifficulty = (int)GameSettings.GetMaxStageDifficulty(GameSettings.EStageType.NORMAL, j);
                for (int k = 0; k <= maxDifficulty; k++)
                {
                    // Only a stage's top difficulty qualifies, plus difficulty 2 when the top is
                    // 3. For example, a stage whose top is 3 offers 2 and 3 once Nightmare is
                    // unlocked, but only 2 otherwise, because k stops at maxDifficulty.
                    if(k == maxStageDifficulty || (maxStageDifficulty == 3 && k == maxStageDifficulty - 1))
                    {
                        if (card.IsAvailableAtStage(GameSettings.EStageType.NORMAL, (EGameDifficulty)k, j))
                        {
                            CardLocation location = new CardLocation();
                            location.CardNum = card._CardNumber;
                            location.stageNum = j;
                            location.difficulty = (EGameDifficulty)k;

                            if (card.IsTimedActive)
                            {
                                continue;
                            }
                            else if (!card.IsMaxNumber)
                            {
                                achievableCards.Add(location);
                            }
                        }
                    }
                }
            }
        }

        if (achievableCards.Count > 0)
        {
            int randomNum = UnityEngine.Random.Range(0, achievableCards.Count);
            int val = achievableCards[randomNum].CardNum;
            int stageNum = achievableCards[randomNum].stageNum;
            EGameDifficulty difficulty = achievableCards[randomNum].difficulty;

            // Nothing is written or announced when the card number is 0 or only stage 0 is
            // unlocked. The per-stage difficulty key is indexed by stageNum − 1.
            if (val > 0 && maxUnlocked > 0)
            {
                PlayerPrefsWrapper.SetIntSecure("ForceCardOnStage", val);
                PlayerPrefsWrapper.SetIntSecure("ForceCardStageNum", stageNum);
                PlayerPrefsWrapper.SetIntSecure("ForceCardStageDifficulty", (int)difficulty);
                GameSettings.SelectedStage = stageNum;
                GameSettings.SelectedDifficulty = difficulty;
                GameSettings.SelectedStageType = GameSettings.EStageType.NORMAL;
                PlayerPrefsWrapper.SetInt(GameSettings.StageNamePrefix + "_SelDif" + (stageNum - 1), (int)difficulty);

                PlayerPrefsWrapper.SetInt("ForceSpawnTimedCard", 0);

                EventScanSuccessful(stageNum, difficulty);
            }
        }
    }

    /// <summary>
    /// Stops whatever the one-shot source is playing before playing the new clip at the current SFX
    /// volume.
    /// </summary>
    protected void PlayAudio(AudioClip clip)
    {
        if (_AudioSource && clip)
        {
            _AudioSource.Stop();
            _AudioSource.loop = false;
            _AudioSource.volume = GameSettings.SfxVolume;
            _AudioSource.clip = clip;
            _AudioSource.Play();
        }
    }
    /// <summary>
    /// Starts the fadeOut coroutine on the one-shot source with a value of 0.5.
    /// </summary>
    protected void FadeOutAudio()
    {
        StartCoroutine(_AudioSource.fadeOut(0.5f));
    }
    /// <summary>
    /// Plays the clip on the dedicated loop source so it does not clash with the one-shot sounds.
    /// </summary>
    protected void LoopAudio(AudioClip clip)
    {
        if (_AudioSourceLoop && clip)
        {
            _AudioSourceLoop.volume = GameSettings.SfxVolume;
            _AudioSourceLoop.loop = true;
            _AudioSourceLoop.clip = clip;
            _AudioSourceLoop.Play();
        }
    }
    protected void StopLoop()
    {
        StartCoroutine(_AudioSourceLoop.fadeOut(0.5f));
    }
    void EvButtonRadarStopPressed(ButtonConsoleRadarStop pButton)
    {
        StopRotation();
    }
    void EvButtonRadarSearchPressed(ButtonConsoleRadarSearch pButton)
    {
        StartRotation();
    }
}
