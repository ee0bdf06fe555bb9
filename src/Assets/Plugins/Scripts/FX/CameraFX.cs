/*
 * Singleton driving camera effects on the main camera. Queued shakes add up to an offset and
 * rotation around the camera's rest pose, which is captured at SingletonStart. The file also fades
 * motion blur, blends toward an attached target camera and schedules random thunder, which relies
 * on a StormFX found at game start. Static Shake and ShakeCamera use static lists filled in
 * SingletonStart, so they must not be called before it runs. EventCameraShake tells listeners
 * about each new shake.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CameraFX : TSingleton<CameraFX>
{
	#region Types

	[Serializable]
	public class CameraFX_ShakeDef
	{
		public ShakeType type;
		public float time;
		public float amplitude;
		public float speed;
		public bool screenFlash;
		public Vector2 minMaxScale = new Vector2(0.75f, 1f);
		// Original amplitude is scaled down by the distance from the player to impact
		public float radius = -1;
	}

	public class CameraFX_Shake
	{
		float timer;
		float amplitude;
		float angle;
		float speed;
		float time;
		Vector3 velocity;
		Vector3 offset;
		Quaternion rotation;

		public Vector3 Offset
		{ 
			get {
				return offset;
			} 
		}

		public Quaternion Rotation
		{
			get {
				return rotation;
			}
		}

		public bool IsEnabled
		{
			get {
				return timer > 0.0f;
			}
		}

		/// <summary>
		/// The fourth argument is accepted but not stored.
		/// </summary>
		public void Init(float amp, float a, float t, float s, float spd)
		{
			amplitude = amp;
			angle = a;
			time = timer = t;
			speed = spd;
			rotation = Quaternion.identity;
		}

		public void Update(float delta_time)
		{
			timer -= delta_time;
			// The remaining fraction is squared, so the shake decays quickly; for example, with
			// time 1 and timer 0.5, lerp is 0.25 and the offset circle has radius 0.25 ×
			// amplitude.
			float lerp = Mathf.Max(timer / time, 0);
			lerp = lerp * lerp;
			// The phase also shrinks with lerp and timer, so the oscillation slows as the shake
			// ends.
			float osc = lerp * speed * timer;
			if (amplitude > 0)
			{
				Vector3 fwd = Vector3.zero;
				fwd.x = Mathf.Cos(osc) * amplitude * lerp;
				fwd.z = Mathf.Sin(osc) * amplitude * lerp;
				fwd.y = 0;
				offset = fwd;
			}
			if (angle > Mathf.Epsilon)
			{
				// Rotation ignores the decay: its angle stays at full size until the shake
				// expires.
				lerp = 1.0f;
				rotation = Quaternion.Euler(Mathf.Cos(speed * timer) * angle * lerp,
											Mathf.Sin(speed * timer) * angle * lerp,
											0);
			}
		}
	}
	
	public class CameraFX_Flash
	{
		public enum FlashType
		{
			Linear,
			Slow,
			Fast,
		}

		float timer;
		Color currentColor;
		Color color;
		float time;
		FlashType flashType;

		public Color CurrentColor
		{ 
			get {
				return currentColor;
			} 
		}

		public bool IsEnabled
		{
			get {
				return timer > 0.0f;
			}
		}

		public void Init(Color c, float t, FlashType type)
		{
			color = c;
			timer = time = t;
			flashType = type;
		}

		public void Update(float delta_time)
		{
			timer -= delta_time;
			// Alpha follows the remaining fraction: at half time Linear gives 0.5, Slow 0.25 and
			// Fast 0.125.
			float lerp = Mathf.Max(timer / time, 0);
			if (flashType == FlashType.Fast)
			{
				lerp = lerp * lerp * lerp;
			}
			else if (flashType == FlashType.Slow)
			{
				lerp = lerp * lerp;
			}
			currentColor = color;
			currentColor.a = color.a * lerp;
		}
	}

	public enum ShakeType
	{
		None,
		Small,
		Medium,
		Big,
		Huge,
		Thunder
	}

	#endregion

	#region Static variables

	static Camera targetCamera;
	static Transform attachedObject;

	#endregion

	#region Public variables

	public static event Action<float, float, float> EventCameraShake;
	public CameraFX_ShakeDef[] shakeDefinitions;

	public Color _MegaBombBlastColor;
	[Range(0f, 1f)]
	public float _MegaBombBlastBrightness;
	public float _MegaBombBlastAnimTime = 1.0f;

	public Color _EnemyNukeBlastColor;
	public Color _SelfDestructionBlastColor;
	[Range(0f, 1f)]
	public float _EnemyNukeBlastBrightness;
	public float _EnemyNukeBlastAnimTime = 1.0f;

	#endregion

	#region Protected variables

	Transform cameraTransform;
	static Dictionary<ShakeType, CameraFX_ShakeDef> shakeDictionary;

	MotionBlur motionBlur;
	Camera mainCamera;
	Vector3 startPosition;
	Quaternion cameraRotation;
	Vector3 cameraOffset;
	float fovVelocity;
	float shakeAmplitude;
	float shakeTime;
	float motionBlurAmount;
	float motionBlurTimer;
	float motionBlurTime;
	
	#endregion
	
	#region Internal variables
	float m_fThunderDelay = 0f;
	Vector2 m_vThundersMinMaxDelay = new Vector2(0.1f, 10f);
	StormFX m_Storm;
	#endregion
	/// <summary>
	/// Active shakes, shared by the static Shake/ShakeCamera entry points and Update.
	/// </summary>
	private static List<CameraFX_Shake> shakes;

	bool m_bThundersEnabled = false;
	#region Unity

	protected override void Awake()
	{
		base.Awake();
		if(this == singleton)
		{
			Stage.EventStartGame += EvStartGame;		
		}
	}

	protected override void OnDestroy()
	{
		if(this == singleton)
		{
			Stage.EventStartGame -= EvStartGame;		
		}
		base.OnDestroy();
	}

	protected override void SingletonStart()
	{
		shakes = new List<CameraFX_Shake>();
		shakeDictionary = new Dictionary<ShakeType, CameraFX_ShakeDef>();

		for (int i = 0; i < shakeDefinitions.Length; i++)
		{
			CameraFX_ShakeDef def = shakeDefinitions[i];
			// Dictionary.Add throws if two definitions share a ShakeType.
			shakeDictionary.Add(def.type, def);
		}

		mainCamera = GameCamera.singleton.MainCamera;	
		cameraTransform = mainCamera.transform;
		startPosition = GameCamera.singleton.Position;
		// The camera's local position and rotation here are the rest pose that every shake frame
		// is rebuilt from.
		cameraOffset = cameraTransform.localPosition;
		cameraRotation = cameraTransform.localRotation;
		motionBlur = mainCamera.gameObject.GetComponent<MotionBlur>();
	}

	private void StartSequence()
	{
		Player.singleton.EnableWeapons(false);
		if (targetCamera)
		{
			targetCamera.enabled = false;
			// Copies the target camera's far clip so the main camera can draw the same range.
			mainCamera.farClipPlane = targetCamera.farClipPlane;
		}
	}

	private void MotionBlur(float[] param)
	{
		// Parameter layout: [amount, time]; shorter arrays are ignored.
		if (param.Length >= 2)
		{
			MotionBlur(param[0], param[1]);
		}
	}
	
	private void MotionBlur(float amount, float time)
	{
		motionBlurTimer = motionBlurTime = time;
		motionBlur.blurAmount = motionBlurAmount = amount;
		motionBlur.enabled = true;
	}
	
	public static void FlashLong()
	{
		Flash(Color.white, 5f);
	}
	
	public static void FlashMedium()
	{
		Flash(Color.white, 1f);
	}
	
	public static void FlashShort()
	{
		Flash(Color.white, 0.5f);
	}

	public static void Shake(ShakeType type, Vector3 pos)
	{
		CameraFX_ShakeDef csfd;
		// Types with no definition, and None, produce no shake.
		if (type != ShakeType.None && shakeDictionary.TryGetValue(type, out csfd))
		{
			// One random factor scales amplitude, speed and duration together; with minMaxScale
			// (0.75, 1) a shake runs at 75–100% strength.
			float scale = UnityEngine.Random.Range(csfd.minMaxScale.x, csfd.minMaxScale.y);
			var finalAmp = csfd.amplitude * scale;
			var finalSpeed = csfd.speed * scale;
			var finalTime = csfd.time * scale;
			
			// Radial falloff
			if (csfd.radius > 0)
			{
				// Height is flattened to the player's, so only horizontal distance counts; for
				// example, radius 10 and distance 4 keep 60% of the amplitude, and distances at or
				// beyond the radius give 0.
				pos.y = Player.singleton.Position.y;
				float dist = (pos - Player.singleton.Position).magnitude;
				float rangeLerp = Mathf.Clamp01(1f - (dist / csfd.radius));
				finalAmp *= rangeLerp;
			}
			
			// Definition-based shakes pass angle 0, so they only move the camera and never rotate
			// it.
			ShakeCamera(finalAmp, 0, finalTime, 1, finalSpeed);
			if (csfd.screenFlash)
			{
				FlashShort();
			}
		}
	}

	public void CallSmallShake()
	{
		Shake(ShakeType.Small, Player.singleton.Position);
	}

	public void CallMediumShake()
	{
		Shake(ShakeType.Medium, Player.singleton.Position);
	}

	public void CallBigShake()
	{
		Shake(ShakeType.Big, Player.singleton.Position);
	}

	public void CallHugeShake()
	{
		Shake(ShakeType.Huge, Player.singleton.Position);
	}

	public static void ShakeCamera(float amplitude, float angle, float time, float smooth, float speed)
	{
		CameraFX_Shake shake = new CameraFX_Shake();
		shake.Init(amplitude, angle, time, smooth, speed);
		shakes.Add(shake);

		if (EventCameraShake != null)
		{
			EventCameraShake(amplitude, time, speed);
		}
	}

	private void Flash(float[] param)
	{
		Color c = Color.white;
		// Layout: [time] or [time, r, g, b, a]; at least one element is required.
		if (param.Length >= 5)
		{
			c = new Color(param[1], param[2], param[3], param[4]);
		}
		Flash(c, param[0]);
	}
	
	private void Flash(float time)
	{
		Flash(Color.white, time);
	}
	
	public static void Flash(Color color, float time)
	{
	}
	
	public static void AttachObject(Transform obj, Camera cam)
	{
		attachedObject = obj;
		targetCamera = cam;
	}
	
	void Update()
	{
		float dt = Time.deltaTime;

		if (attachedObject)
		{
			Vector3 p = attachedObject.position;
			p.y = startPosition.y;

			float s = 0.3f;
			// Field of view is damped over about 0.3 s, while position and rotation move a dt/0.3
			// share of the way each frame (about 5.6% at 60 fps).
			mainCamera.fieldOfView = Mathf.SmoothDamp(mainCamera.fieldOfView, targetCamera.fieldOfView, ref fovVelocity, s);
			p = Vector3.Slerp(mainCamera.transform.position, targetCamera.transform.position, dt / s);
			// The offset captured at start is subtracted so that the rig is moved and the camera's
			// local offset is kept.
			GameCamera.singleton.Position = p - cameraOffset;
			mainCamera.transform.rotation = Quaternion.Slerp(mainCamera.transform.rotation, targetCamera.transform.rotation, dt / s);
			
		}
		
		// MotionBlur
		if (motionBlurTimer > 0)
		{
			motionBlurTimer -= dt;
			float lerp = motionBlurTimer / motionBlurTime;
			// Blur falls with the square of the remaining fraction and the effect is switched off
			// when the timer runs out.
			motionBlur.blurAmount = motionBlurAmount * lerp * lerp;
			if (motionBlurTimer <= 0)
			{
				motionBlur.enabled = false;
			}
		}
	
		// Rest position
		if (shakes.Count > 0)
		{
			Vector3 pos = Vector3.zero;
			Quaternion rot = Quaternion.identity;
			for (int i = 0; i < shakes.Count; i++)
			{
				CameraFX_Shake shake = shakes[i];
				// Each active shake's offsets are summed and its rotations composed; expired
				// shakes are removed from the list.
				shake.Update(Time.deltaTime);

				if (shake.IsEnabled)
				{
					pos += shake.Offset;
					rot = shake.Rotation * rot;
				}
				else
				{
					shakes.RemoveAt(i);
				}
				cameraTransform.localPosition = cameraOffset + pos;
				cameraTransform.localRotation = rot * cameraRotation;
			}
		}

		if (m_bThundersEnabled)
		{
			m_fThunderDelay -= dt;
			if (m_fThunderDelay <= 0.0f)
			{
				Thunder();
				// A new random wait between the min and max delay is picked after each thunder.
				m_fThunderDelay = UnityEngine.Random.Range(m_vThundersMinMaxDelay.x, m_vThundersMinMaxDelay.y);
			}
		}
	}

	void Thunder()
	{
		if (m_Storm)
		{
			// The thunder shake follows the storm effect 0.6 s later, and only when a StormFX was
			// found.
			Invoke("ThunderShake", 0.6f);
			m_Storm.Thunder();
		}
	}

	void AlarmFlash()
	{
		if (m_Storm)
		{
			m_Storm.Flash(Color.white, 0.3f, 0.5f);
		}
	}

	void EnableThunders(float[] delay)
	{
		m_vThundersMinMaxDelay.x = delay[0];
		m_vThundersMinMaxDelay.y = delay[1];
		// Layout: [minDelay, maxDelay]; the array needs two elements.
		EnableThunders(m_vThundersMinMaxDelay);
	}

	public void EnableThunders(Vector2 vThundersMinMaxDelay)
	{
		m_vThundersMinMaxDelay = vThundersMinMaxDelay;
		m_fThunderDelay = UnityEngine.Random.Range(m_vThundersMinMaxDelay.x, m_vThundersMinMaxDelay.y);
		m_bThundersEnabled = true;
	}

	public void DisableThunders()
	{
		m_bThundersEnabled = false;
	}

	public void SelfDestructionBlast()
	{
		if (m_Storm)
		{
			// Uses the self-destruction colour with the mega-bomb brightness and duration.
			m_Storm.Flash(_SelfDestructionBlastColor, _MegaBombBlastBrightness, _MegaBombBlastAnimTime);
		}
	}
	void MegaBombBlast()
	{
		if (m_Storm)
		{
			m_Storm.Flash(_MegaBombBlastColor, _MegaBombBlastBrightness, _MegaBombBlastAnimTime);
		}
	}

	void EnemyNukeBlast()
	{
		if (m_Storm)
		{
			m_Storm.Flash(_EnemyNukeBlastColor, _EnemyNukeBlastBrightness, _EnemyNukeBlastAnimTime);
		}
	}

	private void ThunderShake()
	{
		Shake(ShakeType.Thunder, Player.singleton.Position);
	}

	private void EvStartGame()
	{
		// StormFX is looked up on this object at game start; until then, or if it is absent,
		// thunder and blast flashes do nothing.
		m_Storm = GetComponent<StormFX>();
	}

	#endregion
}
