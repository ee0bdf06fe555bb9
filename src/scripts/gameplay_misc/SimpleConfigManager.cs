/*
 * Persistent singleton that supplies a ConfigContainer of gift, review-prompt and special-offer
 * settings. Awake starts from the inspector values, replaces them with a copy cached in secure
 * player prefs, then downloads fresh JSON. A container is accepted only if it parses, is not null
 * and has TimeToGetGift above zero. Downloads repeat on each resume from pause, and accepted text
 * is cached for the next launch.
 */
using UnityEngine;
using System;
using System.Collections;

public class SimpleConfigManager : TSingleton<SimpleConfigManager>
{
	[Serializable]
	public class ConfigContainer
	{
		[Header("Gifts")]
		public bool _AndroidGiftsEnabled;
		public float _TimeToGetGift;
		
		[Header("AskForReview")]
		public bool _AndroidAskForReviewEnabled;
		
        [Header("Special Offers")]
        [ArrayPrettyIndexer(1, "Num Upgrades")]
        public int[] _NumUpgradesForSpecialOffer;
        [ArrayPrettyIndexer(1, "Extra Stars")]
        public int[] _NumStarsMultiplierSpecialOffer;

        public float TimeToGetGift { get { return _TimeToGetGift; }}
        /// <summary>
        /// Both properties return true regardless of the serialized Android flags.
        /// </summary>
        public bool GiftsEnabled { get { return true; }}
        public bool AskForReviewEnabled { get { return true; }}
	}
    public static event System.Action EventConfigLoaded;

    public ConfigContainer _Container;

    private static ConfigContainer m_pActiveContainer;

    public static ConfigContainer Container 
    {
        get
        {
            // Falls back to the inspector container when nothing has been loaded yet.
            if(m_pActiveContainer==null)
                m_pActiveContainer = singleton._Container;

            return m_pActiveContainer;
        }
    }

	// Use this for initialization
	protected override void Awake ()
    {
        base.Awake ();
        // Only the instance that is the singleton loads config and survives scene loads.
        if ( TSingleton<SimpleConfigManager>.singleton == this )
        {
            m_pActiveContainer = _Container;

	        string strJson = JsonUtility.ToJson(_Container);

            if (PlayerPrefsWrapper.HasKeySecure("Cfg_Container"))
            {
                string str = PlayerPrefsWrapper.GetStringSecure("Cfg_Container", string.Empty);
                if (!string.IsNullOrEmpty(str))
                    LoadConfig(str);
            }

            StartCoroutine(DownloadConfig());

            DontDestroyOnLoad(gameObject);
        }
	}
    
    protected void OnApplicationPause(bool isPaused)
    {
        if (!isPaused)
        {
            // Stops any download still running, so only the newest request can set the container.
            StopAllCoroutines();
            StartCoroutine(DownloadConfig());
        }
    }

    IEnumerator DownloadConfig()
    {
        string timestamp = MineTra.UtilTime.GetTimeStamp();
        string config_path = Environment.GetEnvironmentVariable("GAME_CONFIG_URL") ?? "http://config.example/news/sf_reloaded_conf_v2.json";

        // The timestamp query makes each request URL differ from the last.
        config_path = config_path + "?p" + timestamp;

        WWW www = new WWW(config_path);
        yield return www;

        if (www.error == null && !string.IsNullOrEmpty(www.text))
        {
            try
            {
                ConfigContainer container = JsonUtility.FromJson<ConfigContainer>(www.text);
                if (container != null && container.TimeToGetGift > 0f)
                {
                    m_pActiveContainer = container;
                    PlayerPrefsWrapper.SetStringSecure("Cfg_Container", www.text);
				}

                // Raised after any parse that does not throw, even when the container was
                // rejected.
                if (EventConfigLoaded != null)
                    EventConfigLoaded();
            }
            catch(Exception ex)
            {
                Debug.LogWarning("Can't load downloaded configuration file: " + ex.Message);
            }
        }
    }

    void LoadConfig(string strJson)
    {
        try
        {
            ConfigContainer container = JsonUtility.FromJson<ConfigContainer>(strJson);
            // A rejected or null parse restores the inspector container.
            m_pActiveContainer = (container != null && container.TimeToGetGift > 0f) ? container : _Container;
		}
        catch(Exception ex)
        {
            Debug.LogWarning("Can't load configuration file: " + ex.Message);
        }
    }

	/// <summary>
	/// Calls to Log are dropped unless the ENABLE_LOGS symbol is defined.
	/// </summary>
	[System.Diagnostics.Conditional("ENABLE_LOGS")]
	private static void Log(string log)
	{		
		Debug.Log("SimpleConfigManager: " + log);
	}
}
