/*
 * Singleton that ties the cloud wrapper to the game lifecycle. It initialises the wrapper and the
 * key registry in Awake, uploads on pause and quit, and reloads on resume. Cloud data is merged
 * locally before each upload, so the values pushed already reflect any newer cloud values. Static
 * events tell other systems when the cloud is switched on or off and when downloaded data has been
 * applied.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BestHTTP;
using BestHTTP.JSON;

public class IDCloudManager : TSingleton<IDCloudManager>
{
	//- PROPERTIES -----------------------------------------------------------------------------------------------------
	
	//- EVENT ----------------------------------------------------------------------------------------------------------
	public static event System.Action EventCloudEnabled;
	public static event System.Action EventCloudDisabled;
	public static event System.Action EventNewDataFromCloud;
	public static event System.Action EventConsumedDataCloud;
	public static event System.Action<string> EventSendingDataToHerokuCompleted;
	//- METHODS --------------------------------------------------------------------------------------------------------
	protected override void Awake ()
	{
		base.Awake();
		
		// Only the surviving singleton instance initialises; this keeps IDCloudGameSpecific.Init
		// from running twice and throwing on duplicate keys.
		if (this == IDCloudManager.singleton)
		{
			IDCloudWrapper.Init();
			IDCloudGameSpecific.Init();
			SystemManager.EventOnApplicationPause += EvApplicationPause;
		}		
	}

	protected override void OnDestroy ()
	{
		// Unsubscribes only when this instance is the singleton, matching the subscription made in
		// Awake.
		if (this == IDCloudManager.singleton)
		{
			SystemManager.EventOnApplicationPause -= EvApplicationPause;
		}
		
		base.OnDestroy ();
	}
	
	protected virtual void EvApplicationPause (bool bPause)
	{
		// Pausing uploads local progress; resuming reloads cloud data through the wrapper.
		if (bPause == true)
		{
			SendDataToCloud();
		}
		else
		{
			IDCloudWrapper.Load();
		}
	}
	
	protected virtual void OnApplicationQuit ()
	{
		SendDataToCloud();
	}
	
	public virtual void EnableCloud ()
	{
		IDCloudWrapper.CloudEnabled = true;
		// Loading happens before listeners hear the cloud is enabled.
		IDCloudWrapper.Load();
		
		FireEventCloudEnabled();
	}
	
	public virtual void DisableCloud ()
	{
		IDCloudWrapper.CloudEnabled = false;
		
		FireEventCloudDisabled();
	}
	
	/// <summary>
	/// Feeds each downloaded pair to IDCloudGameSpecific.HandleDecryptedKey; every value is cast to
	/// string, so a non-string value throws. EventConsumedDataCloud fires only when the wrapper
	/// returned a dictionary.
	/// </summary>
	public virtual void ConsumeCloudData ()
	{
		if (IDCloudWrapper.HasDataFromCloud == true)
		{
			Dictionary<string, object> vDecryptedData = null;
			IDCloudWrapper.ConsumeCloudData(out vDecryptedData);
			
			if (vDecryptedData != null)
			{
				foreach (KeyValuePair<string,object> entry in vDecryptedData)
				{
					IDCloudGameSpecific.HandleDecryptedKey(entry.Key, (string)(entry.Value));
				}
				
				if (IDCloudManager.EventConsumedDataCloud != null)
				{
					IDCloudManager.EventConsumedDataCloud();
				}
			}
		}
	}
	
	public void SendDataToCloud ()
	{	
		// Uploads only after the intro has played and when the cloud is both enabled and
		// available. Merging pending cloud data first means the larger or earlier value is kept on
		// both sides before IDCloudWrapper.Save runs.
		if (SaveGame.IsIntroPlayed == true && IDCloudWrapper.CloudEnabled == true && IDCloudWrapper.CloudAvailable == true)
		{			
			ConsumeCloudData();
			IDCloudGameSpecific.SendDataToCloud();
			IDCloudWrapper.Save();
		}
	}
	
	public void ClearCloud ()
	{
		// Clears the downloaded copy first, then the cloud itself.
		IDCloudWrapper.ClearDownloadedCloudData();
		IDCloudWrapper.ClearCloud();
	}
	
	//-----------------------------------------
	protected void DeleteInt (string strKey, int nValue)
	{
		// The value parameter is ignored; only the key is removed.
		IDCloudWrapper.RemoveKeyForCloud(strKey);
	}

	protected void DeleteFloat (string strKey, float fValue)
	{
		IDCloudWrapper.RemoveKeyForCloud(strKey);
	}
	
	//-----------------------------------------
	protected void FireEventCloudEnabled ()
	{
		if (IDCloudManager.EventCloudEnabled != null)
		{
			IDCloudManager.EventCloudEnabled();
		}
	}
	
	protected void FireEventCloudDisabled ()
	{
		if (IDCloudManager.EventCloudDisabled != null)
		{
			IDCloudManager.EventCloudDisabled();
		}
	}
	
	protected void FireEventConsumedDataCloud ()
	{
		if (IDCloudManager.EventConsumedDataCloud != null)
		{
			IDCloudManager.EventConsumedDataCloud();
		}
	}
	
	protected virtual void EvNewDataFromCloud ()
	{
		FireEventNewDataFromCloud();
	}
	
	protected virtual void EvSendingDataToHerokuCompleted (string strStatus)
	{
		if (IDCloudManager.EventSendingDataToHerokuCompleted != null)
		{
			IDCloudManager.EventSendingDataToHerokuCompleted(strStatus);
		}
	}
	
	protected void FireEventNewDataFromCloud ()
	{
		if (IDCloudManager.EventNewDataFromCloud != null)
		{
			IDCloudManager.EventNewDataFromCloud();
		}
	}

	[System.Diagnostics.Conditional("DEBUG_CLOUD")]
	public void Log (string strLog)
	{
		// Uses the runtime type name, so subclass instances log under their own class name.
		Debug.Log(this.GetType().ToString() + " -> " + strLog);
	}
	//- CLASSES --------------------------------------------------------------------------------------------------------
	
}
