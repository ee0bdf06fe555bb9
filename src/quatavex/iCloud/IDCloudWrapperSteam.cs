/*
 * Steam Remote Storage backend. Values are staged as strings in an in-memory dictionary,
 * serialised as one JSON object, encoded as UTF-16 and written to a single file, CloudData.dat.
 * Load reads that file back into a raw string that stays pending until ConsumeCloudData decodes
 * and clears it, so each download is delivered once. Both directions require the enabled flag kept
 * in prefs and the live Steam availability check. The Get methods read only staged local values,
 * never downloaded ones.
 */
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine;
using Prime31;
using Steamworks;
using Debug = UnityEngine.Debug;

public class IDCloudWrapperSteam
{
	#region PRIVATE VARS
	/// <summary>
	/// Starts true, but the static constructor overwrites it from the iCloudEnabled pref before any
	/// member is used.
	/// </summary>
	private static bool m_bCloudEnabled = true;
	
	/// <summary>
	/// Outgoing values keyed by name, all stored as strings. HasDataForCloud and Save depend on it
	/// being non-empty.
	/// </summary>
	private static Dictionary<string, string> m_vDataForCloud = new Dictionary<string, string>();
	/// <summary>
	/// Raw text of the last downloaded file. Empty means nothing is pending.
	/// </summary>
	private static string m_strDataFromCloud = string.Empty;
	#endregion
	
	#region CUSTOM
	static IDCloudWrapperSteam()
	{
		// A missing pref defaults to 1, so cloud counts as enabled until it is turned off.
		m_bCloudEnabled = PlayerPrefsWrapper.GetInt("iCloudEnabled", 1) == 1 ? true : false;
    }
	
	#region STATIC PROPERTIES
	public static bool HasDataForCloud
	{
		get { return m_vDataForCloud.Count > 0; }
	}
	
	public static bool HasDataFromCloud
	{
		get { return !string.IsNullOrEmpty(m_strDataFromCloud); }
	}
	
	public static bool CloudEnabled
	{
		// Each assignment also writes the pref, so the choice survives a restart and the static
		// constructor reloads it.
		set
		{
			m_bCloudEnabled = value;
			if ( value )
			{
				PlayerPrefsWrapper.SetInt("iCloudEnabled", 1);
			}
			else
			{
				PlayerPrefsWrapper.SetInt("iCloudEnabled", 0);
			}
		}
		get { return m_bCloudEnabled; }
	}
	
	public static bool CloudAvailable
	{
		// The setter stores nothing. Availability is recomputed on every read and is true only
		// when Steam is initialised and cloud is enabled for both the app and the account.
		set { }
		get { return SteamManager.Initialized && SteamRemoteStorage.IsCloudEnabledForApp() && SteamRemoteStorage.IsCloudEnabledForAccount(); }
	}
	#endregion
	
	#region STATIC METHODS
	public static void Init()
	{
    }

    public static void Save()
    {
		// Nothing is written while the staged dictionary is empty, so this path never writes an
		// empty store. ClearCloud is the path that writes an empty object.
		if ( CloudEnabled && CloudAvailable && m_vDataForCloud.Count > 0 )
		{
			// UTF-16 uses two bytes per character here, so a 10-character JSON text becomes 20
			// bytes. Load must decode with the same encoding.
			byte[] abData = System.Text.Encoding.Unicode.GetBytes(Json.encode(m_vDataForCloud));
			
			if ( !SteamRemoteStorage.FileWrite("CloudData.dat", abData, abData.Length) )
			{
			}
        }
	}
	
	public static void Load()
	{
		if ( CloudEnabled && CloudAvailable && SteamRemoteStorage.FileExists("CloudData.dat") )
		{
			try
			{
				// The buffer is sized from the reported file size so the whole file is read in one
				// call.
				byte[] abData = new byte[SteamRemoteStorage.GetFileSize("CloudData.dat")];
				SteamRemoteStorage.FileRead("CloudData.dat", abData, abData.Length);
				// Kept as raw text; decoding into a dictionary waits for ConsumeCloudData.
				m_strDataFromCloud = System.Text.Encoding.Unicode.GetString(abData);
			}
			catch (System.Exception ex)
			{
				// Any exception while reading leaves nothing pending rather than a partial string.
				Debug.LogException(ex);
				m_strDataFromCloud = string.Empty;
            }
		}
	}
	
