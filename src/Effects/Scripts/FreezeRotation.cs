/*
 * Keeps the object's world rotation fixed at its Awake value while it still follows its parent's
 * position.
 */
using UnityEngine;

public class FreezeRotation : MonoBehaviour
{
    Transform m_coTransform;
    Quaternion m_qStartRotation;

    private void Awake()
    {
        m_qStartRotation = CoTransform.rotation;
    }

    Transform CoTransform
    {
        get
        {
            if (m_coTransform == null)
            {
                m_coTransform = transform;
            }
            return m_coTransform;
        }
    }

	/// <summary>
	/// Runs after the frame's movement updates, so any rotation inherited from the parent that
	/// frame is overwritten.
	/// </summary>
	void LateUpdate () {

        if (CoTransform != null)
        {
            CoTransform.rotation = m_qStartRotation;
        }

	}
}
