// Stand-in for UnityEngine.ParticleEmitter (Unity's legacy particle emitter; Unity's engine can't be had here): a
// kept list of particles, state only; they don't move or age.
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		List<Particle> m_Particles = new List<Particle>();

		// A copy made by Instantiate starts without particles.
		internal override void AfterClone()
		{
			m_Particles = new List<Particle>();
		}

		public Particle[] particles
		{
			get { return m_Particles.ToArray(); }
			set { m_Particles = value == null ? new List<Particle>() : new List<Particle>(value); }
		}

		public int particleCount
		{
			get { return m_Particles.Count; }
		}

		public void ClearParticles()
		{
			m_Particles.Clear();
		}

		public void Emit(int count)
		{
			for (int i = 0; i < count; i++)
			{
				m_Particles.Add(new Particle());
			}
		}
	}
}
