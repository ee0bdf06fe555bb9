/*
 * Moves the object between randomly chosen points of _Points in local space, easing each leg along
 * _Curve and pausing a random time between legs. Waiting and moving share LateUpdate. While the
 * wait timer is positive it counts down. When it runs out, the next leg is chosen and its speed
 * factor is recomputed.
 */
using UnityEngine;

public class MoveToRandomPoints : MonoBehaviour
{
    public float _Speed;
    public AnimationCurve _Curve;
    public Vector2 _WaitTime;
    public Transform[] _Points;

    private float m_fWaitTimer;
    private float m_fMovePhase;
    private float m_fSpeedModifier;
    private Vector3 m_vOldPosition;
    private Vector3 m_vNewPosition;

    private Transform m_CoTransform;

	// Use this for initialization
	void Start ()
    {
        m_CoTransform = transform;
        m_vOldPosition = m_CoTransform.localPosition;
        // The first leg starts from wherever the object is, with no wait, since the timer begins
        // at zero.
        m_vNewPosition = _Points[Random.Range(0, _Points.Length)].localPosition;
        CalculateSpeedModifier();
	}
	
	void LateUpdate ()
    {
        if (m_fWaitTimer <= 0.0f)
        {
            m_fMovePhase += Time.deltaTime * _Speed * m_fSpeedModifier;
            m_CoTransform.localPosition = Vector3.Lerp(m_vOldPosition, m_vNewPosition, _Curve.Evaluate(m_fMovePhase));
            if (m_fMovePhase >= 1.0f)
            {
                // The wait length is drawn between _WaitTime.x and _WaitTime.y.
                m_fWaitTimer = Random.Range(_WaitTime.x, _WaitTime.y);
                m_fMovePhase = 0.0f;
            }
        }
        else
        {
            m_fWaitTimer -= Time.deltaTime;
            if (m_fWaitTimer <= 0.0f)
            {
                m_vOldPosition = m_vNewPosition;
                int rand = Random.Range(0, _Points.Length);
                // A point lying at the current position is skipped in favour of the next index,
                // wrapping to 0 at the end. Only one step is taken.
                if (_Points[rand].localPosition == m_vOldPosition)
                {
                    rand = (rand + 1) % _Points.Length;
                }
                m_vNewPosition = _Points[rand].localPosition;
                CalculateSpeedModifier();
            }
        }

	}

    /// <summary>
    /// The speed factor is this leg's length divided by the average edge of the closed loop through
    /// _Points in array order. For a unit square the average is 1, so a diagonal leg gives about
    /// 1.41 and its phase advances 1.41 times as fast.
    /// </summary>
    private void CalculateSpeedModifier()
    {
        float median = 0.0f;
        for (int i = 1; i < _Points.Length; i++)
        {
            median += Vector3.Distance(_Points[i].localPosition, _Points[i-1].localPosition);
        }
        median += Vector3.Distance(_Points[0].localPosition, _Points[_Points.Length-1].localPosition);
        median /= _Points.Length;
        m_fSpeedModifier = Vector3.Distance(m_vOldPosition, m_vNewPosition) / median;
    }
}
