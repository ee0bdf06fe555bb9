/*
 * Letterboxes the attached camera to a 1.78 aspect on wider screens and, when asked, refreshes
 * every IconAlign after the frame ends. For example, a 2.0 aspect screen gets a viewport width of
 * 0.89 at x 0.055.
 */
using System.Collections;
using UnityEngine;

public class ViewportRectFitter : MonoBehaviour
{
	public bool _AlignIcons;

	private Camera m_Camera;

	private void Start()
	{
		m_Camera = GetComponent<Camera>();
		float num = 1f * (float)Screen.width / (float)Screen.height;
		if (!(num < 1.78f))
		{
			m_Camera.rect = new Rect((1f - 1.78f / num) / 2f, 0f, 1.78f / num, 1f);
			if (_AlignIcons)
			{
				StartCoroutine(UpdateIcons());
			}
		}
	}

	private IEnumerator UpdateIcons()
	{
		yield return new WaitForEndOfFrame();
		IconAlign[] icons = UnityEngine.Object.FindObjectsOfType<IconAlign>();
		IconAlign[] array = icons;
		foreach (IconAlign iconAlign in array)
		{
			iconAlign.UpdateLepy(iconAlign._GUICamera);
		}
	}
}
