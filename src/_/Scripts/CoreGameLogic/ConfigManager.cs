/*
 * Keeps the game's remote tuning values. At startup it fills a GameData from a cached or built-in
 * JSON string, selects the default config and copies that config's properties into the lookup that
 * getProperty reads. LoadGame and LoadConfig fetch fresh data through NetTransporter; each request
 * raises a shared counter, and OnLoadingComplete and OnDataUpdated are raised only when the
 * counter returns to zero. Handlers hooked to OnLoadingComplete then reselect a config, because a
 * reload can rebuild the config objects that the lookup points to. Some successful replies are
 * cached in secure player prefs, and SingletonStart reads them on the next run.
 */
using UnityEngine;
using System.Collections;
using Prime31;
using System;

using System.Collections.Generic;
using System.Security;
using System.Security.Cryptography;

public class ConfigManager : TSingleton<ConfigManager>
{
    GameData _GameData;
    GameData GameData
    {
        get { return _GameData; }
        set
        {
            if (_GameData == value)
                return;

            _GameData = value;
        }
    }

    public bool fullyInitialized = false;

    public delegate void ConfigChanged();
    public delegate void DataLoadingBegins();
    public delegate void DataLoadingComplete();


    public static event System.Action OnDataUpdated;
    public static event System.Action OnManagerInitialized;
    /// <summary>
    /// Number of requests still waiting for a reply; IsLoadingData is true while it is above zero.
    /// </summary>
    int _isLoadingData;

    public event DataLoadingBegins OnLoadingStarted;
    public event DataLoadingComplete OnLoadingComplete;
    public event ConfigChanged OnConfigChanged;

    public bool IsLoadingData
    {
        get
        {
            return _isLoadingData > 0;
        }
    }

    static string server_url { get { return Environment.GetEnvironmentVariable("GAME_CONFIG_SERVER_URL") ?? "http://config-server.example/"; } }

    public string GameID = "SFRel";

    //just in case there is no internet connection
    public string startingGameData = "{ \"gameID\":\"SFRel\", \"GameName\":\"Sky Force Reloaded\", \"propertyCount\":\"8\", \"property0\":\"{\\\"propertyID\\\":\\\"shieldOverride\\\",\\\"propertyType\\\":\\\"Int\\\",\\\"IntValue\\\":\\\"0\\\"}\", \"property1\":\"{\\\"propertyID\\\":\\\"mainGunOverride\\\",\\\"propertyType\\\":\\\"Int\\\",\\\"IntValue\\\":\\\"0\\\"}\", \"property2\":\"{\\\"propertyID\\\":\\\"dblShotOverride\\\",\\\"propertyType\\\":\\\"Int\\\",\\\"IntValue\\\":\\\"0\\\"}\", \"property3\":\"{\\\"propertyID\\\":\\\"magnetOverride\\\",\\\"propertyType\\\":\\\"Int\\\",\\\"IntValue\\\":\\\"0\\\"}\", \"property4\":\"{\\\"propertyID\\\":\\\"missileOverride\\\",\\\"propertyType\\\":\\\"Int\\\",\\\"IntValue\\\":\\\"0\\\"}\", \"property5\":\"{\\\"propertyID\\\":\\\"laserOverride\\\",\\\"propertyType\\\":\\\"Int\\\",\\\"IntValue\\\":\\\"0\\\"}\", \"property6\":\"{\\\"propertyID\\\":\\\"energyShieldOverride\\\",\\\"propertyType\\\":\\\"Int\\\",\\\"IntValue\\\":\\\"0\\\"}\", \"property7\":\"{\\\"propertyID\\\":\\\"bombOverride\\\",\\\"propertyType\\\":\\\"Int\\\",\\\"IntValue\\\":\\\"0\\\"}\", \"configCount\":\"1\", \"configID0\":\"config\" }";

    /// <summary>
    /// Properties of the selected config, keyed by propertyID. The entries are the config's own
    /// GameProperty objects, so values later deserialized into that config show up here without
    /// reselecting.
    /// </summary>
    SortedDictionary<string, GameProperty> CurrentPropertyDict = new SortedDictionary<string, GameProperty>();

    /// <summary>
    /// Index into ConfigList of the selected config, or -1 when the selected ID matched no config
    /// and the base property list is in use.
    /// </summary>
    int currentConfigNumber = -1;