	//---------------------------------------------------------------------------
	public static bool HasKeyForCloud( string strKey )
	{
		return m_vDataForCloud.ContainsKey(strKey);
	}
	
	public static void SetIntForCloud( string strKey, int nVal )
	{
		if ( m_vDataForCloud.ContainsKey(strKey) )
		{
			// Numbers are stored as text: 42 is stored as "42" and read back with int.TryParse.
			m_vDataForCloud[strKey] = nVal.ToString();
		}
		else
		{
			m_vDataForCloud.Add(strKey, nVal.ToString());
		}
	}
	
	public static int GetIntForCloud( string strKey, int nDefaultVal = 0 )
	{
		if ( m_vDataForCloud.ContainsKey(strKey) )
		{
			int nOut;
			// A value that does not parse, such as one written by SetStringForCloud, yields the
			// default instead of throwing.
			if ( int.TryParse(m_vDataForCloud[strKey], out nOut) )
			{
				return nOut;
			}
			else
			{
				return nDefaultVal;
			}
		}
		else
		{
			return nDefaultVal;
		}
	}
	
	public static void SetFloatForCloud( string strKey, float fVal )
	{
		if ( m_vDataForCloud.ContainsKey(strKey) )
		{
			// float.ToString and float.TryParse both use the current culture, so 1.5 round-trips
			// only while the culture is the same at writing and reading.
			m_vDataForCloud[strKey] = fVal.ToString();
		}
		else
		{
			m_vDataForCloud.Add(strKey, fVal.ToString());
		}
	}
	
	public static float GetFloatForCloud( string strKey, float fDefaultVal = 0.0f )
	{
		if ( m_vDataForCloud.ContainsKey(strKey) )
		{
			float fOut;
			if ( float.TryParse(m_vDataForCloud[strKey], out fOut) )
			{
				return fOut;
			}
			else
			{
				return fDefaultVal;
			}
		}
		else
		{
			return fDefaultVal;
		}
	}
	
	public static void SetStringForCloud( string strKey, string strVal )
	{
		if ( m_vDataForCloud.ContainsKey(strKey) )
		{
			m_vDataForCloud[strKey] = strVal;
		}
		else
		{
			m_vDataForCloud.Add(strKey, strVal);
		}
	}
	
	public static string GetStringForCloud( string strKey, string strDefaultVal )
	{
		if ( m_vDataForCloud.ContainsKey(strKey) )
		{
			// Returns the stored text for any key, including keys set as numbers.
			return m_vDataForCloud[strKey];
		}
		else
		{
			return strDefaultVal;
		}
	}
	
	public static void RemoveKeyForCloud( string strKey )
	{
		// Removing a key that is absent does nothing.
		if ( m_vDataForCloud.ContainsKey(strKey) )
		{
			m_vDataForCloud.Remove(strKey);
		}
	}
	
	public static void ConsumeCloudData( out Dictionary<string, object> vData )
	{
		// The result is null both when nothing is pending and when decoding throws.
		vData = null;
		if ( !string.IsNullOrEmpty(m_strDataFromCloud) )
		{
			try
			{
				vData = Json.decode<Dictionary<string, object>>(m_strDataFromCloud);
			}
			catch ( System.Exception e )
			{
				Debug.LogError("IDCloudWrapperSteam -> ConsumeCloudData FAILED -> " + e.Message);
			}
			
			// Cleared after any attempt, successful or not, so text that fails to decode is
			// dropped rather than retried.
			m_strDataFromCloud = string.Empty;
		}
	}
	
	public static void ClearCloud()
	{
		// Empties the staged values and the pending download, then overwrites the remote file with
		// an empty JSON object. Unlike Save, this write does not check the enabled flag or
		// availability.
		m_vDataForCloud.Clear();
		ClearDownloadedCloudData();
		
		byte[] abData = System.Text.Encoding.Unicode.GetBytes(Json.encode(m_vDataForCloud));
		if ( !  SteamRemoteStorage.FileWrite("CloudData.dat", abData, abData.Length) )
		{
		}
	}

    public static void ClearDownloadedCloudData()
    {
        // Clears the staged outgoing values as well as the downloaded text, and leaves the remote
        // file untouched.
        m_vDataForCloud.Clear();
        m_strDataFromCloud = string.Empty;
    }
	
	public static void PrintKeysForCloud()
	{
		foreach ( KeyValuePair<string, string> p in m_vDataForCloud )
		{
		}
	}
	#endregion
	#endregion
}
