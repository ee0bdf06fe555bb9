/*
 * Flashes a set of GameObjects together from Update, using the component's enabled flag as the
 * running state. Awake switches the component off. Start shows every item, resets the counters and
 * switches it back on. Update toggles all items on each interval until enough blinks finish, then
 * switches itself off and raises EventStoppedBlinking. Both Stop overloads end early and raise the
 * event only if blinking was running.
 */
using UnityEngine;

public class BlinkGameObjects : MonoBehaviour
{
    /////////////////////////////////////////////
    // CONFIGURATION CONSTANTS
    /////////////////////////////////////////////
    public int _NumBlinks = 3;
    public float _TimeBtwBlink;
    public bool _Loop;

    // Game Object to blink
    public GameObject[] _GameObjects;

    private float m_fTimer;
    private int m_nCurrNumBlinks;
    /// <summary>
    /// Tracks the shared visibility instead of reading activeSelf, since all items are toggled as
    /// one.
    /// </summary>
    private bool m_bIsActive = true;

    public event System.Action EventStoppedBlinking;

    private void Awake()
    {
        if (_Loop)
        {
            _NumBlinks = int.MaxValue;
        }
        this.enabled = false;
    }

    void Update()
    {
        // Scaled time, so blinking pauses while the time scale is zero.
        m_fTimer += Time.deltaTime;
        if (m_fTimer >= _TimeBtwBlink)
        {
            m_bIsActive = !m_bIsActive;

            SetItemsVisible(m_bIsActive);

            m_fTimer = 0.0f;
            if (m_bIsActive)
            {
                m_nCurrNumBlinks++;
                if (m_nCurrNumBlinks >= _NumBlinks)
                {
                    this.enabled = false;
                    if (EventStoppedBlinking != null)
                    {
                        EventStoppedBlinking.Invoke();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Because of its name, Unity also calls this once before the first Update after the component
    /// is enabled, which repeats the same reset.
    /// </summary>
    public void Start()
    {
        m_bIsActive = true;
        SetItemsVisible(true);

        m_nCurrNumBlinks = 0;
        m_fTimer = 0.0f;
        this.enabled = true;
    }

    public void Stop()
    {
        SetItemsVisible(true);

        if (this.enabled)
        {
            m_bIsActive = true;
            this.enabled = false;

            if (EventStoppedBlinking != null)
            {
                EventStoppedBlinking.Invoke();
            }
        }
    }

    public void Stop(bool bVisible)
    {
        // Leaves m_bIsActive unchanged, and Start resets it before the next run.
        SetItemsVisible(bVisible);

        if (this.enabled)
        {
            this.enabled = false;

            if (EventStoppedBlinking != null)
            {
                EventStoppedBlinking.Invoke();
            }
        }
    }

    public void SetItemsVisible(bool bVisible)
    {
        for (int i = 0; i < _GameObjects.Length; ++i)
        {
            _GameObjects[i].SetActive(bVisible);
        }
    }

    public bool IsBlinking
    {
        get
        {
            return this.enabled;
        }
    }
}
