/*
 * Renders the cloud layers with this object's camera into a low-resolution render texture. That
 * texture is shown on a quad covering the main camera's view, and the Clouds layer is removed from
 * the main camera. When renderClouds is off, the object deactivates itself. Otherwise it enables
 * either the mesh clouds or the particle clouds, and passes its output through cameraFxMaterial.
 */
using UnityEngine;

public class CloudsCamera : MonoBehaviour 
{
	public bool renderClouds = false;
	public bool enableParticleClouds = false;

	public MeshFilter cloudsPlane;

	Camera mainCamera;

	public LayerMask cloudsLayerMask;
	public LayerMask unitsLayerMask;

	public GameObject clouds;
	public GameObject particleClouds;

	public Material cameraFxMaterial;

	public int resolution = 128;

	// Use this for initialization
	void Start () 
	{
		mainCamera = Camera.main;

		if( !renderClouds )
		{
			gameObject.SetActive(false);
			return;
		}
		
		if( clouds )
			clouds.SetActive(!enableParticleClouds);
		if( particleClouds )
			particleClouds.SetActive(enableParticleClouds);

		GetComponent<Camera>().enabled = true;

		CreatePlane();

		float ar = (float)Screen.width / (float)Screen.height;
		// For landscape screens this offset is negative. At 16:9, ar is 1.78 and the offset is
		// -0.39, which centres the vignette texture after it is scaled by ar.
		float vignetteOff = (1.0f-ar) * 0.5f;

		// The texture keeps the screen's aspect ratio: 228x128 at 16:9 with resolution 128, plus a
		// 16-bit depth buffer.
		RenderTexture rt = new RenderTexture(Mathf.RoundToInt(ar*resolution), resolution, 16, RenderTextureFormat.ARGB32);
		rt.isPowerOfTwo = true;
		rt.Create();

		Material mat = cloudsPlane.GetComponent<Renderer>().material;
		mat.mainTexture = rt;

		if( cameraFxMaterial )
		{
			Color c = new Color(0.0f, 0.0f, 0.0f, 0.0f);
			cameraFxMaterial.SetColor("_FlashColor", c);

			cameraFxMaterial.SetTextureScale("_VignetteTex", new Vector2(ar, 1.0f));
			cameraFxMaterial.SetTextureOffset("_VignetteTex", new Vector2(vignetteOff,0));
		}
		
		GetComponent<Camera>().targetTexture = rt;

		// Clearing this bit stops the main camera from drawing the clouds directly.
		int lmask = 1 << LayerMask.NameToLayer("Clouds");

		GetComponent<Camera>().cullingMask = (int)cloudsLayerMask;
		mainCamera.cullingMask &= ~lmask;
	}

	void OnRenderImage(RenderTexture src, RenderTexture dst) {
	   // unlike this function from normal camera, 
	   // there is an additional dest texture as a parameter.
	   Graphics.Blit (src, dst, cameraFxMaterial);
	}

	/// <summary>
	/// The quad's corners are the screen corners projected one unit in front of the main camera,
	/// taken relative to the grandparent's position. The order is bottom-left, top-left, top-right,
	/// bottom-right, and the two triangles are 0-1-2 and 0-2-3.
	/// </summary>
	void CreatePlane()
	{
		Vector3[] verticies = new Vector3[4];
		Vector2[] uv = new Vector2[4];
		int[] tris = new int[6];

		Vector3 ssp = Vector3.zero;
		ssp.z = 1.0f;

		Vector3 clVertexOff = transform.parent.parent.position;		// consider cloud plane offset
		verticies[0] = mainCamera.ScreenToWorldPoint(ssp) - clVertexOff;
		ssp.y = Screen.height;
		verticies[1] = mainCamera.ScreenToWorldPoint(ssp) - clVertexOff;
		ssp.x = Screen.width;
		verticies[2] = mainCamera.ScreenToWorldPoint(ssp) - clVertexOff;
		ssp.y = 0;
		verticies[3] = mainCamera.ScreenToWorldPoint(ssp) - clVertexOff;

		uv[0] = new Vector2(0.0f, 0.0f);
		uv[1] = new Vector2(0.0f, 1.0f);
		uv[2] = new Vector2(1.0f, 1.0f);
		uv[3] = new Vector2(1.0f, 0.0f);

		tris[0] = 0;
		tris[1] = 1;
		tris[2] = 2;
		tris[3] = 0;
		tris[4] = 2;
		tris[5] = 3;

		Mesh mesh = new Mesh();

		mesh.vertices = verticies;
		mesh.uv = uv;
		mesh.SetTriangles(tris, 0);

		mesh.RecalculateBounds();

		cloudsPlane.mesh = mesh;
	}
}
