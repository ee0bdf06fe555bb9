/*
 * Makes one GameObject flash by toggling its active state on a fixed interval inside a coroutine
 * run through CoroutineManager. StartBlinking resets the counters and replaces any running
 * coroutine. The coroutine counts a blink each time the object turns back on. Either the last
 * blink or StopBlinking clears the stored enumerator and raises EventStoppedBlinking, and
 * IsBlinking simply reports whether that enumerator is set.
 */
using UnityEngine;
using System.Collections;

public class BlinkGameObject : MonoBehaviour
{
    /////////////////////////////////////////////
    // CONFIGURATION CONSTANTS
    /////////////////////////////////////////////
    public int _NumBlinks = 3;
    public float _TimeBtwBlink = 0.1f;
    public bool _Loop = false;
    public float _DelayToStartBlinking = 0.0f;

    // Game Object to blink
    public GameObject _GameObject;

    private float m_fTimer = 0.0f;
    private int m_nCurrNumBlinks = 0;
    private IEnumerator m_Enumerator = null;

    public event System.Action EventStoppedBlinking;

    private void Awake()
    {
        if (_Loop)
        {
            // Looping is just a blink count too large to reach in practice.
            _NumBlinks = int.MaxValue;
        }
    }

    IEnumerator UpdateBlinking()
    {
        if (_DelayToStartBlinking > 0.0f)
        {
            yield return new WaitForSeconds(_DelayToStartBlinking);
        }

        while (m_nCurrNumBlinks < _NumBlinks)
        {
            yield return null;
            // Unscaled time keeps the blinking going while the time scale is zero.
            m_fTimer += Time.unscaledDeltaTime;
            if (m_fTimer >= _TimeBtwBlink)
            {
                _GameObject.SetActive(!_GameObject.activeSelf);
                m_fTimer = 0.0f;
                // Only the switch back on counts as a blink. With 3 blinks, 0.1 seconds between
                // them and an object that starts active, that means six toggles over about 0.6
                // seconds, ending visible.
                if (_GameObject.activeSelf)
                {
                    m_nCurrNumBlinks++;
                    if (m_nCurrNumBlinks >= _NumBlinks)
                    {
                        // Cleared before the event is raised, so IsBlinking already reads false
                        // inside handlers.
                        m_Enumerator = null;
                        if (EventStoppedBlinking != null)
                        {
                            EventStoppedBlinking.Invoke();
                        }
                    }
                }
            }
        }
    }

    public void StartBlinking()
    {
        m_nCurrNumBlinks = 0;
        m_fTimer = 0.0f;
        if (m_Enumerator != null)
        {
            CoroutineManager.singleton.StopChildCoroutine(m_Enumerator);
        }
        m_Enumerator = UpdateBlinking();
        CoroutineManager.singleton.StartChildCoroutine(m_Enumerator);
    }

    public void StopBlinking()
    {
        // Only a running blink is stopped: the object is forced visible and the event is raised,
        // while a call when idle does nothing.
        if (m_Enumerator != null)
        {
            _GameObject.SetActive(true);
            CoroutineManager.singleton.StopChildCoroutine(m_Enumerator);
            m_Enumerator = null;
            if (EventStoppedBlinking != null)
            {
                EventStoppedBlinking.Invoke();
            }
        }
    }

    public bool IsBlinking
    {
        get
        {
            return m_Enumerator != null;
        }
    }
}
