// Stand-in for GoKit's AbstractGoTween (the library can't be had here): the base of GoTween and GoTweenFlow,
// with the running state, the time played so far and the onComplete handler.
using System;

/// <summary>
/// Unlike GoKit's, it has no pause, rewind, restart, loops or iterations.
/// </summary>
public abstract class AbstractGoTween
{
	Action<AbstractGoTween> m_OnComplete;
	internal Go m_Owner;
	internal bool m_bRunning;
	internal float m_fTime;

	public bool autoRemoveOnComplete { get; set; }

	public void setOnCompleteHandler(Action<AbstractGoTween> onComplete)
	{
		m_OnComplete = onComplete;
	}

	// Starts (or resumes) playing; a tween that Go doesn't hold yet is handed to it.
	public void play()
	{
		m_bRunning = true;
		if (m_Owner == null)
		{
			Go.addTween(this);
		}
	}

	// False once the tween's target was destroyed.
	internal abstract bool IsValid();

	// Puts the tween at the given time from its start and applies it; true once it reached its end.
	internal abstract bool GoTo(float time);

	internal bool Advance(float deltaTime)
	{
		m_fTime += deltaTime;
		return GoTo(m_fTime);
	}

	internal void Finish()
	{
		m_bRunning = false;
		if (m_OnComplete != null)
		{
			m_OnComplete(this);
		}
	}
}
