/*
 * Keeps a shadow object under its current parent. Each LateUpdate it copies the parent's position
 * plus an offset and the parent's yaw plus a rotation offset. Optionally, it narrows the shadow's
 * x scale as the parent banks. SwitchToSecondary retargets it to _SecondaryParent. With JustOnce,
 * it places itself a single time.
 */
using UnityEngine;

public class ShadowMaster : MonoBehaviour
{
	public Transform _Parent;
	public Transform _SecondaryParent;
	public Vector3 _Offset;
	public Vector3 _RotationOffset;
	public bool _ControlScale;
	public bool IsTank = false;
	public bool JustOnce = false;

	private Transform m_CurrentParent;
	private Transform m_CoTransform;
	private Vector3 m_vScale = Vector3.one;

	public Transform Parent
	{
		// Write-only property that sets both the serialized parent and the parent currently being
		// followed.
		set {m_CurrentParent = _Parent = value;}
	}

	private void Start()
	{
		m_CoTransform = transform;
		m_CurrentParent = _Parent;
		m_vScale = m_CoTransform.localScale;
	}

	private void LateUpdate()
	{
		if(m_CurrentParent == null)
		{
			return;
		}

		Vector3 position = m_CurrentParent.position+_Offset;
		
		if(!IsTank)
		{
			// For non-tanks, the height is the lower of the parent's y and _Offset.y, rather than
			// the parent's y plus the offset.
			position.y = Mathf.Min(m_CurrentParent.position.y, _Offset.y);
		}

		m_CoTransform.position = position;
		m_CoTransform.eulerAngles = Vector3.up*m_CurrentParent.eulerAngles.y + _RotationOffset;

		if(_ControlScale)
		{
			// eulerAngles.z is the banking degree of enemies
			float banking = m_CurrentParent.eulerAngles.z;
			// Converts the 0 to 360 angle to a signed one. For example, 350 becomes -10, and |-10
			// - 10| = 20. With a stored x scale of 1, that gives x = 1 - 20/180 ≈ 0.89. A bank of
			// 10 gives full width, x = 1.
			banking = banking > 180f ? banking - 360f : banking;
			banking = Mathf.Abs(banking - 10f);
			Vector3 newScale = m_vScale;
			newScale.x = 1f - newScale.x*banking/180f;

			m_CoTransform.localScale = newScale;
		}

		if (JustOnce) {
			enabled =false;
		}
	}

	public void SwitchToSecondary()
	{
		if (_SecondaryParent) {
			m_CurrentParent = _SecondaryParent;
		}
	}
}
