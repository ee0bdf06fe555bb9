/*
 * Explains why the tournament button cannot be played, and hides when it is deselected. Checks run
 * in priority order: internet, then login, then friend count, then tournament readiness or lock.
 * When every check passes, the popup hides. Selection state is stored so that the checks run again
 * once the intro buttons finish showing. That handler is attached once per intro initialization
 * and detaches itself on first call.
 */
using UnityEngine;

public class DlgSelectStageMsgTournamentLocked : DlgMessagePopupCenterFadeIn
{
	public string _LIDFriendsRequired = "ID_M_014";
	public string _LIDLogInRequired;
	public string _LIDLogInRequiredInOptions;
	public string _LIDNoInternetConnection;
	public string _LIDError;
	private bool m_bSelected;
	private bool m_bIsUnlocked;

	/// <summary>
	/// Keeps the value 3 until a tournament button is selected and supplies its own count.
	/// </summary>
	private int m_nNumFriendsToUnlock = 3;

	protected sealed override void Awake()
	{
		base.Awake();

		DialogConsoleSelectStage.EventIntroStartInitializing += EvDialogConsoleSelectStageIntroStartInitializing;

		BtnSelectTournament.EventButtonSelected += EvBtnTournamentSelected;
		BtnSelectTournament.EventButtonUnselected += EvBtnTournamentUnselected;
	}

	protected sealed override void OnDestroy()
	{
		DialogConsoleSelectStage.EventIntroStartInitializing -= EvDialogConsoleSelectStageIntroStartInitializing;

		BtnSelectTournament.EventButtonSelected -= EvBtnTournamentSelected;
		BtnSelectTournament.EventButtonUnselected -= EvBtnTournamentUnselected;

		// Just in case
		DialogConsoleSelectStage.EventIntroEndShowingButtons -= EvButtonsEndShowing;
	}

	private void EvDialogConsoleSelectStageIntroStartInitializing(DialogConsoleSelectStage pDialog)
	{
		Hide();

		// Just in case
		DialogConsoleSelectStage.EventIntroEndShowingButtons -= EvButtonsEndShowing;
		DialogConsoleSelectStage.EventIntroEndShowingButtons += EvButtonsEndShowing;
	}

	private void EvBtnTournamentSelected(BtnSelectTournament pButton)
	{
		m_bSelected = true;
		m_nNumFriendsToUnlock = pButton.NumFriendsToUnlock;
		m_bIsUnlocked = pButton.IsUnlocked;

		if (!SystemManager.IsInternetConnection)
		{
			ShowNoInternetConnection();
		}
		else if (false == IDGameCenterWrapper.singleton.IsLoggedIn)
		{
			ShowLogInRequired();
		}
		else if (!pButton.HasRequiredNumFriends)
		{
			ShowNumFriendsToUnlock(m_nNumFriendsToUnlock);
		}
		else if (!Tournament.singleton.IsReady || !m_bIsUnlocked)
		{
			ShowError();
		}
		else
		{
			// Hide
			Hide();
		}
	}

	private void EvBtnTournamentUnselected(BtnSelectTournament pButton)
	{
		m_bSelected = false;
		Hide();
	}

	public void ShowNumFriendsToUnlock(int nNumFriendsToUnlock)
	{
		// The ratio line uses the stored count and the message uses the argument. With 1 friend
		// and 3 needed, the first line reads "1/3", followed by the localized text formatted with
		// 3.
		SetText(new string[] { IDGameCenterWrapper.singleton.NumAppFriends + "/" + m_nNumFriendsToUnlock + "\n" + string.Format(LocalizationManager.singleton.GetText(_LIDFriendsRequired), nNumFriendsToUnlock) });
		Show();
	}

	public void ShowLogInRequired()
	{
		// If the platform login was cancelled, the message that points to the options screen is
		// used instead.
		SetText(new string[] { LocalizationManager.singleton.GetText(IDGameCenterWrapper.singleton.PlatformCurrentGameWasCancelPressed ? _LIDLogInRequiredInOptions : _LIDLogInRequired) });
		Show();
	}

	public void ShowNoInternetConnection()
	{
		SetText(new string[] { LocalizationManager.singleton.GetText(_LIDNoInternetConnection) });
		Show();
	}

	public void ShowError()
	{
		SetText(new string[] { LocalizationManager.singleton.GetText(_LIDError) });
		Show();
	}

	private void EvButtonsEndShowing(DialogConsoleSelectStage pDialog)
	{
		DialogConsoleSelectStage.EventIntroEndShowingButtons -= EvButtonsEndShowing;
		// Only if the tournament button is still selected, because deselecting clears m_bSelected.
		if (m_bSelected)
		{
			if (!SystemManager.IsInternetConnection)
			{
				ShowNoInternetConnection();
			}
			else if (false == IDGameCenterWrapper.singleton.IsLoggedIn)
			{
				ShowLogInRequired();
			}
			else if (IDGameCenterWrapper.singleton.NumAppFriends < m_nNumFriendsToUnlock)
			{
				ShowNumFriendsToUnlock(m_nNumFriendsToUnlock);
			}
			// Leave that two separated because we if we are not log or if we dont have enought friends we dont want to show the that ugly message (NOT ADEQUATE)
			else if (!Tournament.singleton.IsReady || !m_bIsUnlocked)
			{
				ShowError();
			}
		}
	}
}
