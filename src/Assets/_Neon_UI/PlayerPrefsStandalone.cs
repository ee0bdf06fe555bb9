/*
 * Keeps saved values as text in one in-memory dictionary and persists it as JSON in "<name>.dat"
 * inside a "Save" folder under the current directory. Setters and getters touch only memory, and
 * nothing reaches disk until SaveRepository. LoadRepository replaces the whole dictionary with the
 * file's contents. Numbers become strings on write and are parsed back on read.
 */
using System;
using System.IO;
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
using Prime31;

public static class PlayerPrefsStandalone
{    
    private static Dictionary<string, object> m_vRepository;

    static PlayerPrefsStandalone()
    {
        m_vRepository = new Dictionary <string, object> ();

        // Created up front so SaveRepository can write without checking for the folder.
        string strDirectory = GetDirectoryPath();

        if(!Directory.Exists(strDirectory))
            Directory.CreateDirectory(strDirectory);
    }

    public static bool HasKey(string strKey)
    {
        return m_vRepository.ContainsKey(strKey);
    }

    public static void DeleteKey(string strKey)
    {
        if (m_vRepository.ContainsKey(strKey))
            m_vRepository.Remove(strKey);
    }

    public static void SetInt(string strKey, int nValue)
    {
        setValue(strKey, nValue.ToString());
    }

    public static int GetInt(string strKey, int nDefaultValue = 0)
    {
        string nValue = getValue(strKey);

        // A missing or empty value reads as the default, but stored text that is not an integer,
        // such as one set with SetString, makes int.Parse throw.
        if (string.IsNullOrEmpty(nValue))
            return nDefaultValue;

        return int.Parse(nValue);
    }

    public static void SetFloat(string strKey, float fValue)
    {
        // ToString and float.Parse use the current culture, so the decimal separator in the file
        // follows the culture at write time.
        setValue(strKey, fValue.ToString());
    }

    public static float GetFloat(string strKey, float fDefaultValue = 0.0f)
    {
        string fValue = getValue(strKey);

        if (string.IsNullOrEmpty(fValue))
            return fDefaultValue;

        return float.Parse(fValue);
    }

    public static void SetString(string strKey, string strValue)
    {
        // strValue must not be null, since ToString is called on it.
        setValue(strKey, strValue.ToString());
    }

    public static string GetString(string strKey, string strDefaultValue = "")
    {
        string strValue = getValue(strKey);

        if (string.IsNullOrEmpty(strValue))
            return strDefaultValue;

        return strValue;
    }
    
    private static string GetFilePath(string strFileName)
    {
        return GetDirectoryPath() + "/" + strFileName + ".dat"; 
    }

    private static string GetDirectoryPath()
    {
        // GetFullPath("./") resolves against the process's current working directory.
        return Path.GetFullPath("./") + "Save";
    }

    public static void LoadRepository(string strName)
    {
        string strPath = GetFilePath(strName);
        // Unsaved in-memory values are discarded; a missing, unreadable or undecodable file leaves
        // an empty dictionary.
        m_vRepository = null;

        if (File.Exists(strPath))
        {
            try {
                byte [] tData = File.ReadAllBytes(strPath);

                if (null != tData)
                    m_vRepository = Json.decode<Dictionary<string, object>>(Encoding.Unicode.GetString(tData));
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(@"Error -> LoadRepository = " + e.Message);
                m_vRepository = null;
            }
        }

        if (null == m_vRepository)
            m_vRepository = new Dictionary<string, object>();
    }

     public static void SaveRepository(string strName)
     {
         try {
            string strRepositoryEncoded = Json.encode(m_vRepository);

            // Encoding.Unicode is UTF-16, matching what LoadRepository decodes; a write failure is
            // only logged.
            byte [] tData = Encoding.Unicode.GetBytes(strRepositoryEncoded);
            File.WriteAllBytes(GetFilePath(strName), tData);
         }
         catch(Exception e) {
             UnityEngine.Debug.LogError(@"Error -> SaveRepository = " + e.Message);
         }
    }
    
    public static void DeleteRepository(string strName)
    {
        // Only the file is removed; in-memory values stay until DeleteAll or the next load.
        string filePath = GetFilePath(strName);
        
        if (File.Exists(filePath))
        {
            try {
                File.Delete(filePath);
            }
            catch (Exception e) {
                UnityEngine.Debug.LogError(@"Error -> DeleteRepository = " + e.Message);
            }
        }
    }
    
    private static void setValue(string strKey, string nValue)
    {   
        if (m_vRepository.ContainsKey(strKey))
        {
            m_vRepository[strKey] = nValue;
        }
        else
        {
            m_vRepository.Add(strKey, nValue);
        }
    }

    private static string getValue(string strKey)
    {
        if(m_vRepository.ContainsKey(strKey))
        {
            // Values are cast back to string, as every setter stores text.
            return (string)m_vRepository[strKey];
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Clears memory only; the file keeps its contents until the next SaveRepository.
    /// </summary>
    public static void DeleteAll()
    {
        m_vRepository.Clear();
    }

    [Conditional("DEBUG_PLAYER_PREFS")]
    private static void Log(string strLog)
    {
        UnityEngine.Debug.Log(strLog);
    }
}
