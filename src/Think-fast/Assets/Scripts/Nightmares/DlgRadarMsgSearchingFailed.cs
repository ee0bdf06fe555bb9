/*
 * Shows itself when RadarController reports a failed scan, fades out when a new scan starts and
 * disappears at once when the bestiary console opens. The base class's end-of-message event is
 * passed on as the static EventEndShowing, which the search slider uses to allow changes again.
 */
using System;
using UnityEngine;

// "Searching failed" message of the radar. When it has come up the radar goes back to idle and the search can start again.
public class DlgRadarMsgSearchingFailed : DlgMessagePopupCenterFadeInOut
{
	public string _LocalizationID;

	public static event Action EventEndShowing;

	protected sealed override void Awake()
	{
		base.Awake();

		EventEndShowingMsg += EvEndShowingMsg;
		RadarController.EventScanFailed += EvScanFailed;
		RadarController.EventStartScanning += EvStartScanning;
		DialogConsoleBestiary.EventShowed += EvDialogConsoleBestiaryShowed;
	}

	protected sealed override void OnDestroy()
	{
		EventEndShowingMsg -= EvEndShowingMsg;
		RadarController.EventScanFailed -= EvScanFailed;
		RadarController.EventStartScanning -= EvStartScanning;
		DialogConsoleBestiary.EventShowed -= EvDialogConsoleBestiaryShowed;

		base.OnDestroy();
	}

	private void Start()
	{
		SetText(TSingleton<LocalizationManager>.singleton.GetText(_LocalizationID));
	}

	public override void Show()
	{
		// The text is fetched again on every Show, not only at Start, so the shown message picks
		// up any change in LocalizationManager's text.
		SetText(TSingleton<LocalizationManager>.singleton.GetText(_LocalizationID));

		base.Show();
	}

	private void EvScanFailed()
	{
		Show();
	}

	private void EvStartScanning(RadarController pRadar)
	{
		Hide();
	}

	private void EvDialogConsoleBestiaryShowed(DialogConsoleBestiary pDialog)
	{
		HideNow();
	}

	private void EvEndShowingMsg()
	{
		if (EventEndShowing != null)
		{
			EventEndShowing();
		}
	}
}
