/*
 * Makes an enemy's model react to damage. Each health event from the Enemy sets a target damage
 * fraction, which _ScaleAnim can reshape. The same event starts a forward position kick and a
 * scale pulse, pushes the spring node and plays a sound. Every frame, Update smooths the current
 * fraction toward the target and sets the scale between the min and max multipliers. It then
 * layers the position and pulse animations on top while their timers run down. On destruction it
 * unhooks the events and rescales the wreck.
 */
using UnityEngine;

public class AnimateOnHit : MonoBehaviour {
	public enum InflateStep {
		Idle,
		Delay,
		Inflating
	}

	[Header("Scale")]
	public Vector3 _ScaleMultiplierMin = Vector3.one;
	public Vector3 _ScaleMultiplierMax = Vector3.one;
	public Transform _Pivot;
	public float _ScaleChangeSpeed = 1.0f;
	public Transform _Wreck;
	public Vector3 _WreckScaleMultiplier = Vector3.one;
	public AnimationCurve _ScaleAnim;
	public GameObject _ScaleSfxPefab;
	public Vector2 _ScaleSfxVolumeMinMax = Vector2.one;
	public Vector2 _ScaleSfxPitchMinMax = Vector2.one;

	[Header("Scale Pulse")]
	public Vector3 _PulseScale = Vector3.one;
	public AnimationCurve _PulseAnim;
	public float _PulseAnimSpeed = 1.0F;

	[Header("Spring joint")]
	public WindNode _Spring;

	[Header("Position Anim")]
	public float _Distance;
	public AnimationCurve _PositionAnim;
	public float _PositionAnimSpeed = 1.0F;

	private Enemy m_coEnemy;
	private Transform m_coTransform;
	private Vector3 m_vStartScale;
	private Vector3 m_vStartPosition;

	private bool m_bInflating;
	private float m_fInflatingTimer;
	private float m_fTargetHealth01;
	private float m_fCurrentHealth01;
	private float m_fHealthChangeVelocity;
	private float m_fHitFeedbackTimer;
	private float m_fPulseAnimTimer;

	private Enemy CoEnemy {
		get {
			if (m_coEnemy == null) {
				m_coEnemy = GetComponent<Enemy>();
			}
			return m_coEnemy;
		}
	}

	private Transform CoTransform {
		get {
			if (m_coTransform == null) {
				// When a pivot is assigned, it is the transform that moves and scales; otherwise
				// this object's own transform is used.
				m_coTransform = _Pivot ? _Pivot : transform;
			}
			return m_coTransform;
		}
	}

	// Use this for initialization
	void Awake() {
		CoEnemy.EventEnemyHealthChanged += new System.Action<float, float>(EvEnemyHealthChanged);
		CoEnemy.EventEnemyDestroyed += new System.Action<Enemy>(EvEnemyDestroyed);
		// Scale and position are captured once here; all later scaling and offsets are relative to
		// them.
		m_vStartScale = CoTransform.localScale;
		m_vStartPosition = CoTransform.position;
	}

	void OnDestroy() {
		CoEnemy.EventEnemyHealthChanged -= new System.Action<float, float>(EvEnemyHealthChanged);
		CoEnemy.EventEnemyDestroyed -= new System.Action<Enemy>(EvEnemyDestroyed);
	}

