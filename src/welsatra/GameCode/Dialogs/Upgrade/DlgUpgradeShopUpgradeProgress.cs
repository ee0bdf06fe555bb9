/*
 * Shows a framed message with a countdown and a progress bar while the selected upgrade button is
 * upgrading. Button events are handled only between the shop dialog's show and hide events.
 * UpdateState either shows the message or clears the selection and hides it. If the frame is
 * already visible, it fades out first, and EvFrameMsgEndHiding shows it again for the new button.
 * While the component is enabled, Update polls UpgradeManager each frame and hides everything once
 * the counter stops.
 */
using UnityEngine;
using System;

public class DlgUpgradeShopUpgradeProgress : MonoBehaviour
{
#region VARIABLES

	[Header("Progressbar")]
	public DialogFadeInOut _FadeInOutProgressbar = null;
	public TextMesh _Timer = null;
	public Transform _ProgressBar = null;
	public TextMesh _TextUpgrading = null;

	// fade in out stuff
	[Header("Message Settings")]
	public DialogFadeInOut	_FadeInOutFrameMsg = null;
	public Animation _Anim = null;

	public string _LIDInstalling = "ID_INSTALLING";
	public string _LIDUpgrading = "ID_UPGRADING";

	/// <summary>
	/// Equipment type the timer reads from UpgradeManager; ShowMessage sets it from the selected
	/// button.
	/// </summary>
	private UpgradeManager.EShipEquipmentType m_eSeletedType;

	private BtnBuyUpgrade m_pSelectedButton = null;

	/// <summary>
	/// Raised after the progress bar is made visible, or when EvEndBlinking runs, for listeners
	/// outside this component.
	/// </summary>
	public event System.Action EventEndShowingMsg;
	public bool Visible
	{
		get
		{
			return _FadeInOutFrameMsg.Visible;
		}
		private set
		{
			_FadeInOutFrameMsg.Visible = value;
		}
	}

#endregion // VARIABLES

#region BASE_FUNCTIONS

	private void Awake()
	{
		DialogConsoleUpgradeShop.EventShowDialog += EventDialogUpgradeShopShow;
		DialogConsoleUpgradeShop.EventHideDialog += EventDialogUpgradeShopHide;
		// Starts disabled so Update does not poll the timer before a message is shown.
		enabled = false;
		_FadeInOutFrameMsg._EvEndShowing += EvFrameMsgEndShowing;
		_FadeInOutFrameMsg._EvEndHiding += EvFrameMsgEndHiding;
	}

	private void OnDestroy()
	{
		DialogConsoleUpgradeShop.EventShowDialog -= EventDialogUpgradeShopShow;
		DialogConsoleUpgradeShop.EventHideDialog -= EventDialogUpgradeShopHide;

		BtnBuyUpgrade.EventButtonSelected -= EvBtnBuyUpgradeSelected;
		BtnBuyUpgrade.EventBoughtUpgrade -= EvBtnBuyUpgradePressed;
		BtnBuyUpgrade.EventSpeedUpUpgrade -= EvBtnSpeedUpUpgradePressed;
	}

	private void EventDialogUpgradeShopShow()
	{
		_FadeInOutFrameMsg.SetVisible(false);
		_FadeInOutProgressbar.SetVisible(false);
		// Removing before adding keeps each handler from being registered twice when the dialog is
		// shown again without a hide in between.
		BtnBuyUpgrade.EventButtonSelected -= EvBtnBuyUpgradeSelected;
		BtnBuyUpgrade.EventBoughtUpgrade -= EvBtnBuyUpgradePressed;
		BtnBuyUpgrade.EventSpeedUpUpgrade -= EvBtnSpeedUpUpgradePressed;

		BtnBuyUpgrade.EventButtonSelected += EvBtnBuyUpgradeSelected;
		BtnBuyUpgrade.EventBoughtUpgrade += EvBtnBuyUpgradePressed;
		BtnBuyUpgrade.EventSpeedUpUpgrade += EvBtnSpeedUpUpgradePressed;
	}

	private void EventDialogUpgradeShopHide()
	{
		BtnBuyUpgrade.EventButtonSelected -= EvBtnBuyUpgradeSelected;
		BtnBuyUpgrade.EventBoughtUpgrade -= EvBtnBuyUpgradePressed;
		BtnBuyUpgrade.EventSpeedUpUpgrade -= EvBtnSpeedUpUpgradePressed;
	}

	// Handle events
	private void UpdateState(BtnBuyUpgrade pButton)
	{
		if(pButton.IsUpgrading)
		{
			Show(pButton);


		}
		else
		{
			// Clearing the selection stops EvFrameMsgEndHiding from showing the message again once
			// the fade-out ends.
			m_pSelectedButton = null;
			Hide();
		}
	}

