using UnityEngine;

public class DissolveMaterialByHealth : MonoBehaviour {

	public Enemy _Enemy;
	public Renderer _Renderer;
	public float _Scale;

	float m_fMaxHealth;

	// Use this for initialization
	void Start () {
		// Health at Start is taken as the maximum.
		m_fMaxHealth = _Enemy.health;
		_Renderer.sharedMaterial.SetFloat("_DissolveAmount", 0);
	}
	
	// Update is called once per frame
	void Update () {
		// Full health gives 0 and zero health gives _Scale; e.g. half health with _Scale 2 gives
		// 1.
		_Renderer.material.SetFloat("_DissolveAmount", (1.0f - Mathf.InverseLerp(0f, m_fMaxHealth, _Enemy.health)) * _Scale);	
	}
}
