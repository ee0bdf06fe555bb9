/*
 * A popup whose text comes from _LocalizationID. The text is fetched at Start and again on each
 * Show. The popup hides itself whenever the select-stage intro starts initializing.
 */
using UnityEngine;

public class DlgSelectStageMsgNoShips : DlgMessagePopupCenterFadeIn 
{
	public string _LocalizationID;

	protected sealed override void Awake()
	{
		base.Awake();

		DialogConsoleSelectStage.EventIntroStartInitializing += EvDialogConsoleSelectStageIntroStartInitializing;
	}

	protected sealed override void OnDestroy()
	{
		DialogConsoleSelectStage.EventIntroStartInitializing -= EvDialogConsoleSelectStageIntroStartInitializing;
		base.OnDestroy();
	}

	private void EvDialogConsoleSelectStageIntroStartInitializing(DialogConsoleSelectStage pDialog)
	{
		Hide();
	}

	private void Start()
	{
		SetText(LocalizationManager.singleton.GetText(_LocalizationID));
	}

	public sealed override void Show()
	{
		SetText(LocalizationManager.singleton.GetText(_LocalizationID));
		base.Show();
	}
}