	// Update is called once per frame
	void Update() {
		float fDeltaTime = Time.deltaTime;

		// Inflate animation.
		float kScaleChangeSpeed = _ScaleChangeSpeed > 0.001f ? 1.0f / _ScaleChangeSpeed : 1.0f;
		// The smooth time is tied to frame time and shrinks as speed grows; for example, speed 2
		// at 60 fps gives 0.5 × 60 × 1/60 = 0.5 s. Speeds of 0.001 or less fall back to 1.
		float fCurrentHealth01 = Mathf.SmoothDamp(m_fCurrentHealth01, m_fTargetHealth01, ref m_fHealthChangeVelocity, kScaleChangeSpeed * 60.0f * fDeltaTime);
		m_fCurrentHealth01 = Mathf.Clamp01(fCurrentHealth01);
		Vector3 kScaleMultiplier = Vector3.Lerp(_ScaleMultiplierMin, _ScaleMultiplierMax, m_fCurrentHealth01);
		CoTransform.localScale = Vector3.Scale(kScaleMultiplier, m_vStartScale);

		// Position anim.
		if (m_fHitFeedbackTimer > 0.0f && _Distance > 0.01f && _PositionAnim.length > 0) {
			// The timer starts between 0.7 and 1, so the curve is read from about 0–0.3 up to 1,
			// and the offset is applied along world forward.
			fCurrentHealth01 = _PositionAnim.Evaluate(1.0f - m_fHitFeedbackTimer) * _Distance;
			CoTransform.position = m_vStartPosition + Vector3.forward * fCurrentHealth01;
			m_fHitFeedbackTimer -= fDeltaTime * _PositionAnimSpeed;
		}

		// Scale pulse.
		if (m_fPulseAnimTimer > 0.0f && _PulseAnim.length > 0) {
			fCurrentHealth01 = _PulseAnim.Evaluate(1.0f - m_fPulseAnimTimer);
			kScaleMultiplier = Vector3.Lerp(Vector3.one, _PulseScale, fCurrentHealth01);
			// Scales the health-driven scale set earlier in this frame, so the pulse rides on top
			// without piling up from frame to frame.
			CoTransform.localScale = Vector3.Scale(kScaleMultiplier, CoTransform.localScale);
			m_fPulseAnimTimer -= fDeltaTime * _PulseAnimSpeed;
		}
	}

	private void EvEnemyHealthChanged(float fHealth, float fMaxHealth) {
		// 0 at full health and 1 at none; for example, 30 of 120 health gives 1 - 0.25 = 0.75.
		float fHealthNormalized01 = 1.0f - fHealth / fMaxHealth;
		float fTargetHealth01 = fHealthNormalized01;
		if (_ScaleAnim.length > 0) {
			fTargetHealth01 = _ScaleAnim.Evaluate(fHealthNormalized01);
		}
		// Spring strength is ten times this change, clamped to 0–1: a 0.05 rise gives 0.5, and
		// healing gives 0.
		float fDeltaHealth = fTargetHealth01 - m_fTargetHealth01;
		m_fTargetHealth01 = fTargetHealth01;

		// Every health event restarts both timers, so repeated hits keep the animations going.
		m_fHitFeedbackTimer = Random.Range(0.7f, 1.0f);
		m_fPulseAnimTimer = 1.0f;

		// Spring up.
		if (_Spring != null) {
			_Spring.AddSpring(Vector3.forward, Mathf.Clamp01(fDeltaHealth * 10.0F), 0.1F, 0.1F);
		}

		if (_ScaleSfxPefab != null) {
			// Volume and pitch follow the raw damage fraction, not the curve-shaped one.
			float fVolume = Mathf.Lerp(_ScaleSfxVolumeMinMax.x, _ScaleSfxVolumeMinMax.y, fHealthNormalized01);
			float fPitch = Mathf.Lerp(_ScaleSfxPitchMinMax.x, _ScaleSfxPitchMinMax.y, fHealthNormalized01);
			TSingleton<SfxManager>.singleton.Play(_ScaleSfxPefab, fVolume, fPitch);
		}
	}

	private void EvEnemyDestroyed(Enemy coEnemy) {
		CoEnemy.EventEnemyHealthChanged -= new System.Action<float, float>(EvEnemyHealthChanged);
		CoEnemy.EventEnemyDestroyed -= new System.Action<Enemy>(EvEnemyDestroyed);

		if (_Wreck != null) {
			// Applied once for each destroy event, on top of the wreck's current scale.
			_Wreck.localScale = Vector3.Scale(_Wreck.localScale, _WreckScaleMultiplier);
		}
	}

	private void Inflate() {
		
	}
}
