/*
 * Publishes this transform's backward direction as a global shader vector. The vector's name is
 * the chosen enum value, so enum names must match the shader property names. It also runs in the
 * editor so light direction changes show without playing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BrdfLightDir : MonoBehaviour
{
	public eLightType _LightType;
	public bool _StaticLight = true;

	Transform m_coTransform;
	Transform CoTransform
	{
		get {
			if (!m_coTransform)
			{
				m_coTransform = GetComponent<Transform>();
			}
			return m_coTransform;
		}
	}

	// Use this for initialization
	void Start()
	{
		UpdateLightDir();

		// In play mode a static light is set once and then the component switches itself off; in
		// edit mode it stays enabled, but Update skips static lights.
		if (Application.isPlaying && _StaticLight)
		{
			enabled = false;
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		if (!_StaticLight)
		{
			UpdateLightDir();
		}
	}

	public void UpdateLightDir()
	{
		// rotation * -forward points back along the object's facing axis, which is the vector
		// stored for shaders.
		Shader.SetGlobalVector(_LightType.ToString(), CoTransform.rotation * -Vector3.forward);
	}
   	
   void OnDrawGizmos() {
        Gizmos.color = Color.yellow;
        Gizmos.matrix = Matrix4x4.TRS(CoTransform.position, CoTransform.rotation, Vector3.one);
        Gizmos.DrawFrustum(Vector3.zero, 45.0f, 1f, 0, 1);
    }

	public enum eLightType
	{
		_BrdfLightDir = 0,
		_BrdfGlassLightDir,
	}
}
