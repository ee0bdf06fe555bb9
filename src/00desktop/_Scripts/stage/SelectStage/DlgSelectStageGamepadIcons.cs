/*
 * Controls the gamepad hint icons on the stage selection screen and a new-item marker. When the
 * intro starts initializing, it reads saved unlock flags and hides the icons. When the buttons
 * show, it fades them in. Each button selection toggles the Select and LogIn icons and then
 * realigns the row, so spacing follows whichever icons are active. The hangar exclamation mark
 * follows the tutorial status once the dialog is shown.
 */
using UnityEngine;

public class DlgSelectStageGamepadIcons : MonoBehaviour 
{
	public DialogFadeInOut _FadeInOut;
	public GameObject _Select;
	public GameObject _LogIn;
	public GameObject _Hangar;
	public AlignConsoleButtons _AlignIcons;

	public GameObject _HangarExclamationMark;
	public GameObject _NewItemIndication;

	private bool m_bNewCardAvailable;
	private bool m_bNewSkinAvaialable;
	private bool m_bNewCopilotAvaialable;
	private bool m_bNewPrestigePointsToCollect;

	/// <summary>
	/// True if any one of the four new-content flags is set.
	/// </summary>
	private bool IsNewItemAvailable
	{
		get { return m_bNewCardAvailable || m_bNewSkinAvaialable || m_bNewCopilotAvaialable || m_bNewPrestigePointsToCollect; }
	}

	private void Awake()
	{
		DialogConsoleSelectStage.EventIntroStartInitializing +=	EvIntroStartInitializing;
		DialogConsoleSelectStage.EventIntroShowButtons +=		EvButtonsEndShowing;
		DialogConsoleSelectStage.EventDialogShowed +=			EvDialogDialogSelectStageShowed;

		BtnSelectTournament.EventButtonSelected +=				EvBtnTournamentSelected;
		BtnSelectHomeBase.EventButtonSelected +=				EvBtnUpgradeShopSelected;
		BtnSelectStageNormal.EventButtonSelected +=				EvBtnSelectStageSelected;
	}

	private void OnDestroy()
	{
		DialogConsoleSelectStage.EventIntroStartInitializing -= EvIntroStartInitializing;
		DialogConsoleSelectStage.EventIntroShowButtons -= EvButtonsEndShowing;
		DialogConsoleSelectStage.EventDialogShowed -= EvDialogDialogSelectStageShowed;

		BtnSelectTournament.EventButtonSelected -= EvBtnTournamentSelected;
		BtnSelectHomeBase.EventButtonSelected -= EvBtnUpgradeShopSelected;
		BtnSelectStageNormal.EventButtonSelected -= EvBtnSelectStageSelected;
	}

	public void EnableNewItemIndication(bool bEnabled)
	{
		if (_NewItemIndication != null)
		{
			_NewItemIndication.SetActive(bEnabled);
		}
	}

	private void EvIntroStartInitializing(DialogConsoleSelectStage pDialog)
	{
		// Find if there is any new item
		m_bNewCardAvailable = PlayerPrefsWrapper.GetInt("NewCardUnlocked", 0) == 1;
		m_bNewSkinAvaialable = PlayerPrefsWrapper.GetInt("NewSkinUnlocked", 0) > 0;
		m_bNewCopilotAvaialable = PlayerPrefsWrapper.GetInt("NewCopilotUnlocked", 0) > 0;
		m_bNewPrestigePointsToCollect = PrestigeManager.singleton.IsStarReadyToCollect;

		// Activate or Desactivate the New Item View
		EnableNewItemIndication(IsNewItemAvailable);

		_FadeInOut.SetVisible(false);
	}

	private void EvButtonsEndShowing(DialogConsoleSelectStage pDialog)
	{
		_FadeInOut.Visible = true;
		// During the FIRST_PLAY tutorial stage the hangar icon stays hidden.
		_Hangar.SetActive(TutorialManager.Status != TutorialManager.EStatus.FIRST_PLAY);
		_AlignIcons.Align();
	}

	private void EvBtnTournamentSelected(BtnSelectTournament pButton)
	{
		_Select.SetActive(pButton.IsPlayable);
		// The LogIn hint appears only for a tournament that is not playable while the user is
		// neither logged in nor has cancelled the platform login.
		_LogIn.SetActive(false == pButton.IsPlayable && false == IDGameCenterWrapper.singleton.IsLoggedIn && false == IDGameCenterWrapper.singleton.PlatformCurrentGameWasCancelPressed);
		_AlignIcons.Align();
	}

	private void EvBtnUpgradeShopSelected(BtnSelectHomeBase pButton)
	{
		_Select.SetActive(true);
		_LogIn.SetActive(false);
		_AlignIcons.Align();
	}

	private void EvBtnSelectStageSelected(BtnSelectStageNormal pButton)
	{
		_Select.SetActive(pButton.IsPlayable);
		_LogIn.SetActive(false);
		_AlignIcons.Align();
	}

	private void EvDialogDialogSelectStageShowed(DialogConsoleSelectStage pDialog)
	{
		// The mark is shown only during the two hangar upgrade tutorial steps.
		_HangarExclamationMark.SetActive
			(
				TutorialManager.Status == TutorialManager.EStatus.HANGAR_FIRST_UPGRADE ||
				TutorialManager.Status == TutorialManager.EStatus.HANGAR_SECOND_UPGRADE
			);
	}
}