	private void EvBtnBuyUpgradeSelected(BtnBuyUpgrade pButton)
	{
		UpdateState(pButton);
	}

	private void EvBtnBuyUpgradePressed(BtnBuyUpgrade pButton)
	{
		if(pButton.IsSelected)
		{
			UpdateState(pButton);
		}
	}

	private void EvBtnSpeedUpUpgradePressed(BtnBuyUpgrade pButton)
	{
		if(pButton.IsSelected)
		{
			UpdateState(pButton);
		}
	}

	// ACTIONS
	private void Show(BtnBuyUpgrade pButton)
	{
		m_pSelectedButton = pButton;
		// When the frame is hidden the message shows at once; otherwise it fades out and
		// EvFrameMsgEndHiding shows the new message when hiding ends.
		if(!_FadeInOutFrameMsg.Visible)
		{
			ShowMessage();
		}
		else
		{
			// Fade Out then show other message
			Hide();
		}
	}

	private void ShowMessage()
	{
		m_eSeletedType = m_pSelectedButton._UpgradeType;

		// A negative UpgradeLevel means the item is being installed rather than upgraded.
		if(m_pSelectedButton.UpgradeLevel >= 0)
			_TextUpgrading.text = TSingleton<LocalizationManager>.singleton.GetText(_LIDUpgrading);
		else
			_TextUpgrading.text = TSingleton<LocalizationManager>.singleton.GetText(_LIDInstalling);

		// The timer is filled in before the frame becomes visible, so no stale value fades in.
		UpdateTimer();

		enabled = true;
		Visible = true;

		// Rewinding and sampling frame 0 puts the animated objects back to their starting pose;
		// the animation plays only after the fade-in ends, in EvFrameMsgEndShowing.
		_Anim.Rewind();
		_Anim.clip.SampleAnimation(gameObject, 0);
	}

	private void Hide()
	{
		// Does nothing while the frame is hidden, so the progress bar and the enabled flag are
		// left untouched in that case.
		if(Visible)
		{
			_Anim.Stop();
			_FadeInOutFrameMsg.Visible = false;
			_FadeInOutProgressbar.Visible = false;
			enabled = false;
		}
	}

	private void HideNow()
	{
		_FadeInOutFrameMsg.SetVisible(false);
		enabled = false;
	}

	// Update is called once per frame
	void Update()
	{
		UpdateTimer();
	}

	protected virtual void UpdateTimer()
	{
		if(TSingleton<UpgradeManager>.singleton.IsUpgradeCounterEnabled(m_eSeletedType))
		{
			_Timer.text = TSingleton<UpgradeManager>.singleton.GetTextProductionTimeLeft(m_eSeletedType);
			// Bar width is one minus the fraction of time left: with 0.25 left, the x scale is
			// 0.75.
			_ProgressBar.transform.localScale = new Vector3(1 - TSingleton<UpgradeManager>.singleton.GetProductionTimeLeft01(m_eSeletedType), 1, 1);
		}
		else
		{
			// When the counter stops, Hide also disables the component, so Update stops polling.
			Hide();
		}
	}

	/// <summary>
	/// Sets the bar directly from the given fraction (0.4 left gives a 0.6 x scale); the timer text
	/// still comes from UpgradeManager for the stored type.
	/// </summary>
	public void SetUpgradeProgress(float fTimeLeftProgress, string strTimeLeft)
	{
		_Timer.text = TSingleton<UpgradeManager>.singleton.GetTextProductionTimeLeft(m_eSeletedType);
		_ProgressBar.transform.localScale = new Vector3(1 - fTimeLeftProgress, 1, 1);
	}

	// Events
	private void EvFrameMsgEndShowing()
	{
		_Anim.Play();
	}

	private void EvFrameMsgEndHiding()
	{
		// Shows the message again only when the fade-out was a switch to another button that is
		// still upgrading.
		if(m_pSelectedButton != null && m_pSelectedButton.IsUpgrading)
			ShowMessage();
	}

	private void EvEndBlinking()
	{
		if(EventEndShowingMsg != null)
			EventEndShowingMsg();
	}

	// Animate progressbar when blinking animation is over
	public void EvEndAnimationMovingBraces()
	{
		// The progress bar fades in only after the brace animation, and then listeners are told
		// the message is fully shown.
		_FadeInOutProgressbar.Visible = true;
		if(EventEndShowingMsg != null)
			EventEndShowingMsg();
	}
#endregion // BASE_FUNCTIONS
}
