/*
 * Animates the prestige progress bar on the console unlock-technician dialog, from the previous
 * prestige to the current prestige held by PrestigeManager. ShowDialog sets the bar to the
 * previous value and subscribes for the end of the screen fade, and that fade end starts the
 * StartAnimation coroutine. During the fill, EvTechnicianUnlocked can set a delay; the loop then
 * snaps the bar to that technician's threshold, plays the unlock sound, pauses, and resumes. ESC
 * goes back to prestige achievements, and Select goes to technician selection after an unlock, but
 * both wait until the animation ends.
 */
using UnityEngine;
using System.Collections;
using System;
using Rewired;

public class DialogConsoleUnlockTechnician : TDialog 
{
	[Header("Progress")]
	public Transform		_ProgressVerticalLine;
	public Transform		_Progressbar;
	public float			_ProgressbarWidth = 400;

	public TextMesh 		_CurrentNumPrestige;

	/// <summary>
	/// Prestige at or above which the bar is full and every technician counts as unlocked.
	/// </summary>
	public int				_MaxNumPrestigePoints = 600;


	[Header("Audio")]
	public AudioSource		_SfxProgress;
	public AudioSource		_SfxTechnicianUnlocked;


	[Header("Scroll")]
	public StagesMover		_ScrollTechnitians;	


	[Header("Animation Settings")]
	public AnimationCurve _AnimationSpeedCurve = AnimationCurve.Linear(0, 0, 0.25f, 5); 	// Percent/second.


	public float			_WaitTimeToStartAnim;
	public GameObject		_FxAnim;
	public GameObject		_FxAnimCompleted;



	
	private bool 			m_bPlayingAnimation;
	private bool			m_bTechnicianUnlocked 				= false;

	private float 			m_fCurrentPercent = 0;
	private float			m_fStartPercent = 0;
	private float 			m_fEndPercent = 0;
	private float			m_fTimer = 0;
	private float			m_fAnimationSpeed = 0;
	/// <summary>
	/// When nonzero, the next loop iteration pauses for this many seconds at the unlocked
	/// technician's threshold; it is reset to 0 after the pause.
	/// </summary>
	private float			m_fDelayJustUnlockedTechnician 		= 0;

	/// <summary>
	/// Prestige required by the most recently unlocked technician, used to snap the bar and the
	/// counter.
	/// </summary>
	private int				m_nLastUnlockedTechnicianPoints 	= 0;
	

	public static event Action<DialogConsoleUnlockTechnician> 	EventShowed;
	public static event Action<UnlockTechnicianController> 		EventTechnicianUnlocked;
	public static event Action<DialogConsoleUnlockTechnician>	EventEndFadingToSelectTechnician;
	public static event Action<DialogConsoleUnlockTechnician> 	EventEndFadingToPrestigeAchievements;
	public static event Action<int> 							EventAnimationUpdated;
	public static event Action 									EventAnimationCompleted;


	public float _DelayAfterUnlockedTechnician 	= 0.5f;
	
	
	public override void Awake()
	{
		base.Awake();
		
		
		UnlockTechnicianController.EventTechnicianUnlocked 		+= EvTechnicianUnlocked;
	}
	
	public override void OnDestroy()
	{
		UnlockTechnicianController.EventTechnicianUnlocked 		-= EvTechnicianUnlocked;
		FadeScreen.EventEndShowing 								-= EvEndFadingToPrestigeAchievements;
		FadeScreen.EventEndShowing 								-= EvEndFadingToSelectTechnician;
		FadeScreen.EventEndHiding 								-= EvFadeScreenEndHiding;
			
		base.OnDestroy();
	}
		
	protected override void Start()
	{
		base.Start();
	}
	
