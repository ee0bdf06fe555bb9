/*
 * Two console panels mirror the hangar's plane state: one counts down to the next plane and the
 * other shows the plane count against the maximum, with full and not-full indicators. Both
 * subscribe to static events in Awake and unsubscribe in OnDestroy, so a destroyed panel is no
 * longer called by those events.
 */
using UnityEngine;
using System;

public class PanelConsolePlaneProduction : MonoBehaviour
{
	public TextMesh _TimeToNextPlane;

	public AlignItemsHorizontal _Align;

    private void Awake()
    {
        Hangar.EventNewPlanesInHangar += EvNumShipsChanged;

        DialogConsoleSelectStage.EventIntroStartInitializing += EvIntroStartInitializing;
    }

	private void OnDestroy()
    {
		Hangar.EventNewPlanesInHangar -= EvNumShipsChanged;
		DialogConsoleSelectStage.EventIntroStartInitializing -= EvIntroStartInitializing;
	}
	
	private void Start()
    {
		_TimeToNextPlane.text = "00:00:00";

		_Align.Align();
	}

	private void Update() 
    {
		// The countdown is refreshed only while the hangar has room, and once it reaches zero the
		// last shown text stays.
		if (!TSingleton<Hangar>.singleton.IsMaxPlanesInHangar)
        {
			// CeilToInt rounds partial seconds up, so 59.2 seconds left becomes 60 and shows as
			// "00:01:00".
			TimeSpan waitTime = new TimeSpan(0, 0, Mathf.CeilToInt(TSingleton<Hangar>.singleton.GetTimeLeft()));
			if (waitTime.TotalSeconds > 0)
            {
				_TimeToNextPlane.text = waitTime.Hours.ToString("D2") + ":" + waitTime.Minutes.ToString("D2") + ":" + 	waitTime.Seconds.ToString("D2");
			}
		}
	}

	private void EvNumShipsChanged(int nNumShips)
    {
		// Turning the component off while the hangar is full stops Update from running until the
		// plane count changes again.
		enabled = !TSingleton<Hangar>.singleton.IsMaxPlanesInHangar;
	}

	private void EvIntroStartInitializing(DialogConsoleSelectStage pDialog)
    {
		enabled = !TSingleton<Hangar>.singleton.IsMaxPlanesInHangar;
	}
}

public class PanelConsoleStageNumShips : MonoBehaviour
{
	public DialogFadeInOut _FadeInOut;
	public TextMesh _NumShips;
	public Renderer _IconShip;
	public SOColor _ColorActive;
	public SOColor _ColorDisabled;

	public GameObject _Full;
	public GameObject _NotFull;

	private void Awake()
    {
		Hangar.EventNewPlanesInHangar += EvNumShipsChanged;
		DialogConsoleSelectStage.EventIntroStartInitializing += EvIntroStartInitializing;
		DialogConsoleSelectStage.EventIntroShowButtons += EvDialogConsoleSelectStageIntroShowButtons;
    }
	
	private void OnDestroy()
    {
		Hangar.EventNewPlanesInHangar -= EvNumShipsChanged;
		DialogConsoleSelectStage.EventIntroStartInitializing -= EvIntroStartInitializing;
		DialogConsoleSelectStage.EventIntroShowButtons -= EvDialogConsoleSelectStageIntroShowButtons;
    }
	
	private void Start()
    {
		UpdateNumShips();
	}
	private void EvNumShipsChanged(int nNumShips)
    {
		UpdateNumShips();
    }
	
	private void UpdateNumShips()
    {
		string sNumShips = TSingleton<Hangar>.singleton.NumPlanesInHangar.ToString("D2") + "/" + TSingleton<Hangar>.singleton.MaxNumPlanesInHangar.ToString("D2");
		_NumShips.text = sNumShips;
		
		// The icon and the text use the active color only when at least one plane is in the
		// hangar.
		_IconShip.material.SetColorKeepAlpha(TSingleton<Hangar>.singleton.NumPlanesInHangar > 0 ? _ColorActive : _ColorDisabled);
		_NumShips.SetColorKeepAlpha(TSingleton<Hangar>.singleton.NumPlanesInHangar > 0 ? _ColorActive : _ColorDisabled);
		
		_Full.SetActive(TSingleton<Hangar>.singleton.IsMaxPlanesInHangar);
		// _NotFull copies the state _Full was just given, so it must be set after it.
		_NotFull.SetActive(!_Full.activeSelf);
	}
	
	private void EvIntroStartInitializing(DialogConsoleSelectStage pDialog)
    {
		_FadeInOut.SetVisible(false);
	}
	
	protected void EvDialogConsoleSelectStageIntroShowButtons(DialogConsoleSelectStage pDialog)
    {
		_FadeInOut.Visible = true;
	}
	
	private void EvBtnSpeedUpPlaneProductionPressed()
    {
		_FadeInOut.Visible = false;
	}
}
