/*
 * Drives the status panel next to an upgrade button. Init hides both completion messages and both
 * animated parts, then UpdateState reads the button's selection, upgrading and just-upgraded
 * flags. An unselected button that is upgrading fades the panel in with no message. A
 * just-finished upgrade shows the installation message at level 0 and the upgrade message above 0.
 * Anything else fades the panel out, and _Mover simply follows selection.
 */
using UnityEngine;

public class ButtonConsoleBuyUpgradeUpgratingInfo : MonoBehaviour
{
	////////////////////////////////////////////////////////////////////////////////////////////////
	// Properties in the Editor
	////////////////////////////////////////////////////////////////////////////////////////////////

	public GameObject _UpgradeCompleted;
	public GameObject _InstalationCompleted;

	public DialogFadeInOut _FadeInOut;
	public DialogMoveFromTo _Mover;


	////////////////////////////////////////////////////////////////////////////////////////////////
	// Properties
	////////////////////////////////////////////////////////////////////////////////////////////////
	
	private UpgradeManager.EShipEquipmentType m_eSelectedType;


	////////////////////////////////////////////////////////////////////////////////////////////////
	// Unity callbacks
	////////////////////////////////////////////////////////////////////////////////////////////////

	private void Awake()
	{
	}

	private void OnDestroy()
	{
	}


	////////////////////////////////////////////////////////////////////////////////////////////////
	// Methods
	////////////////////////////////////////////////////////////////////////////////////////////////
	
	public void Init(BtnBuyUpgrade pButton)
	{
		_UpgradeCompleted.SetActive(false);
		_InstalationCompleted.SetActive(false);
		_FadeInOut.SetVisible(false);
		_Mover.SetVisible(false);
		
		UpdateState(pButton);
	}
	
	private void Update()
	{
		// Any frame this runs turns the component off again, so enabling it in UpdateState lasts
		// only until the next Update.
		enabled = false;
	}
	
	public void UpdateState(BtnBuyUpgrade pButton)
	{
		m_eSelectedType = pButton._UpgradeType;
		
		if(!pButton.IsSelected)
		{
			if(pButton.IsUpgrading)
			{
				_UpgradeCompleted.SetActive(false);
				_InstalationCompleted.SetActive(false);
				_FadeInOut.Visible = true;
				enabled = true;
			}
			else if(pButton.IsJustUpgraded)
			{
				// Level 0 means the item was just installed rather than upgraded, so exactly one
				// of the two messages is active.
				_UpgradeCompleted.SetActive(pButton.UpgradeLevel > 0);
				_InstalationCompleted.SetActive(pButton.UpgradeLevel == 0);
				_FadeInOut.Visible = true;
				enabled = false;
			}
			else
			{
				_FadeInOut.Visible = false;
				enabled = false;
			}
		}
		else
		{
			// While selected, an upgrade still in progress shows no panel; only a finished,
			// just-upgraded state does.
			if(pButton.IsUpgrading==false && pButton.IsJustUpgraded)
			{
				_UpgradeCompleted.SetActive(pButton.UpgradeLevel > 0);
				_InstalationCompleted.SetActive(pButton.UpgradeLevel == 0);
				_FadeInOut.Visible = true;
				enabled = false;
			}
			else
			{
				_FadeInOut.Visible = false;
				enabled = false;
			}
		}
		
		_Mover.Visible = pButton.IsSelected;
	}
	

}
