/*
 * Each frame, turns this object about the vertical axis to face a target, the main camera if none
 * is assigned.
 */
using UnityEngine;

public class MenuLogoBillboard : MonoBehaviour
{
	public Transform _Target;

	private Transform m_CoTransform;

	public MenuLogoBillboard()
	{
	}

	private void Start()
	{
		m_CoTransform = base.transform;
		if (_Target == null)
		{
			_Target = Camera.main.transform;
		}
	}

	private void Update()
	{
		if (_Target == null)
		{
			return;
		}
		Vector3 position = _Target.position;
		// Using the object's own height keeps the look direction horizontal, so the object never
		// tilts up or down.
		position.y = m_CoTransform.position.y;
		m_CoTransform.LookAt(position, Vector3.up);
	}
}
