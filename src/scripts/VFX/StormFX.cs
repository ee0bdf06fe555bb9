/*
 * Full-screen storm image effect for this camera that flashes a tinted overlay when Thunder or
 * Flash is called. Flash stores the colour, brightness and duration and enables the component.
 * Update then drives the material alpha from an animation curve and disables the component once
 * the duration has passed. While enabled, OnRenderImage draws the screen through two material
 * passes. Thunder also schedules a random thunder sound, and PixelFX and Stage events switch on
 * pixel mode and keep the cube fonts camera in its current state after the game ends.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Storm")]
[RequireComponent(typeof(Camera))]
public class StormFX : MonoBehaviour
{
	public Shader _StormShader;

	public Color _FilterColor;

	[Range(0f, 1f)]
	public float _Brightness = 0.1f;

	public AnimationCurve _Animation;

	public AnimationCurve _Animation2;

	public float _AnimationTime = 1f;

	public GameObject[] _ThunderSfx;

	public Vector2 _ThunderSfxDelayMinMax = new Vector2(0.4f, 0.8f);

	public Vector2 _ThunderSfxPitchMinMax = new Vector2(0.8f, 1.2f);

	public Vector2 _ThunderSfxVolumeMinMax = new Vector2(0.8f, 1f);

	public bool _DebugMode;

	public Camera _CubeFontsCamera;

	private Material m_StormMaterial;

	private float m_fTimer;

	private Color m_Color;

	private float m_fBrightness;

	private float m_fAnimationTime;

	private bool m_bPixelMode;

	private bool m_bAlwaysActive;

	/// <summary>
	/// The material is created from _StormShader on first use, hidden and not saved, and destroyed
	/// in OnDestroy.
	/// </summary>
	private Material material
	{
		get
		{
			if (!m_StormMaterial)
			{
				m_StormMaterial = new Material(_StormShader);
				m_StormMaterial.hideFlags = HideFlags.HideAndDontSave;
			}
			return m_StormMaterial;
		}
	}

	private void Awake()
	{
		PixelFX.EventPixelizeEnabled += EvPixelizeEnabled;
		Stage.EventGameOver += EvGameOver;
		Stage.EventStageCompleted += EvGameOver;
	}

	private void Start()
	{
		if (QualityManager._Selected == null)
		{
			Application.targetFrameRate = QualityManager.TargetFramerate;
		}
		if (!_StormShader || !SystemInfo.supportsImageEffects)
		{
			base.enabled = false;
		}
	}

	private void OnDestroy()
	{
		// Cancels a pending DelayedSfx so that it cannot fire after this object is gone.
		CancelInvoke();
		if ((bool)m_StormMaterial)
		{
			UnityEngine.Object.DestroyImmediate(m_StormMaterial);
		}
		PixelFX.EventPixelizeEnabled -= EvPixelizeEnabled;
		Stage.EventGameOver -= EvGameOver;
		Stage.EventStageCompleted -= EvGameOver;
	}

	private void OnRenderImage(RenderTexture src, RenderTexture dst)
	{
		// Downsample factor: 2, raised to 4 on screens above 250 dpi, or 1 in pixel mode. For
		// example, 1920x1080 at 300 dpi gives a 480x270 texture.
		int num = 2;
		if (Screen.dpi > 250f)
		{
			num *= 2;
		}
		num = (m_bPixelMode ? 1 : num);
		RenderTexture temporary = RenderTexture.GetTemporary(src.width / num, src.height / num, 0, RenderTextureFormat.ARGB32);
		material.SetTexture("_MainTex", temporary);
		material.SetTexture("_BlurTex", temporary);
		// Point filtering in pixel mode keeps hard pixel edges when the small texture is sampled
		// again.
		temporary.filterMode = ((!m_bPixelMode) ? FilterMode.Bilinear : FilterMode.Point);
		// Blit binds its source as _MainTex, so pass 1 reads the downsampled result from pass 0
		// only through _BlurTex.
		Graphics.Blit(src, temporary, material, 0);
		Graphics.Blit(src, dst, material, 1);
		RenderTexture.ReleaseTemporary(temporary);
	}

	[ContextMenu("Thunder")]
	public void Thunder()
	{
		// Fires only when there is no Stage or the stage has started; the sound is delayed by a
		// random time within the configured range.
		if (!Stage.singleton || Stage.singleton.isStarted())
		{
			Invoke("DelayedSfx", UnityEngine.Random.Range(_ThunderSfxDelayMinMax.x, _ThunderSfxDelayMinMax.y));
			Flash(_FilterColor, _Brightness, _AnimationTime);
		}
	}

	private void DelayedSfx()
	{
		if (_ThunderSfx.Length > 0)
		{
			GameObject sound = _ThunderSfx[UnityEngine.Random.Range(0, _ThunderSfx.Length)];
			float pitch = UnityEngine.Random.Range(_ThunderSfxPitchMinMax.x, _ThunderSfxPitchMinMax.y);
			float gain = UnityEngine.Random.Range(_ThunderSfxVolumeMinMax.x, _ThunderSfxVolumeMinMax.y);
			SfxManager.singleton.PlayForced(sound, pitch, gain);
		}
	}

	public void Flash(Color color, float brightness, float fAnimationTime)
	{
		m_Color = color;
		m_fBrightness = brightness;
		m_fTimer = 0f;
		m_fAnimationTime = fAnimationTime;
		material.SetFloat("_Brightness", m_fBrightness);
		material.color = m_Color;
		Enable(true);
	}

	private void Update()
	{
		// The timer is normalized by the flash duration, and flashes shorter than 0.9 s use
		// _Animation2. For example, a 0.5 s flash at 0.25 s evaluates the curve at 0.5.
		m_fTimer += Time.deltaTime;
		if (m_fTimer >= 0f)
		{
			float time = m_fTimer / m_fAnimationTime;
			if (m_fAnimationTime < 0.9f)
			{
				m_Color.a = _Animation2.Evaluate(time);
			}
			else
			{
				m_Color.a = _Animation.Evaluate(time);
			}
			// Disabling the component stops Update, so the alpha keeps its last value until the
			// next Flash.
			if (m_fTimer > m_fAnimationTime)
			{
				Enable(false);
			}
		}
		else
		{
			m_Color.a = 0f;
		}
		material.color = m_Color;
		// _Color2 is white scaled by the current alpha, so it fades together with the tint.
		material.SetColor("_Color2", UnityEngine.Color.white * m_Color.a);
		if (_DebugMode && Application.isPlaying)
		{
			UpdatedDebug();
		}
	}

	private void UpdatedDebug()
	{
		// Calls Thunder whenever the timer reaches 2 s; a successful Flash resets the timer to
		// zero.
		if (m_fTimer >= 2f)
		{
			Thunder();
		}
	}

	private void Enable(bool enable)
	{
		// In debug mode the component and camera stay enabled whatever is requested.
		bool flag = ((!_DebugMode) ? enable : true);
		// After game over or stage completion, the cube fonts camera is no longer toggled and
		// keeps its last state.
		if (_CubeFontsCamera != null && !m_bAlwaysActive)
		{
			_CubeFontsCamera.gameObject.SetActive(flag);
			_CubeFontsCamera.enabled = flag;
		}
		base.enabled = flag;
	}

	private void EvPixelizeEnabled(bool bEnabled)
	{
		m_bPixelMode = bEnabled;
	}

	private void EvGameOver()
	{
		m_bAlwaysActive = true;
	}
}
