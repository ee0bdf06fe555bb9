// Stand-in for UnityEngine.Camera (Unity's engine can't be had here): nothing is drawn, but the projection math is
// Unity's: the camera looks along its transform's +Z, screen and viewport points map to the world through
// fieldOfView (vertical) or orthographicSize, the clip planes, the aspect and the viewport rect. The rendering
// settings are state only; Render and RenderToCubemap draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		float m_fFieldOfView = 60f;
		float m_fNearClipPlane = 0.3f;
		float m_fFarClipPlane = 1000f;
		float m_fAspect;
		bool m_bAspectSet;
		bool m_bOrthographic;
		float m_fOrthographicSize = 5f;
		Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
		RenderTexture m_TargetTexture;
		int m_nCullingMask = -1;
		Color m_BackgroundColor = new Color(0.1921569f, 0.3019608f, 0.4745098f, 0.01960784f);
		CameraClearFlags m_eClearFlags = CameraClearFlags.Skybox;
		float m_fDepth;
		bool m_bUseOcclusionCulling = true;
		TransparencySortMode m_eTransparencySortMode = TransparencySortMode.Default;
		RenderingPath m_eRenderingPath = RenderingPath.UsePlayerSettings;
		DepthTextureMode m_eDepthTextureMode = DepthTextureMode.None;

		// The views of the enabled cameras of active objects, taken once a frame as Unity culls: planes and culling mask
		static readonly List<KeyValuePair<Plane[], int>> s_Views = new List<KeyValuePair<Plane[], int>>();
		internal static int s_nViewsFrame = -1;

		// Whether a camera has the renderer's bounds in its view and its layer in its mask.
		internal static bool Sees(Renderer renderer)
		{
			if (s_nViewsFrame != Time.frameCount)
			{
				s_nViewsFrame = Time.frameCount;
				s_Views.Clear();
				foreach (GameObject go in EngineLoop.SceneObjects())
				{
					if (!go.activeInHierarchy)
					{
						continue;
					}
					foreach (Camera cam in go.GetComponents<Camera>())
					{
						if (cam.enabled)
						{
							s_Views.Add(new KeyValuePair<Plane[], int>(GeometryUtility.CalculateFrustumPlanes(cam), cam.cullingMask));
						}
					}
				}
			}
			int nLayerBit = 1 << (renderer.gameObject.layer & 31);
			Bounds bounds = renderer.bounds;
			foreach (KeyValuePair<Plane[], int> view in s_Views)
			{
				if ((view.Value & nLayerBit) != 0 && GeometryUtility.TestPlanesAABB(view.Key, bounds))
				{
					return true;
				}
			}
			return false;
		}

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineLoop.SceneObjects())
				{
					if (!go.activeInHierarchy || go.tag != "MainCamera")
					{
						continue;
					}
					foreach (Camera cam in go.GetComponents<Camera>())
					{
						if (cam.enabled)
						{
							return cam;
						}
					}
				}
				return null;
			}
		}

		public float fieldOfView
		{
			get { return m_fFieldOfView; }
			set { m_fFieldOfView = value; }
		}

		public float nearClipPlane
		{
			get { return m_fNearClipPlane; }
			set { m_fNearClipPlane = value; }
		}

		public float farClipPlane
		{
			get { return m_fFarClipPlane; }
			set { m_fFarClipPlane = value; }
		}

		// The viewport's width over height until set; ResetAspect goes back to that.
		public float aspect
		{
			get
			{
				if (m_bAspectSet)
				{
					return m_fAspect;
				}
				float fHeight = PixelHeight;
				return fHeight > 0f ? PixelWidth / fHeight : 1f;
			}
			set
			{
				m_fAspect = value;
				m_bAspectSet = true;
			}
		}

		public bool orthographic
		{
			get { return m_bOrthographic; }
			set { m_bOrthographic = value; }
		}

		public float orthographicSize
		{
			get { return m_fOrthographicSize; }
			set { m_fOrthographicSize = value; }
		}

		// Normalized viewport rect, clamped to the screen as Unity does.
		public Rect rect
		{
			get { return m_Rect; }
			set
			{
				float fXMin = Mathf.Clamp01(value.xMin);
				float fYMin = Mathf.Clamp01(value.yMin);
				float fXMax = Mathf.Clamp01(value.xMax);
				float fYMax = Mathf.Clamp01(value.yMax);
				m_Rect = new Rect(fXMin, fYMin, Mathf.Max(0f, fXMax - fXMin), Mathf.Max(0f, fYMax - fYMin));
			}
		}

		public RenderTexture targetTexture
		{
			get { return m_TargetTexture; }
			set { m_TargetTexture = value; }
		}

		public int cullingMask
		{
			get { return m_nCullingMask; }
			set { m_nCullingMask = value; }
		}

		public Color backgroundColor
		{
			get { return m_BackgroundColor; }
			set { m_BackgroundColor = value; }
		}

		public CameraClearFlags clearFlags
		{
			get { return m_eClearFlags; }
			set { m_eClearFlags = value; }
		}

		public float depth
		{
			get { return m_fDepth; }
			set { m_fDepth = value; }
		}

		public bool useOcclusionCulling
		{
			get { return m_bUseOcclusionCulling; }
			set { m_bUseOcclusionCulling = value; }
		}

		public TransparencySortMode transparencySortMode
		{
			get { return m_eTransparencySortMode; }
			set { m_eTransparencySortMode = value; }
		}

		public RenderingPath renderingPath
		{
			get { return m_eRenderingPath; }
			set { m_eRenderingPath = value; }
		}

		public DepthTextureMode depthTextureMode
		{
			get { return m_eDepthTextureMode; }
			set { m_eDepthTextureMode = value; }
		}

		public void ResetAspect()
		{
			m_bAspectSet = false;
		}

		// Nothing is drawn here.
		public void Render()
		{
		}

		public bool RenderToCubemap(Cubemap cubemap)
		{
			return cubemap != null;
		}

		// ---- projection ----

		// The render target's size: the target texture's, else the screen's.
		float TargetWidth
		{
			get { return m_TargetTexture != null ? m_TargetTexture.width : Screen.width; }
		}

		float TargetHeight
		{
			get { return m_TargetTexture != null ? m_TargetTexture.height : Screen.height; }
		}

		float PixelX
		{
			get { return m_Rect.x * TargetWidth; }
		}

		float PixelY
		{
			get { return m_Rect.y * TargetHeight; }
		}

		float PixelWidth
		{
			get { return m_Rect.width * TargetWidth; }
		}

		float PixelHeight
		{
			get { return m_Rect.height * TargetHeight; }
		}

		// Half the view's height and width at a depth of one (perspective) or in world units (orthographic).
		void HalfExtents(out float halfWidth, out float halfHeight)
		{
			halfHeight = m_bOrthographic ? m_fOrthographicSize : (float)Math.Tan(m_fFieldOfView * Mathf.Deg2Rad * 0.5f);
			halfWidth = halfHeight * aspect;
		}

		// Viewport point: x and y in 0..1 over the camera's rect, z the depth along the camera's forward axis.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Transform tr = transform;
			Vector3 vLocal = Quaternion.Inverse(tr.rotation) * (position - tr.position);
			float fHalfWidth;
			float fHalfHeight;
			HalfExtents(out fHalfWidth, out fHalfHeight);
			float fScale = m_bOrthographic ? 1f : vLocal.z;
			float fNdcX = vLocal.x / (fHalfWidth * fScale);
			float fNdcY = vLocal.y / (fHalfHeight * fScale);
			return new Vector3((fNdcX + 1f) * 0.5f, (fNdcY + 1f) * 0.5f, vLocal.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float fHalfWidth;
			float fHalfHeight;
			HalfExtents(out fHalfWidth, out fHalfHeight);
			float fScale = m_bOrthographic ? 1f : position.z;
			Vector3 vLocal = new Vector3((position.x * 2f - 1f) * fHalfWidth * fScale, (position.y * 2f - 1f) * fHalfHeight * fScale, position.z);
			Transform tr = transform;
			return tr.position + tr.rotation * vLocal;
		}

		// Screen point in pixels from the bottom left of the screen (or target texture); z the depth.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(PixelX + v.x * PixelWidth, PixelY + v.y * PixelHeight, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewport(position));
		}

		Vector3 ScreenToViewport(Vector3 position)
		{
			float fWidth = PixelWidth;
			float fHeight = PixelHeight;
			return new Vector3(fWidth != 0f ? (position.x - PixelX) / fWidth : 0f, fHeight != 0f ? (position.y - PixelY) / fHeight : 0f, position.z);
		}

		// From the near plane through the screen point: away from the camera (perspective) or along its forward axis.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 vViewport = ScreenToViewport(position);
			vViewport.z = m_fNearClipPlane;
			Vector3 vOrigin = ViewportToWorldPoint(vViewport);
			Vector3 vDirection;
			if (m_bOrthographic)
			{
				vDirection = transform.forward;
			}
			else
			{
				vViewport.z = 1f;
				vDirection = ViewportToWorldPoint(vViewport) - transform.position;
			}
			return new Ray(vOrigin, vDirection);
		}

		// Left, right, bottom, top, near, far, normals inward, made from the camera's own parameters so that they stay exact.
		internal Plane[] FrustumPlanes()
		{
			Transform tr = transform;
			Vector3 vPos = tr.position;
			Quaternion q = tr.rotation;
			Vector3 vForward = q * Vector3.forward;
			float fHalfWidth;
			float fHalfHeight;
			HalfExtents(out fHalfWidth, out fHalfHeight);
			Plane[] planes = new Plane[6];
			if (m_bOrthographic)
			{
				planes[0] = new Plane(q * Vector3.right, vPos + q * new Vector3(-fHalfWidth, 0f, 0f));
				planes[1] = new Plane(q * Vector3.left, vPos + q * new Vector3(fHalfWidth, 0f, 0f));
				planes[2] = new Plane(q * Vector3.up, vPos + q * new Vector3(0f, -fHalfHeight, 0f));
				planes[3] = new Plane(q * Vector3.down, vPos + q * new Vector3(0f, fHalfHeight, 0f));
			}
			else
			{
				planes[0] = new Plane(q * new Vector3(1f, 0f, fHalfWidth), vPos);
				planes[1] = new Plane(q * new Vector3(-1f, 0f, fHalfWidth), vPos);
				planes[2] = new Plane(q * new Vector3(0f, 1f, fHalfHeight), vPos);
				planes[3] = new Plane(q * new Vector3(0f, -1f, fHalfHeight), vPos);
			}
			planes[4] = new Plane(vForward, vPos + vForward * m_fNearClipPlane);
			planes[5] = new Plane(-vForward, vPos + vForward * m_fFarClipPlane);
			return planes;
		}
	}
}
