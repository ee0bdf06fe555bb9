using System;
using UnityEngine;

// Full-screen fade between screens, kept across scenes: a renderer over everything whose material alpha goes
// 0..1 while showing and 1..0 while hiding, in unscaled time (menus pause the game). Input is locked while it
// covers the screen and given back when it has hidden, unless LockInputOnBecameInvisible.
public class FadeScreen : TSingleton<FadeScreen>
{
	private enum EState
	{
		HIDDEN = 0,
		SHOWING,
		VISIBLE,
		HIDING
	}

	public Renderer				_Renderer		= null;						// the full-screen quad (this object's own if empty)
	public float				_FadeTime		= 0.5f;						// default time of a fade in seconds

	public static event Action	EventEndShowing;
	public static event Action	EventEndHiding;

	private EState				m_eState		= EState.HIDDEN;
	private float				m_fFadeTime		= 0.5f;
	private float				m_fAlpha		= 0f;
	private bool				m_bLockInputOnBecameInvisible = false;

	public float DefaultFadeTime
	{
		get { return _FadeTime; }
	}

	public bool LockInputOnBecameInvisible
	{
		get { return m_bLockInputOnBecameInvisible; }
		set { m_bLockInputOnBecameInvisible = value; }
	}

	// Covering the screen or fading; setting it starts a fade (or, already there, tells the listeners again)
	public bool Visible
	{
		get { return m_eState != EState.HIDDEN; }
		set
		{
			if (value)
			{
				if (m_eState == EState.HIDDEN || m_eState == EState.HIDING)
				{
					m_eState = EState.SHOWING;
					SetAlpha(m_fAlpha);
					GameInput.IsActive = false;
				}
				else if (m_eState == EState.VISIBLE)
				{
					if (EventEndShowing != null)
						EventEndShowing();
				}
			}
			else
			{
				if (m_eState == EState.VISIBLE || m_eState == EState.SHOWING)
				{
					m_eState = EState.HIDING;
				}
				else if (m_eState == EState.HIDDEN)
				{
					if (EventEndHiding != null)
						EventEndHiding();
				}
			}
		}
	}

	protected override void Awake()
	{
		base.Awake();
		if (singleton == this)
		{
			DontDestroyOnLoad(gameObject);

			if (_Renderer == null)
				_Renderer = GetComponent<Renderer>();

			m_fFadeTime = _FadeTime;
			SetAlpha(0f);
		}
	}

	// Shows or hides at once, ending any fade
	public void SetVisible(bool bVisible)
	{
		if (bVisible)
		{
			m_eState = EState.VISIBLE;
			SetAlpha(1f);
			GameInput.IsActive = false;

			if (EventEndShowing != null)
				EventEndShowing();
		}
		else
		{
			EndHiding();
		}
	}

	public void SetFadeTime(float fFadeTime)
	{
		m_fFadeTime = fFadeTime;
	}

	private void Update()
	{
		float fStep = m_fFadeTime > 0f ? Time.unscaledDeltaTime / m_fFadeTime : 1f;

		switch (m_eState)
		{
			case EState.SHOWING:
				SetAlpha(m_fAlpha + fStep);
				if (m_fAlpha >= 1f)
				{
					m_eState = EState.VISIBLE;

					if (EventEndShowing != null)
						EventEndShowing();
				}
				break;
			case EState.HIDING:
				SetAlpha(m_fAlpha - fStep);
				if (m_fAlpha <= 0f)
				{
					EndHiding();
				}
				break;
		}
	}

	private void EndHiding()
	{
		m_eState = EState.HIDDEN;
		SetAlpha(0f);

		if (!m_bLockInputOnBecameInvisible)
			GameInput.IsActive = true;

		if (EventEndHiding != null)
			EventEndHiding();
	}

	private void SetAlpha(float fAlpha)
	{
		m_fAlpha = Mathf.Clamp01(fAlpha);

		if (_Renderer != null)
		{
			_Renderer.enabled = m_eState != EState.HIDDEN;

			Color vColor = _Renderer.material.color;
			vColor.a = m_fAlpha;
			_Renderer.material.color = vColor;
		}
	}
}
