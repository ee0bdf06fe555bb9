/*
 * Static facade through which the game reaches cloud storage. Every property and method forwards
 * unchanged to IDCloudWrapperSteam, so that class's rules apply to all callers: a string-valued
 * key store, one remote file and an enabled flag kept in prefs. Callers stage values with the Set
 * methods and push them with Save. They pull the remote file with Load and read it once through
 * ConsumeCloudData.
 */
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine;
using Prime31;
using Debug = UnityEngine.Debug;

public class IDCloudWrapper
{
	#region PUBLIC PROPERTIES
	public static bool HasDataForCloud
	{
		get { return IDCloudWrapperSteam.HasDataForCloud;}
	}
	
	public static bool HasDataFromCloud
	{
		get { return IDCloudWrapperSteam.HasDataFromCloud; }
	}
	
	public static bool CloudEnabled
	{
		set { IDCloudWrapperSteam.CloudEnabled = value; }
		get { return IDCloudWrapperSteam.CloudEnabled; }
	}
	
	public static bool CloudAvailable
	{
		set { IDCloudWrapperSteam.CloudAvailable = value; }
		get { return IDCloudWrapperSteam.CloudAvailable; }
	}
	#endregion
	
	#region PUBLIC METHODS
	public static void Init()
	{
		IDCloudWrapperSteam.Init();
	}
	
	public static void Save()
	{
		IDCloudWrapperSteam.Save();
	}
	
	public static void Load()
	{
		IDCloudWrapperSteam.Load();
	}
	
	public static bool HasKeyForCloud( string strKey )
	{
		return IDCloudWrapperSteam.HasKeyForCloud(strKey);
	}
	
	public static void SetIntForCloud( string strKey, int nVal )
	{
		IDCloudWrapperSteam.SetIntForCloud(strKey, nVal);
	}
	
	public static int GetIntForCloud( string strKey, int nDefaultVal = 0 )
	{
		return IDCloudWrapperSteam.GetIntForCloud(strKey, nDefaultVal);
	}
	
	public static void SetFloatForCloud( string strKey, float fVal )
	{
		IDCloudWrapperSteam.SetFloatForCloud(strKey, fVal);
	}
	
	/// <summary>
	/// Named GetFloat, unlike the other getters, but it forwards to GetFloatForCloud.
	/// </summary>
	public static float GetFloat( string strKey, float fDefaultVal = 0.0f )
	{
		return IDCloudWrapperSteam.GetFloatForCloud(strKey, fDefaultVal);
	}
	
	public static void SetStringForCloud( string strKey, string strVal )
	{
		IDCloudWrapperSteam.SetStringForCloud(strKey, strVal);
	}
	
	public static string GetStringForCloud( string strKey, string strDefaultVal )
	{
		return IDCloudWrapperSteam.GetStringForCloud(strKey, strDefaultVal);
	}
	
	public static void RemoveKeyForCloud( string strKey )
	{
		IDCloudWrapperSteam.RemoveKeyForCloud(strKey);
	}
	
	/// <summary>
	/// vData is null when nothing was downloaded or when the download failed to decode. The
	/// downloaded text is discarded either way.
	/// </summary>
	public static void ConsumeCloudData( out Dictionary<string, object> vData )
	{
		IDCloudWrapperSteam.ConsumeCloudData(out vData);
	}
	
	public static void ClearCloud()
	{
		IDCloudWrapperSteam.ClearCloud();
	}

	/// <summary>
	/// Unlike ClearCloud, touches no remote file. The Steam version also empties the staged
	/// outgoing values.
	/// </summary>
	public static void ClearDownloadedCloudData()
	{
		IDCloudWrapperSteam.ClearDownloadedCloudData();
	}
	
	public static void PrintKeysForCloud()
	{
		IDCloudWrapperSteam.PrintKeysForCloud();
	}
	
	/// <summary>
	/// Because of the Conditional attribute, calls to Log are dropped at compile time unless
	/// DEBUG_CLOUD is defined where they are made. Their argument expressions are then not
	/// evaluated either.
	/// </summary>
	[Conditional("DEBUG_CLOUD")]
	public static void Log( string strLog )
	{
		Debug.Log(strLog);
	}
	#endregion
}
