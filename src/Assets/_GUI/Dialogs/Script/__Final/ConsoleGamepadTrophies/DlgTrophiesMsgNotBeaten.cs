/*
 * Shows a centred popup when a locked trophy button is selected and hides it when an unlocked
 * trophy or the overview is selected. When the trophies dialog is shown, the popup hides at once
 * with no fade. Show reloads the text from the localization manager each time, so the message uses
 * the language that is current when it appears.
 */
using UnityEngine;

public class DlgTrophiesMsgNotBeaten : DlgMessagePopupCenterFadeInOut 
{
	
	public string _LocalizationID;


	protected override sealed void Awake()
	{
		base.Awake();

		ButtonConsoleSelectTrophy.EventButtonSelected 				+= EvButtonSelectTrophySelected;
		ButtonConsoleSelectTrophyOverview.EventButtonSelected 		+= EvButtonSelectTrophyOverviewSelected;
		DialogConsoleTrophies.EventShowed 							+= EvDialogConsoleTrophiesShowed;
	}

	protected override sealed void OnDestroy()
	{
		ButtonConsoleSelectTrophy.EventButtonSelected 			-= EvButtonSelectTrophySelected;
		ButtonConsoleSelectTrophyOverview.EventButtonSelected 	-= EvButtonSelectTrophyOverviewSelected;
		DialogConsoleTrophies.EventShowed 						-= EvDialogConsoleTrophiesShowed;

		base.OnDestroy();
	}


	private void EvDialogConsoleTrophiesShowed(DialogConsoleTrophies pDialog)
	{
		HideNow();
	}

	private void EvButtonSelectTrophyOverviewSelected(ButtonConsoleSelectTrophyOverview pButton)
	{
		Hide();
	}

	private void EvButtonSelectTrophySelected(ButtonConsoleSelectTrophy pButton)
	{
		// IsUnlocked alone decides this: an unlocked trophy hides the message and a locked one
		// shows it.
		if(pButton.IsUnlocked)
			Hide();
		else
			Show();
	}
	
	void Start()
	{
		SetText(TSingleton<LocalizationManager>.singleton.GetText(_LocalizationID));
	}

	public override void Show()
	{
		SetText(TSingleton<LocalizationManager>.singleton.GetText(_LocalizationID));

		base.Show();
	}

}
