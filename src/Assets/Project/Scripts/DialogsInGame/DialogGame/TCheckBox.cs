/*
 * A dialog check box that shows one of two child objects for checked or unchecked. EvBtnDown
 * raycasts the collider and records the touch ID. EvBtnUp and EvBtnClick act only while that ID
 * matches, and EvBtnUp clears it. performAction runs in whichever phase matches _ReactionType, and
 * only the touch-up path flips the selection. Clips left empty fall back to DialogManager defaults
 * in Start. Every sound plays through one AudioSource at this component's volume times the global
 * sfx volume.
 */
using UnityEngine;
using System;

public class TCheckBox : TDialogComponent {
	/// <summary>
	/// The AudioSource to play the audio clips
	/// </summary>
	public AudioSource _AudioSource;

	// Audio clips to be played
	public AudioClip _SfxOnTouchDownActive;
	public AudioClip _SfxOnTouchUpActive;
	public AudioClip _SfxOnTouchDownDisabled;
	public AudioClip _SfxOnTouchUpDisabled;
	public AudioClip _SfxOnTouchClick;
	public AudioClip _SfxOnPerformAction;

	[Header("States")]
	public GameObject _GameObject_Checked;
	public GameObject _GameObject_NOTChecked;

	[Header("Sfx")]
	public float _AudioVolume = 1.0F;

	/// <summary>
	/// Only EvBtnDown checks this flag, so up and click events for a touch already recorded still
	/// go through.
	/// </summary>
	private bool m_bEnabled = true;
	public override bool Enabled {
		get { return m_bEnabled; }
		set { m_bEnabled = value; }
	}

	public override bool IsSelected {
		get { return m_bSelected; }
		set {
			m_bSelected = value;
			// The visuals change only when both state objects are assigned; otherwise only the
			// flag is stored.
			if (_GameObject_Checked && _GameObject_NOTChecked) {
				if (value) {
					_GameObject_Checked.SetActive(true);
					_GameObject_NOTChecked.SetActive(false);
				} else {
					_GameObject_Checked.SetActive(false);
					_GameObject_NOTChecked.SetActive(true);
				}
			}
		}
	}

	// Use this for initialization
	void Start() {
		_AudioSource = TSingleton<DialogManager>.singleton._DefaultAudioSource;
		if (_AudioSource == null) {
			_AudioSource = TSingleton<DialogManager>.singleton._DefaultAudioSource;
		}

		// Each empty clip takes the matching DialogManager default. _SfxOnPerformAction has no
		// default, so it stays empty unless assigned.
		if (_SfxOnTouchDownActive == null) {
			_SfxOnTouchDownActive = TSingleton<DialogManager>.singleton._DefaultSfxOnTouchDownActive;
		}
		if (_SfxOnTouchUpActive == null) {
			_SfxOnTouchUpActive = TSingleton<DialogManager>.singleton._DefaultSfxOnTouchUpActive;
		}
		if (_SfxOnTouchDownDisabled == null) {
			_SfxOnTouchDownDisabled = TSingleton<DialogManager>.singleton._DefaultSfxOnTouchDownDisabled;
		}
		if (_SfxOnTouchUpDisabled == null) {
			_SfxOnTouchUpDisabled = TSingleton<DialogManager>.singleton._DefaultSfxOnTouchUpDisabled;
		}
		if (_SfxOnTouchClick == null) {
			_SfxOnTouchClick = TSingleton<DialogManager>.singleton._DefaultSfxOnTouchClick;
		}
	}

	// Raw messages
	public override bool EvBtnDown(Ray coRay, int nID, Vector3 vPos, Camera coCamera, System.Action<TDialogComponent, int, Camera> performAction) {
		// Cleared first so that a miss, or a touch on an inactive or disabled box, leaves no old
		// ID and returns false.
		m_nTouchID = -1;
		RaycastHit coRHit;
		if (IsActive && m_bEnabled && _Collider.Raycast(coRay, out coRHit, float.PositiveInfinity)) {
			m_nTouchID = nID;

			if (_ReactionType == EReactionType.OnTouchDown && performAction != null) {
				performAction(this, nID, coCamera);
				// An assigned action clip replaces the clip of the current phase.
				if (_SfxOnPerformAction) {
					PlayAudio(_SfxOnPerformAction);
				} else {
					PlayAudio(_SfxOnTouchDownActive);
				}
			} else {
				PlayAudio(_SfxOnTouchDownActive);
			}
		}
		return (m_nTouchID != -1);
	}

	public override bool EvBtnUp(Ray coRay, int nID, Vector3 vPos, Camera coCamera, System.Action<TDialogComponent, int, Camera> performAction) {
		if (m_nTouchID == nID) {
			m_nTouchID = -1;
			RaycastHit coRHit;

			// The raycast is repeated, so releasing outside the collider skips the toggle and
			// plays only the touch-up sound.
			if (_ReactionType == EReactionType.OnTouchUp && performAction != null && _Collider.Raycast(coRay, out coRHit, float.PositiveInfinity)) {
				IsSelected = !IsSelected;
				performAction(this, nID, coCamera);
				if (_SfxOnPerformAction) {
					PlayAudio(_SfxOnPerformAction);
				} else {
					PlayAudio(_SfxOnTouchUpActive);
				}
			} else {
				PlayAudio(_SfxOnTouchUpActive);
			}
			// Returns true for the recorded touch whether or not the action ran.
			return true;
		}
		return false;
	}

	public override bool EvBtnClick(int nID, Vector3 vPos, Camera coCamera, System.Action<TDialogComponent, int, Camera> performAction) {
		if (m_nTouchID == nID) {
			if (_ReactionType == EReactionType.OnClick && performAction != null) {
				performAction(this, nID, coCamera);
				if (_SfxOnPerformAction) {
					PlayAudio(_SfxOnPerformAction);
				} else {
					PlayAudio(_SfxOnTouchClick);
				}
			} else {
				PlayAudio(_SfxOnTouchClick);
			}
			return true;
		}
		return false;
	}

	private void PlayAudio(AudioClip clip) {
		if (_AudioSource && clip) {
			_AudioSource.clip = clip;
			// For example, a volume of 0.5 with an sfx setting of 0.8 plays at 0.4.
			_AudioSource.volume = _AudioVolume * GameSettings.SfxVolume;
			_AudioSource.Play();
		}
	}
}