	public override void ShowDialog()
	{		
		base.ShowDialog();

		m_bTechnicianUnlocked 	= false;

		if(EventShowed != null)
			EventShowed(this);

		_CurrentNumPrestige.text = TSingleton<PrestigeManager>.singleton.PrevNumPrestige.ToString();

		InitProgressBar();

		_ScrollTechnitians.SetFocus(_ProgressVerticalLine.localPosition);

		// The handler is removed and then added, so showing the dialog again never stacks
		// subscriptions; the handler removes itself when it runs, so each show starts one
		// animation.
		FadeScreen.EventEndHiding 	-= EvFadeScreenEndHiding;
		FadeScreen.EventEndHiding 	+= EvFadeScreenEndHiding;
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.R))
		{
			ShowDialog();
			StartCoroutine(StartAnimation());
		}
	}

	private void EvTechnicianUnlocked(UnlockTechnicianController pTechnician)
	{
		// Only records the unlock; the running StartAnimation loop handles the pause on its next
		// iteration.
		m_fDelayJustUnlockedTechnician 		= _DelayAfterUnlockedTechnician;
		m_nLastUnlockedTechnicianPoints 	= pTechnician.PointsToUnlock;
		m_bTechnicianUnlocked 				= true;

		if(EventTechnicianUnlocked != null)
			EventTechnicianUnlocked(pTechnician);
	}

	private void InitProgressBar()
	{		
		m_fStartPercent = GetProgressbarPercentFill(TSingleton<PrestigeManager>.singleton.PrevNumPrestige);
		m_fEndPercent	= GetProgressbarPercentFill(TSingleton<PrestigeManager>.singleton.CurrentNumPrestige);

		SetProgressbarPercentFill(m_fStartPercent);
	}

	/// <summary>
	/// The vertical line and the technician strip move in opposite directions, so the marker keeps
	/// its place against the strip. For example, with width 400 and fill 0.375, the line goes to x
	/// 150, the strip root to x -150, and the bar's x scale to 0.375.
	/// </summary>
	private void SetProgressbarPercentFill(float fPercent)
	{
		_ProgressVerticalLine.localPosition = new Vector3(_ProgressbarWidth * fPercent, _ProgressVerticalLine.localPosition.y, _ProgressVerticalLine.localPosition.z);
		_ScrollTechnitians._Root.localPosition = new Vector3(-_ProgressbarWidth * fPercent, _ScrollTechnitians._Root.localPosition.y, _ScrollTechnitians._Root.localPosition.z);
		_Progressbar.localScale = new Vector3(fPercent, _Progressbar.localScale.y, _Progressbar.localScale.z);
	}

	/// <summary>
	/// Counts copilots whose _PrestigeRequired is at or below the given prestige; at or above
	/// _MaxNumPrestigePoints it returns the full count.
	/// </summary>
	private int GetNumUnlockedTechnitians(int nNumPrestige)
	{
		if(nNumPrestige < _MaxNumPrestigePoints)
		{
			int nNumUnlockedTechnitians = 0;

			for(int i=0; i<TSingleton<TechniciansManager>.singleton._AllCopilots.Length; i++)
			{
				if(TSingleton<TechniciansManager>.singleton._AllCopilots[i]._PrestigeRequired <= nNumPrestige)
					nNumUnlockedTechnitians++;
			}

			return nNumUnlockedTechnitians;
		}
		else
		{
			return TSingleton<TechniciansManager>.singleton._AllCopilots.Length;
		}
	}

	/// <summary>
	/// Splits the bar into equal segments, one between each pair of neighbouring technicians, and
	/// fills the current segment linearly. The indexing relies on _AllCopilots being ordered by
	/// ascending _PrestigeRequired. For example, with requirements 0, 100, 200, 300, 400 and
	/// prestige 150, two are unlocked and each segment is 0.25, so the fill is 0.25*1 +
	/// 0.25*(50/100) = 0.375.
	/// </summary>
	private float GetProgressbarPercentFill(int nNumPrestige)
	{
		float fPercent = 0;

		if(nNumPrestige >= _MaxNumPrestigePoints)
		{
			fPercent = 1;
		}
		else
		{
			int nNumUnlockedTechnitians = 0;

			for(int i=0; i<TSingleton<TechniciansManager>.singleton._AllCopilots.Length; i++)
			{
				if(TSingleton<TechniciansManager>.singleton._AllCopilots[i]._PrestigeRequired <= nNumPrestige)
					nNumUnlockedTechnitians++;
			}

			if(nNumUnlockedTechnitians == TSingleton<TechniciansManager>.singleton._AllCopilots.Length)
			{
				fPercent = 1;
			}
			else
			{
				//Calculamos el porcentaje de la barra de progreso en función del número de técnicos desbloqueados


				//El porcentaje por técnico es 1 entre el número de técnicos -1 ya que en la barra solo es contado como desbloqueado los técnicos que desbloquea la barra, y -1 porque no se empieza desde 0, sino desde el primer técnico
				float fPercentPerTechNoUnlock = 1f / (TSingleton<TechniciansManager>.singleton._AllCopilots.Length-1);

				int nMinPrestigeForPrevTech = TSingleton<TechniciansManager>.singleton._AllCopilots[nNumUnlockedTechnitians-1]._PrestigeRequired;
				int nMinPrestigeForCurrentTech = TSingleton<TechniciansManager>.singleton._AllCopilots[nNumUnlockedTechnitians]._PrestigeRequired;
				int nDeltaPrestigeForCurrentTech = nNumPrestige - nMinPrestigeForPrevTech;

				fPercent = Mathf.Clamp01(fPercentPerTechNoUnlock * (nNumUnlockedTechnitians-1) + fPercentPerTechNoUnlock * ((float)nDeltaPrestigeForCurrentTech/(float)(nMinPrestigeForCurrentTech - nMinPrestigeForPrevTech)));
			}
		}

		return fPercent;
	}


	public override void EvKeyESCPressed()
	{
		// ESC does nothing while the bar is animating.
		if(!m_bPlayingAnimation)
		{
			base.EvKeyESCPressed();
			
			FadeScreen.EventEndShowing 					-= EvEndFadingToPrestigeAchievements;
			FadeScreen.EventEndShowing 					+= EvEndFadingToPrestigeAchievements;
			TSingleton<FadeScreen>.singleton.Visible 	= true;
		}
	}

	public override void EvVirtualButtonPressed(GameInput.EVirtualButton eButton, int playerId)
	{
		base.EvVirtualButtonPressed(eButton, playerId);

		// Technician selection opens only after an unlock has happened during this show and the
		// animation has finished.
		if(eButton == GameInput.EVirtualButton.Select &&
			m_bTechnicianUnlocked &&
		   !m_bPlayingAnimation
		   )
		{
			FadeScreen.EventEndShowing 					-= EvEndFadingToSelectTechnician;
			FadeScreen.EventEndShowing 					+= EvEndFadingToSelectTechnician;
			TSingleton<FadeScreen>.singleton.Visible 	= true;
			TSingleton<DialogManager>.singleton.PlayDefaultSfxOnTouchDown();
		}
	}


	/// <summary>
	/// Waits _WaitTimeToStartAnim, then raises the fill by the curve speed each frame, clamped at
	/// the end value. Each step converts the fill into a prestige count for listeners and the
	/// label.
	/// </summary>
	IEnumerator StartAnimation()
	{	
		m_fTimer			= 0;
		m_fAnimationSpeed 	= _AnimationSpeedCurve.Evaluate(0);
		m_fCurrentPercent 	= m_fStartPercent;
		m_bPlayingAnimation	= true;
		float delta_percent = m_fEndPercent - m_fStartPercent;

		int delta_points	= TSingleton<PrestigeManager>.singleton.CurrentNumPrestige 
							- TSingleton<PrestigeManager>.singleton.PrevNumPrestige;

		yield return new WaitForSeconds(_WaitTimeToStartAnim);

		StartFX(_FxAnim);
		_SfxProgress.Play();

		// If the start and end fills are equal, this loop never runs, so delta_percent is never
		// used as a divisor at zero.
		while(m_fCurrentPercent < m_fEndPercent)
		{	
			m_fCurrentPercent += m_fAnimationSpeed * Time.unscaledDeltaTime;
			m_fCurrentPercent = Mathf.Clamp(m_fCurrentPercent,0,m_fEndPercent);

			// The fill is mapped linearly back to points. For example, with previous 100, current
			// 200, start 0.25, end 0.5 and fill 0.375, the result is 100 + floor(0.125/0.25*100) =
			// 150.
			int current_num_points = TSingleton<PrestigeManager>.singleton.PrevNumPrestige + Mathf.FloorToInt((m_fCurrentPercent - m_fStartPercent) / delta_percent * delta_points);
			current_num_points = Mathf.Max(current_num_points, TSingleton<PrestigeManager>.singleton.PrevNumPrestige);

			if(EventAnimationUpdated != null)
				EventAnimationUpdated(current_num_points);

			// EventAnimationUpdated is raised before this check, so an unlock raised by a listener
			// during that call is handled in this same iteration.
			if(m_fDelayJustUnlockedTechnician == 0)
			{
				SetProgressbarPercentFill(m_fCurrentPercent);
				_CurrentNumPrestige.text = current_num_points.ToString();

				yield return null;
			}
			else
			{
				// The fill snaps to the unlocked technician's threshold rather than the
				// interpolated value, and the counter shows that threshold.
				m_fCurrentPercent = GetProgressbarPercentFill(m_nLastUnlockedTechnicianPoints);
				SetProgressbarPercentFill(m_fCurrentPercent);
				_CurrentNumPrestige.text = m_nLastUnlockedTechnicianPoints.ToString();

				StopFX(_FxAnim);
				_SfxProgress.Stop();
				_SfxTechnicianUnlocked.Play();

				yield return new WaitForSeconds(m_fDelayJustUnlockedTechnician);

				StartFX(_FxAnim);

				// The progress sound only restarts if the bar still has fill left after the snap.
				if(m_fCurrentPercent < m_fEndPercent)
					_SfxProgress.Play();

				m_fDelayJustUnlockedTechnician = 0;
			}


			// The timer advances by one frame per iteration, and the unlock pause adds only that
			// one frame to it.
			m_fTimer 			+= Time.unscaledDeltaTime;
			m_fAnimationSpeed 	= _AnimationSpeedCurve.Evaluate(m_fTimer);
		}

		//Por alguna razón el current num presitige se queda en nNumPrestigePrev (el current num prestige se pilla en el momento de hacer el ShowDialog)
		//Así que obtenemos el numPrestige actual de otra manera, y actualizamos el texto y barra de progreso con el valor correcto
		if(EventAnimationUpdated != null)
			EventAnimationUpdated(TSingleton<PrestigeManager>.singleton.CurrentNumPrestige);

		// Plays the unlock sound when an unlock arrived after the last loop iteration and was not
		// paused for.
		if(m_fDelayJustUnlockedTechnician != 0)
		{
			_SfxTechnicianUnlocked.Play();
		}

		// The label ends on the current prestige even if the interpolated count stopped below it.
		_CurrentNumPrestige.text = TSingleton<PrestigeManager>.singleton.CurrentNumPrestige.ToString();

		StopFX(_FxAnim);
		StartFX(_FxAnimCompleted);
		_SfxProgress.Stop();

		if(EventAnimationCompleted != null)
			EventAnimationCompleted();

		m_bPlayingAnimation	= false;
	}

	/// <summary>
	/// Plays every particle system under the given object, including nested children.
	/// </summary>
	private void StartFX(GameObject goFX)
	{
		foreach(ParticleSystem ps in goFX.GetComponentsInChildren<ParticleSystem>())
		{
			ps.Play();
		}
	}
	private void StopFX(GameObject goFX)
	{
		foreach(ParticleSystem ps in goFX.GetComponentsInChildren<ParticleSystem>())
		{
			ps.Stop();
		}
	}


	private void EvFadeScreenEndHiding()
	{
		FadeScreen.EventEndHiding -= EvFadeScreenEndHiding;

		StartCoroutine(StartAnimation());
	}

	private void EvEndFadingToPrestigeAchievements()
	{		
		FadeScreen.EventEndShowing -= EvEndFadingToPrestigeAchievements;
		
		HideDialog();
		
		
		if(EventEndFadingToPrestigeAchievements != null)
			EventEndFadingToPrestigeAchievements(this);
	}

	private void EvEndFadingToSelectTechnician()
	{
		FadeScreen.EventEndShowing -= EvEndFadingToSelectTechnician;
		
		HideDialog();
		
		
		if(EventEndFadingToSelectTechnician != null)
			EventEndFadingToSelectTechnician(this);
	}

}
