/*
 * Menu option button that recolors its name text, border and focus marker by two flags, selected
 * and enabled, taking each color from normal or locked color assets. Both the IsSelected and
 * Enabled setters go through SetSelected, which also raises the static EventOptionSwitched with
 * ShowConfirm whenever the option ends up selected. A gamepad press is passed to the base handler
 * and then plays an enabled or disabled sound, falling back to DialogManager defaults for the
 * clip, audio source and pitch range.
 */
using System;
using UnityEngine;

public class ButtonConsoleSelectOption : MovingMenuButton
{
	[Header("Basic Settings")]
	public UnityEngine.TextMesh _Name;          // Nazwa gracza
	public GameObject           _BtnConfirm;

	[Header("Color Settings")]
	public SOColor              _ColorNotSelected;
	public SOColor              _ColorSelected;
	public SOColor              _ColorNameNotSelected;
	public SOColor              _ColorNameSelected;

	[Header("Colors Locked")]
	public SOColor              _ColorLockedSelected;
	public SOColor              _ColorLockedNotSelected;
	public SOColor              _ColorNameLockedSelected;
	public SOColor              _ColorNameLockedNotSelected;

	[Header("Audio Settings")]
	public AudioClip            _SfxGamePadBtnDown;
	public AudioClip            _SfxGamePadBtnDownDisabled;
	public bool                 _OverridePitch;
	public float                _SfxVolume = 1.0f;
	public Vector2              _MinMaxPitch = Vector2.one;

	/// <summary>
	/// Static, so listeners hear every instance; the bool is the ShowConfirm value of the option
	/// just selected.
	/// </summary>
	public static event System.Action<bool> EventOptionSwitched;

	// - - - - - - -
	public override bool IsActive
	{
		get
		{
			// Always reports active; locking is expressed through Enabled instead.
			return true;
		}
	}

	// - - - - - - -
	public override bool IsSelected
	{
		get
		{
			return m_bSelected;
		}
		set
		{
			SetSelected(value);
		}
	}

	// - - - - - - -
	public override bool Enabled
	{
		get
		{
			return base.Enabled;
		}
		set
		{
			base.Enabled = value;
			// Reapplies the current selection so colors switch between the normal and locked sets
			// at once.
			SetSelected(m_bSelected);
		}
	}

	protected virtual bool ShowConfirm
	{
		// Subclasses override this to make the selection event ask for the confirm button.
		get { return false; }
	}

	// - - - - - - -
	public virtual void Init()
	{
		// Starts deselected and, unless _OverridePitch is set, copies the shared default pitch
		// range.
		SetSelected(false);
		if (!_OverridePitch)
			_MinMaxPitch = DialogManager.singleton._DefaultMinMaxPitch;
	}

	// - - - - - - -
	protected virtual void SetSelected(bool bSelected)
	{
		m_bSelected = bSelected;
		// Four cases: selected and enabled use _ColorNameSelected and _ColorSelected, selected and
		// locked use the locked selected colors, and the same split applies when not selected.
		if (m_bSelected)
		{
			// Name change
			_Name.SetColorKeepAlpha(Enabled ? _ColorNameSelected._Color : _ColorNameLockedSelected._Color);
			
			// Border change
			if (_BorderGUI)
				_BorderGUI.GetComponent<Renderer>().material.SetColorKeepAlpha(Enabled ? _ColorSelected._Color : _ColorLockedSelected._Color);
		}
		else
		{
			// Name change
			_Name.SetColorKeepAlpha(Enabled ? _ColorNameNotSelected._Color : _ColorNameLockedNotSelected._Color);
			
			// Border change
			if (_BorderGUI)
				_BorderGUI.GetComponent<Renderer>().material.SetColorKeepAlpha(Enabled ? _ColorNotSelected._Color : _ColorLockedNotSelected._Color);
		}

		if (_Focus)
		{
			_Focus.IsSelected = m_bSelected;
			// The focus marker takes the enabled or disabled color whether or not the option is
			// selected.
			if (Enabled)
				_Focus.SetStateEnabled();
			else
				_Focus.SetStateDisabled();
		}

		// Raised only on selection, but again on every SetSelected(true), including calls from the
		// Enabled setter.
		if (m_bSelected)
		{
			if (EventOptionSwitched != null)
				EventOptionSwitched(ShowConfirm);
		}
	}

	// - - - - - - -
	public override void EvGamePadBtnDown(System.Action<TDialogComponent, int, Camera> performAction, int playerId = -1)
	{
		base.EvGamePadBtnDown(performAction);

		if (Enabled)
		{
			PlayAudio(_SfxGamePadBtnDown != null ? _SfxGamePadBtnDown : DialogManager.singleton._DefaultSfxOnTouchDownActive);
		}
		else
		{
			PlayAudio(_SfxGamePadBtnDownDisabled != null ? _SfxGamePadBtnDownDisabled : DialogManager.singleton._DefaultSfxOnTouchDownDisabled);
		}
	}
	// - - - - - - -
	protected void PlayAudio(AudioClip clip)
	{
		// The button's own AudioSource wins, else the shared default; nothing plays if the source
		// or clip is missing.
		AudioSource source = GetComponent<AudioSource>();
		if (source == null) source = DialogManager.singleton._DefaultAudioSource;
		if (source && clip)
		{
			source.clip = clip;
			// Example: _SfxVolume 0.5 with a game SFX volume of 0.8 gives 0.4; pitch is random
			// between the range bounds, exactly 1 with Vector2.one.
			source.volume = _SfxVolume * GameSettings.SfxVolume;
			source.pitch = UnityEngine.Random.Range(_MinMaxPitch.x, _MinMaxPitch.y);
			source.Play();
		}
	}
}
