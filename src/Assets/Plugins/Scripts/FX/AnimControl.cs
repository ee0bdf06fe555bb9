/*
 * Starts the object's legacy Animation either at Start or after a countdown, with a speed that is
 * randomised by up to speedRandom either way. It can pick a random clip, hold the first frame
 * while waiting and fast-forward playback. When _FireEvents is set, it raises start and end
 * events, timing the end event with Invoke.
 */
using UnityEngine;
using System;

public class AnimControl : MonoBehaviour
{
	public event Action EventEndAnimation;
	public event Action EventStartAnimation;

	public float delay;
	public float speed = 1.0f;
	public float speedRandom;
	public bool ignorePause = true;
	public bool _FireEvents;
	public bool _CanFastForward = true;
	public bool _PlayOnStart = true;
	public AnimationClip[] _RandomAnimClips;

	float _delay;
	
	// Use this for initialization
	void Awake()
	{
		// Playback is turned off here so Start decides when the clip runs.
		GetComponent<Animation>().playAutomatically = false;
	}
	
	// Use this for initialization
	void Start()
	{
		_delay = delay;
		if (_RandomAnimClips != null && _RandomAnimClips.Length > 0)
		{
			int randomIndex = UnityEngine.Random.Range(0, _RandomAnimClips.Length);
			GetComponent<Animation>().clip = _RandomAnimClips[randomIndex];
		}
		if(_delay > 0.0f)
		{
			// During the delay the clip is sampled at time zero with speed 0, so the object shows
			// its first pose instead of its rest pose.
			SetSpeed(0);
			GetComponent<Animation>().Play(PlayMode.StopAll);
			GetComponent<Animation>().Sample();
		}
		else
		{
			if (_PlayOnStart)
			{
				StartAnim();		
			}
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		if(_delay > 0.0f)
		{
			// Unless ignorePause is set, the countdown only advances while the stage reports it
			// has started.
			if(ignorePause || Stage.singleton.isStarted())
			{
				_delay -= Time.deltaTime;
				if(_delay <= 0.0f)
				{
					StartAnim();	
				}
			}
		}
	}
	
	public void SetSpeed(float s)
	{
		// Every state is rewound to normalized time 0, so calling this also restarts the animation
		// from the beginning.
		foreach (AnimationState animState in GetComponent<Animation>())
		{
			animState.normalizedTime = 0.0f;
			animState.speed = s;
		}
	}
	
	public void StartAnim()
	{
		if(GetComponent<Animation>())
		{
			GetComponent<Animation>().Play();
			SetSpeed(speed + UnityEngine.Random.Range(-speedRandom, speedRandom));
			// Disabling the component stops Update, so the countdown cannot start the animation a
			// second time.
			enabled = false;

			if(_FireEvents)
			{
				if(EventStartAnimation != null)
				{
					EventStartAnimation();
				}
				// The end time uses the base speed field rather than the randomised speed applied
				// just above.
				Invoke("EvEndAnimation", (GetComponent<Animation>().clip.length / speed));
			}
		}
	}

	public void FastForward(float fFastForwardSpeed)
	{
		if (_CanFastForward)
		{
			delay = 0;
			// A tiny positive delay makes the next Update call StartAnim, provided the component
			// is still enabled.
			_delay = 0.0001f;
			speed *= fFastForwardSpeed;
			if (GetComponent<Animation>() && GetComponent<Animation>().isPlaying)
			{
				GetComponent<Animation>()[GetComponent<Animation>().clip.name].speed = speed;

				CancelInvoke("EvEndAnimation");
				// The end event is rescheduled for the time left at the new speed; for example, a
				// 2 s clip at 0.5 s with speed 4 fires after (2 - 0.5) / 4 = 0.375 s.
				Invoke("EvEndAnimation", (GetComponent<Animation>().clip.length - GetComponent<Animation>()[GetComponent<Animation>().clip.name].time) / speed);
			}
		}
	}

	private void EvEndAnimation()
	{
		if (EventEndAnimation != null)
		{
			EventEndAnimation();
		}
	}

	public void StopAnimation()
	{
		if (GetComponent<Animation>())
		{
			CancelInvoke("EvEndAnimation");
			enabled = false;
			GetComponent<Animation>().Stop();			
		}
	}
}
