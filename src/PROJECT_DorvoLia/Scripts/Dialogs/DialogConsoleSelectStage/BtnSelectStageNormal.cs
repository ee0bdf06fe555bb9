/*
 * A select-stage button for a normal stage, backed by the NormalStageData that Init takes from the
 * dialog's _Stages. Init writes the label, using the bonus number when there is one, and the
 * formatted hi score. SetSelected picks colours from four cases of selected and playable and
 * writes Selected back to the stage data. It shows the requirements pop-up for a selected locked
 * stage and updates the focus and medals. Around the change it raises the static unselected and
 * selected events. A gamepad press runs the action only for a playable stage outside the two
 * hangar tutorial statuses.
 */
using System;
using UnityEngine;

//------------------------------------------------------------------------------------------------
// BtnSelectStageNormal.
//------------------------------------------------------------------------------------------------
public class BtnSelectStageNormal : BtnSelectStage
{
	//----------------------------------------------------------------
	// Variables.
	//----------------------------------------------------------------
	[Header("Colors Locked")]
	public SOColor _ColorLockedSelected;
	public SOColor _ColorLockedNotSelected;
	public SOColor _ColorNameLockedSelected;
	public SOColor _ColorNameLockedNotSelected;

	[Header("Text")]
	public TextMesh _HiScore;

	[Header("GUI")]
	public DialogSelectStageMsg _PopUpMsg;
	public StageIconMedals _StageIconMedals;
	
	/// <summary>
	/// Null until Init. IsPlayable and the other overrides read it without a check, so they need
	/// Init to have run first.
	/// </summary>
	protected NormalStageData m_pStageData;

	[Header("Localization")]
	public string _CompletePreviousLID = "ID_M_090";
	public string _CompletePreviousAndMoreMedalsLID = "ID_M_029";
	public string _MoreMedalsLID = "ID_M_028";
	public string _LIDTutorialHangar = "ID_TUTORIAL_HANGAR_POPUP";

	//----------------------------------------------------------------
	// EVENTS.
	//----------------------------------------------------------------
	public static event Action EventPressedButTutorialHangar = null;
	public static event Action<BtnSelectStageNormal> EventButtonUnselected = null;
	public static event Action<BtnSelectStageNormal> EventButtonSelected = null;

	//----------------------------------------------------------------
	// Properties.
	//----------------------------------------------------------------
	public override bool Enabled
	{
		get { return base.Enabled; }
		set
		{
			base.Enabled = value;
			// IsPlayable depends on Enabled, so the current selection is re-applied to refresh the
			// colours for the new state.
			SetSelected(m_bIsSelected);
		}
	}
	
	public override bool IsPlayable
	{
		// A stage is playable only when its data allows a start and the button is enabled.
		get { return (m_pStageData.CanStartStage && Enabled); }
	}
	
	public override bool IsStageCompleted
	{
		get { return m_pStageData.Completed; }
	}

	public override bool IsStageJustUnlocked
	{
		get { return m_pStageData.JustUnlocked; }
	}
	
	public override Vector3 StageIconLocalPosition
	{
		get { return m_pStageData._Root.localPosition; }
	}
	
	//----------------------------------------------------------------
	// EVENTS.
	//----------------------------------------------------------------
	protected override void Awake()
	{
		base.Awake();
		
		DialogConsoleSelectStage.EventIntroStageJustUnlocked += EvStageUnlocked;
		DialogConsoleSelectStage.EventGamepadHangarPressed += DialogConsoleSelectStage_EventGamepadHangarPressed;
	}
	
	protected override void OnDestroy()
	{
		DialogConsoleSelectStage.EventIntroStageJustUnlocked -= EvStageUnlocked;
		DialogConsoleSelectStage.EventGamepadHangarPressed -= DialogConsoleSelectStage_EventGamepadHangarPressed;
		
		base.OnDestroy();
	}

