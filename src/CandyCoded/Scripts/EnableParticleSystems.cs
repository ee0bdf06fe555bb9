/*
 * Toggles emission on every child particle system with this component's enabled state; Start
 * caches them and disables itself, so emission begins off until something enables it.
 */
using UnityEngine;

public class EnableParticleSystems : MonoBehaviour
{
	ParticleSystem[] m_Particles;

	// Use this for initialization
	void Start()
	{
		m_Particles = GetComponentsInChildren<ParticleSystem>();
		enabled = false;
	}

	void OnEnable()
	{
		if (m_Particles != null)
		{
			foreach (ParticleSystem particle in m_Particles)
			{
				var emission = particle.emission;
				emission.enabled = true;
			}
		}
	}

	void OnDisable()
	{
		if (m_Particles != null)
		{
			foreach (ParticleSystem particle in m_Particles)
			{
				var emission = particle.emission;
				emission.enabled = false;
			}
		}
	}
}
