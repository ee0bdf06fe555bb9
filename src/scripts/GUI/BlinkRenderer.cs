/*
 * Alternates the material color of a set of renderers between an active and an inactive color at a
 * fixed interval, counting blinks and stopping after a set number. StartAnim sets the colors,
 * resets the count and timer and enables the component, so Update runs only while blinking, after
 * any start delay is used up. Every color written has its alpha scaled by the fade dialog's
 * current alpha when one is assigned. Reaching the count or calling Stop disables the component
 * and raises EventStoppedBlinking.
 */
using UnityEngine;

public class BlinkRenderer : MonoBehaviour
{
    // - - - - - -
    public bool             _Loop;
    public float            _TimeBtwBlink;
    public Renderer[]       _Renderer;
    public DialogFadeInOut  _FadeInOut;
    public float            _Delay;
    /// <summary>
    /// Number of returns to the active color before blinking ends; Awake replaces it with
    /// int.MaxValue when _Loop is set, so in practice only Stop ends a looping blink.
    /// </summary>
    public int              _NumBlinks = 3;

    // - - - - - - -
    private float m_fTimer;
    private float m_fDelay;
    private int m_nCurrNumBlinks;
    private Color m_vColorActive;
    private Color m_vColorNotActive;
    /// <summary>
    /// Starts true, so the first toggle in Update paints the inactive color.
    /// </summary>
    private bool m_bActiveBlink = true;

    public event System.Action EventStoppedBlinking;

    // - - - - - - -
    public bool IsBlinking
    {
        // The component is enabled only between a start and a stop, so the enabled flag doubles as
        // the blinking state.
        get { return enabled; }
    }

    // - - - - - - -
    public bool IsActiveBlink
    {
        get { return m_bActiveBlink; }
    }

    // - - - - - - -
    public float Timer
    {
        get { return m_fTimer; }
    }

    // - - - - - - -
    public float CurrentDelay
    {
        get { return m_fDelay; }
    }

    // - - - - - - -
    void Awake()
    {
        if (_Loop)
            _NumBlinks = int.MaxValue;
        // Kept off until StartAnim supplies colors, so Update never toggles with unset colors.
        enabled = false;
    }

    // - - - - - - -
    void Update()
    {
        // The frame on which the delay drops to zero or below still returns; the interval timer
        // begins on the next frame.
        if (m_fDelay > 0)
        {
            m_fDelay -= Time.deltaTime;
            return;
        }

        m_fTimer += Time.deltaTime;
        // Example: with _TimeBtwBlink 0.5 the deltas add up until the timer reaches 0.5, then the
        // color toggles and the timer resets to 0, dropping any overshoot.
        if (m_fTimer < _TimeBtwBlink)
            return;

        // Switch between active and inactive color
        m_bActiveBlink = !m_bActiveBlink;
        Color vColor = m_bActiveBlink ? m_vColorActive : m_vColorNotActive;
        if (_FadeInOut)
            vColor.a *= _FadeInOut.Alpha;
        for (int I = 0; I < _Renderer.Length; I++)
            _Renderer[I].material.SetColor(vColor);
        m_fTimer = 0;

        // One blink is counted when we return to the active color
        if (m_bActiveBlink)
        {
            m_nCurrNumBlinks++;
            if (m_nCurrNumBlinks >= _NumBlinks)
            {
                enabled = false;
                if (EventStoppedBlinking != null)
                    EventStoppedBlinking();
            }
        }
    }

    // - - - - - - -
    public void StartAnim(Color vColorActive, Color vColorNotActive)
    {
        m_vColorActive = vColorActive;
        m_vColorNotActive = vColorNotActive;
        m_nCurrNumBlinks = 0;
        m_fTimer = 0;
        m_fDelay = _Delay;
        enabled = true;
    }

    // - - - - - - -
    public void StartAnim(float fTimer, bool bActive, Color vColorActive, Color vColorNotActive, float fDelay)
    {
        m_vColorActive = vColorActive;
        m_vColorNotActive = vColorNotActive;
        m_nCurrNumBlinks = 0;
        m_fTimer = fTimer;
        m_bActiveBlink = bActive;
        m_fDelay = fDelay;

        Color vColor = m_bActiveBlink ? m_vColorActive : m_vColorNotActive;
        if (_FadeInOut)
            vColor.a *= _FadeInOut.Alpha;
        for (int I = 0; I < _Renderer.Length; I++)
            _Renderer[I].material.SetColor(vColor);

        enabled = true;
    }

    // - - - - - - -
    public void Stop()
    {
        // Returns early when not blinking, so the event is not raised a second time; otherwise it
        // restores the active color before stopping.
        if (!enabled)
            return;

        m_bActiveBlink = true;
        Color vColor = m_vColorActive;
        if (_FadeInOut)
            vColor.a *= _FadeInOut.Alpha;
        for (int I = 0; I < _Renderer.Length; I++)
            _Renderer[I].material.SetColor(vColor);

        enabled = false;
        if (EventStoppedBlinking != null)
            EventStoppedBlinking();
    }
}
