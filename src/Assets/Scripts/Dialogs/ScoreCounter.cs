/*
 * Counts a number on a TextMesh from a start value to an end value, shown as a plain number, a
 * percent, "current/max" or an inverted percent. It can also move a progress ring's texture offset
 * and play a looping sound whose pitch follows progress. Init stores the range, derives the
 * duration and shows the start value. StartAnim enables Update, which waits out an optional delay
 * and then advances a timer in unscaled time, so counting continues at a time scale of 0. When the
 * timer reaches the duration, EvAnimationCompleted stops the sound, swaps to the max root when the
 * end value counts as full, and raises EventEndCounting.
 */
using UnityEngine;

/// <summary>
/// Increases the total points to total points obtained
/// </summary>
public class ScoreCounter : MonoBehaviour
{
    #region VARIABLES
    #region EVENTS
    /// <summary>
    /// Raised at the end of each count, and immediately from StartAnim when the start and end
    /// values are equal.
    /// </summary>
    public event System.Action EventEndCounting;
    #endregion

    public enum EFormatType
    {
        NUMBER,
        PERCENT,
        ONE_OF_MANY,
        INVERT_PERCENT
    }

    public TextMesh _TextMesh = null;
    public string _Format;
    public AnimationCurve _TimeLerp = null;
    /// <summary>
    /// Only sets the scale of the duration. The "/max" text and the ONE_OF_MANY full check use
    /// m_nMaxVal instead.
    /// </summary>
    public int _MaxVal = 1000;
    public Vector2 _MinMaxTime = new Vector2(.5f, 2f);
    /// <summary>
    /// Duration of the count in seconds, derived in Init and shortened by FastForward.
    /// </summary>
    private float m_fTime = .5f;

    public float _Delay = 0;

    public AnimationCurve _Animation = null;

    public AnimationCurve _PitchAnimation = null;
    public AudioSource _Sfx = null;
    public Vector2 _MinMaxPitch = new Vector2(1, 1.5f);

    public EFormatType _FormatType = EFormatType.NUMBER;

    public GameObject _RootNotMax = null;
    public GameObject _RootMax = null;
    public Renderer _ProgressRing = null;

    private int m_nStartVal;
    private int m_nEndVal;
    private int m_nMaxVal;
    private int m_nDelta;
    private float m_fTimer = 0f;

    private float m_fDelay;
    #endregion

    #region METHODS
    void Awake()
    {
        // Disabled at start so Update does nothing until StartAnim.
        enabled = false;
        
        if (_RootMax)
        {
            _RootMax.SetActive(false);
        }
    }

    void Update()
    {
        if (m_fDelay <= 0)
        {
            m_fTimer += Time.unscaledDeltaTime;
            // Completion runs before the value is drawn and sets the timer to the duration, so the
            // final frame evaluates the curve at 1.
            if (m_fTimer >= m_fTime)
            {
                EvAnimationCompleted();
            }

            // _Animation maps elapsed fraction to value fraction. Counting from 0 to 200 with the
            // curve at 0.5 shows 100.
            float fAnimVal = _Animation.Evaluate(m_fTimer / m_fTime);
            SetVal(m_nStartVal + Mathf.RoundToInt(m_nDelta * fAnimVal), fAnimVal);

            if (_Sfx)
            {
                // Pitch progress uses the longest possible duration, not m_fTime, so a short count
                // ends early on the pitch curve. With m_fTime 0.5 and _MinMaxTime.y 2, t stops at
                // 0.25.
                UpdatePitch(m_fTimer / (_MinMaxTime.y));
            }
        }
        else
        {
            m_fDelay -= Time.unscaledDeltaTime;
        }
    }

    public void Init(int nStartVal, int nEndVal)
    {
        m_nStartVal = nStartVal;
        m_nEndVal = nEndVal;
        // The end value over _MaxVal, clamped to 0..1, is passed through _TimeLerp and used to
        // lerp between the min and max times. With the defaults, an end value of 500 gives 0.5; on
        // a linear curve that is 0.5 + 1.5 × 0.5 = 1.25 s. Negative end values clamp to the
        // minimum time.
        m_fTime = Mathf.Lerp(_MinMaxTime.x, _MinMaxTime.y, _TimeLerp.Evaluate(Mathf.Clamp01(nEndVal / (float)_MaxVal)));

        m_nDelta = m_nEndVal - m_nStartVal;
        SetVal(m_nStartVal, 0);
    }

    /// <summary>
    /// Also stores nMaxVal for the ONE_OF_MANY text and completion check, while the duration still
    /// scales by _MaxVal.
    /// </summary>
    public void Init(int nStartVal, int nEndVal, int nMaxVal)
    {
        m_nStartVal = nStartVal;
        m_nEndVal = nEndVal;
        m_nMaxVal = nMaxVal;
        m_fTime = Mathf.Lerp(_MinMaxTime.x, _MinMaxTime.y, _TimeLerp.Evaluate(Mathf.Clamp01(nEndVal / (float)_MaxVal)));

        m_nDelta = m_nEndVal - m_nStartVal;
        SetVal(m_nStartVal, 0f);
    }

    public void StartAnim()
    {
        // Equal values skip the animation, and completion runs at once without starting the sound.
        if (m_nStartVal != m_nEndVal)
        {
            m_fTimer = 0;
            // The delay is reloaded from _Delay on every start.
            m_fDelay = _Delay;
            enabled = true;
            
            if (_Sfx)
            {
                UpdatePitch(0);
                _Sfx.loop = true;
                _Sfx.Play();
            }
        }
        else
        {
            EvAnimationCompleted();
        }
    }

