/*
 * Manages time-limited promotions for a persistent singleton. When the app pauses, Set picks five
 * random promotion types, stores each as JSON with a start/end window under keys Promocja0 to
 * Promocja4, and schedules a local notification at each start time. When the app starts or
 * resumes, Get reads those keys back, keeps one whose window contains the current time as
 * m_aktualna_promocja, deletes all five keys and cancels pending notifications. Query methods then
 * report whether a discount, VIP or cargo promotion is active, and purchase or collection events
 * clear it. A separate persisted DiscountAll flag grants discounts on every upgrade not yet at its
 * max level.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class Promocje : TSingleton<Promocje>
{
    /// <summary>
    /// The single active promotion, or null. ReadFromSave sets it; UpdateCurrent clears it when it
    /// falls outside its window; VIP or cargo collection clears it; and a purchase of the matching
    /// type clears it.
    /// </summary>
    private cPromocja m_aktualna_promocja = null;
    /// <summary>
    /// Persisted under Promo_DiscountAll as 0 or 1. Get loads it straight into this field,
    /// bypassing the setter, so loading causes no write.
    /// </summary>
    private bool m_bDiscountAll = false;

    public bool DiscountAll
    {
        set
        {
            // Writes to storage only when the value actually changes, so repeated false
            // assignments from EatPromocja or IsDiscountAllAvailable cause no extra writes.
            if (value != m_bDiscountAll)
            {
                m_bDiscountAll = value;
                PlayerPrefsWrapper.SetIntSecure("Promo_DiscountAll", (m_bDiscountAll == false) ? 0 : 1);
            }
        }
    }

    /// <summary>
    /// Raised from Get when the loaded promotion is VIP, and the next event when it is CARGO. Each
    /// is invoked only if a handler is subscribed.
    /// </summary>
    public static System.Action EventPromocjaVIPAvailable;
    public static System.Action EventPromocjaCARGOAvailable;


    /// <summary>
    /// Serialized with Prime31 Json into SecurePrefs. start_time and end_time are current-culture
    /// short date and time strings. stage is filled only for VIP and CARGO types and stays 0
    /// otherwise.
    /// </summary>
    public class cPromocja
    {
        public int typ;
        public string start_time;
        public string end_time;
        public int stage;
    }

    /// <summary>
    /// Indexed by the promotion typ in generatePromocja, so the order must match eTypPromocji:
    /// entries 0 to 7 for the discount types, 8 for VIP and 9 for CARGO.
    /// </summary>
    private string[] TekstyNotyfikacji = new string[] {
        "ID_PUSH_HEALTH_DISCOUNT", 
        "ID_PUSH_SINGLE_DISCOUNT", 
        "ID_PUSH_DOUBLE_DISCOUNT", 
        "ID_PUSH_MAGNET_DISCOUNT", 
        "ID_PUSH_ROCKET_DISCOUNT", 
        "ID_PUSH_LASER_DISCOUNT", 
        "ID_PUSH_SHIELD_DISCOUNT", 
        "ID_PUSH_BOMB_DISCOUNT", 
        "ID_PUSH_VIP",
        "ID_PUSH_CARGO" 
    };

    protected override void Awake()
    {
        base.Awake();
        // Only the surviving singleton instance loads state and subscribes. OnDestroy checks the
        // same condition, so subscriptions stay paired.
        if (singleton == this)
        {
            DontDestroyOnLoad(gameObject);
            Get();
            UpdateCurrent();
            Human.EventCollectedVip += EvCollectedVIP;
            Cargo.EventCollected += EvCollectedCargo;
            BtnBuyUpgrade.EventBoughtUpgrade += EvBoughtUpgrade;
            // Each scene load rechecks the active promotion's window, so a promotion that expires
            // during play is dropped at the next scene change.
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += EvSceneLoaded;
        }
    }

    protected override void OnDestroy()
    {
        // Unsubscribes only for the instance that subscribed in Awake.
        if ( singleton == this )
        {
            Human.EventCollectedVip -= EvCollectedVIP;
            Cargo.EventCollected -= EvCollectedCargo;
            BtnBuyUpgrade.EventBoughtUpgrade -= EvBoughtUpgrade;
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= EvSceneLoaded;
        }

        base.OnDestroy();
    }

    public bool isVipAvailable()
    {
        if (m_aktualna_promocja != null && m_aktualna_promocja.typ == (int)eTypPromocji.VIP)
            return true;

        return false;
    }

    /// <summary>
    /// True only when a cargo promotion is active and its stage equals nStageNo. For example, a
    /// stage 3 cargo promotion matches only IsCargoAvailable(3).
    /// </summary>
    public bool IsCargoAvailable(int nStageNo)
    {
        return IsCargoAvailable() && getCargoStage() == nStageNo;
    }

    public bool IsCargoAvailable()
    {
        if (m_aktualna_promocja != null && m_aktualna_promocja.typ == (int)eTypPromocji.CARGO)
            return true;

        return false;
    }

    /// <summary>
    /// getVipStage and getCargoStage return the stage of whatever promotion is active without
    /// checking its type. A discount promotion therefore yields 0, and -1 means no promotion.
    /// </summary>
    public int getVipStage()
    {
        if (m_aktualna_promocja != null)
            return m_aktualna_promocja.stage;

        return -1;
    }

    public int getCargoStage()
    {
        if (m_aktualna_promocja != null)
            return m_aktualna_promocja.stage;

        return -1;
    }

    /// <summary>
    /// Returns false whenever the flag is off. When the flag is on, it returns true if at least one
    /// upgrade can still be raised; shield counts only from level 1, the others from 0. If none
    /// can, the flag is cleared and persisted, so this query has a side effect. For example, with
    /// all eight upgrades at max level the flag resets to false.
    /// </summary>
    bool IsDiscountAllAvailable()
    {
        bool bDiscountAllPossible = false;

        if (m_bDiscountAll)
        {
            bDiscountAllPossible |= (SaveGame.UpgradeLevelShield			>= 1 && SaveGame.UpgradeLevelShield			< TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel(UpgradeManager.EShipEquipmentType.Shield));
            bDiscountAllPossible |= (SaveGame.UpgradeLevelSingleShot	>= 0 && SaveGame.UpgradeLevelSingleShot		< TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel(UpgradeManager.EShipEquipmentType.SingleShot));
            bDiscountAllPossible |= (SaveGame.UpgradeLevelDoubleShot	>= 0 && SaveGame.UpgradeLevelDoubleShot		< TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel(UpgradeManager.EShipEquipmentType.DoubleShot));
            bDiscountAllPossible |= (SaveGame.UpgradeLevelMagnet		>= 0 && SaveGame.UpgradeLevelMagnet			< TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel(UpgradeManager.EShipEquipmentType.Magnet));
            bDiscountAllPossible |= (SaveGame.UpgradeLevelMissile		>= 0 && SaveGame.UpgradeLevelMissile		< TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel(UpgradeManager.EShipEquipmentType.Missile));
            bDiscountAllPossible |= (SaveGame.UpgradeLevelEnergyShield	>= 0 && SaveGame.UpgradeLevelEnergyShield	< TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel(UpgradeManager.EShipEquipmentType.EnergyShield));
            bDiscountAllPossible |= (SaveGame.UpgradeLevelLaser			>= 0 && SaveGame.UpgradeLevelLaser			< TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel(UpgradeManager.EShipEquipmentType.Laser));
            bDiscountAllPossible |= (SaveGame.UpgradeLevelMegaBomb		>= 0 && SaveGame.UpgradeLevelMegaBomb		< TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel(UpgradeManager.EShipEquipmentType.MegaBomb));

            if (!bDiscountAllPossible)
            {
                DiscountAll = false;
            }
        }

        return bDiscountAllPossible;
    }

    /// <summary>
    /// Discount-all applies first, but only if this particular type is still below its max level.
    /// Otherwise the method falls back to the active promotion and compares its typ with the
    /// integer value of eType directly.
    /// </summary>
    public bool IsDiscountAvailable(UpgradeManager.EShipEquipmentType eType)
    {
        if (m_bDiscountAll)
        {
            bool bIsDiscountAllPossibleForCurrentType = false;

            switch (eType)
            {
                case UpgradeManager.EShipEquipmentType.Shield:				bIsDiscountAllPossibleForCurrentType = (SaveGame.UpgradeLevelShield			>= 1 && SaveGame.UpgradeLevelShield			< TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel(UpgradeManager.EShipEquipmentType.Shield));		    break;
                case UpgradeManager.EShipEquipmentType.SingleShot:			bIsDiscountAllPossibleForCurrentType = (SaveGame.UpgradeLevelSingleShot		>= 0 && SaveGame.UpgradeLevelSingleShot		< TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel(UpgradeManager.EShipEquipmentType.SingleShot));	break;
                case UpgradeManager.EShipEquipmentType.DoubleShot:			bIsDiscountAllPossibleForCurrentType = (SaveGame.UpgradeLevelDoubleShot		>= 0 && SaveGame.UpgradeLevelDoubleShot		< TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel(UpgradeManager.EShipEquipmentType.DoubleShot));	break;
                case UpgradeManager.EShipEquipmentType.Magnet:				bIsDiscountAllPossibleForCurrentType = (SaveGame.UpgradeLevelMagnet			>= 0 && SaveGame.UpgradeLevelMagnet			< TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel(UpgradeManager.EShipEquipmentType.Magnet));		break;
                case UpgradeManager.EShipEquipmentType.Missile:				bIsDiscountAllPossibleForCurrentType = (SaveGame.UpgradeLevelMissile		>= 0 && SaveGame.UpgradeLevelMissile		< TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel(UpgradeManager.EShipEquipmentType.Missile));		break;
                case UpgradeManager.EShipEquipmentType.EnergyShield:		bIsDiscountAllPossibleForCurrentType = (SaveGame.UpgradeLevelEnergyShield	>= 0 && SaveGame.UpgradeLevelEnergyShield	< TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel(UpgradeManager.EShipEquipmentType.EnergyShield));	break;
                case UpgradeManager.EShipEquipmentType.Laser:				bIsDiscountAllPossibleForCurrentType = (SaveGame.UpgradeLevelLaser			>= 0 && SaveGame.UpgradeLevelLaser			< TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel(UpgradeManager.EShipEquipmentType.Laser));		break;
                case UpgradeManager.EShipEquipmentType.MegaBomb:			bIsDiscountAllPossibleForCurrentType = (SaveGame.UpgradeLevelMegaBomb		>= 0 && SaveGame.UpgradeLevelMegaBomb		< TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel(UpgradeManager.EShipEquipmentType.MegaBomb));		break;
            }

            if (bIsDiscountAllPossibleForCurrentType)
            {
                return true;
            }
        }

        if (m_aktualna_promocja == null)
            return false;

        if(m_aktualna_promocja.typ == (int)eType)
                return true;    

        return false;
    }

    /// <summary>
    /// True if discount-all applies to some upgrade, or if the active promotion is one of the eight
    /// discount types. Because it calls IsDiscountAllAvailable, reading this property can clear
    /// DiscountAll.
    /// </summary>
    public bool IsAnyDiscountAvailable
    {
        get
        {
            return IsDiscountAllAvailable() || (m_aktualna_promocja != null && m_aktualna_promocja.typ != (int)eTypPromocji.VIP && m_aktualna_promocja.typ != (int)eTypPromocji.CARGO);
        }
    }

    /// <summary>
    /// Clears the active promotion, whatever its type, when a VIP is collected.
    /// </summary>
    public void EvCollectedVIP(Human coHuman)
    {
        m_aktualna_promocja = null;     // uzywana jest tylko raz
    }

    public void EvCollectedCargo(Cargo coCargo)
    {
        m_aktualna_promocja = null;     // uzywana jest tylko raz
    }

    /// <summary>
    /// Pausing schedules a new batch of future promotions, and resuming reads it back.
    /// </summary>
    void OnApplicationPause(bool bPause)
    {
        if (bPause == true)
        {
            Set();
        }
        else
        {
            StartCoroutine(LateGet());
        }
    }

    /// <summary>
    /// Defers the reload to the end of the resume frame. It runs Get and then UpdateCurrent, in
    /// that order, so the freshly read promotion is also window-checked.
    /// </summary>
    IEnumerator LateGet()
    {
        yield return new WaitForEndOfFrame();
        Get();
        UpdateCurrent();
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Values 0 to 7 are discount types, 8 is VIP and 9 is CARGO. These integers are what
    /// cPromocja.typ stores and what TekstyNotyfikacji is indexed by.
    /// </summary>
    public enum eTypPromocji {
        HealthPolCeny = 0,
        SinglePolCeny,
        DoublePolCeny,
        MagnetPolCeny,
        RakietyPolCeny,
        LaserPolCeny,
        ShieldPolCeny,
        MegaPolCeny,
        VIP,
        CARGO
    }

    /// <summary>
    /// Picks one value of enum T with equal chance. The int overload of Random.Range excludes its
    /// upper bound, so the index spans 0 to Length-1.
    /// </summary>
    static T GetRandomEnum<T>()    
    {
        System.Array enums = System.Enum.GetValues(typeof(T));
        T random = (T)enums.GetValue(UnityEngine.Random.Range(0, enums.Length));
        return random;
    }

    /// <summary>
    /// Offsets for the five scheduled promotions. Set multiplies each by 1440 minutes (24 hours),
    /// so the defaults 1, 3, 7, 14 and 30 start the promotions 1 to 30 days after the pause.
    /// </summary>
    public int GodzinDoPrzypminajki1 = 1;
    public int GodzinDoPrzypminajki2 = 3;
    public int GodzinDoPrzypminajki3 = 7;
    public int GodzinDoPrzypminajki4 = 14;
    public int GodzinDoPrzypminajki5 = 30;

    /// <summary>
    /// Adopts the saved promotion only if it decodes, both times parse, and the current time lies
    /// strictly inside the window. Undecodable JSON is swallowed and ignored. Since Get calls this
    /// for keys 0 to 4 in order, a later in-window entry would overwrite an earlier one.
    /// </summary>
    void ReadFromSave(string name)
    {
        if (SecurePrefs.HasKey(name))
        {
            cPromocja tmp = null;
            try
            {
                tmp = Prime31.Json.decode<cPromocja>(SecurePrefs.GetString(name, string.Empty));
            }
            catch (Exception)
            {
            }

            if (tmp != null)
            {
                DateTime date1 = new DateTime();
                DateTime date2 = new DateTime();

                // Parsing uses the current culture, matching the short date and time format
                // written in generatePromocja. If either parse fails, the promotion is not
                // adopted.
                if (DateTime.TryParse(tmp.start_time, out date1) && DateTime.TryParse(tmp.end_time, out date2))
                {
                    if (DateTime.Now > date1 && DateTime.Now < date2)
                    {
                        m_aktualna_promocja = tmp;
                        Debug.Log("m_aktualna_promocja = " + m_aktualna_promocja.typ);
                        PlayerPrefsWrapper.DeleteKey(name);
                    }
                }
            }
        }
    }


    void EvSceneLoaded(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
    {
        UpdateCurrent();
    }

    /// <summary>
    /// Clears the promotion once the current time is outside its window. If the stored times fail
    /// to parse, the promotion is kept.
    /// </summary>
    void UpdateCurrent()
    {
        if (m_aktualna_promocja != null)
        {
            DateTime date1 = new DateTime();
            DateTime date2 = new DateTime();

            if (DateTime.TryParse(m_aktualna_promocja.start_time, out date1) && DateTime.TryParse(m_aktualna_promocja.end_time, out date2))
            {
                if (!(DateTime.Now > date1 && DateTime.Now < date2))
                {
                    m_aktualna_promocja = null;
                }
            }
        }
    }

    /// <summary>
    /// Reads all five slots, then removes them, so each stored batch is loaded at most once.
    /// Pending notifications are cancelled here and are scheduled again only by the next Set.
    /// </summary>
    void Get()
    {
        ReadFromSave("Promocja0");
        ReadFromSave("Promocja1");
        ReadFromSave("Promocja2");
        ReadFromSave("Promocja3");
        ReadFromSave("Promocja4");

        SecurePrefs.DeleteKey("Promocja0");
        SecurePrefs.DeleteKey("Promocja1");
        SecurePrefs.DeleteKey("Promocja2");
        SecurePrefs.DeleteKey("Promocja3");
        SecurePrefs.DeleteKey("Promocja4");

        m_bDiscountAll = (PlayerPrefsWrapper.GetIntSecure("Promo_DiscountAll", 0) != 0);

        IDEtceteraWrapper.CancelAllNotifications();

        // Notifies listeners only for VIP or CARGO promotions; discount promotions are polled
        // through the query methods instead.
        if (m_aktualna_promocja != null)
        {
            if (m_aktualna_promocja.typ == (int)eTypPromocji.VIP)
            {
                if (EventPromocjaVIPAvailable != null)
                {
                    EventPromocjaVIPAvailable();
                }
            }

            if(m_aktualna_promocja.typ == (int)eTypPromocji.CARGO)
            {
                if(EventPromocjaCARGOAvailable != null)
                {
                    EventPromocjaCARGOAvailable();
                }
            }
        }
    }

    void Set()
    {
        // While the tutorial status is FIRST_PLAY this returns early, leaving no promotions or
        // notifications scheduled.
        if (TutorialManager.Status == TutorialManager.EStatus.FIRST_PLAY)
            return;

        // Builds a weighted pool of types. Each upgrade still below its max adds its discount type
        // plus one VIP and one CARGO, and the fixed tail adds one VIP and five CARGO. For example,
        // with no upgrade qualifying, the pool is VIP followed by five CARGO (6 entries).
        List<int> lista_typow = new List<int>();

        if (SaveGame.UpgradeLevelShield >= 1 && SaveGame.UpgradeLevelShield < TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel(UpgradeManager.EShipEquipmentType.Shield))
        {
            lista_typow.Add((int)eTypPromocji.HealthPolCeny);
            lista_typow.Add((int)eTypPromocji.VIP);
            lista_typow.Add((int)eTypPromocji.CARGO);
        }

        if (SaveGame.UpgradeLevelSingleShot >= 1 && SaveGame.UpgradeLevelSingleShot < TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel(UpgradeManager.EShipEquipmentType.SingleShot))
        {
            lista_typow.Add((int)eTypPromocji.SinglePolCeny);
            lista_typow.Add((int)eTypPromocji.VIP);
            lista_typow.Add((int)eTypPromocji.CARGO);
        }

        if (SaveGame.UpgradeLevelDoubleShot >= 0 && SaveGame.UpgradeLevelDoubleShot < TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel(UpgradeManager.EShipEquipmentType.DoubleShot))
        {
            lista_typow.Add((int)eTypPromocji.DoublePolCeny);
            lista_typow.Add((int)eTypPromocji.VIP);
            lista_typow.Add((int)eTypPromocji.CARGO);
        }

        if (SaveGame.UpgradeLevelMissile >= 0 && SaveGame.UpgradeLevelMissile < TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel(UpgradeManager.EShipEquipmentType.Missile))
        {
            lista_typow.Add((int)eTypPromocji.RakietyPolCeny);
            lista_typow.Add((int)eTypPromocji.VIP);
            lista_typow.Add((int)eTypPromocji.CARGO);
        }

        if (SaveGame.UpgradeLevelMagnet >= 0 && SaveGame.UpgradeLevelMagnet < TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel(UpgradeManager.EShipEquipmentType.Magnet))
        {
            lista_typow.Add((int)eTypPromocji.MagnetPolCeny);
            lista_typow.Add((int)eTypPromocji.VIP);
            lista_typow.Add((int)eTypPromocji.CARGO);
        }

        if (SaveGame.UpgradeLevelLaser >= 0 && SaveGame.UpgradeLevelLaser < TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel(UpgradeManager.EShipEquipmentType.Laser))
        {
            lista_typow.Add((int)eTypPromocji.LaserPolCeny);
            lista_typow.Add((int)eTypPromocji.VIP);
            lista_typow.Add((int)eTypPromocji.CARGO);
        }

        if (SaveGame.UpgradeLevelEnergyShield >= 0 && SaveGame.UpgradeLevelEnergyShield < TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel(UpgradeManager.EShipEquipmentType.EnergyShield))
        {
            lista_typow.Add((int)eTypPromocji.ShieldPolCeny);
            lista_typow.Add((int)eTypPromocji.VIP);
            lista_typow.Add((int)eTypPromocji.CARGO);
        }

        if (SaveGame.UpgradeLevelMegaBomb >= 0 && SaveGame.UpgradeLevelMegaBomb < TSingleton<UpgradeManager>.singleton.GetMaxUpgradeLevel(UpgradeManager.EShipEquipmentType.MegaBomb))
        {
            lista_typow.Add((int)eTypPromocji.MegaPolCeny);
            lista_typow.Add((int)eTypPromocji.VIP);
            lista_typow.Add((int)eTypPromocji.CARGO);
        }

        lista_typow.Add((int)eTypPromocji.VIP);
        lista_typow.Add((int)eTypPromocji.CARGO);
        lista_typow.Add((int)eTypPromocji.CARGO);
        lista_typow.Add((int)eTypPromocji.CARGO);
        lista_typow.Add((int)eTypPromocji.CARGO);
        lista_typow.Add((int)eTypPromocji.CARGO);

        if (lista_typow.Count == 0)
            return;

        int index = 0;
        // Random.Range(int,int) excludes its upper bound, so with Count-1 the index runs from 0 to
        // Count-2. In the six-entry example the index is 0 to 4, giving VIP a 1 in 5 chance and
        // CARGO 4 in 5.
        index = UnityEngine.Random.Range(0, lista_typow.Count-1);

        // Each slot starts 1440 times N minutes after now and lasts 1320 minutes (22 hours). For
        // example, Promocja0 with the default 1 runs from 24 h to 46 h after the pause, and slot 1
        // starts at 72 h, so the default windows do not overlap.
        generatePromocja(lista_typow[index], 1440 * GodzinDoPrzypminajki1, 1320, "Promocja0");

        index = UnityEngine.Random.Range(0, lista_typow.Count - 1);
        generatePromocja(lista_typow[index], 1440 * GodzinDoPrzypminajki2, 1320, "Promocja1");

        index = UnityEngine.Random.Range(0, lista_typow.Count - 1);
        generatePromocja(lista_typow[index], 1440 * GodzinDoPrzypminajki3, 1320, "Promocja2");

        index = UnityEngine.Random.Range(0, lista_typow.Count - 1);
        generatePromocja(lista_typow[index], 1440 * GodzinDoPrzypminajki4, 1320, "Promocja3");

        index = UnityEngine.Random.Range(0, lista_typow.Count - 1);
        generatePromocja(lista_typow[index], 1440 * GodzinDoPrzypminajki5, 1320, "Promocja4");
    }

    /// <summary>
    /// Builds one promotion, schedules its notification at the start time, and stores it
    /// JSON-encoded under save_name, replacing any earlier value.
    /// </summary>
    void generatePromocja(int typ, int start_in_minutes, int duration, string save_name)
    {
        cPromocja tmp = new cPromocja();
        tmp.typ = typ;

        if (typ == (int)eTypPromocji.VIP || typ == (int)eTypPromocji.CARGO)
        {
            // Counts how many of the Stage1Status to Stage13Status keys are nonzero;
            // Random.Range(1, n+1) then picks a stage from 1 to n. For example, 4 nonzero keys
            // give a stage from 1 to 4. With none, the call returns 1 because min equals max.
            int ile_tierow = 0;
            if (PlayerPrefsWrapper.GetInt("Stage1Status", 0) != 0) ile_tierow++;
            if (PlayerPrefsWrapper.GetInt("Stage2Status", 0) != 0) ile_tierow++;
            if (PlayerPrefsWrapper.GetInt("Stage3Status", 0) != 0) ile_tierow++;
            if (PlayerPrefsWrapper.GetInt("Stage4Status", 0) != 0) ile_tierow++;
            if (PlayerPrefsWrapper.GetInt("Stage5Status", 0) != 0) ile_tierow++;
            if (PlayerPrefsWrapper.GetInt("Stage6Status", 0) != 0) ile_tierow++;
            if (PlayerPrefsWrapper.GetInt("Stage7Status", 0) != 0) ile_tierow++;
            if (PlayerPrefsWrapper.GetInt("Stage8Status", 0) != 0) ile_tierow++;
            if (PlayerPrefsWrapper.GetInt("Stage9Status", 0) != 0) ile_tierow++;
            if (PlayerPrefsWrapper.GetInt("Stage10Status", 0) != 0) ile_tierow++;
            if (PlayerPrefsWrapper.GetInt("Stage11Status", 0) != 0) ile_tierow++;
            if (PlayerPrefsWrapper.GetInt("Stage12Status", 0) != 0) ile_tierow++;
            if (PlayerPrefsWrapper.GetInt("Stage13Status", 0) != 0) ile_tierow++;

            tmp.stage = UnityEngine.Random.Range(1, ile_tierow + 1);
        }

        DateTime date1 = DateTime.Now.AddMinutes(start_in_minutes);
        DateTime date2 = DateTime.Now.AddMinutes(start_in_minutes + duration);
        // Stored with minute precision in the current culture's short formats; ReadFromSave parses
        // them back with TryParse.
        tmp.start_time = date1.ToShortDateString() + " " + date1.ToShortTimeString();
        tmp.end_time = date2.ToShortDateString() + " " + date2.ToShortTimeString();

        // The notification text is chosen by typ from TekstyNotyfikacji, so typ must be from 0 to
        // 9.
        FireLocalNotification(date1, TSingleton<LocalizationManager>.singleton.GetText(TekstyNotyfikacji[tmp.typ]));

        SecurePrefs.SetString(save_name, Prime31.Json.encode(tmp));
    }

    public void EatPromocja(UpgradeManager.EShipEquipmentType eType)
    {
        // Any purchase cancels discount-all, even for a type it did not apply to. The active
        // promotion is cleared only if its typ equals the bought type's integer value.
        DiscountAll = false;

        if (m_aktualna_promocja != null && m_aktualna_promocja.typ == (int)eType)
            m_aktualna_promocja = null;
    }

    public void Reset()
    {
        DiscountAll = false;
    }

    void FireLocalNotification(DateTime date, string label)
    {
        // The delay is the rounded number of seconds from now until date; for example, 24 hours
        // ahead gives 86400.
        IDEtceteraWrapper.ScheduleNotification(Mathf.RoundToInt((float)(date - DateTime.Now).TotalSeconds), "Sky Force Reloaded", label, "PLAY", "empty", false);
    }

    void EvBoughtUpgrade(BtnBuyUpgrade pButton)
    {
        // Forwards the button's upgrade type, so a purchase consumes a matching promotion.
        EatPromocja(pButton._UpgradeType);
    }

    /// <summary>
    /// Calls to this method are removed at compile time unless DEBUG_PROMOCJE is defined.
    /// </summary>
    [System.Diagnostics.Conditional("DEBUG_PROMOCJE")]
    private void Log(string strLog)
    {
        Debug.Log(strLog);
    }
}
