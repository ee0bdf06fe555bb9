/*
 * Fills and fades in a panel with the unlocked technician's name and description each time a
 * technician is unlocked. The panel is hidden instantly whenever the unlock dialog is shown.
 */
using UnityEngine;

public class PanelUnlockedTechnicianInfo : MonoBehaviour 
{
	public DialogFadeInOut				_Fader;

	public TextMesh						_Name;
	public TextMesh						_Description;

	void Awake()
	{
		DialogConsoleUnlockTechnician.EventShowed 			+= EvDialogShowed;
		UnlockTechnicianController.EventTechnicianUnlocked	+= EvTechnicianUnlocked;
	}

	void OnDestroy()
	{
		DialogConsoleUnlockTechnician.EventShowed 			-= EvDialogShowed;
		UnlockTechnicianController.EventTechnicianUnlocked	-= EvTechnicianUnlocked;
	}

	private void EvTechnicianUnlocked(UnlockTechnicianController pTechnician)
	{
		_Name.text = pTechnician.Technician.Name;
		_Description.text = pTechnician.Technician.Description;

		_Fader.Visible = true;
	}

	private void EvDialogShowed(DialogConsoleUnlockTechnician pDialog)
	{
		_Fader.SetVisible(false);
	}
}
