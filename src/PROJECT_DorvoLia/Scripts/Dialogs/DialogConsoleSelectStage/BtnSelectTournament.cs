/*
 * A select-stage button for a tournament, bound to a TournamentStageData from the dialog's
 * _TournamentStages. Playability needs the stage data, at least one plane in the hangar, enough
 * friends, an IDGameCenterWrapper login and an internet connection. While the component is
 * enabled, Update refreshes the status display each frame and recolours the background and name
 * when playability changes. Two status paths set enabled to false to stop this polling; login
 * success and the playable path set it back to true. A gamepad press starts a login when logged
 * out, plays the refusal sound when not playable, and otherwise runs the base action.
 */
using System;
using UnityEngine;

public class BtnSelectTournament : BtnSelectStage
{
	//----------------------------------------------------------------
	// Variables.
	//----------------------------------------------------------------
	[Header("Tournament Settings")]
	public Tournament.ETourtnamentType _Type;
	public AudioClip _SfxStartTournament;
	public PanelTournamentsDetails _TournamentDetails;
	public Renderer _Background;

	[Header("Tournament Status")]
	public GameObject _StatusRoot;
	public TextMesh _Status;
	public GameObject _IconNotActive;
	public GameObject _IconActive;

	[Header("Tournament Colors")]
	public SOColor _ColorNotActiveSelected;
	public SOColor _ColorNotActiveNotSelected;
	public SOColor _ColorNameNotActiveSelected;
	public SOColor _ColorNameNotActiveNotSelected;
	
	public SOColor _ColorStatusActiveSelected;
	public SOColor _ColorStatusActiveNotSelected;
	public SOColor _ColorStatusNotActiveSelected;
	public SOColor _ColorStatusNotActiveNotSelected;

	/// <summary>
	/// The playability value last applied to the colours. Update compares it with IsPlayable so it
	/// recolours only when the value changes.
	/// </summary>
	private bool m_bIsPlayable = false;

	private TournamentStageData m_pTournamentData;

	[Header("Localization")]
	public string _LIDNotLogged = "ID_NOT_LOGGED";
	public string _LIDTournament = "ID_M_008";
	

	//----------------------------------------------------------------
	// EVENTS.
	//----------------------------------------------------------------
	public static event Action<BtnSelectTournament> EventButtonUnselected = null;
	public static event Action<BtnSelectTournament> EventButtonSelected = null;
	
	
	//----------------------------------------------------------------
	// Properties.
	//----------------------------------------------------------------
	public bool HasRequiredNumFriends
	{
		// Without bound data, the friend requirement counts as not met.
		get { return (m_pTournamentData != null ? m_pTournamentData.HasRequiredNumFriends : false); }
	}
	
	public int NumFriendsToUnlock
	{
		// Without bound data, 5 is reported as the number of friends needed.
		get { return (m_pTournamentData != null ? m_pTournamentData._NumFriendsToUnlock : 5); }
	}
	
	
	// Overriden Properties.
	//----------------------------
	public override bool IsPlayable
	{
		// All five conditions must hold; if any one is false the button is not playable.
		get { return (CanStartStage && TSingleton<Hangar>.singleton.NumPlanesInHangar > 0 && HasRequiredNumFriends && TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn && SystemManager.IsInternetConnection); }
	}

	public bool CanStartStage
	{
		get { return m_pTournamentData != null ? m_pTournamentData.CanStartStage : false; }
	}

	public bool IsUnlocked
	{
		get { return m_pTournamentData != null ? m_pTournamentData.Unlocked : false; }
	}

	public bool IsTournamentDataReady
	{
		// Reports not ready, rather than touching the Tournament singleton, until that singleton
		// has been created.
		get { return TSingleton<Tournament>.IsSingletonCreated ? TSingleton<Tournament>.singleton.IsReady : false; }
	}

	public override bool IsStageCompleted
	{
		get { return m_pTournamentData != null ? m_pTournamentData.Completed : false; }
	}
	
