/*
 * Ties cloud saving and loading for the Steam build to login state, dialog events and app pause.
 * Awake subscribes the singleton instance to three dialog events and three login events, and
 * OnDestroy removes the same six handlers. Opening the stage-select or equip dialogs, pressing
 * back in stage select, or pausing the app pushes local data through SendDataToCloud. Resuming the
 * app and some logins reload through IDCloudWrapper.Load. EnableCloud either enables cloud at once
 * or defers until the login callback through m_bEnableCloudAfterLogIn. ConsumeCloudData hands
 * decoded cloud entries to the game-specific key handler.
 */
using System.Collections.Generic;
using UnityEngine;
using ICSharpCode.SharpZipLib.Tar;
using Prime31;

public class IDCloudManagerSteam : IDCloudManager
{
	#region PRIVATE VARS
	/// <summary>
	/// Set when EnableCloud had to start a login. EvPlayerAuthenticated consumes it to enable
	/// cloud, and a failed login clears it so a later login is not treated as a pending enable
	/// request.
	/// </summary>
	private bool m_bEnableCloudAfterLogIn = false;
	#endregion
		
	#region CUSTOM
	protected override void Awake()
	{
		base.Awake();
		
		// Only the instance held as singleton subscribes, matching the guarded unsubscribe in
		// OnDestroy, so a duplicate instance adds no handlers.
		if ( this == TSingleton<IDCloudManager>.singleton )
		{
			DialogConsoleSelectStage.EventEndInitializing += EvDialogSelectStageEndInitializing;
            DialogConsoleEquipShip.EventDialogShowed += EvDialogEquipShipShowed;
			DialogConsoleSelectStage.EventBtnBackPressed += DialogConsoleSelectStage_EventBtnBackPressed;
			
			IDGameCenterWrapper.EventLogOutSuccess += EvLoggedOut;
			IDGameCenterWrapper.EventLogInSuccess += EvPlayerAuthenticated;
			IDGameCenterWrapper.EventLogInFailed += EvPlayerAuthenticatedFailed;
		}
	}
	
	protected override void SingletonStart()
	{
		base.SingletonStart();
		
		// Covers a player already logged in when the singleton starts: cloud is marked available
		// and a load requested without waiting for a login event.
		if ( TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn )
		{
			IDCloudWrapper.CloudAvailable = true;
			
			IDCloudWrapper.Load();
		}
	}
	
	protected override void OnDestroy()
	{
		if ( this == TSingleton<IDCloudManager>.singleton )
		{
			IDGameCenterWrapper.EventLogInSuccess -= EvPlayerAuthenticated;
			IDGameCenterWrapper.EventLogInFailed -= EvPlayerAuthenticatedFailed;
			IDGameCenterWrapper.EventLogOutSuccess -= EvLoggedOut;
			
			DialogConsoleSelectStage.EventBtnBackPressed -= DialogConsoleSelectStage_EventBtnBackPressed;
			DialogConsoleSelectStage.EventEndInitializing -= EvDialogSelectStageEndInitializing;
			DialogConsoleEquipShip.EventDialogShowed -= EvDialogEquipShipShowed;
		}
		
		base.OnDestroy();
	}
    #endregion

    #region EVENTS
    protected void EvDialogEquipShipShowed( DialogConsoleEquipShip pDialog )
    {
        EvSendCloud();
    }
	
	void DialogConsoleSelectStage_EventBtnBackPressed()
	{
		EvSendCloud();
	}
	
	protected void EvSendCloud()
	{
		SendDataToCloud();
	}
	
	private void EvDialogSelectStageEndInitializing( DialogConsoleSelectStage coDialog )
	{
		SendDataToCloud();
	}
	
	/// <summary>
	/// Pausing uploads local data. Resuming re-reads the remote file so its contents become
	/// available to ConsumeCloudData.
	/// </summary>
	protected override void EvApplicationPause( bool bPause )
	{
		if ( bPause )
		{
			SendDataToCloud();
		}
		else
		{
			IDCloudWrapper.Load();
		}
	}

	protected override void OnApplicationQuit()
	{
	}
	
	//-------------------------------------------------------------------------------
	public override void EnableCloud()
	{
		// When logged in, cloud is enabled and the event fired at once. Otherwise the request is
		// remembered and a login started, and EvPlayerAuthenticated completes it.
		if ( TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn )
		{
			IDCloudWrapper.CloudEnabled = true;
			
			FireEventCloudEnabled();
		}
		else
		{
			m_bEnableCloudAfterLogIn = true;
			
			TSingleton<IDGameCenterWrapper>.singleton.LogIn();
		}
	}
	
	// GAME CENTER
	
	private void EvPlayerAuthenticated()
	{
		IDCloudWrapper.CloudAvailable = true;
		
		// Cloud is enabled if EnableCloud requested it, or if the BtnCloudPressed pref is 0, which
		// is also its value when unset. Otherwise the login only triggers a load.
		if ( m_bEnableCloudAfterLogIn || PlayerPrefsWrapper.GetInt("BtnCloudPressed", 0) == 0 )
		{
			IDCloudWrapper.CloudEnabled = true;
			
			FireEventCloudEnabled();
			
			m_bEnableCloudAfterLogIn = false;
		}
		else
		{
			IDCloudWrapper.Load();
		}
	}
	
	private void EvPlayerAuthenticatedFailed( string strError )
	{
		m_bEnableCloudAfterLogIn = false;
	}
	
	private void EvLoggedOut()
	{
		if ( IDCloudWrapper.CloudEnabled )	// GameCenter disconnected ? -> switch IDCloud OFF
		{
			PlayerPrefsWrapper.SetInt("BtnCloudPressed", 0);	// iCloud OFF
		}
		
		// Runs whether or not cloud was enabled, and availability is cleared only after it.
		DisableCloud();
		
		IDCloudWrapper.CloudAvailable = false;
	}
	// ~GAME CENTER
	
	public override void ConsumeCloudData()
	{
		// True only after a Load read a non-empty file and before that text was consumed.
		if ( IDCloudWrapper.HasDataFromCloud )
		{
			bool bKeyConsumed = false;
			
			Dictionary<string, object> vDataDictCloud;
			// The wrapper discards its downloaded text even when decoding fails, so a second call
			// gets nothing. A null dictionary means decoding failed.
			IDCloudWrapper.ConsumeCloudData(out vDataDictCloud);
			if ( vDataDictCloud != null )
			{
				foreach ( KeyValuePair<string, object> pair in vDataDictCloud )
				{					
					// Each value is cast to string, so a JSON value of another type, such as a
					// number, throws InvalidCastException here.
					IDCloudGameSpecific.HandleDecryptedKey(pair.Key, (string)pair.Value);
				}
				
				// Set for any decoded dictionary, even an empty one, so the consumed event fires
				// whenever decoding succeeded.
				bKeyConsumed = true;
			}
			
			if ( bKeyConsumed )
			{
				FireEventConsumedDataCloud();
			}
		}
	}
	#endregion
}
