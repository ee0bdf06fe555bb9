/*
 * While this object exists, turns on soft particles and gives the main game camera a depth
 * texture; destruction turns soft particles off again.
 */
using UnityEngine;

public class EnableSoftParticlesUntilIDie : MonoBehaviour {

	// Use this for initialization

	[ContextMenu("Render Softies")]
	void Start () {
		QualitySettings.softParticles = true;
		TSingleton<GameCamera>.singleton.MainCamera.depthTextureMode = DepthTextureMode.Depth;
		
	}

	void OnDestroy () {
	
		QualitySettings.softParticles = false;
	}
}
