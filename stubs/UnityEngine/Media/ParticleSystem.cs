// Stand-in for UnityEngine.ParticleSystem (Unity's engine can't be had here): state only, nothing is drawn and
// nothing is emitted over time (emission rate and shape are kept, not simulated). Particles added by Emit or
// SetParticles are kept: they age on the loop's game clock (Time.time times playbackSpeed), move by their
// velocity and die at the end of their lifetime, brought up to date whenever the system is used. Play runs the
// system for its duration (forever when it loops); a system that doesn't loop stops playing once its duration is
// over and its particles are gone. It plays when awoken, as Unity's playOnAwake default does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[RequireComponent(typeof(ParticleSystemRenderer))]
	public sealed class ParticleSystem : Component
	{
		// Unity's defaults for a new system.
		float m_fDuration = 5f;
		bool m_bLoop = true;
		float m_fStartLifetime = 5f;
		float m_fStartSpeed = 5f;
		float m_fStartSize = 1f;
		Color m_StartColor = Color.white;
		float m_fStartRotation;
		int m_nMaxParticles = 1000;
		float m_fPlaybackSpeed = 1f;
		float m_fEmissionRate = 10f;
		ParticleSystemSimulationSpace m_eSimulationSpace = ParticleSystemSimulationSpace.Local;
		bool m_bEmissionEnabled = true;
		bool m_bShapeEnabled = true;
		MeshRenderer m_ShapeMeshRenderer;
		bool m_bPlayOnAwake = true;

		// Playback: the system's own time since Play, brought up to the clock m_fClock; a non-looping system
		// doesn't end in the frame it was started.
		bool m_bPlaying;
		float m_fPlayTime;
		float m_fClock = Time.time;
		int m_nPlayFrame = -1;
		List<Particle> m_Particles = new List<Particle>();
		uint m_nNextSeed = 1;

		internal override void EngineAwake()
		{
			if (m_bPlayOnAwake)
			{
				PlaySelf();
			}
		}

		// A copy made by Instantiate starts empty and stopped (then plays when awoken).
		internal override void AfterClone()
		{
			m_Particles = new List<Particle>();
			m_bPlaying = false;
			m_fPlayTime = 0f;
			m_fClock = Time.time;
			m_nPlayFrame = -1;
		}

		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float rotation { get; set; }
			public float angularVelocity { get; set; }
			public float startSize { get; set; }
			public Color32 startColor { get; set; }
			public uint randomSeed { get; set; }
			public float remainingLifetime { get; set; }
			public float startLifetime { get; set; }

			// Unity's older names of startSize and startColor.
			public float size
			{
				get { return startSize; }
				set { startSize = value; }
			}

			public Color32 color
			{
				get { return startColor; }
				set { startColor = value; }
			}
		}

		// What Emit(EmitParams, int) overrides in the start values.
		public struct EmitParams
		{
			Vector3 m_Position;
			internal bool m_bPosition;

			public Vector3 position
			{
				get { return m_Position; }
				set
				{
					m_Position = value;
					m_bPosition = true;
				}
			}
		}

		public struct EmissionModule
		{
			readonly ParticleSystem m_System;

			internal EmissionModule(ParticleSystem system)
			{
				m_System = system;
			}

			public bool enabled
			{
				get { return m_System.m_bEmissionEnabled; }
				set { m_System.m_bEmissionEnabled = value; }
			}
		}

		public struct ShapeModule
		{
			readonly ParticleSystem m_System;

			internal ShapeModule(ParticleSystem system)
			{
				m_System = system;
			}

			public bool enabled
			{
				get { return m_System.m_bShapeEnabled; }
				set { m_System.m_bShapeEnabled = value; }
			}

			public MeshRenderer meshRenderer
			{
				get { return m_System.m_ShapeMeshRenderer; }
				set { m_System.m_ShapeMeshRenderer = value; }
			}
		}

		public EmissionModule emission
		{
			get { return new EmissionModule(this); }
		}

		public ShapeModule shape
		{
			get { return new ShapeModule(this); }
		}

		public float duration
		{
			get { return m_fDuration; }
		}

		public bool loop
		{
			get { return m_bLoop; }
			set
			{
				Simulate();
				m_bLoop = value;
			}
		}

		public float startLifetime
		{
			get { return m_fStartLifetime; }
			set { m_fStartLifetime = value; }
		}

		public float startSpeed
		{
			get { return m_fStartSpeed; }
			set { m_fStartSpeed = value; }
		}

		public Color startColor
		{
			get { return m_StartColor; }
			set { m_StartColor = value; }
		}

		// In radians, as in Unity.
		public float startRotation
		{
			get { return m_fStartRotation; }
			set { m_fStartRotation = value; }
		}

		public int maxParticles
		{
			get { return m_nMaxParticles; }
			set { m_nMaxParticles = value < 0 ? 0 : value; }
		}

		public float playbackSpeed
		{
			get { return m_fPlaybackSpeed; }
			set
			{
				Simulate();
				m_fPlaybackSpeed = value;
			}
		}

		public float emissionRate
		{
			get { return m_fEmissionRate; }
			set { m_fEmissionRate = value; }
		}

		public ParticleSystemSimulationSpace simulationSpace
		{
			get { return m_eSimulationSpace; }
			set { m_eSimulationSpace = value; }
		}

		public bool isPlaying
		{
			get
			{
				Simulate();
				return m_bPlaying;
			}
		}

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				system.PlaySelf();
			}
		}

		// Stops emitting; the particles live on to the end of their lifetime.
		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				system.Simulate();
				system.m_bPlaying = false;
			}
		}

		public void Clear()
		{
			Clear(true);
		}

		public void Clear(bool withChildren)
		{
			foreach (ParticleSystem system in Systems(withChildren))
			{
				system.Simulate();
				system.m_Particles.Clear();
			}
		}

		public void Emit(int count)
		{
			Simulate();
			for (int i = 0; i < count; i++)
			{
				AddParticle(NewParticle());
			}
		}

		public void Emit(EmitParams emitParams, int count)
		{
			Simulate();
			for (int i = 0; i < count; i++)
			{
				Particle p = NewParticle();
				if (emitParams.m_bPosition)
				{
					p.position = emitParams.position;
				}
				AddParticle(p);
			}
		}

		public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color)
		{
			Simulate();
			Particle p = NewParticle();
			p.position = position;
			p.velocity = velocity;
			p.startSize = size;
			p.startLifetime = lifetime;
			p.remainingLifetime = lifetime;
			p.startColor = color;
			AddParticle(p);
		}

		// Copies the live particles into the array; returns how many were copied.
		public int GetParticles(Particle[] particles)
		{
			if (particles == null)
			{
				throw new ArgumentNullException("particles");
			}
			Simulate();
			int nCount = Math.Min(particles.Length, m_Particles.Count);
			m_Particles.CopyTo(0, particles, 0, nCount);
			return nCount;
		}

		// Replaces the particles with the first size ones of the array (those without lifetime left die when time
		// next passes).
		public void SetParticles(Particle[] particles, int size)
		{
			if (particles == null)
			{
				throw new ArgumentNullException("particles");
			}
			Simulate();
			m_Particles.Clear();
			int nCount = Math.Min(Math.Min(size, particles.Length), m_nMaxParticles);
			for (int i = 0; i < nCount; i++)
			{
				m_Particles.Add(particles[i]);
			}
		}

		// This system, then those below it.
		List<ParticleSystem> Systems(bool withChildren)
		{
			List<ParticleSystem> list = new List<ParticleSystem> { this };
			if (withChildren && m_GameObject != null)
			{
				foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
				{
					if (system != this)
					{
						list.Add(system);
					}
				}
			}
			return list;
		}

		void PlaySelf()
		{
			Simulate();
			if (!m_bPlaying)
			{
				m_bPlaying = true;
				m_fPlayTime = 0f;
				m_nPlayFrame = Time.frameCount;
			}
		}

		// A particle with the system's start values, at the system's origin, heading along its forward axis.
		Particle NewParticle()
		{
			bool bWorld = m_eSimulationSpace == ParticleSystemSimulationSpace.World && m_GameObject != null;
			Particle p = new Particle();
			p.position = bWorld ? transform.position : Vector3.zero;
			p.velocity = (bWorld ? transform.forward : Vector3.forward) * m_fStartSpeed;
			p.startSize = m_fStartSize;
			p.startColor = m_StartColor;
			p.rotation = m_fStartRotation * Mathf.Rad2Deg;
			p.startLifetime = m_fStartLifetime;
			p.remainingLifetime = m_fStartLifetime;
			p.randomSeed = m_nNextSeed++;
			return p;
		}

		void AddParticle(Particle p)
		{
			if (m_Particles.Count < m_nMaxParticles)
			{
				m_Particles.Add(p);
			}
		}

		// Brings the particles and the playback up to the clock.
		void Simulate()
		{
			float fNow = Time.time;
			float fDelta = (fNow - m_fClock) * m_fPlaybackSpeed;
			m_fClock = fNow;
			if (fDelta > 0f)
			{
				for (int i = m_Particles.Count - 1; i >= 0; i--)
				{
					Particle p = m_Particles[i];
					p.remainingLifetime -= fDelta;
					if (p.remainingLifetime <= 0f)
					{
						m_Particles.RemoveAt(i);
						continue;
					}
					p.position += p.velocity * fDelta;
					p.rotation += p.angularVelocity * fDelta;
					m_Particles[i] = p;
				}
				if (m_bPlaying)
				{
					m_fPlayTime += fDelta;
				}
			}
			if (m_bPlaying && !m_bLoop && m_fPlayTime >= m_fDuration && m_Particles.Count == 0 && Time.frameCount != m_nPlayFrame)
			{
				m_bPlaying = false;
			}
		}
	}
}
