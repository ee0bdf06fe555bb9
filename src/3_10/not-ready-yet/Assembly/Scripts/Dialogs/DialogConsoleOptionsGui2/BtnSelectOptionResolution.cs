/*
 * Lets the player pick a screen resolution on a vertical slider moved with the Up and Down virtual
 * buttons. m_nCurrentResolutionIndex holds the applied resolution and m_nCurrentValue the
 * highlighted one, and the confirm button is shown when they differ. Releasing Fire or Select
 * while confirm is active applies the highlighted size through ScreenManager.SetResolution and
 * commits it as the applied index. Holding Up or Down auto-repeats through Update, which runs only
 * while the component is enabled, so every path that ends a hold also disables it.
 */
using UnityEngine;

public class BtnSelectOptionResolution : ButtonConsoleSelectOption
{
	[Header("Button Resolution Settings")]
	public VerticalSliderStringsConsole _ItemSlider;

	/// <summary>
	/// Seconds a direction must be held before auto-repeat begins.
	/// </summary>
	public float _TimeToStartSpeedUp = 0.5f;

	/// <summary>
	/// Seconds between auto-repeat steps once repeating has started.
	/// </summary>
	public float _TimeBtwSpeedUp = 0.25f;

	public float _TimeToSelectNewRes = 3f;

	/// <summary>
	/// Filtered, sorted resolutions whose indices match the slider items one for one.
	/// </summary>
	private System.Collections.Generic.List<Resolution> m_vResolutions = new System.Collections.Generic.List<Resolution>();

	private int m_nCurrentResolutionIndex;

	private int m_nCurrentValue;

	/// <summary>
	/// Step applied per auto-repeat tick: -1 while Up is held, +1 while Down is held, 0 when idle.
	/// </summary>
	private int m_nDeltaNextIndex;

	private float m_fTimerToSpeedUp;

	private float m_fTimerSpeedUp;

	protected override bool ShowConfirm
	{
		get
		{
			return true;
		}
	}

	public Resolution CurrentResolution
	{
		get
		{
			// Indexes the list directly, so it throws if read before Init has filled it.
			return m_vResolutions[m_nCurrentResolutionIndex];
		}
	}

	public Resolution SelectedResolution
	{
		get
		{
			return m_vResolutions[m_nCurrentValue];
		}
	}