	private void DialogConsoleSelectStage_EventGamepadHangarPressed()
	{
		if (_PopUpMsg != null)
		{
			// The pop-up is hidden only during either hangar tutorial status, the same statuses in
			// which EvGamePadBtnDown shows the tutorial message.
			if (TutorialManager.Status == TutorialManager.EStatus.HANGAR_FIRST_UPGRADE ||TutorialManager.Status == TutorialManager.EStatus.HANGAR_SECOND_UPGRADE)
			{
				_PopUpMsg.Hide();
			}
		}
	}

	private void EvStageUnlocked(NormalStageData pData)
	{
		// This is a reference comparison, so only the button bound to the unlocked stage
		// re-applies its selection and picks up its new colours.
		if (m_pStageData == pData)
		{
			SetSelected(IsSelected);
		}
	}
	
	protected override void EvDialogConsoleSelectStageIntroStartInitializing(DialogConsoleSelectStage pDialog)
	{
		base.EvDialogConsoleSelectStageIntroStartInitializing(pDialog);
		
		// Besides hiding the focus in the base handler, the requirements pop-up is hidden as well.
		_PopUpMsg.Hide();
	}
	
	protected override void EvDialogConsoleSelectStageIntroEndShowingButtons(DialogConsoleSelectStage pDialog)
	{
		// The base is not called, so the focus is not selected here. A selected locked stage shows
		// its requirements once the buttons have appeared.
		if (IsSelected && !m_pStageData.Unlocked && _PopUpMsg != null)
		{
			_PopUpMsg.Show(GetRequirementsText());
		}
	}
	
	//----------------------------------------------------------------
	public override void Init(int nStageNr, DialogConsoleSelectStage coDialog)
	{
		// nStageNr is 1-based, so stage 1 binds to _Stages[0].
		m_pStageData = coDialog._Stages[nStageNr - 1];
		
		m_nStageNr = nStageNr;
		// A bonus stage shows its own number string instead of the padded stage number.
		if (string.IsNullOrEmpty(m_pStageData._BonusStageNumber))
		{
			_Name.text = TSingleton<LocalizationManager>.singleton.GetText("ID_M_026") + " " + nStageNr.ToString("D2");
		}
		else
		{
			_Name.text = TSingleton<LocalizationManager>.singleton.GetText("ID_M_026") + " " + m_pStageData._BonusStageNumber;
		}

		SetSelected(false);
		
		// The hi score is passed to FormatScore with the "D9" format, a space separator and
		// positions 3 and 7.
		_HiScore.text = IDUtils.UtilText.FormatScore(m_pStageData.HiScore, "D9", " ", new int[] { 3, 7 });
		
		if (_PopUpMsg != null)
		{
			// Clears any pop-up still showing when the button is initialised again.
			_PopUpMsg.HideNow();
		}
	}
	
