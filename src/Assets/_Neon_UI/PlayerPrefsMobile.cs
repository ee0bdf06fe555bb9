/*
 * Exposes Unity's PlayerPrefs through the same static methods as PlayerPrefsStandalone, so either
 * can back the same calls. Get and Set pass straight through. The three repository methods have
 * empty bodies, so a repository name has no effect here.
 */
using UnityEngine;
using System.Diagnostics;
using Prime31;

public static class PlayerPrefsMobile 
{   
    public static bool HasKey(string strKey)
    {
        return PlayerPrefs.HasKey(strKey);
    }

    public static void DeleteKey(string strKey)
    {
        PlayerPrefs.DeleteKey(strKey);
    }

    public static void SetInt(string strKey, int nValue)
    {
        PlayerPrefs.SetInt(strKey, nValue);
    }

    public static int GetInt(string strKey, int nDefaultValue = 0)
    {
        return PlayerPrefs.GetInt(strKey, nDefaultValue);
    }

    public static void SetFloat(string strKey, float fValue)
    {
        PlayerPrefs.SetFloat(strKey, fValue);
    }

    public static float GetFloat(string strKey, float fDefaultValue = 0.0f)
    {
        return PlayerPrefs.GetFloat(strKey, fDefaultValue);
    }

    public static void SetString(string strKey, string strValue)
    {
        PlayerPrefs.SetString(strKey, strValue);
    }

    public static string GetString(string strKey, string strDefaultValue = "")
    {
        return PlayerPrefs.GetString(strKey, strDefaultValue);
    }
    
    public static void LoadRepository(string strName)
    {
        
    }

    public static void SaveRepository(string strName)
    {
        
    }
    
    public static void DeleteRepository(string strName)
    {
        
    }

    /// <summary>
    /// Clears every PlayerPrefs key the application has, not only those written through this class.
    /// </summary>
    public static void DeleteAll()
    {
        PlayerPrefs.DeleteAll();

    }

    /// <summary>
    /// Calls vanish unless DEBUG_PLAYER_PREFS is defined.
    /// </summary>
    [Conditional("DEBUG_PLAYER_PREFS")]
    private static void Log(string strLog)
    {
        UnityEngine.Debug.Log(strLog);
    }
}