	public bool IsNewResolutionSelected
	{
		get
		{
			return m_nCurrentValue != m_nCurrentResolutionIndex;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		DialogConsoleOptions.EventDialogShowed += EvBtnOptionsPressed;
	}

	private void OnDestroy()
	{
		DialogConsoleOptions.EventDialogShowed -= EvBtnOptionsPressed;
	}

	public override void Init()
	{
		base.Init();
		// The list is built only on the first Init, and later calls only reset the slider to the
		// applied index.
		if (m_vResolutions.Count == 0)
		{
			m_vResolutions = GetResolutions();
			string[] array = new string[m_vResolutions.Count];
			for (int i = 0; i < m_vResolutions.Count; i++)
			{
				// If no entry matches the current screen size, the index keeps its previous value,
				// which is 0 on the first build.
				if (m_vResolutions[i].width == Screen.width && m_vResolutions[i].height == Screen.height)
				{
					m_nCurrentResolutionIndex = i;
				}
				// Slider labels read width then height, for example "1920x1080".
				array[i] = m_vResolutions[i].width + "x" + m_vResolutions[i].height;
			}
			_ItemSlider.SetItems(array);
		}
		_ItemSlider.SetValueNow(m_nCurrentResolutionIndex);
		_ItemSlider.SetVisible(false);
		// Update stays off until a direction is pressed.
		base.enabled = false;
	}

	private void Update()
	{
		if (m_fTimerToSpeedUp < _TimeToStartSpeedUp)
		{
			m_fTimerToSpeedUp += Time.unscaledDeltaTime;
			return;
		}
		// Unscaled time keeps repeating when the game's time scale is zero. With the defaults, a
		// held Down steps once on press, then again at about 0.75 s, 1.0 s and so on, until
		// MaxValue is reached.
		m_fTimerSpeedUp += Time.unscaledDeltaTime;
		if (m_fTimerSpeedUp >= _TimeBtwSpeedUp)
		{
			m_fTimerSpeedUp -= _TimeBtwSpeedUp;
			// Only the slider moves here; m_nCurrentValue catches up when the button is released.
			_ItemSlider.Value += m_nDeltaNextIndex;
			if ((m_nDeltaNextIndex >= 0 && _ItemSlider.Value >= _ItemSlider.MaxValue) || (m_nDeltaNextIndex <= 0 && _ItemSlider.Value <= 0f))
			{
				m_nDeltaNextIndex = 0;
				m_fTimerSpeedUp = 0f;
				m_fTimerToSpeedUp = 0f;
				base.enabled = false;
			}
		}
	}

	public void Refresh()
	{
		// Hides the slider, reselects so it returns to the applied resolution, then shows it
		// again.
		if (_ItemSlider.Visible)
		{
			_ItemSlider.SetVisible(false);
			SetSelected(true);
			_ItemSlider.SetVisible(true);
		}
	}

	protected override void SetSelected(bool bSelected)
	{
		base.SetSelected(bSelected);
		if (bSelected)
		{
			// Selecting always returns the slider to the applied resolution and hides confirm, so
			// an unconfirmed choice is dropped.
			_ItemSlider.SetValueNow(m_nCurrentResolutionIndex);
			_ItemSlider.SetVisible(false);
			_BtnConfirm.SetActive(false);
		}
		_ItemSlider.Visible = bSelected;
		m_nDeltaNextIndex = 0;
		m_fTimerSpeedUp = 0f;
		m_fTimerToSpeedUp = 0f;
		base.enabled = false;
	}

	public override void SetVisible(bool bVisible)
	{
		base.SetVisible(bVisible);
		_ItemSlider.SetVisible(bVisible);
	}

	public override void EvVirtualButtonPressed(GameInput.EVirtualButton eButton, int playerId, System.Action<TDialogComponent, int, Camera> performAction)
	{
		base.EvVirtualButtonPressed(eButton, playerId, performAction);
		switch (eButton)
		{
		default:
			// Other buttons return here and leave the confirm button untouched.
			return;
		// The list is sorted ascending, so Up moves toward smaller resolutions and Down toward
		// larger ones.
		case GameInput.EVirtualButton.Up:
			if (_ItemSlider.Value > 0f)
			{
				_ItemSlider.Value--;
			}
			if (_ItemSlider.Value >= 0f)
			{
				m_nCurrentValue = _ItemSlider.ValueToInt;
				m_nDeltaNextIndex = -1;
				base.enabled = true;
			}
			break;
		case GameInput.EVirtualButton.Down:
			if (_ItemSlider.Value < _ItemSlider.MaxValue)
			{
				_ItemSlider.Value++;
			}
			if (_ItemSlider.Value <= _ItemSlider.MaxValue)
			{
				m_nCurrentValue = _ItemSlider.ValueToInt;
				m_nDeltaNextIndex = 1;
				base.enabled = true;
			}
			break;
		}
		_BtnConfirm.SetActive(IsNewResolutionSelected);
	}

	public override void EvVirtualButtonReleased(GameInput.EVirtualButton eButton, int playerId, System.Action<TDialogComponent, int, Camera> performAction)
	{
		base.EvVirtualButtonReleased(eButton, playerId, performAction);
		switch (eButton)
		{
		case GameInput.EVirtualButton.Up:
		case GameInput.EVirtualButton.Down:
			// Syncs the highlighted index with any steps that auto-repeat made while the button
			// was held.
			if (_ItemSlider.Value != (float)m_nCurrentValue)
			{
				m_nCurrentValue = _ItemSlider.ValueToInt;
			}
			m_nDeltaNextIndex = 0;
			m_fTimerSpeedUp = 0f;
			m_fTimerToSpeedUp = 0f;
			base.enabled = false;
			break;
		case GameInput.EVirtualButton.Fire:
		case GameInput.EVirtualButton.Select:
			// Applies only if a press left a resolution that differs from the applied one.
			if (_BtnConfirm.activeSelf)
			{
				Resolution selectedResolution = SelectedResolution;
				ScreenManager.SetResolution(selectedResolution.width, selectedResolution.height);
				EvNewResolutionAccepted();
			}
			break;
		}
	}

	private void EvNewResolutionAccepted()
	{
		m_nCurrentResolutionIndex = m_nCurrentValue;
		_BtnConfirm.SetActive(false);
	}

	private void EvRevertResolution()
	{
		m_nDeltaNextIndex = 0;
		m_fTimerSpeedUp = 0f;
		m_fTimerToSpeedUp = 0f;
		base.enabled = false;
		m_nCurrentValue = m_nCurrentResolutionIndex;
		_ItemSlider.SetValueNow(m_nCurrentValue);
		_BtnConfirm.SetActive(false);
	}

	private System.Collections.Generic.List<Resolution> GetResolutions()
	{
		System.Collections.Generic.List<Resolution> list = new System.Collections.Generic.List<Resolution>();
		Resolution[] resolutions = Screen.resolutions;
		foreach (Resolution item in resolutions)
		{
			bool flag = false;
			foreach (Resolution item2 in list)
			{
				// An entry is dropped when it repeats a width and height already kept, or, once
				// the list holds an entry, when its width is below 1024.
				if (item.width < 1024 || (item2.width == item.width && item2.height == item.height))
				{
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				list.Insert(0, item);
			}
		}
		// Swap sort, ascending by width and then by height: 1280x720, 1024x768, 1280x1024 becomes
		// 1024x768, 1280x720, 1280x1024.
		for (int j = 0; j < list.Count; j++)
		{
			for (int k = j; k < list.Count; k++)
			{
				if (list[k].width < list[j].width || (list[k].width == list[j].width && list[k].height < list[j].height))
				{
					Resolution value = list[j];
					list[j] = list[k];
					list[k] = value;
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Runs when the options dialog announces it is showing.
	/// </summary>
	private void EvBtnOptionsPressed()
	{
		_ItemSlider.SetVisible(false);
	}
}