	public override Vector3 StageIconLocalPosition
	{
		get { return m_pTournamentData != null ? m_pTournamentData._Root.localPosition : Vector3.zero; }
	}

	public override bool IsSelected
	{
		get
		{
			// This only forwards to the base property. The base setter calls the virtual
			// SetSelected, so this class's override still runs.
			return base.IsSelected;
		}
		set
		{
			base.IsSelected = value;
		}
	}

	//----------------------------------------------------------------
	// EVENTS.
	//----------------------------------------------------------------
	protected override void Awake()
	{
		base.Awake();
		
		// Login and logout re-apply the selection so the colours and details panel follow the
		// login state. The static handlers are removed in OnDestroy.
		IDGameCenterWrapper.EventLogInSuccess += EvGameCenterLogInSuccess;
		IDGameCenterWrapper.EventLogOutSuccess += EvGameCenterLogOutComplted;
	}
	
	protected override void OnDestroy()
	{
		IDGameCenterWrapper.EventLogInSuccess -= EvGameCenterLogInSuccess;
		IDGameCenterWrapper.EventLogOutSuccess -= EvGameCenterLogOutComplted;
		
		base.OnDestroy();
	}
	
	
	//----------------------------------------------------------------
	private void Update()
	{
		// Tournament Logged Status
		//----------------------------
		UpdateTournamentStatus();
		
		
		// Recolour only when playability changes, for example when the connection drops or a login
		// finishes.
		if (m_bIsPlayable != IsPlayable)
		{
			m_bIsPlayable = IsPlayable;
			
			_Background.material.SetColorKeepAlpha(m_bIsSelected ? (m_bIsPlayable ? _ColorSelected._Color : _ColorNotActiveSelected._Color) : (m_bIsPlayable ? _ColorNotSelected._Color : _ColorNotActiveNotSelected._Color));
			_Name.SetColorKeepAlpha(m_bIsSelected ? (m_bIsPlayable ? _ColorNameSelected : _ColorNameNotActiveSelected) : (m_bIsPlayable ? _ColorNameNotSelected : _ColorNameNotActiveNotSelected));
		}
	}
	
	//----------------------------------------------------------------
	public override void Init(int nStageNr, DialogConsoleSelectStage coDialog)
	{
		// nStageNr is 1-based, so tournament 1 binds to _TournamentStages[0]. The label is the
		// fixed tournament text with no number.
		m_pTournamentData = coDialog._TournamentStages[nStageNr - 1];
		
		m_nStageNr = nStageNr;
		_Name.text = TSingleton<LocalizationManager>.singleton.GetText(_LIDTournament);
		
		SetSelected(false);
		
		// Playability is cached after SetSelected has applied its colours, so Update recolours
		// only on later changes.
		m_bIsPlayable = IsPlayable;
		
		UpdateTournamentStatus();
	}
	
