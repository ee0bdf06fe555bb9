using System.Collections;
using UnityEngine;

// A prefab of the stage's materials (Resources "ShaderWarmers/...") that the stage puts in front of its camera,
// at positionOffset, so that their shaders are compiled before play; it removes itself once it has been drawn.
public class ShaderWarmer : MonoBehaviour
{
	public Vector3 positionOffset = new Vector3(0.0f, 0.0f, 5.0f);

	private IEnumerator Start()
	{
		yield return new WaitForEndOfFrame();
		Destroy(gameObject);
	}
}
