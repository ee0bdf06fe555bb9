/*
 * Drives one difficulty button on the select-difficulty console. Init is called first with that
 * difficulty's mission states; it sets up the medal dots and the card indicator, then leaves the
 * button unselected. After that, every change of selection goes through the IsSelected setter into
 * SetSelected. SetSelected recolours the border and the name, shows or hides the medal-dot fade,
 * and swaps each dot's material. It picks among four looks, from whether all missions are
 * completed and whether the button is selected.
 */
using UnityEngine;

public class BtnSelectDifficulty : MovingMenuButton
{
	#region Data holder
	/// <summary>
	/// One medal dot. Its completed flag is fixed by Init, and selection then only picks between
	/// that flag's two materials.
	/// </summary>
	[System.Serializable]
	public class MedalDotsData
	{
		public Renderer _Renderer;
		public Material _MaterialDotCompleted;
		public Material _MaterialDotCompletedNotSelected;
		public Material _MaterialDotNotCompleted;
		public Material _MaterialDotNotCompletedNotSelected;

		private bool m_bIsCompleted;

		/// <summary>
		/// Must run before SetSelected, because SetSelected reads m_bIsCompleted. It starts the dot
		/// in its not-selected material.
		/// </summary>
		public void Init(bool bCompleted)
		{
			m_bIsCompleted = bCompleted;
			_Renderer.material = m_bIsCompleted ? _MaterialDotCompletedNotSelected : _MaterialDotNotCompletedNotSelected;
		}

		public void SetSelected(bool bSelected)
		{
			if (bSelected)
			{
				_Renderer.material = m_bIsCompleted ? _MaterialDotCompleted : _MaterialDotNotCompleted;
			}
			else
			{
				_Renderer.material = m_bIsCompleted ? _MaterialDotCompletedNotSelected : _MaterialDotNotCompletedNotSelected;
			}
		}
	}
	#endregion

	#region Attributes
	// Inspector attributes
	private bool m_bAllMissionsCompleted;

	public SOColor _ColorNotCompletedNotSelected;
	public SOColor _ColorNotCompletedSelected;
	public SOColor _ColorCompletedNotSelected;
	public SOColor _ColorCompletedSelected;
	public SOColor _ColorNameNotCompletedNotSelected;
	public SOColor _ColorNameNotCompletedSelected;
	public SOColor _ColorNameCompletedNotSelected;
	public SOColor _ColorNameCompletedSelected;

	public TextMesh _Name;
	public DialogInOut _FadeMedalsDots;
	public AudioClip _SfxGamePadBtnDown;

	public GameObject _CardIndicator;

	public MedalDotsData[] _DotsMedals;

	// private variable
	protected bool m_bIsSelected;
	#endregion

	#region Properties
	/// <summary>
	/// The setter goes through SetSelected, so assigning it refreshes every visual and does not
	/// only store the flag.
	/// </summary>
	public override bool IsSelected
	{
		get { return m_bIsSelected; }
		set { SetSelected(value); }
	}
	#endregion

	#region Functions
	// Initialise the button 
	public virtual void Init(EGameDifficulty eDifficulty, int nSelectedStageNr, DialogConsoleSelectDifficulty.MissionsData cMissionsData)
	{
		// Hidden by default. It is shown only when a radar card exists and the stored stage and
		// difficulty both match this button.
		_CardIndicator.SetActive(false);

		if (TSingleton<CardsManager>.singleton.IsRadarCardGenerated)
		{
			int nStageNum = PlayerPrefsWrapper.GetIntSecure("ForceCardStageNum", -1);
			int nDifficulty = PlayerPrefsWrapper.GetIntSecure("ForceCardStageDifficulty", -1);

			// Both stored values default to -1 when absent, so the >= 0 checks keep the indicator
			// off when no forced card is recorded.
			if (nStageNum >= 0 && nDifficulty >= 0 && nStageNum == nSelectedStageNr && (int)eDifficulty == nDifficulty)
			{
				_CardIndicator.SetActive(true);
			}
		}

		// Cached for SetSelected. Only COMPLETED counts here, so a mission that is only
		// JUST_COMPLETED keeps this false.
		m_bAllMissionsCompleted = cMissionsData.AllCompleted;

		for (int i = 0; i < _DotsMedals.Length; ++i)
		{
			// A just-completed mission already lights its dot as completed, even though
			// AllCompleted does not count it.
			_DotsMedals[i].Init(cMissionsData.IsCompleted(i) || cMissionsData.IsJustCompleted(i));
		}
		// Applies the unselected colours, which depend on the values set just above.
		SetSelected(false);
	}

	// Change the color and visibility of the button according to the state
	protected virtual void SetSelected(bool bSelected)
	{
		m_bIsSelected = bSelected;

		// Color of the border
		if (_BorderGUI != null)
		{
			if (m_bAllMissionsCompleted)
			{
				// The all-completed state chooses the palette and selection chooses the shade
				// within it. For example, completed and unselected uses
				// _ColorCompletedNotSelected.
				_BorderGUI.GetComponent<Renderer>().material.SetColor(m_bIsSelected ? _ColorCompletedSelected : _ColorCompletedNotSelected);
			}
			else
			{
				_BorderGUI.GetComponent<Renderer>().material.SetColor(m_bIsSelected ? _ColorNotCompletedSelected : _ColorNotCompletedNotSelected);
			}
		}

		// Name color
		if (m_bAllMissionsCompleted)
		{
			_Name.color = m_bIsSelected ? _ColorNameCompletedSelected._Color : _ColorNameCompletedNotSelected._Color;
		}
		else
		{
			_Name.color = m_bIsSelected ? _ColorNameNotCompletedSelected._Color : _ColorNameNotCompletedNotSelected._Color;
		}

		// The medal dots are only visible while the button is selected.
		_FadeMedalsDots.Visible = m_bIsSelected;
		for (int i = 0; i < _DotsMedals.Length; ++i)
		{
			_DotsMedals[i].SetSelected(m_bIsSelected);
		}

		// Focus visibility
		if (_Focus != null)
		{
			_Focus.IsSelected = m_bIsSelected;
		}

	}

	// Change visibility 
	public override void SetVisible(bool bVisible)
	{
		base.SetVisible(bVisible);
		// The medal-dot fade is set along with the base button, so hiding the button also hides
		// its dots.
		_FadeMedalsDots.SetVisible(bVisible);
	}

	public override void EvGamePadBtnDown(System.Action<TDialogComponent, int, Camera> performAction, int playerId = -1)
	{
		base.EvGamePadBtnDown(performAction, playerId);
		// The click sound plays after the base handler has run the action.
		GetComponent<AudioSource>().playClip(_SfxGamePadBtnDown);
	}

	#endregion
}
