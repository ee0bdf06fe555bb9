/*
 * Parses the game-level JSON, a flat object of string values, into the game ID and name, an
 * optional default config ID, a base property list and a list of configs. Each property arrives as
 * a nested JSON string under property0, property1 and so on, and each config arrives as an ID
 * under configID0, configID1 and so on. Configs start from copies of the base list and keep those
 * values until their own data is loaded.
 */
using UnityEngine;
using Prime31;
using System.Collections.Generic;
using System;

public class GameData
{
    string _defaultConfigID = string.Empty;
    public string DefaultConfigID
    {
        get { return _defaultConfigID; }
        set { _defaultConfigID = value; }
    }

    string _gameID;
    public string gameID
    {
        get
        {
            return _gameID;
        }
    }

    string _gameName;
    public string GameName
    {
        get
        {
            return _gameName;
        }
    }

    public List<GameConfig> ConfigList = new List<GameConfig>();

    //used for newly created configs, overwritten by loading process
    public List<GameProperty> PropertyList = new List<GameProperty>();

    public GameData()
    {
        BaseInit();
    }

    public GameData(string s)
    {
        BaseInit();
        _gameID = s;
    }

    /// <summary>
    /// Returns the live list of the first config with this ID, or the base list when none matches.
    /// </summary>
    public List<GameProperty> GetProperties(string configID)
    {
        foreach (GameConfig config in ConfigList)
        {
            if (config.configID == configID)
            {
                return config.PropertyList;
            }
        }

        return PropertyList;
    }

    void BaseInit()
    {
        _gameName = string.Empty;
        _gameID = string.Empty;
    }

    /// <summary>
    /// Returns false when decoding fails or when gameID or GameName is missing, but the fields that
    /// were present are still applied.
    /// </summary>
    public bool JsonDeserialize(string json, bool configNamesOnly = true)
    {
        bool result = true;
        Dictionary<string, string> jsonTable = null;

        try
        {
            jsonTable = Json.decode<Dictionary<string, string>>(json);
        }
        catch (Exception ex)
        {
            Debug.LogError("Error -> GameData -> " + ex.Message);
            jsonTable = null;
        }

        if (jsonTable == null)
        {
            return false;
        }

        if (jsonTable.ContainsKey("gameID"))
        {
            _gameID = jsonTable["gameID"];
        }
        else
        {
            result = false;
        }

        if (jsonTable.ContainsKey("GameName"))
        {
            _gameName = jsonTable["GameName"];
        }
        else
        {
            result = false;
        }

        // An absent key keeps the previous default config ID.
        if (jsonTable.ContainsKey("DefaultConfig"))
        {
            _defaultConfigID = jsonTable["DefaultConfig"];
        }

        if (jsonTable.ContainsKey("propertyCount"))
        {
            // int.Parse throws on a count that is not a whole number. Slots without a matching
            // propertyN key stay default properties with an empty ID.
            int count = int.Parse(jsonTable["propertyCount"]);
            PropertyList.Clear();
            for (int i = 0; i < count; i++)
            {
                GameProperty newProp = new GameProperty();
                PropertyList.Add(newProp);

                if (jsonTable.ContainsKey("property" + i))
                {
                    string nextJson = jsonTable["property" + i];
                    newProp.JsonDeserialize(nextJson);
                }

            }
        }

        // This block is parsed after the property block, so each config copies the freshly read
        // base list. Example: configCount "2" with only configID0 gives two configs, and the
        // second keeps an empty ID.
        if (jsonTable.ContainsKey("configCount"))
        {
            int count = int.Parse(jsonTable["configCount"]);
            ConfigList.Clear();
            for (int i = 0; i < count; i++)
            {
                GameConfig newCfg = new GameConfig();
                ConfigList.Add(newCfg);
                newCfg.PopulatePropertyList(PropertyList); //if the config hasn't set any properties, we'll use the defaults

                if (jsonTable.ContainsKey("configID" + i))
                {
                    newCfg.setConfigID(jsonTable["configID" + i]);
                }

            }
        }
        return result;
    }

}
