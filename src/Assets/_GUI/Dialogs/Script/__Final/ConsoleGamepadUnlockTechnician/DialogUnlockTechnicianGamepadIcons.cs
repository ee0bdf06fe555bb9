/*
 * Keeps the gamepad prompts on the unlock-technician dialog in step with it. The prompts stay
 * hidden, and the A button is turned off, while the dialog is shown. The A button appears when a
 * technician is unlocked, and the prompts fade in and are realigned when the progress animation
 * completes.
 */
using UnityEngine;

public class DialogUnlockTechnicianGamepadIcons : MonoBehaviour 
{
	public AlignConsoleButtons _Align;
	public DialogFadeInOut _Fader;
	public GameObject		   _BtnA;

	void Awake()
	{
		UnlockTechnicianController.EventTechnicianUnlocked	+= EvTechnicianUnlocked;
		DialogConsoleUnlockTechnician.EventShowed 			+= EvDialogShowed;
		DialogConsoleUnlockTechnician.EventAnimationCompleted += DialogConsoleUnlockTechnician_EventAnimationCompleted;
	}

	void OnDestroy()
	{
		UnlockTechnicianController.EventTechnicianUnlocked 	-= EvTechnicianUnlocked;
		DialogConsoleUnlockTechnician.EventShowed 			-= EvDialogShowed;
		DialogConsoleUnlockTechnician.EventAnimationCompleted -= DialogConsoleUnlockTechnician_EventAnimationCompleted;
	}

	void DialogConsoleUnlockTechnician_EventAnimationCompleted ()
	{
		_Fader.Visible = true;

		// Alignment runs after the fader is made visible, once the A button's final active state
		// is known.
		_Align.Align();
	}

	private void EvDialogShowed(DialogConsoleUnlockTechnician pDialog)
	{
		_Fader.SetVisible(false); 
		_BtnA.SetActive(false);
	}

	private void EvTechnicianUnlocked(UnlockTechnicianController pTechnician)
	{
		_BtnA.SetActive(true);
	}
}
