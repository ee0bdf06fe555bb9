/*
 * Opens a pair of braces sideways over _TimeMoving seconds of unscaled time, following the
 * _AnimMoving curve. The component is enabled only while animating: Awake disables it, Play
 * enables it, and Update disables it and raises EventAnimCompleted once the time is up.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class DlgMessagePopupBracesAnim: MonoBehaviour
{
    [Header("Bracets")]
    public Transform _LeftBracet;
    public Transform _RightBracet;
    public float _BracesWidth = 3.0f;
    
    [Header("Animation Settings")]
    public AnimationCurve   _AnimMoving = AnimationCurve.Linear(0,0,1,1);
    public float   _TimeMoving = 0.25f;
    
    private float m_fTimer;
    private float m_fWidth;
    private float m_fHalfWidth;
    
    private Transform m_Parent;

    public event System.Action EventAnimCompleted;

    public float Width
    {
        get { return m_fWidth; }
        set
        {
            m_fWidth = value;
            m_fHalfWidth = m_fWidth * 0.5f;
        }
    }

    void Awake()
    {
        m_Parent = transform;
        enabled = false;
    }

    void Update()
    {
        // Unscaled time keeps it running when the time scale is zero; a _TimeMoving of zero or
        // less finishes on the first frame.
        m_fTimer += Time.unscaledDeltaTime;
        if (m_fTimer >= _TimeMoving)
        {
            m_fTimer = _TimeMoving;
            enabled = false;

            SetPos(1);

            if (EventAnimCompleted != null)
            {
                EventAnimCompleted();
            }
        }
        else
        {
            SetPos(m_fTimer / _TimeMoving);
        }
    }

    protected void SetPos(float fPercent)
    {
        // Each brace sits _BracesWidth plus half of Width times the curve value from the centre;
        // e.g. Width 10, a linear curve and halfway gives 3 + 2.5, so the braces sit at ±5.5.
        float fCurrentWidth = m_fHalfWidth * _AnimMoving.Evaluate(fPercent);
        _LeftBracet.localPosition  = new Vector3(-_BracesWidth - fCurrentWidth, 0, 0);
        _RightBracet.localPosition = new Vector3( _BracesWidth + fCurrentWidth, 0, 0);
    }

    public void Play(float fWidth)
    {
        Width   = fWidth;
        m_fTimer= 0.0f;
        Rewind(0);
        enabled = true;
    }

    public void Stop()
    {
        enabled = false;
    }

    public void Rewind(float fTime)
    {
        // fTime goes straight to SetPos, so it is a 0..1 curve position, not seconds.
        SetPos(fTime);
    }
}
