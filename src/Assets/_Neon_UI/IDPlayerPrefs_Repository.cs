/*
 * Gives the game one static entry point for saved values. Plain calls are forwarded to the
 * file-backed PlayerPrefsStandalone store, and "Secure" variants go to SecurePrefs. Every method
 * first calls Init, which loads the "SaveGame" repository from disk on first use. Plain setters
 * write the file at once only while EnableSaveEveryChange is true; otherwise changes stay in
 * memory until SaveRepository is called. Secure setters never trigger that save.
 */
using System;
using System.Text;
using UnityEngine;
using System.Security;
using System.Security.Cryptography;
using Prime31;

public static class PlayerPrefsWrapper
{
    public const string SAVE_GAME_FILE_NAME = "SaveGame";

    private static bool m_bInitialized;
    private static bool m_bSaveEveryChangeEnabled;

    static PlayerPrefsWrapper()
    {
        Init();
    }

    /// <summary>
    /// False by default; then SaveRepository with SAVE_GAME_FILE_NAME must be called to persist
    /// plain setter changes.
    /// </summary>
    public static bool EnableSaveEveryChange 
    {
        get { return m_bSaveEveryChangeEnabled; }
        set { m_bSaveEveryChangeEnabled = value; }
    }

    /// <summary>
    /// Setting this to false makes the next call reload the file, replacing any unsaved in-memory
    /// values.
    /// </summary>
    public static bool IsInitialized
    {
        get { return m_bInitialized; }
        set { m_bInitialized = value; }
    }
 
    private static void Init()
    {
        if (!IsInitialized)
        {
            // The flag limits the load to the first call, so later reads see in-memory changes
            // rather than the file.
            PlayerPrefsStandalone.LoadRepository(SAVE_GAME_FILE_NAME);
            IsInitialized = true;
        }
    }

    private static void SaveEveryChange()
    {
        if (EnableSaveEveryChange)
            SaveRepository(SAVE_GAME_FILE_NAME);
    }
    
    #region DEFAULT PLAYERPREFS
    
    public static bool HasKey(string strKey) { Init(); return PlayerPrefsStandalone.HasKey(strKey); }
    public static bool HasKeySecure(string strKey) { Init(); return SecurePrefs.HasKey(strKey); }
    public static void DeleteKey(string strKey) { Init(); PlayerPrefsStandalone.DeleteKey(strKey); }
    public static void DeleteKeySecure(string strKey) { Init(); SecurePrefs.DeleteKey(strKey); }


    public static void LoadRepository(string strName) { Init(); PlayerPrefsStandalone.LoadRepository(strName); }
    public static void SaveRepository(string strName) { Init(); PlayerPrefsStandalone.SaveRepository(strName); }
    public static void DeleteRepository(string strName) { Init(); PlayerPrefsStandalone.DeleteRepository(strName); }



    /// <summary>
    /// Booleans are stored as ints, true as 1 and false as 0; any nonzero stored value reads as
    /// true, a missing key as false.
    /// </summary>
    public static bool GetBoolean(string strKey) { Init(); return Convert.ToBoolean(GetInt(strKey)); }
    public static void SetBoolean(string strKey, bool bValue){Init();  SetInt(strKey, Convert.ToInt32(bValue));}

    public static void SetInt(string strKey, int nValue) { Init(); PlayerPrefsStandalone.SetInt(strKey, nValue); SaveEveryChange(); }
    public static void SetIntSecure(string strKey, int nValue) { Init(); SecurePrefs.SetInt(strKey, nValue);  }
    public static int GetInt(string strKey, int nDefaultValue = 0) { Init(); return PlayerPrefsStandalone.GetInt(strKey, nDefaultValue); }
    public static int GetIntSecure(string strKey, int nDefaultValue = 0) { Init(); return SecurePrefs.GetInt(strKey, nDefaultValue); }

    public static void SetFloat(string strKey, float fValue) { Init(); PlayerPrefsStandalone.SetFloat(strKey, fValue); SaveEveryChange(); }
    public static void SetFloatSecure(string strKey, float fValue) { Init(); SecurePrefs.SetFloat(strKey, fValue); }
    public static float GetFloat(string strKey, float fDefaultValue = 0.0f) { Init(); return PlayerPrefsStandalone.GetFloat(strKey, fDefaultValue); }
    public static float GetFloatSecure(string strKey, float fDefaultValue = 0.0f) { Init(); return SecurePrefs.GetFloat(strKey, fDefaultValue); }

    public static void SetString(string strKey, string strValue) { Init(); PlayerPrefsStandalone.SetString(strKey, strValue); SaveEveryChange(); }
    public static void SetStringSecure(string strKey, string strValue) { Init(); SecurePrefs.SetString(strKey, strValue); }
    public static string GetString(string strKey, string strDefaultValue = "") { Init(); return PlayerPrefsStandalone.GetString(strKey, strDefaultValue); }
    public static string GetStringSecure(string strKey, string strDefaultValue = "") { Init(); return SecurePrefs.GetString(strKey, strDefaultValue); }

    #endregion
    

    #region UTIL FUNCTIONS
    
    /// <summary>
    /// A vector is spread over three float keys, e.g. "Cam" becomes "Cam_X", "Cam_Y" and "Cam_Z"; a
    /// missing part reads as 0.
    /// </summary>
    public static Vector3 GetVector(string strPrefName) 
    {
        Vector3 vVec = new Vector3();
        
        vVec.x = GetFloat(strPrefName + "_X", 0.0f);
        vVec.y = GetFloat(strPrefName + "_Y", 0.0f);
        vVec.z = GetFloat(strPrefName + "_Z", 0.0f);
        
        return vVec;
    }

    /// <summary>
    /// With EnableSaveEveryChange on, this writes the file three times, once per component.
    /// </summary>
    public static void SetVector(string strPrefName, Vector3 vVec)
    {
        SetFloat(strPrefName + "_X", vVec.x);
        SetFloat(strPrefName + "_Y", vVec.y);
        SetFloat(strPrefName + "_Z", vVec.z);
    }
    
    /// <summary>
    /// Returns nDefaultValue for null, empty or non-numeric text, e.g. ParseInt("12a", 5) gives 5.
    /// </summary>
    public static int ParseInt(string strValue, int nDefaultValue)
    {
        int nValue;
        
        if (int.TryParse(strValue, out nValue))
            return nValue;

        return nDefaultValue;
    }

    public static float ParseFloat(string strValue, float fDefaultValue)
    {
        float fValue;
        
        if (float.TryParse(strValue, out fValue))
            return fValue;

        return fDefaultValue;
    }
    
    #endregion

    /// <summary>
    /// Unlike the setters, this saves the emptied repository to disk at once whatever
    /// EnableSaveEveryChange says.
    /// </summary>
    public static void DeleteAll() 
    { 
        Init(); 
        PlayerPrefsStandalone.DeleteAll();
        PlayerPrefsStandalone.SaveRepository(SAVE_GAME_FILE_NAME);
    }
    
    /// <summary>
    /// The Conditional attribute removes calls to this unless DEBUG_PLAYER_PREFS is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_PLAYER_PREFS")]
    private static void Log(string strLog)
    {
        Debug.Log(strLog);
    }
}
