/*
 * Scrolls a spiral trail texture along its x offset every frame. Once the bullet it follows is
 * gone, it sets the material cutoff from the offset reached and scales the scroll speed, one time
 * only.
 */
using UnityEngine;

public class RailgunTrail : MonoBehaviour
{
	public Renderer		_SpiralRenderer;
	
	public float		_SpiralShiftSpeed;
	public float		_CutoffFactor;
	public float		_SpeedFactorAfterHit;

	// ==============================================================
	// private
	// ==============================================================
	private Transform			m_BulletTransform;
	private bool				m_BulletKilled;

	// ==============================================================
	// MonoBehaviours
	// ==============================================================
	private void Start()
	{
		// Detaches from its parent, so the trail no longer moves with it, and resets the scale
		// after leaving the parent.
		transform.parent		= null;
		transform.localScale	= Vector3.one;
	}

	private void Update()
	{
		Vector2 offset		= _SpiralRenderer.material.GetTextureOffset("_MainTex");
		offset				+= Vector2.right*_SpiralShiftSpeed*Time.deltaTime;
		
		_SpiralRenderer.material.SetTextureOffset("_MainTex", offset);

		// A destroyed bullet compares equal to null, and the flag makes this block run once. If
		// SetBulletTransform has not been called yet, the block runs on the first frame.
		if (m_BulletTransform == null && !m_BulletKilled)
		{
			m_BulletKilled		= true;

			_SpiralRenderer.material.SetFloat("_Cutoff", offset.x*_CutoffFactor);
			_SpiralShiftSpeed	*= _SpeedFactorAfterHit;
		}
	}

	public void SetBulletTransform(Transform bt)
	{
		m_BulletTransform = bt;
	}
}