    void UpdatePitch(float t)
    {
        if (_Sfx)
        {
            // The pitch curve value is clamped so the pitch stays within _MinMaxPitch.
            float f = Mathf.Clamp01(_PitchAnimation.Evaluate(t));
            _Sfx.pitch = Mathf.Lerp(_MinMaxPitch.x, _MinMaxPitch.y, f);
        }
    }

    void SetVal(int nCurrentVal, float fProgress)
    {
        switch (_FormatType)
        {
            case EFormatType.NUMBER:
                SetNumber(nCurrentVal);
                break;

            case EFormatType.PERCENT:
                SetPercent(nCurrentVal);
                break;

            case EFormatType.ONE_OF_MANY:
                SetOneOfMany(nCurrentVal, fProgress);
                break;

            case EFormatType.INVERT_PERCENT:
                SetInvertPercent(nCurrentVal);
                break;
        }
    }

    void SetNumber(int nCurrentVal)
    {
        // D9 pads to nine digits, then spaces are inserted at index 3 and at index 7, which
        // already counts the first space: 1234567 becomes "001234567", then "001 234 567".
        if (_Format.Length == 0)
        {
            _TextMesh.text = nCurrentVal.ToString();
        }
        else if (_Format == "D9")
        {
            string strVal = nCurrentVal.ToString(_Format);
            strVal = strVal.Insert(3, " ");
            strVal = strVal.Insert(7, " ");
            _TextMesh.text = strVal;
        }
        else
        {
            _TextMesh.text = nCurrentVal.ToString(_Format);
        }

        if (_ProgressRing)
        {
            // The ring's horizontal offset runs from -0.5 at zero to 0.5 at the end value.
            _ProgressRing.material.SetTextureOffset("_MainTex", new Vector2(-0.5f + Mathf.Clamp01(nCurrentVal / (float)(m_nEndVal)),0));
        }
    }

    void SetPercent(int nCurrentVal)
    {
        if (_Format.Length == 0)
        {
            _TextMesh.text = nCurrentVal.ToString() + "%";
        }
        else
        {
            _TextMesh.text = nCurrentVal.ToString(_Format) + "%";
        }

        if (_ProgressRing)
        {
            // The ring renderer is hidden while the value is 0 or below, and the offset reaches
            // 0.5 at 100.
            _ProgressRing.enabled = nCurrentVal > 0;
            _ProgressRing.material.SetTextureOffset("_MainTex", new Vector2(-0.5f + Mathf.Clamp01(nCurrentVal / 100f), 0));
        }
    }

    void SetInvertPercent(int nCurrentVal)
    {
        if (_TextMesh)
        {
            if (_Format.Length == 0)
            {
                // The text shows the complement while the ring follows the raw value: 30 displays
                // "70%" with a ring offset of -0.2.
                _TextMesh.text = (100 - nCurrentVal).ToString() + "%";
            }
            else
            {
                _TextMesh.text = (100 - nCurrentVal).ToString(_Format) + "%";
            }
        }

        if (_ProgressRing)
        {
            _ProgressRing.enabled = nCurrentVal > 0;
            _ProgressRing.material.SetTextureOffset("_MainTex", new Vector2(-0.5f + Mathf.Clamp01(nCurrentVal / 100f), 0));
        }
    }

    void SetOneOfMany(int nCurrentVal, float fProgress)
    {
        if (_Format.Length == 0)
        {
            _TextMesh.text = nCurrentVal.ToString() + "/" + m_nMaxVal.ToString();
        }
        else
        {
            _TextMesh.text = nCurrentVal.ToString(_Format) + "/" + m_nMaxVal.ToString();
        }

        if (_ProgressRing)
        {
            // The fill depends on animation progress and on end/max, not on the current value.
            // With an end value of 3, a max of 4 and progress 1, the offset is -0.51 + 0.76 =
            // 0.25.
            _ProgressRing.material.SetTextureOffset("_MainTex", new Vector2(-0.51f + Mathf.Clamp01(((m_nEndVal / (float)(m_nMaxVal))+0.01f) * fProgress), 0));
        }
    }

    /// <summary>
    /// Divides the total duration, so a 2 s count at speed 4 becomes 0.5 s, and a timer already
    /// past that completes on the next Update. Zeroing _Delay affects later starts, not a delay
    /// already counting down.
    /// </summary>
    public void FastForward(float fSpeed)
    {
        m_fTime = m_fTime / fSpeed;
        _Delay = 0;
    }

    void EvAnimationCompleted()
    {
        // The timer is pinned to the duration so any later evaluation in Update reads the end of
        // the curves.
        m_fTimer = m_fTime;
        enabled = false;

        if (_Sfx)
        {
            _Sfx.loop = false;
            _Sfx.Stop();
        }

        // Both roots must be assigned. NUMBER always switches to the max root; the other formats
        // switch only when the end value reaches 100 or m_nMaxVal.
        if (_RootNotMax && _RootMax)
        {
            switch (_FormatType)
            {
                case EFormatType.NUMBER:
                    _RootNotMax.SetActive(false);
                    _RootMax.SetActive(true);
                    break;

                case EFormatType.PERCENT:
                    if (m_nEndVal == 100)
                    {
                        _RootNotMax.SetActive(false);
                        _RootMax.SetActive(true);
                    }
                    break;

                case EFormatType.ONE_OF_MANY:
                    if (m_nEndVal == m_nMaxVal)
                    {
                        _RootNotMax.SetActive(false);
                        _RootMax.SetActive(true);
                    }
                    break;

                case EFormatType.INVERT_PERCENT:
                    if (m_nEndVal == 100)
                    {
                        _RootNotMax.SetActive(false);
                        _RootMax.SetActive(true);
                    }
                    break;
            }
        }

        if (EventEndCounting != null)
        {
            EventEndCounting();
        }
    }
    #endregion
} // class ScoreCounter
