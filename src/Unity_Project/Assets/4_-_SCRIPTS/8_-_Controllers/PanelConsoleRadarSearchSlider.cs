using UnityEngine;
using System;

/// <summary>
/// Range slider of the radar search (0: narrow and cheap, 1: wide and dear). It moves while the search
/// button is selected: Up/Down on the gamepad or a drag on the button. RadarController sets the range and the price from it.
/// </summary>
public class PanelConsoleRadarSearchSlider : MonoBehaviour
{
	public VerticalSliderConsole _Slider;
	public float _GamePadStep = 0.1f;		// value change of one Up/Down press
	public float _DragSpeed = 2.0f;			// value change of a drag over the whole screen height

	public static event Action<float> EventSliderValueChanged;

	float m_fValue = 0;
	bool m_bSearchSelected = false;
	bool m_bScanning = false;

	void Awake()
	{
		ButtonConsoleSelectRadar.EventButtonSelected += EvRadarSelected;
		ButtonConsoleRadarSearch.EventButtonSelected += EvSearchSelected;
		ButtonConsoleRadarSearch.EventButtonUnselected += EvSearchUnselected;
		DialogConsoleBestiary.EventBackFromRadarOptionsPressed += EvBackFromRadarOptions;
		ButtonConsoleRadarSearch.EventRemoteDrag += EvRemoteDrag;
		RadarController.EventStartScanning += EvStartScanning;
		DlgRadarMsgSearchingFailed.EventEndShowing += EvSearchingCompleted;
		GameInput.EventVirtualButtonPressed += EvVirtualButtonPressed;
	}

	void OnDestroy()
	{
		ButtonConsoleSelectRadar.EventButtonSelected -= EvRadarSelected;
		ButtonConsoleRadarSearch.EventButtonSelected -= EvSearchSelected;
		ButtonConsoleRadarSearch.EventButtonUnselected -= EvSearchUnselected;
		DialogConsoleBestiary.EventBackFromRadarOptionsPressed -= EvBackFromRadarOptions;
		ButtonConsoleRadarSearch.EventRemoteDrag -= EvRemoteDrag;
		RadarController.EventStartScanning -= EvStartScanning;
		DlgRadarMsgSearchingFailed.EventEndShowing -= EvSearchingCompleted;
		GameInput.EventVirtualButtonPressed -= EvVirtualButtonPressed;
	}

	// the radar starts anew at the narrowest range, the slider off until the search button is selected in its options
	void EvRadarSelected(ButtonConsoleSelectRadar pButton)
	{
		m_fValue = 0;
		m_bScanning = false;
		if (_Slider != null)
		{
			_Slider.SetValueNow(0);
		}

		if (EventSliderValueChanged != null)
		{
			EventSliderValueChanged(m_fValue);
		}
		m_bSearchSelected = false;	// after the price change, which selects the hidden search button again
	}

	void EvSearchSelected(ButtonConsoleRadarSearch pButton)
	{
		m_bSearchSelected = true;
	}

	void EvSearchUnselected(ButtonConsoleRadarSearch pButton)
	{
		m_bSearchSelected = false;
	}

	// Back leaves the radar options with the search button
	void EvBackFromRadarOptions(DialogConsoleBestiary pDialog)
	{
		m_bSearchSelected = false;
	}

	void EvStartScanning(RadarController pRadar)
	{
		m_bScanning = true;
	}

	void EvSearchingCompleted()
	{
		m_bScanning = false;
	}

	void EvVirtualButtonPressed(GameInput.EVirtualButton eButton, int nPlayerId)
	{
		if (eButton == GameInput.EVirtualButton.Up)
		{
			ChangeValue(_GamePadStep);
		}
		else if (eButton == GameInput.EVirtualButton.Down)
		{
			ChangeValue(-_GamePadStep);
		}
	}

	// drag up widens the range
	void EvRemoteDrag(float fDelta)
	{
		ChangeValue(fDelta * _DragSpeed);
	}

	void ChangeValue(float fDelta)
	{
		if (!m_bSearchSelected || m_bScanning || !gameObject.activeInHierarchy)
		{
			return;
		}

		float fValue = Mathf.Clamp01(m_fValue + fDelta);
		if (fValue == m_fValue)
		{
			return;
		}

		m_fValue = fValue;
		if (_Slider != null)
		{
			_Slider.Value = m_fValue;
		}

		if (EventSliderValueChanged != null)
		{
			EventSliderValueChanged(m_fValue);
		}
	}
}
