/*
 * No-op cloud backend with the same static surface as IDCloudWrapperSteam. Setters and actions do
 * nothing, every flag reads false, and getters return the caller's default. Code written against
 * it sees cloud as disabled and unavailable and every key as absent.
 */
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class IDCloudWrapperDefault
{
	#region CUSTOM
	static IDCloudWrapperDefault()
	{
	}
	
	#region PUBLIC PROPERTIES
	public static bool HasDataForCloud
	{
		get { return false; }
	}
	
	public static bool HasDataFromCloud
	{
		get { return false; }
	}
	
	public static bool CloudEnabled
	{
		set { }
		get { return false; }
	}
	
	public static bool CloudAvailable
	{
		set { }
		get { return false; }
	}
	#endregion
	
	#region PUBLIC METHODS
	public static void Init()
	{
	}
	
	public static void Save()
	{
	}
	
	public static void Load()
	{
	}
	
	public static bool HasKeyForCloud( string strKey )
	{
		return false;
	}
	
	public static void SetIntForCloud( string strKey, int nVal )
	{
	}
	
	/// <summary>
	/// Getters return the supplied default, so GetIntForCloud("x", 5) gives 5.
	/// </summary>
	public static int GetIntForCloud( string strKey, int nDefaultVal = 0 )
	{
		return nDefaultVal;
	}
	
	public static void SetFloatForCloud( string strKey, float fVal )
	{
	}
	
	public static float GetFloatForCloud( string strKey, float fDefaultVal = 0.0f )
	{
		return fDefaultVal;
	}
	
	public static void SetStringForCloud( string strKey, string strVal )
	{
	}
	
	public static string GetStringForCloud( string strKey, string strDefaultVal )
	{
		return strDefaultVal;
	}
	
	public static void RemoveKeyForCloud( string strKey )
	{
	}
	
	public static void ConsumeCloudData( out Dictionary<string, object> vData )
	{
		// Yields an empty, non-null dictionary, whereas the Steam version yields null when there
		// is nothing to decode.
		vData = new Dictionary<string, object>();
	}
	
	public static void ClearCloud()
	{
	}
	
	public static void PrintKeysForCloud()
	{
	}

    public static void ClearDownloadedCloudData()
    {
    }
	#endregion
	#endregion
}
