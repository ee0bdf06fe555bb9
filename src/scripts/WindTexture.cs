/*
 * Scrolls two wave texture layers along the horizontal part of CustomWind and copies their offsets
 * and scales into WodaMAC's wave settings each LateUpdate. Each layer's speed is its own base
 * speed plus an extra scroll speed, which eases toward the target given to SetWavesScrollSpeed.
 * With _Follow, the object's horizontal movement times _FollowFactor also shifts both layers. The
 * offsets are wrapped into -0.5..0.5 every frame.
 */
using UnityEngine;

[AddComponentMenu("Util/WindTexture")]
public class WindTexture : MonoBehaviour
{
	private Vector2 offset1;
	private Vector2 offset2;
	private Vector2 vecPredkoscWarstwy1;
	private Vector2 vecPredkoscWarstwy2;
	public Vector2 Offset;
	public Water WodaMAC;
	public bool GlobalWind = true;
	public Vector3 CustomWind = Vector3.right;
	public float PredkoscWarstwy1 = 1f;
	public float PredkoscWarstwy2 = 1f;
	public Vector2 WaveScale1 = new Vector2(1f, 1f);
	public Vector2 WaveScale2 = new Vector2(0.4f, 0.45f);
	public bool _Follow;
	public float _FollowFactor;
	private Transform m_CoTransform;
	private Vector3 m_vLastPos;
	//SUPERWATER
	private Vector3 m_vWavesScrollSpeed = Vector3.one;
	private Vector3 m_vWavesTargetScrollSpeed = Vector3.one;
	private Vector3 m_vWavesAccel = Vector3.zero;
	private float m_fSmoothTime;

	
	// Use this for initialization
	void Start()
	{
		m_CoTransform = transform;
		m_vLastPos = m_CoTransform.position;
		//SUPERWATER
		m_vWavesScrollSpeed = m_vWavesTargetScrollSpeed = Vector3.zero;
	}
	
	// Update is called once per frame
	void LateUpdate()
	{
		Vector3 vCustomWind = CustomWind;
		vCustomWind.y = 0f;
		// With the height removed, a purely vertical or zero CustomWind normalizes to a zero
		// vector, and then the layers do not scroll.
		vCustomWind.Normalize();

		// Speed per axis is wind direction times (extra speed + base speed) times 0.001; wind
		// along x with base 1 and no extra gives (0.001, 0).
		vecPredkoscWarstwy1.x = vCustomWind.x * (m_vWavesScrollSpeed.x + PredkoscWarstwy1) * 0.001f;  // domy lnie kierunek wiatru = vecNormalPlaszczyzny
		vecPredkoscWarstwy1.y = vCustomWind.z * (m_vWavesScrollSpeed.z + PredkoscWarstwy1) * 0.001f;  // domy lnie kierunek wiatru = vecNormalPlaszczyzny

		vecPredkoscWarstwy2.x = vCustomWind.x * (m_vWavesScrollSpeed.x + PredkoscWarstwy2) * 0.001f;  // domy lnie kierunek wiatru = vecNormalPlaszczyzny
		vecPredkoscWarstwy2.y = vCustomWind.z * (m_vWavesScrollSpeed.z + PredkoscWarstwy2) * 0.001f;  // domy lnie kierunek wiatru = vecNormalPlaszczyzny

		if (WodaMAC)
		{
			// The water gets the negated offsets as they stood before this frame's step, because
			// the offsets are advanced below.
			WodaMAC.m_WaveSpeed.x = -offset1.x;
			WodaMAC.m_WaveSpeed.y = -offset1.y;
			WodaMAC.m_WaveSpeed.z = -offset2.x;
			WodaMAC.m_WaveSpeed.w = -offset2.y;

			WodaMAC.m_WaveScale.x = WaveScale1.x;
			WodaMAC.m_WaveScale.y = WaveScale1.y;
			WodaMAC.m_WaveScale.z = WaveScale2.x;
			WodaMAC.m_WaveScale.w = WaveScale2.y;
		}

		// WaveScale scales each axis of the step, so layer 2 with the default scale moves at 0.4
		// and 0.45 of its speed.
		offset1 += Vector2.Scale(WaveScale1, vecPredkoscWarstwy1 * Time.deltaTime);
		offset2 += Vector2.Scale(WaveScale2, vecPredkoscWarstwy2 * Time.deltaTime);
		if (_Follow)
		{
			Vector2 fOff = new Vector2((m_CoTransform.position - m_vLastPos).x * _FollowFactor, (m_CoTransform.position - m_vLastPos).z * _FollowFactor);

			offset1 += fOff;
			offset2 += fOff;
			m_vLastPos = m_CoTransform.position;
		}

		// IEEERemainder with 1 wraps to the range -0.5..0.5, for example 0.7 becomes -0.3, so the
		// offsets never grow large.
		offset1.x = (float)System.Math.IEEERemainder(offset1.x, 1.0);
		offset1.y = (float)System.Math.IEEERemainder(offset1.y, 1.0);
		offset2.x = (float)System.Math.IEEERemainder(offset2.x, 1.0);
		offset2.y = (float)System.Math.IEEERemainder(offset2.y, 1.0);

		//SUPERWATER
		m_vWavesScrollSpeed = Vector3.SmoothDamp(m_vWavesScrollSpeed, m_vWavesTargetScrollSpeed, ref m_vWavesAccel, m_fSmoothTime);
	}

	private void SetOffset(Vector2 offset)
	{
		Offset = offset;
	}

	/// <summary>
	/// speed[0] sets the x target and speed[1] the z target, with y kept at zero; an optional
	/// speed[2] sets the smoothing time, and arrays shorter than two are ignored.
	/// </summary>
	public void SetWavesScrollSpeed(float[] speed)
	{
		if (speed.Length >= 2)
		{
			m_vWavesTargetScrollSpeed.x = speed[0];
			m_vWavesTargetScrollSpeed.y = 0.0f;
			m_vWavesTargetScrollSpeed.z = speed[1];
			if (speed.Length > 2)
				m_fSmoothTime = speed[2];
		}
	}
}
