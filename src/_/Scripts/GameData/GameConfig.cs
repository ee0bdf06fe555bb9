/*
 * Holds one config: its ID, its display name and its own copies of the game properties.
 * JsonDeserialize overwrites their values from a flat JSON object keyed by property ID. The
 * properties must already be in PropertyList, because the JSON can only update existing entries
 * and never adds any.
 */
using UnityEngine;
using Prime31;
using System.Collections.Generic;
using System;

public class GameConfig
{
    string _configID;
    public string configID
    {
        get
        {
            return _configID;
        }
    }

    string _configName;
    public string ConfigName
    {
        get
        {
            return _configName;
        }
    }

    public List<GameProperty> PropertyList = new List<GameProperty>();

    public GameConfig()
    {
        initBase();
    }

    public GameConfig(string s)
    {
        initBase();
        _configID = s;
    }

    public void setConfigID(string id)
    {

        _configID = id;
    }

    void initBase()
    {
        _configName = string.Empty;
        _configID = string.Empty;
    }

    /// <summary>
    /// Each property is copied, so changes to this config never reach the shared base list.
    /// </summary>
    public void PopulatePropertyList(List<GameProperty> gamePropList)
    {
        PropertyList.Clear();
        foreach (GameProperty gp in gamePropList)
        {
            GameProperty newGP = new GameProperty(gp);
            PropertyList.Add(newGP);
        }
    }

    public void JsonDeserialize(string json)
    {

        Dictionary<string, string> jsonTable = null;
        try
        {
            jsonTable = Json.decode<Dictionary<string, string>>(json);
        }
        catch (Exception ex)
        {
            // A reply that fails to decode is logged and leaves the config unchanged.
            Debug.LogError("Error -> GameConfig -> " + ex.Message);
            jsonTable = null;
        }

        if (jsonTable != null)
        {
            if (jsonTable.ContainsKey("configID"))
            {
                _configID = jsonTable["configID"];
            }

            if (jsonTable.ContainsKey("ConfigName"))
            {
                _configName = jsonTable["ConfigName"];
            }

            foreach (GameProperty gp in PropertyList)
            {
                string propID = gp.propertyID;
                // Keys that match no existing property are ignored.
                if (jsonTable.ContainsKey(propID))
                {
                    gp.setValueFromString(jsonTable[propID]);
                }
            }
        }
    }

   
}
