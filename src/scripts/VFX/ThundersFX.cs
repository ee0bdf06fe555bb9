/*
 * Lightning flash effect. A hidden grab camera renders the scene into a quarter-resolution
 * texture, which is blurred and tinted and then shown on a quad seen by an extra orthographic
 * camera drawn one depth above the main one. Awake creates these cameras and textures only if the
 * storm shader and image effects are available, and OnDestroy frees them all. Thunder plays a
 * random sound and calls Flash, which resets the timer and enables the component so that
 * LateUpdate runs. LateUpdate animates the alpha from _Animation over _AnimationTime, runs the
 * render chain and disables the component when the flash ends.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ThundersFX : MonoBehaviour
{
	public Shader _StormShader;

	public Shader _OverlayShader;

	public Shader _BlurShader;

	public Color _FilterColor;

	[Range(0f, 1f)]
	public float _Brightness = 0.1f;

	public AnimationCurve _Animation;

	public float _AnimationTime = 1f;

	public GameObject[] _ThunderSfx;

	public Vector2 _ThunderSfxPitchMinMax = new Vector2(0.8f, 1.2f);

	public Vector2 _ThunderSfxVolumeMinMax = new Vector2(0.8f, 1f);

	public bool _DebugMode;

	private RenderTexture m_RenderTexture;

	private RenderTexture m_ThunderTexture;

	private RenderTexture m_BlurTempTexture;

	private Material m_StormMaterial;

	private Material m_OverlayMaterial;

	private Material m_BlurMaterial;

	private float m_fTimer;

	private Color m_Color;

	private float m_fBrightness;

	private Camera m_GrabCamera;

	private Camera m_OverlayCamera;

	/// <summary>
	/// Each of the three materials is created from its shader on first use, hidden and not saved,
	/// and destroyed in OnDestroy.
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

	private Material overlayMaterial
	{
		get
		{
			if (!m_OverlayMaterial)
			{
				m_OverlayMaterial = new Material(_OverlayShader);
				m_OverlayMaterial.hideFlags = HideFlags.HideAndDontSave;
			}
			return m_OverlayMaterial;
		}
	}

	private Material blurMaterial
	{
		get
		{
			if (!m_BlurMaterial)
			{
				m_BlurMaterial = new Material(_BlurShader);
				m_BlurMaterial.hideFlags = HideFlags.HideAndDontSave;
			}
			return m_BlurMaterial;
		}
	}

	private void Awake()
	{
		// The frame rate is set here only when no quality level has been selected.
		if (QualityManager._Selected == null)
		{
			Application.targetFrameRate = QualityManager.TargetFramerate;
		}
		// In this case nothing is created; if Flash re-enables the component later, LateUpdate
		// stops at its m_RenderTexture check.
		if (!_StormShader || !SystemInfo.supportsImageEffects)
		{
			base.enabled = false;
		}
		else
		{
			InitializeCamerasAndTextures();
		}
	}

	private void OnDestroy()
	{
		if ((bool)m_RenderTexture)
		{
			UnityEngine.Object.DestroyImmediate(m_RenderTexture);
			m_RenderTexture = null;
		}
		if ((bool)m_ThunderTexture)
		{
			UnityEngine.Object.DestroyImmediate(m_ThunderTexture);
			m_ThunderTexture = null;
		}
		if ((bool)m_BlurTempTexture)
		{
			UnityEngine.Object.DestroyImmediate(m_BlurTempTexture);
			m_BlurTempTexture = null;
		}
		if ((bool)m_StormMaterial)
		{
			UnityEngine.Object.DestroyImmediate(m_StormMaterial);
			m_StormMaterial = null;
		}
		if ((bool)m_OverlayMaterial)
		{
			UnityEngine.Object.DestroyImmediate(m_OverlayMaterial);
			m_OverlayMaterial = null;
		}
		if ((bool)m_BlurMaterial)
		{
			UnityEngine.Object.DestroyImmediate(m_BlurMaterial);
			m_BlurMaterial = null;
		}
		if ((bool)m_GrabCamera)
		{
			UnityEngine.Object.DestroyImmediate(m_GrabCamera);
		}
		if ((bool)m_OverlayCamera)
		{
			UnityEngine.Object.DestroyImmediate(m_OverlayCamera);
		}
	}

	private void InitializeCamerasAndTextures()
	{
		int layer = LayerMask.NameToLayer("FX");
		// The textures are a quarter of the ScreenManager size, so 1920x1080 gives 480x270; only
		// the grab target gets a 16-bit depth buffer.
		int num = ScreenManager.Width / 4;
		int num2 = ScreenManager.Height / 4;
		m_RenderTexture = CreateTexture(ref m_RenderTexture, num, num2, 16);
		m_ThunderTexture = CreateTexture(ref m_ThunderTexture, num, num2);
		m_BlurTempTexture = CreateTexture(ref m_BlurTempTexture, num, num2);
		// A child camera that copies the main camera's projection, culling and clear settings. It
		// is kept disabled so that it renders only when LateUpdate calls Render.
		if (!m_GrabCamera)
		{
			GameObject gameObject = new GameObject("GrabCamera", typeof(Camera));
			Camera component = gameObject.GetComponent<Camera>();
			component.fieldOfView = base.GetComponent<Camera>().fieldOfView;
			component.nearClipPlane = base.GetComponent<Camera>().nearClipPlane;
			component.farClipPlane = base.GetComponent<Camera>().farClipPlane;
			component.cullingMask = base.GetComponent<Camera>().cullingMask;
			component.clearFlags = base.GetComponent<Camera>().clearFlags;
			component.backgroundColor = base.GetComponent<Camera>().backgroundColor;
			component.enabled = false;
			gameObject.transform.parent = base.transform;
			component.transform.localRotation = Quaternion.identity;
			component.transform.localPosition = Vector3.zero;
			component.targetTexture = m_RenderTexture;
			m_GrabCamera = component;
		}
		if (!m_OverlayCamera)
		{
			// One quad carries both the mesh and the camera. It sits on the FX layer and its
			// camera culls only that layer. An orthographic size of 0.5 with aspect 1 makes the
			// unit quad fill the view, and it is drawn after the main camera without clearing.
			GameObject gameObject2 = GameObject.CreatePrimitive(PrimitiveType.Quad);
			gameObject2.AddComponent<Camera>();
			gameObject2.name = "FX";
			// The collider that CreatePrimitive adds is removed, leaving only the mesh and camera.
			UnityEngine.Object.Destroy(gameObject2.GetComponent<Collider>());
			Camera component2 = gameObject2.GetComponent<Camera>();
			component2.orthographic = true;
			component2.orthographicSize = 0.5f;
			gameObject2.layer = layer;
			component2.cullingMask = 1 << layer;
			component2.depth = base.GetComponent<Camera>().depth + 1f;
			component2.clearFlags = CameraClearFlags.Nothing;
			component2.useOcclusionCulling = false;
			component2.nearClipPlane = -1f;
			component2.farClipPlane = 1f;
			component2.transform.parent = base.transform;
			component2.transform.localRotation = Quaternion.identity;
			component2.transform.localPosition = Vector3.zero;
			// The overlay quad shows m_ThunderTexture, which LateUpdate refills each frame while
			// the component is enabled.
			component2.GetComponent<Renderer>().material = overlayMaterial;
			component2.GetComponent<Renderer>().material.mainTexture = m_ThunderTexture;
			component2.aspect = 1f;
			m_OverlayCamera = component2;
		}
	}

	/// <summary>
	/// Creates a hidden ARGB32 texture of the given size when rt is null or a different size,
	/// destroying the existing one first.
	/// </summary>
	private RenderTexture CreateTexture(ref RenderTexture rt, int width, int height, int depth = 0)
	{
		RenderTexture renderTexture = null;
		if (rt == null || rt.width != width || rt.height != height)
		{
			if ((bool)rt)
			{
				UnityEngine.Object.DestroyImmediate(rt);
			}
			renderTexture = new RenderTexture(width, height, depth, RenderTextureFormat.ARGB32);
			renderTexture.Create();
			renderTexture.hideFlags = HideFlags.HideAndDontSave;
		}
		return renderTexture;
	}

	[ContextMenu("Thunder")]
	public void Thunder()
	{
		// Picks a random sound object, pitch and volume within the configured ranges and plays it
		// at once; an empty array skips the sound but still flashes.
		if (_ThunderSfx.Length > 0)
		{
			GameObject sound = _ThunderSfx[UnityEngine.Random.Range(0, _ThunderSfx.Length)];
			float pitch = UnityEngine.Random.Range(_ThunderSfxPitchMinMax.x, _ThunderSfxPitchMinMax.y);
			float gain = UnityEngine.Random.Range(_ThunderSfxVolumeMinMax.x, _ThunderSfxVolumeMinMax.y);
			SfxManager.singleton.PlayForced(sound, pitch, gain);
		}
		Flash(_FilterColor, _Brightness);
	}

	public void Flash(Color color, float brightness)
	{
		m_Color = color;
		m_fBrightness = brightness;
		// Resetting the timer restarts the animation from the beginning, even in the middle of a
		// flash.
		m_fTimer = 0f;
		Enable(true);
	}

	private void LateUpdate()
	{
		// The alpha comes from _Animation at the timer divided by _AnimationTime; a 1 s flash at
		// 0.25 s evaluates the curve at 0.25.
		m_fTimer += Time.deltaTime;
		if (m_fTimer >= 0f)
		{
			float time = m_fTimer / _AnimationTime;
			m_Color.a = _Animation.Evaluate(time);
			if (m_fTimer > _AnimationTime)
			{
				Enable(false);
			}
		}
		else
		{
			m_Color.a = 0f;
		}
		if (_DebugMode && Application.isPlaying)
		{
			UpdatedDebug();
		}
		// Outside play mode, or without textures, only the timer and alpha are updated and nothing
		// is rendered.
		if (!Application.isPlaying || !m_RenderTexture)
		{
			return;
		}
		// Renders the scene into m_RenderTexture on demand, every frame while the component is
		// enabled.
		m_GrabCamera.Render();
		material.mainTexture = m_RenderTexture;
		material.SetFloat("_Brightness", m_fBrightness);
		material.color = m_Color;
		int width = m_RenderTexture.width;
		int height = m_RenderTexture.height;
		// The blur offsets are 1, 2 and 3 texels; a 480-wide texture gives 1/480, 2/480 and 3/480.
		blurMaterial.SetFloat("H_OFFSET_1", 1f / (float)width);
		blurMaterial.SetFloat("H_OFFSET_2", 2f / (float)width);
		blurMaterial.SetFloat("H_OFFSET_3", 3f / (float)width);
		blurMaterial.SetFloat("V_OFFSET_1", 1f / (float)height);
		blurMaterial.SetFloat("V_OFFSET_2", 2f / (float)height);
		blurMaterial.SetFloat("V_OFFSET_3", 3f / (float)height);
		// Two blur passes go through m_BlurTempTexture and back, leaving the blurred image in
		// m_RenderTexture.
		Graphics.Blit(m_RenderTexture, m_BlurTempTexture, blurMaterial, 0);
		Graphics.Blit(m_BlurTempTexture, m_RenderTexture, blurMaterial, 1);
		// The storm material, with the animated colour and brightness, writes into
		// m_ThunderTexture for the overlay quad to display.
		Graphics.Blit(m_RenderTexture, m_ThunderTexture, material);
	}

	private void UpdatedDebug()
	{
		// Calls Thunder whenever the timer reaches 2 s; Flash resets the timer, so in debug mode
		// this repeats about every 2 s.
		if (m_fTimer >= 2f)
		{
			Thunder();
		}
	}

	private void Enable(bool enable)
	{
		// In debug mode the component always stays enabled, so LateUpdate keeps running.
		base.enabled = ((!_DebugMode) ? enable : true);
	}
}
