/*
 * Tutorial overlay shown the first time the upgrade shop opens. Each show hides button A, and once
 * the show transition ends a coroutine reveals it after _DelayToShowBtnA seconds. Pressing Select
 * while the button is visible closes the overlay and raises EventBtnBackPressed.
 * DialogConsoleUpgradeShop uses that event to bring back the parts it hid.
 */
using UnityEngine;

public class DialogConsoleTutorialUpgradeShopFirstEnter : TDialog
{
	public static event System.Action EventBtnBackPressed;
	
	////////////////////////////////////////////////////////////////////////////////////////////////
	// Properties in the Editor
	////////////////////////////////////////////////////////////////////////////////////////////////
	
	[Header("Btn A")]
	public DialogInOut _BtnA;


	////////////////////////////////////////////////////////////////////////////////////////////////
	// Properties
	////////////////////////////////////////////////////////////////////////////////////////////////
	
	private bool m_bInitStartPerformed = false;
	
	public float _DelayToShowBtnA = 2.0f;
	

	////////////////////////////////////////////////////////////////////////////////////////////////
	// Methods
	////////////////////////////////////////////////////////////////////////////////////////////////
	
	private void InitStart()
	{
		// Only the first ShowDialog snaps the dialog hidden, so that base.ShowDialog starts from a
		// hidden state.
		if(m_bInitStartPerformed)
			return;
		
		HideDialogNow();
		
		m_bInitStartPerformed = true;
	}
	
	public override void ShowDialog()
	{
		InitStart();
		
		base.ShowDialog();
		
		_BtnA.SetVisible(false);
	}

	public override void EvEndShowing()
	{
		base.EvEndShowing();
		
		StartCoroutine(DelayedShowBtnA());
	}
	
	private System.Collections.IEnumerator DelayedShowBtnA()
	{
		yield return new WaitForSeconds(_DelayToShowBtnA);
		
		_BtnA.Visible = true;
	}

	public override void EvVirtualButtonPressed (GameInput.EVirtualButton eButton, int playerId)
	{
		base.EvVirtualButtonPressed (eButton, playerId);
		
		// The Visible check ignores Select during the delay. Hiding the button first stops a
		// second press from raising the event again.
		if(eButton == GameInput.EVirtualButton.Select)
			if(_BtnA.Visible)
			{
				_BtnA.Visible = false;
				
				HideDialog();
				
				DialogManager.singleton.PlayDefaultSfxOnTouchDown();
				
				if(EventBtnBackPressed != null)
					EventBtnBackPressed();
			}
	}
}
