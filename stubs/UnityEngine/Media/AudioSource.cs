// Stand-in for UnityEngine.AudioSource (Unity's engine can't be had here): state only, no sound. A clip "plays" on
// the loop's real-time clock (Time.unscaledTime) for its length divided by |pitch|, forever when it loops;
// PlayOneShot sounds count as playing too. playOnAwake starts the clip when the source is awoken, unless a script
// turns playOnAwake off before the source's state is first used (Unity plays it after the scripts' Awake).
namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		AudioClip m_Clip;
		float m_fVolume = 1f;
		float m_fPitch = 1f;
		bool m_bLoop;
		bool m_bPlayOnAwake = true;

		// Playback: the position in the clip (seconds) at the clock m_fClock; the end is not seen in the frame of
		// a Play or a seek (as in Unity, where the audio update comes later).
		bool m_bPlaying;
		bool m_bPaused;
		float m_fPosition;
		float m_fClock;
		int m_nFrame = -1;

		// One-shots: real seconds left of the longest one.
		float m_fOneShotLeft;
		float m_fOneShotClock;
		int m_nOneShotFrame = -1;

		bool m_bAwakePending;
		float m_fAwakeClock;
		int m_nAwakeFrame;

		internal override void EngineAwake()
		{
			m_bAwakePending = true;
			m_fAwakeClock = Time.unscaledTime;
			m_nAwakeFrame = Time.frameCount;
		}

		// A copy made by Instantiate does not take over the original's playback.
		internal override void AfterClone()
		{
			m_bPlaying = false;
			m_bPaused = false;
			m_fPosition = 0f;
			m_fOneShotLeft = 0f;
			m_nFrame = -1;
			m_nOneShotFrame = -1;
			m_bAwakePending = false;
		}

		public AudioClip clip
		{
			get { return m_Clip; }
			set
			{
				// A clip given before the awoken play is resolved is the one that plays.
				Advance();
				if (!ReferenceEquals(m_Clip, value))
				{
					// A new clip stops the one playing, as in Unity.
					m_bPlaying = false;
					m_bPaused = false;
					m_fPosition = 0f;
				}
				m_Clip = value;
			}
		}

		public float volume
		{
			get { return m_fVolume; }
			set { m_fVolume = Mathf.Clamp01(value); }
		}

		public float pitch
		{
			get { return m_fPitch; }
			set
			{
				Refresh();
				m_fPitch = Mathf.Clamp(value, -3f, 3f);
			}
		}

		public bool loop
		{
			get { return m_bLoop; }
			set
			{
				Refresh();
				m_bLoop = value;
			}
		}

		public bool playOnAwake
		{
			get { return m_bPlayOnAwake; }
			set
			{
				m_bPlayOnAwake = value;
				if (!value)
				{
					m_bAwakePending = false;
				}
			}
		}

		public bool isPlaying
		{
			get
			{
				Refresh();
				return !m_bPaused && (m_bPlaying || OneShotPlaying());
			}
		}

		public float time
		{
			get
			{
				Refresh();
				return Mathf.Min(m_fPosition, ClipLength());
			}
			set
			{
				Refresh();
				m_fPosition = Mathf.Clamp(value, 0f, ClipLength());
				m_fClock = Time.unscaledTime;
				m_nFrame = Time.frameCount;
			}
		}

		public int timeSamples
		{
			get { return m_Clip == null ? 0 : (int)(time * m_Clip.m_nFrequency); }
			set
			{
				if (m_Clip != null)
				{
					time = (float)value / m_Clip.m_nFrequency;
				}
			}
		}

		public void Play()
		{
			Refresh();
			if (!CanPlay())
			{
				return;
			}
			float fNow = Time.unscaledTime;
			if (m_bPaused)
			{
				m_bPaused = false;
				m_fClock = fNow;
				m_fOneShotClock = fNow;
				if (m_bPlaying)
				{
					return;
				}
			}
			if (m_Clip == null)
			{
				return;
			}
			// A playing clip restarts; a stopped one starts where time was set (0 after Stop or its end).
			if (m_bPlaying)
			{
				m_fPosition = 0f;
			}
			m_bPlaying = true;
			m_fClock = fNow;
			m_nFrame = Time.frameCount;
		}

		public void PlayOneShot(AudioClip clip)
		{
			PlayOneShot(clip, 1f);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			Refresh();
			if (clip == null || !CanPlay())
			{
				return;
			}
			// volumeScale is ignored here; Unity scales the shot's volume by it.
			float fDuration = m_fPitch == 0f ? float.PositiveInfinity : clip.length / Mathf.Abs(m_fPitch);
			m_fOneShotLeft = Mathf.Max(m_fOneShotLeft, fDuration);
			m_fOneShotClock = Time.unscaledTime;
			m_nOneShotFrame = Time.frameCount;
		}

		public void Stop()
		{
			Refresh();
			m_bPlaying = false;
			m_bPaused = false;
			m_fPosition = 0f;
			m_fOneShotLeft = 0f;
			m_nOneShotFrame = -1;
		}

		public void Pause()
		{
			Refresh();
			if (m_bPlaying || OneShotPlaying())
			{
				m_bPaused = true;
			}
		}

		bool CanPlay()
		{
			if (!isActiveAndEnabled)
			{
				Debug.LogWarning("Can not play a disabled audio source");
				return false;
			}
			return true;
		}

		float ClipLength()
		{
			return m_Clip == null ? 0f : m_Clip.length;
		}

		bool OneShotPlaying()
		{
			return m_fOneShotLeft > 0f || m_nOneShotFrame == Time.frameCount;
		}

		// The awoken play, then the playback brought up to the clock.
		void Refresh()
		{
			if (m_bAwakePending)
			{
				m_bAwakePending = false;
				if (m_bPlayOnAwake && m_Clip != null && isActiveAndEnabled)
				{
					m_bPlaying = true;
					m_bPaused = false;
					m_fPosition = 0f;
					m_fClock = m_fAwakeClock;
					m_nFrame = m_nAwakeFrame;
				}
			}
			Advance();
		}

		// Brings the position, the end of the clip and the one-shots up to the clock.
		void Advance()
		{
			if ((m_bPlaying || m_fOneShotLeft > 0f) && !isActiveAndEnabled)
			{
				// A disabled or inactive source stops, as in Unity.
				m_bPlaying = false;
				m_bPaused = false;
				m_fPosition = 0f;
				m_fOneShotLeft = 0f;
				return;
			}
			if (m_bPaused)
			{
				return;
			}
			float fNow = Time.unscaledTime;
			if (m_bPlaying)
			{
				m_fPosition += Mathf.Max(0f, fNow - m_fClock) * Mathf.Abs(m_fPitch);
				m_fClock = fNow;
				float fLength = ClipLength();
				if (m_bLoop)
				{
					m_fPosition = fLength > 0f ? Mathf.Repeat(m_fPosition, fLength) : 0f;
				}
				else if (m_fPosition >= fLength && Time.frameCount != m_nFrame)
				{
					m_bPlaying = false;
					m_fPosition = 0f;
				}
			}
			if (m_fOneShotLeft > 0f)
			{
				m_fOneShotLeft -= Mathf.Max(0f, fNow - m_fOneShotClock);
				m_fOneShotClock = fNow;
			}
		}
	}
}
