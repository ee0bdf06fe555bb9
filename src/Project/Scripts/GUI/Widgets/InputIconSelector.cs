/*
 * Shows one of two icon objects depending on whether the main controller type is a joystick: the
 * gamepad icon for a joystick, the remote icon for anything else. The choice is applied on enable
 * and again whenever GameInput raises its controller-type-changed event, which this component
 * listens to only while enabled.
 */
using UnityEngine;
using Rewired;

public class InputIconSelector : MonoBehaviour 
{
	public GameObject	_IconRemote;
	public GameObject	_IconGamePad;

	//---------------------------------------------------------------------------------------------------------------------
	void OnDestroy ()
	{
		GameInput.EventControllerTypeChanged		-= EvDefaultGamePadChanged;
	}

	//---------------------------------------------------------------------------------------------------------------------
	void OnEnable ()
	{
		if (null != _IconGamePad)
		{
			_IconGamePad.SetActive (GameInput.MainControllerType == ControllerType.Joystick);
		}
		
		if (null != _IconRemote)
		{ 
			_IconRemote.SetActive (!(GameInput.MainControllerType == ControllerType.Joystick));
		}
		
		// Removing before adding keeps a single subscription even if OnEnable runs twice without
		// an OnDisable between them.
		GameInput.EventControllerTypeChanged 		-= EvDefaultGamePadChanged;
		GameInput.EventControllerTypeChanged		+= EvDefaultGamePadChanged;
	}

	//---------------------------------------------------------------------------------------------------------------------
	void OnDisable ()
	{
		GameInput.EventControllerTypeChanged		-= EvDefaultGamePadChanged;
	}
	
	//---------------------------------------------------------------------------------------------------------------------
	void EvDefaultGamePadChanged (ControllerType nDefaultControllerType)
	{
		// The event argument is ignored and GameInput.MainControllerType is read again, so this
		// handler and OnEnable apply the same rule.
		if (null != _IconGamePad)
		{
			_IconGamePad.SetActive (GameInput.MainControllerType == ControllerType.Joystick);
		}
		
		if (null != _IconRemote)
		{ 
			_IconRemote.SetActive (!(GameInput.MainControllerType == ControllerType.Joystick));
		}
	}
}
