/*
 * Ties this object's visibility and the global shadows setting to the main-menu console dialog:
 * shown with shadows on while it is open, hidden with shadows off otherwise and on destroy.
 */
using UnityEngine;

public class MainMenuCamerasManager : MonoBehaviour
{
	public MainMenuCamerasManager()
	{
	}

	private void Start()
	{
		// Static events keep these handlers while the object is inactive, which is what lets
		// EvDialogShowed reactivate it.
		DialogConsoleMainMenu.EventDialogShowed += this.EvDialogShowed;
		DialogConsoleMainMenu.EventDialogHidden += this.EvDialogHidden;
	}

	private void OnDestroy()
	{
		DialogConsoleMainMenu.EventDialogShowed -= EvDialogShowed;
		DialogConsoleMainMenu.EventDialogHidden -= EvDialogHidden;
		EnableShadows(false);
	}

	public void EvDialogShowed()
	{
		EnableShadows(true);
		base.gameObject.SetActive(true);
	}

	public void EvDialogHidden()
	{
		EnableShadows(false);
		base.gameObject.SetActive(false);
	}

	private void EnableShadows(bool bEnable)
	{
		QualityManager.ShadowsEnabled = bEnable;
	}
}