    int ConfigCount
    {
        get
        {
            if (_GameData != null && _GameData.ConfigList != null)
            {
                return _GameData.ConfigList.Count;
            }
            else
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// A missing name yields a fresh GameProperty, so an absent int, float or bool reads as 0 or
    /// false, and an absent string reads as null.
    /// </summary>
    public T getProperty<T>(string propName)
    {
        GameProperty prop = null;
        if (CurrentPropertyDict.ContainsKey(propName))
        {
            prop = CurrentPropertyDict[propName];
        }

        if (prop == null)
        {
            prop = new GameProperty();
        }

        if (typeof(T) == typeof(int))
        {
            return (T)(object)prop.IntValue;
        }
        if (typeof(T) == typeof(float))
        {
            return (T)(object)prop.FloatValue;
        }
        if (typeof(T) == typeof(string))
        {
            return (T)(object)prop.StringValue;
        }
        if (typeof(T) == typeof(bool))
        {
            return (T)(object)prop.BoolValue;
        }

        return (T)(object)prop.IntValue;
    }


    /// <summary>
    /// The data is deserialized before the cached default config is applied. SelectDefaultConfig
    /// runs before OnManagerInitialized is raised, so listeners already find the lookup filled.
    /// </summary>
    protected override void SingletonStart()
    {
        GameObject.DontDestroyOnLoad(gameObject);
        currentConfigNumber = -1;
        _GameData = new GameData();
        string defaults = PlayerPrefsWrapper.GetStringSecure("defaultGameData", startingGameData);
        _GameData.JsonDeserialize(defaults);



        string defaultconfig = PlayerPrefsWrapper.GetStringSecure("defaultGameConfig", null);
        if (defaultconfig != null)
        {
            foreach (GameConfig gc in _GameData.ConfigList)
            {
                if (gc.configID == _GameData.DefaultConfigID)
                {
                    gc.JsonDeserialize(defaultconfig);
                }
            }

        }

        SelectDefaultConfig();
        PrintCurrentConfig("GAME DEFAULTS");
        fullyInitialized = true;

        if (OnManagerInitialized != null)
            OnManagerInitialized();

        // This is subscribed only after the first call, so it runs once more when the first
        // network load completes, and then it removes itself.
        OnLoadingComplete += SelectDefaultConfig;
    }

    /// <summary>
    /// OnLoadingStarted is raised only on the step from zero to one pending request, so overlapping
    /// requests give a single start event.
    /// </summary>
    void StartNetworkTransaction()
    {
        if (!IsLoadingData)
        {
            if (OnLoadingStarted != null)
                OnLoadingStarted();
        }

        _isLoadingData++;
    }

    void EndNetworkTransaction()
    {
        _isLoadingData = Mathf.Max(0, _isLoadingData - 1);

        // Completion events fire on every return to zero, including after failed requests, because
        // both callbacks end their transaction whatever the result.
        if (!IsLoadingData)
        {
            if (OnLoadingComplete != null)
                OnLoadingComplete();

            if (OnDataUpdated != null)
                OnDataUpdated();
        }
    }

    /// <summary>
    /// Builds one LogString line per active property, or a marker line when the lookup is empty.
    /// </summary>
    void PrintCurrentConfig(string refreshType)
    {
        string s = string.Empty;
        s += "------AKTUALNA KONFIGURACJA-(" + refreshType + ")-----" + "\n";

        if (CurrentPropertyDict.Count > 0)
        {
            foreach (var entry in CurrentPropertyDict)
            {
                s += entry.Value.LogString();
            }
        }

        else
        {
            s += "BRAK KONFIGURACJI!!!!\n";
        }
        s += "-------------------------------------------";
    }

    public string getCurrentConfigName()
    {
        return getConfigName(currentConfigNumber);
    }
    /// <summary>
    /// Indexes outside 0..ConfigCount-1, such as the initial -1, give a fixed label instead of
    /// throwing.
    /// </summary>
    public string getConfigName(int ID)
    {
        if (ID >= 0 && ID < ConfigCount)
        {
            return _GameData.ConfigList[ID].ConfigName;
        }
        else
        {
            return "GAME DEFULTS";
        }
    }

    public int getConfigNumber(string ID)
    {
        for (int i = 0; i < ConfigCount; i++)
        {
            if (_GameData.ConfigList[i].configID == ID)
            {
                return i;

            }
        }



        return -1;
    }

 

    /// <summary>
    /// An out-of-range index gives a fixed ID. SelectConfig with that ID falls back to GameData's
    /// base property list unless some config carries that ID.
    /// </summary>
    public string getConfigID(int ID)
    {
        if (ID >= 0 && ID < ConfigCount)
        {
            return _GameData.ConfigList[ID].configID;
        }
        else
        {
            return "GAME CONFIG";
        }
    }

    public void ReloadData()
    {
        // Removing before adding keeps a single subscription however often this is called. The
        // handler stays subscribed, so every later completed load reselects the current config.
        OnLoadingComplete -= RefreshCurrentConfig;
        OnLoadingComplete += RefreshCurrentConfig;
        LoadGame(GameID);
    }

    public void SelectDefaultConfig()
    {
        SelectConfig(_GameData.DefaultConfigID);
        PrintCurrentConfig("DEFAULT CONFIG");
        OnLoadingComplete -= SelectDefaultConfig;
    }

    /// <summary>
    /// Only the stored ID changes. Nothing is reselected until SelectDefaultConfig runs, and a
    /// later LoadGame reply carrying DefaultConfig overwrites it.
    /// </summary>
    public void overrideDefaultConfig(string id)
    {
        _GameData.DefaultConfigID = id;

    }

    /// <summary>
    /// Reselects by index because a LoadGame reply with configCount rebuilds ConfigList from new
    /// GameConfig objects, which leaves the lookup pointing at the old ones.
    /// </summary>
    public void RefreshCurrentConfig()
    {
        SelectConfig(currentConfigNumber);
        PrintCurrentConfig("REFRESHED");
    }

    public void SelectConfig(int ID)
    {
        SelectConfig(getConfigID(ID));
    }

    public void SelectConfig(string configID)
    {      
        if (_GameData == null)
            return;

        List<GameProperty> tmp = _GameData.GetProperties(configID);
        // Each propertyID must be unique within the list, since Add throws on a duplicate key.
        CurrentPropertyDict.Clear();
        foreach (var gProp in tmp)
        {
            CurrentPropertyDict.Add(gProp.propertyID, gProp);
        }

        currentConfigNumber = getConfigNumber(configID);

        if (OnConfigChanged != null)
        {
            OnConfigChanged();
        }
    }


    public void LoadGame(string gameID)
    {
        Hashtable jsonTable = new Hashtable();
        string key = "game:" + gameID + ":defaults";
        jsonTable.Add("key", key);
        jsonTable.Add("value", string.Empty);
        string json = Json.encode(jsonTable);

        // The counter is raised before sending, so the LoadConfig requests started inside the
        // callback raise it again before this one ends. Example with two configs whose replies
        // come later: the count goes to 1, then 3, then 2 after this end, and 0 after both
        // replies, firing completion once.
        StartNetworkTransaction();
        NetTransporter.SendData("get_key", json, (result, data) =>
        {
            if (result)
            {

                // Only data with both gameID and GameName is cached; configs are still requested
                // when that check fails.
                if (GameData.JsonDeserialize(data)) //we have valid data to store
                {
                    PlayerPrefsWrapper.SetStringSecure("defaultGameData", data);
                }

                foreach (GameConfig gc in _GameData.ConfigList)
                {
                    LoadConfig(gc);
                }
            }

            EndNetworkTransaction();
        },
        server_url);

    }

    public void LoadConfig(GameConfig config)
    {
        Hashtable jsonTable = new Hashtable();


        string key = "game:" + GameData.gameID + ":config:" + config.configID;

        jsonTable.Add("key", key);

        string value = string.Empty;

        jsonTable.Add("value", value);

        string json = Json.encode(jsonTable);

        StartNetworkTransaction();
        NetTransporter.SendData("get_key", json, (result, data) =>
        {
            if (result)
            {
                config.JsonDeserialize(data);
                // The default config's raw reply is cached so SingletonStart can reapply it on the
                // next run.
                if (config.configID == GameData.DefaultConfigID)
                {
                    PlayerPrefsWrapper.SetStringSecure("defaultGameConfig", data);
                }

            }

            EndNetworkTransaction();
        },
        server_url);
    }

}
