/*
 * A singleton wrapper around the GUI camera. It sets the camera's orthographic size, toggles a
 * vignette, and switches the secondary 3D GUI objects on and off in response to dialog and button
 * events. Only the instance that holds the singleton slot registers event handlers in Awake and
 * removes them in OnDestroy, so duplicate instances add no handlers. Around each render of the
 * camera on this object, it enables a global shader keyword and disables it again afterwards.
 */
using UnityEngine;
using System.Collections;

// Camera that renders the GUI
public class GUICamera : TSingleton<GUICamera>
{
	public Camera 		_GUICamera;
	public GameObject	_Vignette;
	
	public GameObject	_GUICamera3D;
	
	public Camera		_Camera3DInfo;
	
	public bool			_Resize;
	public float		_LandscapeSize = 3.17f;
	public float		_PortraitSize = 3.17f;
	
	
	/// <summary>
	/// This is static and shared. InitCameraOrtographicSize resets it to 1 on every call, including
	/// each orientation change.
	/// </summary>
	public static float aspectMultiplier = 1f;
	
	//---------------------------------------------------------------------------------------------------------------------
	protected override void Awake ()
	{
		base.Awake ();
		
		// base.Awake has settled the singleton slot by this point. The same comparison guards the
		// removal in OnDestroy, so only handlers that were actually added get removed.
		if( this == singleton )
		{
			SystemManager.EventScreenOrientationChanged += EvScreenRotated;

			// The orthographic size is applied right away, before any orientation event arrives.
			InitCameraOrtographicSize( _Resize );

			// Note: entangled mess because this camera is used by the game scene, but it is persistent
			// across all scenes.  So, the clean way would be to have the GameState subscribe to these events,
			// but that GameState object doesn't even exist yet when GUICamera's Awake runs.  So, GUICamera
			// just subscribes to these events and contains game-specific hide and show behavior.
			DialogGameOver.EventEndShowing 						+= EvDialogGameOverEndShowing;
			DialogConsoleEquipShip.EventDialogShowed			+= EvDialogEquipShipShowed;
			ButtonConsoleEquipShipStartGame.EventButtonPressed 	+= EvButtonEquipShipStartGamePressed;
			
			DialogConsolePauseMenu.EventDialogShowed 			+= EvDialogPauseMenuShowed;
			DialogConsolePauseMenu.EventBtnResumePressed		+= EvPauseMenuBtnResumePressed;
		}
	}
			
	//---------------------------------------------------------------------------------------------------------------------			
	protected override void OnDestroy()
	{
		// A non-singleton copy skips this block, so it never touches handlers that belong to the
		// live instance.
		if( this == singleton )
		{
	        SystemManager.EventScreenOrientationChanged 		-= EvScreenRotated;
			
        	DialogGameOver.EventEndShowing 						-= EvDialogGameOverEndShowing;
			DialogConsoleEquipShip.EventDialogShowed			-= EvDialogEquipShipShowed;
            ButtonConsoleEquipShipStartGame.EventButtonPressed 	-= EvButtonEquipShipStartGamePressed;

            DialogConsolePauseMenu.EventDialogShowed 			-= EvDialogPauseMenuShowed;
            DialogConsolePauseMenu.EventBtnResumePressed		-= EvPauseMenuBtnResumePressed;
        }

		base.OnDestroy ();
	}

	//---------------------------------------------------------------------------------------------------------------------
	void EvDialogPauseMenuShowed (DialogConsolePauseMenu pDialog)
	{
		// _Camera3DInfo is turned on by the pause menu and by the equip-ship dialog. It is turned
		// off on resume and after the start-game fade.
		if (null != _Camera3DInfo)
		{
			_Camera3DInfo.enabled = true;
		}		
	}	
	
	//---------------------------------------------------------------------------------------------------------------------
	void EvPauseMenuBtnResumePressed ()
	{
		if (null != _Camera3DInfo)
		{
			_Camera3DInfo.enabled = false;
		}		
	}

	//---------------------------------------------------------------------------------------------------------------------
	void EvDialogGameOverEndShowing()
	{
		// Game over only ever activates _GUICamera3D; nothing in this class deactivates it again.
		if (null != _GUICamera3D)
		{
			_GUICamera3D.SetActive(true);
		}
	}
	
	//---------------------------------------------------------------------------------------------------------------------
	void OnPreRender()
	{
		// this is used in ray_map shader, for regular camera it is NOT set and ray rim doesn't show up, 
		// for GUI/HUD camera it SHOULD be set and computations happen for it to show up
		Shader.EnableKeyword( "CAMERA_GUI" );
	}

	//---------------------------------------------------------------------------------------------------------------------
	void OnPostRender()
	{
		// Shader keywords set this way are global. Turning the keyword off after this camera
		// renders keeps it off for cameras that render at other points in the frame.
		Shader.DisableKeyword( "CAMERA_GUI" );
	}
	
	//---------------------------------------------------------------------------------------------------------------------
	public void InitCameraOrtographicSize( bool resize )
	{
		// The flag is stored so EvScreenRotated can pass it back in. The size comes from
		// _PortraitSize in every case.
		_Resize = resize;
		aspectMultiplier = 1;
		_GUICamera.orthographicSize = _PortraitSize;
	}

	//---------------------------------------------------------------------------------------------------------------------
	public void ShowVignette( bool bShow = true )
	{
		if( _Vignette != null )
			_Vignette.SetActive( bShow );
	}
	
	//---------------------------------------------------------------------------------------------------------------------
	public static void InitCamera( bool resize )
	{
		// This static shortcut needs the singleton to exist; it dereferences it without a check.
		singleton.InitCameraOrtographicSize( resize );
	}
	
	//---------------------------------------------------------------------------------------------------------------------	
	void EvScreenRotated (ScreenOrientation eScreenOreintation)
	{
		InitCameraOrtographicSize( _Resize );
	}

	//---------------------------------------------------------------------------------------------------------------------
	void EvDialogEquipShipShowed (DialogConsoleEquipShip pDialog)
	{
		if (null != _Camera3DInfo)
		{
			_Camera3DInfo.enabled = true;
		}

	}

	//---------------------------------------------------------------------------------------------------------------------
	void EvButtonEquipShipStartGamePressed (ButtonConsoleEquipShipStartGame pButton)
	{	
		// _Camera3DInfo stays enabled for the button's fade time and is switched off only once
		// that time has passed.
		StartCoroutine(DelayedHideGuiCamera3D(pButton._ComponentInOut._FadeInOutTime));
	}
	
	//---------------------------------------------------------------------------------------------------------------------
	IEnumerator DelayedHideGuiCamera3D(float fDelay)
	{
		// If this GameObject is deactivated or destroyed before the wait ends, the coroutine stops
		// and _Camera3DInfo stays enabled.
		yield return new WaitForSeconds(fDelay);
		if (null != _Camera3DInfo)
		{
			_Camera3DInfo.enabled = false;
		}
	}
	
	//---------------------------------------------------------------------------------------------------------------------
	void OnDrawGizmos()
	{
		if (_GUICamera)
		      {
		      }
	}

}
