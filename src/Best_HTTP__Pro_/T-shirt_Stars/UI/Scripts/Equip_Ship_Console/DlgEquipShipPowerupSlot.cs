/*
 * Displays one powerup slot in one of thirteen states. SetState records the state and applies the
 * matching material, or hides the slot for HIDE. Visibility goes through the DialogInOut when one
 * is assigned, and otherwise through activating _Root. SetVisible is ignored while the state is
 * HIDE.
 */
using UnityEngine;

public class DlgEquipShipPowerupSlot : MonoBehaviour
{
	/// <summary>
	/// The states come in not-selected/selected pairs for each of six looks: active, not active,
	/// both of those locked, and both of those equipped.
	/// </summary>
	public enum EState
	{
		HIDE					= 0, 
		
		ACTIVE_NOT_SELECTED		= 1,
		ACTIVE_SELECTED			= 2,

		NOT_ACTIVE_NOT_SELECTED	= 3,
		NOT_ACTIVE_SELECTED		= 4,

		ACTIVE_LOCKED_NOT_SELECTED	= 5,
		ACTIVE_LOCKED_SELECTED		= 6,

		NOT_ACTIVE_LOCKED_NOT_SELECTED	= 7,
		NOT_ACTIVE_LOCKED_SELECTED		= 8,

		EQUIP_ACTIVE_NOT_SELECTED	= 9,
		EQUIP_ACTIVE_SELECTED	= 10,

		EQUIP_NOT_ACTIVE_NOT_SELECTED	= 11,
		EQUIP_NOT_ACTIVE_SELECTED		= 12,
	}

	public Renderer			_Renderer;
	public DialogInOut		_InOut;

	public GameObject		_Root;

	[Header("Materials State Active")]
	public Material			_StateActiveNotSelected;
	public Material			_StateActiveSelected;

	[Header("Materials State Not Active")]
	public Material			_StateNotActiveNotSelected;
	public Material			_StateNotActiveSelected;

	[Header("Materials State Active Locked")]
	public Material			_StateActiveLockedNotSelected;
	public Material			_StateActiveLockedSelected;

	[Header("Materials State Not Active Locked")]
	public Material			_StateNotActiveLockedNotSelected;
	public Material			_StateNotActiveLockedSelected;

	[Header("Materials State Equip Active")]
	public Material			_StateEquipActiveNotSelected;
	public Material			_StateEquipActiveSelected;

	[Header("Materials State Equip Not Active")]
	public Material			_StateEquipNotActiveNotSelected;
	public Material			_StateEquipNotActiveSelected;



	/// <summary>
	/// Defaults to HIDE (value 0), so SetVisible does nothing until SetState has been called with
	/// another state.
	/// </summary>
	EState					m_eCurrentState;



	public void SetState(EState eState)
	{
		m_eCurrentState	= eState;

		switch (eState)
		{
			// HIDE leaves the material as it was; only visibility changes.
			case EState.HIDE:						{ Visible = false; }										break;

			case EState.ACTIVE_NOT_SELECTED:		{ SetMaterial(_StateActiveNotSelected); Visible = true; }			break;
			case EState.ACTIVE_SELECTED:			{ SetMaterial(_StateActiveSelected); Visible = true; }				break;

			case EState.NOT_ACTIVE_NOT_SELECTED: 	{ SetMaterial(_StateNotActiveNotSelected); Visible = true; }		break;
			case EState.NOT_ACTIVE_SELECTED:		{ SetMaterial(_StateNotActiveSelected); Visible = true; }			break;

			case EState.ACTIVE_LOCKED_NOT_SELECTED:	{ SetMaterial(_StateActiveLockedNotSelected); Visible = true; }		break;
			case EState.ACTIVE_LOCKED_SELECTED:		{ SetMaterial(_StateActiveLockedSelected); Visible = true; }		break;

			case EState.NOT_ACTIVE_LOCKED_NOT_SELECTED: { SetMaterial(_StateNotActiveLockedNotSelected); Visible = true; }	break;
			case EState.NOT_ACTIVE_LOCKED_SELECTED:		{ SetMaterial(_StateNotActiveLockedSelected); Visible = true; }		break;

			case EState.EQUIP_ACTIVE_NOT_SELECTED: 	{ SetMaterial(_StateEquipActiveNotSelected); Visible = true; }		break;
			case EState.EQUIP_ACTIVE_SELECTED:		{ SetMaterial(_StateEquipActiveSelected); Visible = true; }			break;

			case EState.EQUIP_NOT_ACTIVE_NOT_SELECTED: 	{ SetMaterial(_StateEquipNotActiveNotSelected); Visible = true; } break;
			case EState.EQUIP_NOT_ACTIVE_SELECTED:		{ SetMaterial(_StateEquipNotActiveSelected); Visible = true; }	  break;
		}
	}

	public void SetVisible(bool bVisible)
	{
		// Only this method checks the stored state; the Visible setter does not, so it can show a
		// slot that is in HIDE.
		if (m_eCurrentState != EState.HIDE)
		{
			if (_InOut != null)	_InOut.SetVisible(bVisible);
			else				_Root.SetActive(bVisible);
		}
	}

	public bool Visible
	{
		get
		{
			// Reads the same target the setter writes, so the getter and setter stay consistent
			// whichever one is assigned.
			if (_InOut != null)	return _InOut.Visible;
			else				return _Root.activeSelf;
		}
		set
		{if (_InOut != null) _InOut.Visible = value; else _Root.SetActive(value); }
	}

	void SetMaterial(Material coMaterial)
	{
		// Goes through the SetMaterialKeepAlpha extension on the renderer rather than assigning
		// the material directly.
		_Renderer.SetMaterialKeepAlpha(coMaterial);
	}

	public void StartBlinking()
	{
		// Blinking is optional: without a BlinkGameObject on this object the call does nothing.
		BlinkGameObject	coBlinkGameObject	= GetComponent<BlinkGameObject>();
		if (coBlinkGameObject != null)
		{
			coBlinkGameObject.StartBlinking();
		}
	}
}
