/*
 * Sets the global shader vector "_BrdfRocksLightDir" once at Start from this transform's backward
 * direction. Later rotations are not picked up, and a yellow gizmo frustum shows the direction.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BrdfRocksLightDir : MonoBehaviour
{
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
	}

	private void UpdateLightDir()
	{
		Shader.SetGlobalVector("_BrdfRocksLightDir", CoTransform.rotation * -Vector3.forward);
	}

	void OnDrawGizmos() {
		Gizmos.color = Color.yellow;
		Gizmos.matrix = Matrix4x4.TRS(CoTransform.position, CoTransform.rotation, Vector3.one);
		Gizmos.DrawFrustum(Vector3.zero, 45.0f, 1f, 0, 1);
	}
}
