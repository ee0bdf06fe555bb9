/*
 * Adjusts the sound-effects volume on a vertical slider and writes each change straight to
 * GameSettings.SfxVolume. Up and Down step by _DeltaVolume and play a feedback sound, and holding
 * either one auto-repeats through Update, which runs only while enabled. Stick axes and up-down
 * drags move the volume by fractions of the screen height and stop any repeat.
 */
using UnityEngine;

public class BtnSelectOptionSfx : ButtonConsoleSelectOption
{
	public VerticalSliderConsole _VolumeSlider;

	/// <summary>
	/// Step per press and per repeat tick; Update stops repeating at 1 and at 0.
	/// </summary>
	public float _DeltaVolume = 0.1f;

	public float _TimeToStartSpeedUp = 0.5f;

	public float _TimeBtwSpeedUp = 0.25f;

	private float m_fTimerToSpeedUp;

	private float m_fTimerSpeedUp;

	/// <summary>
	/// Signed step Update applies on each tick; it is zero when idle.
	/// </summary>
	private float m_fDeltaVolume;

	protected override void Awake()
	{
		base.Awake();
		DialogConsoleOptions.EventDialogShowed += EvBtnOptionsPressed;
	}

	private void OnDestroy()
	{
		DialogConsoleOptions.EventDialogShowed -= EvBtnOptionsPressed;
	}

	private void EvBtnOptionsPressed()
	{
		_VolumeSlider.SetVisible(false);
	}

	public override void Init()
	{
		base.Init();
		// The slider starts at the stored volume, with repeat off until a press.
		_VolumeSlider.SetValueNow(GameSettings.SfxVolume);
		_VolumeSlider.SetVisible(false);
		base.enabled = false;
	}

	protected override void SetSelected(bool bSelected)
	{
		base.SetSelected(bSelected);
		_VolumeSlider.Visible = bSelected;
	}

	public override void SetVisible(bool bVisible)
	{
		base.SetVisible(bVisible);
		_VolumeSlider.SetVisible(bVisible);
	}

	public override void EvVirtualButtonPressed(GameInput.EVirtualButton eButton, int playerId, System.Action<TDialogComponent, int, Camera> performAction)
	{
		base.EvVirtualButtonPressed(eButton, playerId, performAction);
		if (eButton == GameInput.EVirtualButton.Up)
		{
			_VolumeSlider.Value += _DeltaVolume;
			GameSettings.SfxVolume = _VolumeSlider.Value;
			// Uses this button's own press sound if one is assigned, otherwise the dialog
			// manager's default.
			PlayAudio(((bool)_SfxGamePadBtnDown) ? _SfxGamePadBtnDown : TSingleton<DialogManager>.singleton._DefaultSfxOnTouchDownActive);
			// Repeat is armed only if there is room left to climb.
			if (_VolumeSlider.Value < 1f)
			{
				m_fDeltaVolume = _DeltaVolume;
				base.enabled = true;
			}
		}
		else if (eButton == GameInput.EVirtualButton.Down)
		{
			_VolumeSlider.Value -= _DeltaVolume;
			GameSettings.SfxVolume = _VolumeSlider.Value;
			PlayAudio(((bool)_SfxGamePadBtnDown) ? _SfxGamePadBtnDown : TSingleton<DialogManager>.singleton._DefaultSfxOnTouchDownActive);
			if (_VolumeSlider.Value > 0f)
			{
				m_fDeltaVolume = 0f - _DeltaVolume;
				base.enabled = true;
			}
		}
	}

	public override void EvVirtualButtonReleased(GameInput.EVirtualButton eButton, int playerId, System.Action<TDialogComponent, int, Camera> performAction)
	{
		base.EvVirtualButtonReleased(eButton, playerId, performAction);
		if (eButton == GameInput.EVirtualButton.Up || eButton == GameInput.EVirtualButton.Down)
		{
			m_fDeltaVolume = 0f;
			m_fTimerSpeedUp = 0f;
			m_fTimerToSpeedUp = 0f;
			base.enabled = false;
		}
	}

	private void Update()
	{
		// With the defaults and Up held from 0.5, the press gives 0.6, then after 0.5 s unscaled
		// further ticks every 0.25 s add 0.1 until 1 is reached and repeat turns itself off.
		if (m_fTimerToSpeedUp < _TimeToStartSpeedUp)
		{
			m_fTimerToSpeedUp += Time.unscaledDeltaTime;
			return;
		}
		m_fTimerSpeedUp += Time.unscaledDeltaTime;
		if (m_fTimerSpeedUp >= _TimeBtwSpeedUp)
		{
			m_fTimerSpeedUp -= _TimeBtwSpeedUp;
			_VolumeSlider.Value += m_fDeltaVolume;
			GameSettings.SfxVolume = _VolumeSlider.Value;
			PlayAudio(((bool)_SfxGamePadBtnDown) ? _SfxGamePadBtnDown : TSingleton<DialogManager>.singleton._DefaultSfxOnTouchDownActive);
			if ((m_fDeltaVolume >= 0f && _VolumeSlider.Value >= 1f) || (m_fDeltaVolume <= 0f && _VolumeSlider.Value <= 0f))
			{
				m_fDeltaVolume = 0f;
				m_fTimerSpeedUp = 0f;
				m_fTimerToSpeedUp = 0f;
				base.enabled = false;
			}
		}
	}

	private float TouchHeight => Screen.height;

	public override void EvAxesUpdated(Vector2 axes, bool moved, int playerId)
	{
		// Stick input is scaled by 10 and fed through the drag path. Turning Update off first
		// keeps a running repeat from also moving the volume.
		Vector3 delta = axes * 10f;
		base.enabled = false;
		EvDragUpDown(delta);
		m_fDeltaVolume = 0f;
	}

	public override void EvDragUpDown(Vector3 vDelta)
	{
		// Dividing by the screen height means a drag across the full height changes the volume by
		// 1; on a 1080-pixel screen, 108 pixels gives 0.1.
		float num = vDelta.y / TouchHeight;
		_VolumeSlider.Value += num;
		GameSettings.SfxVolume = _VolumeSlider.Value;
		m_fDeltaVolume = 0f - num;
	}

	public override bool HasDragUpDown => true;
}
