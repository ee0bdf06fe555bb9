/*
 * After _Delay seconds from Start, each listed particle system emits one particle at its own
 * position; a delay of zero or less emits nothing.
 */
using UnityEngine;

public class EmitParticle : MonoBehaviour {

	// Use this for initialization
	void Start () 
    {
        if (_Delay > 0)
        {
            Invoke("Emit", _Delay);
        }
	}
	
    private void Emit()
    {
        Debug.Log("Emitting particles");
        foreach (var particle in _ParticleSystems)
        {
            // Zero velocity, size 1, lifetime 1, and white with alpha 5 out of 255.
            particle.Emit(particle.transform.position, Vector3.zero, 1, 1, new Color32(255, 255, 255, 5));
        }
    }

    public ParticleSystem[] _ParticleSystems;
    public float _Delay;

}
