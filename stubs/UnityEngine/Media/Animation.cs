// Stand-in for UnityEngine.Animation (Unity's legacy animation component; Unity's engine can't be had here): state
// only, nothing moves. It keeps an AnimationState per clip it was given (clip), which play on the loop's clock
// (see AnimationState). playAutomatically plays the default clip when the
// component is awoken, unless a script turns it off before the animation is first used (Unity plays it after the
// scripts' Awake).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Animation : Behaviour, IEnumerable
	{
		AnimationClip m_Clip;
		bool m_bPlayAutomatically = true;
		WrapMode m_eWrapMode = WrapMode.Default;
		List<AnimationState> m_States = new List<AnimationState>();

		bool m_bAwakePending;
		float m_fAwakeTime;
		int m_nAwakeFrame;

		internal override void EngineAwake()
		{
			m_bAwakePending = true;
			m_fAwakeTime = Time.time;
			m_nAwakeFrame = Time.frameCount;
		}

		// A copy made by Instantiate gets its own states, not playing.
		internal override void AfterClone()
		{
			List<AnimationState> states = new List<AnimationState>();
			foreach (AnimationState state in m_States)
			{
				states.Add(state.CloneFor(this));
			}
			m_States = states;
			m_bAwakePending = false;
		}

		public AnimationClip clip
		{
			get { return m_Clip; }
			set
			{
				// A clip given before the automatic play is resolved is the one that plays.
				m_Clip = value;
				if (value != null && Find(value.name) == null)
				{
					m_States.Add(new AnimationState(this, value, value.name));
				}
			}
		}

		public bool playAutomatically
		{
			get { return m_bPlayAutomatically; }
			set
			{
				m_bPlayAutomatically = value;
				if (!value)
				{
					m_bAwakePending = false;
				}
			}
		}

		public WrapMode wrapMode
		{
			get { return m_eWrapMode; }
			set { m_eWrapMode = value; }
		}

		public bool isPlaying
		{
			get
			{
				PlayPending();
				foreach (AnimationState state in m_States)
				{
					if (state.IsPlaying())
					{
						return true;
					}
				}
				return false;
			}
		}

		// Null for a name the animation doesn't know, as in Unity.
		public AnimationState this[string name]
		{
			get
			{
				PlayPending();
				return Find(name);
			}
		}

		public IEnumerator GetEnumerator()
		{
			PlayPending();
			return m_States.ToArray().GetEnumerator();
		}

		public bool Play()
		{
			return Play(PlayMode.StopSameLayer);
		}

		public bool Play(PlayMode mode)
		{
			PlayPending();
			return m_Clip != null && Play(m_Clip.name, mode);
		}

		public bool Play(string animation)
		{
			return Play(animation, PlayMode.StopSameLayer);
		}

		// Every state is on layer 0 here, so both modes stop the others. A playing state is not rewound.
		bool Play(string animation, PlayMode mode)
		{
			PlayPending();
			AnimationState target = Find(animation);
			if (target == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState state in m_States)
			{
				if (state != target)
				{
					state.StopAndRewind();
				}
			}
			target.Start();
			return true;
		}

		// Fading takes no time here: the named animation plays and the others stop.
		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation, PlayMode.StopSameLayer);
		}

		public void Stop()
		{
			PlayPending();
			foreach (AnimationState state in m_States)
			{
				state.StopAndRewind();
			}
		}

		public void Stop(string name)
		{
			PlayPending();
			AnimationState state = Find(name);
			if (state != null)
			{
				state.StopAndRewind();
			}
		}

		public void Rewind()
		{
			PlayPending();
			foreach (AnimationState state in m_States)
			{
				state.Rewind();
			}
		}

		// Nothing is posed here.
		public void Sample()
		{
			PlayPending();
		}

		AnimationState Find(string name)
		{
			foreach (AnimationState state in m_States)
			{
				if (state.m_strName == name)
				{
					return state;
				}
			}
			return null;
		}

		// The automatic play of the default clip, started at the time the component was awoken.
		void PlayPending()
		{
			if (!m_bAwakePending)
			{
				return;
			}
			m_bAwakePending = false;
			if (!m_bPlayAutomatically || m_Clip == null)
			{
				return;
			}
			AnimationState state = Find(m_Clip.name);
			if (state != null && !state.IsPlaying())
			{
				state.StartAt(m_fAwakeTime, m_nAwakeFrame);
			}
		}
	}
}