	private void UpdateTournamentStatus()
	{
		// The checks run in priority order and the first one that fails picks the display. For
		// example, logged in with 2 of 5 friends shows "2/5" even if the data is not ready.
		if (!SystemManager.IsInternetConnection)
		{
			UpdateStatusTournamentNoInternetConnection();
		}
		else if (!TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
		{
			UpdateStatusTournamentNotLoggedIn();
		}
		else if (!HasRequiredNumFriends)
		{
			UpdateStatusNumFriendsRequired();
		}
		else if (!IsTournamentDataReady)
		{
			UpdateStatusError();
		}
		else
		{
			UpdateStatusTournamentPlayable();
		}
	}

	private void UpdateStatusTournamentPlayable()
	{
		if (m_pTournamentData != null)
		{
			_StatusRoot.SetActive(true);
			// The remaining time is rounded up to whole seconds, so 3661.2 s becomes 3662 s.
			float fTimeSpanSeconds = (float)TSingleton<Tournament>.singleton.getTimeSpan(m_pTournamentData._TournamentType).TotalSeconds;
			float fTotalTimeSpanSeconds = (float)TSingleton<Tournament>.singleton.getTotalTimeSpan(m_pTournamentData._TournamentType).TotalSeconds;
			float fPerTSpanSeconds = fTimeSpanSeconds / Mathf.Max(1, fTotalTimeSpanSeconds);
			TimeSpan ts = new TimeSpan(0, 0, Mathf.CeilToInt(fTimeSpanSeconds));
			// Under a day the format is hours:minutes:seconds, so 3662 s shows "01:01:02". From
			// one day up, days lead: 90000 s shows "01:01:00:00".
			if (Mathf.FloorToInt((float)ts.TotalDays) <= 0)
			{
				_Status.text = Mathf.FloorToInt((float)ts.TotalHours).ToString("D2") + ":" + ts.Minutes.ToString("D2") + ":" + ts.Seconds.ToString("D2");
			}
			else
			{
				_Status.text = Mathf.FloorToInt((float)ts.TotalDays).ToString("D2") + ":" + ts.Hours.ToString("D2") + ":" + ts.Minutes.ToString("D2") + ":" + ts.Seconds.ToString("D2");
			}

			if (m_pTournamentData.IsTournamentActive)
			{
				_Status.SetColorKeepAlpha(m_bIsSelected ? _ColorStatusActiveSelected : _ColorStatusActiveNotSelected);
			}
			else
			{
				_Status.SetColorKeepAlpha(m_bIsSelected ? _ColorStatusNotActiveSelected : _ColorStatusNotActiveNotSelected);
			}

			// Exactly one of the two icons is active, depending on whether the tournament is
			// running.
			_IconNotActive.SetActive(!m_pTournamentData.IsTournamentActive);
			_IconActive.SetActive(!_IconNotActive.activeSelf);
			// Turns polling back on, which also restarts the per-frame countdown.
			enabled = true;
		}
	}

	private void UpdateStatusTournamentNotLoggedIn()
	{
		_Status.text = TSingleton<LocalizationManager>.singleton.GetText(_LIDNotLogged);
		_Status.SetColorKeepAlpha(m_bIsSelected ? _ColorStatusNotActiveSelected : _ColorStatusNotActiveNotSelected);
		_StatusRoot.SetActive(true);
		_IconNotActive.SetActive(true);
		_IconActive.SetActive(false);
		// Disabling the component stops Update. EvGameCenterLogInSuccess turns it back on.
		enabled = false;
	}

	private void UpdateStatusTournamentNoInternetConnection()
	{
		_Status.text = string.Empty;
		_StatusRoot.SetActive(false);
		_IconNotActive.SetActive(false);
		_IconActive.SetActive(false);
		// Update stops here too. In this class, only login success or an Init that reaches the
		// playable path set enabled back to true.
		enabled = false;
	}
	
	private void UpdateStatusNumFriendsRequired()
	{
		// Shows the friend count against the requirement, e.g. "2/5". This path leaves enabled as
		// it is, so polling continues.
		_Status.text = TSingleton<IDGameCenterWrapper>.singleton.NumAppFriends + "/" + NumFriendsToUnlock;
		_Status.SetColorKeepAlpha(m_bIsSelected ? _ColorStatusNotActiveSelected : _ColorStatusNotActiveNotSelected);
		_StatusRoot.SetActive(true);
		_IconNotActive.SetActive(true);
		_IconActive.SetActive(false);
	}

	private void UpdateStatusError()
	{
		_Status.text = "Error";
		_Status.SetColorKeepAlpha(m_bIsSelected ? _ColorStatusNotActiveSelected : _ColorStatusNotActiveNotSelected);
		_StatusRoot.SetActive(true);
		_IconNotActive.SetActive(true);
		_IconActive.SetActive(false);
	}
	
	public override void InitStatus(DialogConsoleSelectStage coDialog)
	{
		base.InitStatus(coDialog);
	}
	
	protected override void SetSelected(bool bSelected)
	{
		if (!bSelected && IsSelected && EventButtonUnselected != null)
		{
			EventButtonUnselected(this);
		}
		m_bIsSelected = bSelected;
		
		// These colours read IsPlayable live, while the status colour below uses the cached
		// m_bIsPlayable.
		_Background.material.SetColorKeepAlpha(m_bIsSelected ? (IsPlayable ? _ColorSelected : _ColorNotActiveSelected) : (IsPlayable ? _ColorNotSelected : _ColorNotActiveNotSelected));
		_Name.SetColorKeepAlpha(m_bIsSelected ? (IsPlayable ? _ColorNameSelected : _ColorNameNotActiveSelected) : (IsPlayable ? _ColorNameNotSelected : _ColorNameNotActiveNotSelected));
		
		if (m_pTournamentData != null)
		{
			m_pTournamentData.Selected = m_bIsSelected;
		}
		
		if (bSelected)
		{
			// Selecting records this button's tournament type in GameSettings; deselecting leaves
			// the stored type unchanged.
			GameSettings.SelectedTournamentType = _Type;
		}

		if (m_pTournamentData != null)
		{
			// The details panel is shown only when the button is selected, the tournament is
			// unlocked and the friend requirement is met. It is hidden in every other case,
			// including when no data is bound.
			if (bSelected && m_pTournamentData.Unlocked && HasRequiredNumFriends)
			{

				_TournamentDetails.Show(m_pTournamentData);
			}
			else
			{
				_TournamentDetails.Hide();
			}
		}
		else
		{
			_TournamentDetails.Hide();
		}

		_Status.SetColorKeepAlpha(m_bIsSelected ? (m_bIsPlayable ? _ColorStatusActiveSelected : _ColorStatusNotActiveSelected) : (m_bIsPlayable ? _ColorStatusActiveNotSelected : _ColorStatusNotActiveNotSelected));

		if (_Focus != null)
		{
			_Focus.IsSelected = m_bIsSelected;
		}

		if (bSelected && EventButtonSelected != null)
		{
			EventButtonSelected(this);
		}
	}
	
	//----------------------------------------------------------------
	private void EvGameCenterLogInSuccess()
	{
		// Re-enables polling that the not-logged-in status had stopped, then re-applies the
		// selection.
		enabled = true;
		SetSelected(IsSelected);
	}
	
	private void EvGameCenterLogInCanceled()
	{
		SetSelected(IsSelected);
	}
	
	private void EvGameCenterLogOutComplted()
	{
		SetSelected(IsSelected);
	}
	
	//----------------------------------------------------------------
	public override void EvGamePadBtnDown(Action<TDialogComponent, int, Camera> performAction, int playerId = -1)
	{
        // When logged out, a press starts a login unless PlatformCurrentGameWasCancelPressed is
        // set. Because IsPlayable requires a login, the last branch is reached only when logged in
        // and every other condition holds.
        if (!TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
        {
            if (!TSingleton<IDGameCenterWrapper>.singleton.PlatformCurrentGameWasCancelPressed)
            {
                GetComponent<AudioSource>().clip = _SfxGamePadBtnDownActive;
                GetComponent<AudioSource>().Play();
                TSingleton<IDGameCenterWrapper>.singleton.LogIn();
            }
        }
        else if (!IsPlayable)
        {
            // These sounds play on the button's own AudioSource directly, without the
            // default-source fallback used by the base helpers.
            GetComponent<AudioSource>().clip = _SfxGamePadBtnDownNotActive;
            GetComponent<AudioSource>().Play();
        }
        else
        {
            GetComponent<AudioSource>().clip = _SfxGamePadBtnDownActive;
            GetComponent<AudioSource>().Play();
            base.EvGamePadBtnDown(performAction, playerId);
        }
	}
	
	/// <summary>
	/// Left empty, so the base behaviour of selecting the focus at the end of the intro does not
	/// apply to tournament buttons.
	/// </summary>
	protected override void EvDialogConsoleSelectStageIntroEndShowingButtons(DialogConsoleSelectStage pDialog)
	{
		
	}
}
