// Stand-in for GoKit's Go (the library can't be had here): the tween runner. As in Unity, it lives on a hidden
// "GoKit" GameObject kept across scenes, made on first use (and made again if the world was reset), whose Update
// advances every running tween by Time.deltaTime, applies it, runs its onComplete and removes it when done.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Go : MonoBehaviour
{
	static Go s_Instance;

	readonly List<AbstractGoTween> m_Tweens = new List<AbstractGoTween>();

	static Go instance
	{
		get
		{
			if (s_Instance == null)
			{
				GameObject go = new GameObject("GoKit");
				go.hideFlags = HideFlags.HideInHierarchy;
				DontDestroyOnLoad(go);
				s_Instance = go.AddComponent<Go>();
			}
			return s_Instance;
		}
	}

	public static GoTween to(object target, float duration, GoTweenConfig config)
	{
		GoTween tween = new GoTween(target, duration, config);
		addTween(tween);
		return tween;
	}

	internal static void addTween(AbstractGoTween tween)
	{
		Go go = instance;
		if (ReferenceEquals(tween.m_Owner, go))
		{
			return;
		}
		removeTween(tween);
		tween.m_Owner = go;
		go.m_Tweens.Add(tween);
	}

	// Stops ticking the tween; returns false when Go didn't hold it.
	public static bool removeTween(AbstractGoTween tween)
	{
		if (ReferenceEquals(tween, null) || ReferenceEquals(tween.m_Owner, null))
		{
			return false;
		}
		Go go = tween.m_Owner;
		tween.m_Owner = null;
		return go.m_Tweens.Remove(tween);
	}

	/// <summary>
	/// All tweens tick in Update; GoKit also uses LateUpdate, FixedUpdate or unscaled time, per
	/// tween.
	/// </summary>
	void Update()
	{
		float fDelta = Time.deltaTime;
		foreach (AbstractGoTween tween in m_Tweens.ToArray())
		{
			if (!ReferenceEquals(tween.m_Owner, this) || !tween.m_bRunning)
			{
				continue;
			}
			// a tween whose target was destroyed is dropped
			if (!tween.IsValid())
			{
				removeTween(tween);
				continue;
			}
			try
			{
				if (tween.Advance(fDelta))
				{
					if (tween.autoRemoveOnComplete)
					{
						removeTween(tween);
					}
					tween.Finish();
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				removeTween(tween);
			}
		}
	}
}