	//----------------------------------------------------------------
	public override void InitStatus(DialogConsoleSelectStage coDialog)
	{
		base.InitStatus(coDialog);
		
		SetSelected(false);
	}
	
	
	//----------------------------------------------------------------
	protected override void SetSelected(bool bSelected)
	{
		// Unselected fires before the flag changes, and only on a change from selected to
		// unselected. Selected fires at the end on every call with true, even if the button was
		// already selected.
		if (!bSelected && IsSelected && EventButtonUnselected != null)
		{
			EventButtonUnselected(this);
		}
		m_bIsSelected = bSelected;
		
		if (_BorderGUI != null)
		{
			// Selected and playable gives _ColorSelected; selected and locked gives
			// _ColorLockedSelected; the not-selected pair follows the same pattern.
			_BorderGUI.GetComponent<Renderer>().material.SetColorKeepAlpha(m_bIsSelected ? (IsPlayable ? _ColorSelected : _ColorLockedSelected) : (IsPlayable ? _ColorNotSelected : _ColorLockedNotSelected));
		}
		
		_Name.SetColorKeepAlpha(m_bIsSelected ? (IsPlayable ? _ColorNameSelected : _ColorNameLockedSelected) : (IsPlayable ? _ColorNameNotSelected : _ColorNameLockedNotSelected));
		
		if (m_pStageData != null)
		{
			m_pStageData.Selected = m_bIsSelected;
		}
		
		// The hi score reuses the border colours. A locked stage uses _ColorLockedNotSelected
		// whether or not it is selected.
		_HiScore.SetColorKeepAlpha(m_bIsSelected ? (IsPlayable ? _ColorSelected : _ColorLockedNotSelected) : (IsPlayable ? _ColorNotSelected : _ColorLockedNotSelected));
		
		if (m_bIsSelected)
		{
			// Only a locked stage explains its requirements when selected; deselecting hides the
			// pop-up in every case.
			if (_PopUpMsg != null && !m_pStageData.Unlocked)
			{
				_PopUpMsg.Show(GetRequirementsText());
			}
		}
		else
		{
			if (_PopUpMsg != null)
			{
				_PopUpMsg.Hide();
			}
		}
		
		if (_Focus != null)
		{
			_Focus.IsSelected = m_bIsSelected;
			
			// The focus state follows playability, so a locked stage's focus is set to its
			// disabled state.
			if (IsPlayable)
			{
				_Focus.SetStateEnabled();
			}
			else
			{
				_Focus.SetStateDisabled();
			}
		}
		
		_StageIconMedals.Selected = m_bIsSelected;

		if (bSelected && EventButtonSelected != null)
		{
			EventButtonSelected(this);
		}
	}
	
	//----------------------------------------------------------------
	public override void EvGamePadBtnDown(Action<TDialogComponent, int, Camera> performAction, int playerId = -1)
	{
		if (Visible && IsActive)
		{
			if (IsPlayable)
			{
				// During either hangar tutorial status even a playable stage will not start. The
				// press plays the disabled sound, shows the tutorial pop-up and raises
				// EventPressedButTutorialHangar.
				if (TutorialManager.Status != TutorialManager.EStatus.HANGAR_FIRST_UPGRADE && TutorialManager.Status != TutorialManager.EStatus.HANGAR_SECOND_UPGRADE)
				{
					if (performAction != null)
						performAction(this, playerId, null);

					PlaySfxOnTouchDownActive();
				}
				else
				{
					PlaySfxOnTouchDownDisabled();
					if (_PopUpMsg != null)
					{
						_PopUpMsg.Show(TSingleton<LocalizationManager>.singleton.GetText(_LIDTutorialHangar));
					}
					if (EventPressedButTutorialHangar != null)
					{
						EventPressedButTutorialHangar();
					}
				}
			}
			else
			{
				PlaySfxOnTouchDownDisabled();
			}
		}
	}

	private string GetRequirementsText()
	{
		// The requirements text is a localized header followed by one line.
		string requisites = TSingleton<LocalizationManager>.singleton.GetText("ID_M_093");
		int numMedals = _DialogSelectStage.NumTotalMedals;
		// For a stage needing 10 medals with 7 owned, the medal line is formatted with 3. Index
		// m_nStageNr - 2 is the zero-based index of the previous stage.
		if (m_pStageData.NumMedalsToUnlock > numMedals)
		{
			// The medals-only line is used when completing the previous stage is not required or
			// is already done; otherwise the line asks for both.
			if (!m_pStageData._CompletePrevStageToUnlock || _DialogSelectStage.IsStageCompleted(m_nStageNr - 2, GameSettings.SelectedStageType))
			{
				requisites += ("\n" + string.Format(TSingleton<LocalizationManager>.singleton.GetText(_MoreMedalsLID), m_pStageData.NumMedalsToUnlock-numMedals));
			}
			else
			{
				requisites += ("\n" + string.Format(TSingleton<LocalizationManager>.singleton.GetText(_CompletePreviousAndMoreMedalsLID), m_pStageData.NumMedalsToUnlock - numMedals));
			}
		}
		else
		{
			// With enough medals but still locked, only the complete-previous message is added.
			requisites += ("\n" + TSingleton<LocalizationManager>.singleton.GetText(_CompletePreviousLID));
		}
		return requisites;
	}

}
