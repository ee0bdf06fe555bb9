/*
 * Shows the player's total collected stars. The display starts hidden when the select-stage intro
 * initializes, and fades in with the buttons unless the tutorial is on FIRST_PLAY. The number is
 * refreshed when the upgrade shop fades back to this screen, because spending may have changed it.
 * Each text change is followed by Align, since the width of the number shifts the row's layout.
 */
using UnityEngine;

public class DlgSelectStageNumStarsInfo : MonoBehaviour 
{
	public TextMesh _TextCurrentNumStarts;
	public AlignItemsHorizontal _Align;
	public DialogFadeInOut _Fader;

	private void Awake()
	{
		DialogConsoleSelectStage.EventIntroStartInitializing += EvIntroStartInitializing;
		DialogConsoleSelectStage.EventIntroShowButtons += EvButtonsStartShowing;
		DialogConsoleUpgradeShop.EventEndFadingToDialogSelectStage += EvDialogUpgradeShopEndFadingToSelectStage;
	}

	private void OnDestroy()
	{
		DialogConsoleSelectStage.EventIntroStartInitializing -= EvIntroStartInitializing;
		DialogConsoleSelectStage.EventIntroShowButtons -= EvButtonsStartShowing;
		DialogConsoleUpgradeShop.EventEndFadingToDialogSelectStage -= EvDialogUpgradeShopEndFadingToSelectStage;
	}

	private void EvIntroStartInitializing(DialogConsoleSelectStage pDialog)
	{
		_Fader.SetVisible(false);
	}

	private void EvButtonsStartShowing(DialogConsoleSelectStage pDialog)
	{
		// During FIRST_PLAY the counter stays hidden for this intro.
		if (TutorialManager.Status != TutorialManager.EStatus.FIRST_PLAY)
		{
			_Fader.Visible = true;
			_TextCurrentNumStarts.text = SaveGame.CurrentNumCollectedStars.ToString();
			_Align.Align();
		}
	}

	private void EvDialogUpgradeShopEndFadingToSelectStage()
	{
		// Only the text and layout are refreshed here, and visibility is left unchanged.
		_TextCurrentNumStarts.text = SaveGame.CurrentNumCollectedStars.ToString();
		_Align.Align();
	}

	private void EvDialogSelectStageShowed(DialogConsoleSelectStage pDialog)
	{
		if (TutorialManager.Status != TutorialManager.EStatus.FIRST_PLAY)
		{
			_Fader.Visible = true;
			_TextCurrentNumStarts.text = SaveGame.CurrentNumCollectedStars.ToString();
			_Align.Align();
		}
		else
		{
			_Fader.SetVisible(false);
		}
	}
}
