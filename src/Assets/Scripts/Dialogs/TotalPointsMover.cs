/*
 * Moves its transform from one position to another over a given time in unscaled time, eased by
 * _AnimMover, in either local or world space, then raises EventEndMoving. MoveFromTo places the
 * object at the start point and enables the component. Update advances the move, and when the time
 * is up it snaps to the target, disables itself and raises the event.
 */
using UnityEngine;

/// <summary>
/// Moves the total points bar from the center to the top
/// </summary>
public class TotalPointsMover : MonoBehaviour
{
    #region VARIABLES
    #region EVENTS
    public event System.Action EventEndMoving;
    #endregion

    public enum EType
    {
        LOCAL,
        GLOBAL
    }

    public AnimationCurve _AnimMover = null;

    private float m_fTimer;
    private Vector3 m_vMoveFrom = Vector3.zero;
    private Vector3 m_vMoveTo = Vector3.zero;
    private float m_fMoveTime = 1f;
    private EType m_eType;
    #endregion

    #region METHODS
    void Awake()
    {
        // Disabled until MoveFromTo so Update does nothing before a move is requested.
        enabled = false;
    }

    void Update()
    {
        m_fTimer += Time.unscaledDeltaTime;
        // The last frame snaps straight to the target instead of evaluating the curve at 1, so the
        // end position does not depend on the curve's last key.
        if (m_fTimer < m_fMoveTime)
        {
            if (m_eType == EType.LOCAL)
            {
                transform.localPosition = Vector3.Lerp(m_vMoveFrom, m_vMoveTo, _AnimMover.Evaluate(m_fTimer / m_fMoveTime));
            }
            else
            {
                transform.position = Vector3.Lerp(m_vMoveFrom, m_vMoveTo, _AnimMover.Evaluate(m_fTimer / m_fMoveTime));
            }
        }
        else
        {
            if (m_eType == EType.LOCAL)
            {
                transform.localPosition = m_vMoveTo;
            }
            else
            {
                transform.position = m_vMoveTo;
            }

            enabled = false;

            if (EventEndMoving != null)
            {
                EventEndMoving();
            }
        }
    }

    public void MoveFromTo(Vector3 vFrom, Vector3 vTo, float fMoveTime, EType eType)
    {
        m_fTimer = 0;
        m_vMoveFrom = vFrom;
        m_vMoveTo = vTo;
        m_eType = eType;
        // A move time of 0 or less finishes on the first Update with a snap to the target.
        m_fMoveTime = fMoveTime;

        if (m_eType == EType.LOCAL)
        {
            transform.localPosition = vFrom;
        }
        else
        {
            transform.position = vFrom;
        }   

        enabled = true;
    }
    #endregion
}
