// Stand-in for UnityEngine.AnimationState (Unity's engine can't be had here): the playback of one clip in an
// Animation, kept on the loop's game clock (Time.time) without posing anything. An enabled state advances by
// speed; a clip that doesn't loop stops at its end (time back to 0), ClampForever holds the end and keeps playing,
// Loop and PingPong play on. The end is not seen in the frame the state was started or its time was set.
namespace UnityEngine
{
	public sealed class AnimationState : TrackedReference
	{
		internal Animation m_Animation;
		internal AnimationClip m_Clip;
		internal string m_strName;

		float m_fSpeed = 1f;
		float m_fTime;
		float m_fNormalizedTime;	// kept as written for a clip of no length
		bool m_bEnabled;
		WrapMode m_eWrapMode;
		float m_fClock;
		int m_nFrame = -1;

		internal AnimationState(Animation animation, AnimationClip clip, string name)
		{
			m_Animation = animation;
			m_Clip = clip;
			m_strName = name;
			m_eWrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
		}

		internal override bool IsGone()
		{
			return m_Animation == null;
		}

		public float length
		{
			get { return m_Clip != null ? m_Clip.length : 0f; }
		}

		public float speed
		{
			get { return m_fSpeed; }
			set
			{
				Advance();
				m_fSpeed = value;
			}
		}

		// Speed in clip lengths per second.
		public float normalizedSpeed
		{
			get { return length > 0f ? m_fSpeed / length : 0f; }
			set { speed = value * length; }
		}

		public bool enabled
		{
			get
			{
				Advance();
				return m_bEnabled;
			}
			set
			{
				Advance();
				if (value && !m_bEnabled)
				{
					m_fClock = Time.time;
					m_nFrame = Time.frameCount;
				}
				m_bEnabled = value;
			}
		}

		public float time
		{
			get
			{
				Advance();
				return m_fTime;
			}
			set
			{
				Advance();
				m_fTime = value;
				m_fNormalizedTime = length > 0f ? value / length : 0f;
				m_fClock = Time.time;
				m_nFrame = Time.frameCount;
			}
		}

		public float normalizedTime
		{
			get
			{
				Advance();
				return length > 0f ? m_fTime / length : m_fNormalizedTime;
			}
			set
			{
				Advance();
				m_fTime = value * length;
				m_fNormalizedTime = value;
				m_fClock = Time.time;
				m_nFrame = Time.frameCount;
			}
		}

		internal bool IsPlaying()
		{
			Advance();
			return m_bEnabled;
		}

		internal void Start()
		{
			enabled = true;
		}

		// Starts as if it had been started at the given game time and frame.
		internal void StartAt(float clock, int frame)
		{
			Advance();
			if (!m_bEnabled)
			{
				m_bEnabled = true;
				m_fClock = clock;
				m_nFrame = frame;
			}
		}

		// Stops and rewinds, as Animation.Stop does.
		internal void StopAndRewind()
		{
			Advance();
			m_bEnabled = false;
			m_fTime = 0f;
			m_fNormalizedTime = 0f;
		}

		internal void Rewind()
		{
			time = 0f;
		}

		// A fresh state for a copy of the animation (Unity does not copy playback).
		internal AnimationState CloneFor(Animation animation)
		{
			AnimationState state = new AnimationState(animation, m_Clip, m_strName);
			state.m_eWrapMode = m_eWrapMode;
			return state;
		}

		WrapMode EffectiveWrapMode()
		{
			if (m_eWrapMode != WrapMode.Default)
			{
				return m_eWrapMode;
			}
			if (m_Animation != null && m_Animation.wrapMode != WrapMode.Default)
			{
				return m_Animation.wrapMode;
			}
			return WrapMode.Once;
		}

		// Brings the time up to the clock and stops a clip that has played out.
		void Advance()
		{
			if (!m_bEnabled)
			{
				return;
			}
			float fNow = Time.time;
			float fDelta = fNow - m_fClock;
			m_fClock = fNow;
			if (fDelta > 0f)
			{
				m_fTime += fDelta * m_fSpeed;
			}
			float fLength = length;
			if (fLength > 0f)
			{
				m_fNormalizedTime = m_fTime / fLength;
			}
			bool bAtEnd = (m_fSpeed > 0f && m_fTime >= fLength) || (m_fSpeed < 0f && m_fTime <= 0f);
			if (!bAtEnd || Time.frameCount == m_nFrame)
			{
				return;
			}
			WrapMode eWrap = EffectiveWrapMode();
			if (eWrap == WrapMode.ClampForever)
			{
				m_fTime = m_fSpeed > 0f ? fLength : 0f;
				m_fNormalizedTime = m_fSpeed > 0f ? 1f : 0f;
			}
			else if (eWrap != WrapMode.Loop && eWrap != WrapMode.PingPong)
			{
				m_bEnabled = false;
				m_fTime = 0f;
				m_fNormalizedTime = 0f;
			}
		}
	}
}
