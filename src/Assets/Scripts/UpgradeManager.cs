/*
 * Runs the timed production of upgrades for each kind of ship equipment and turns finished
 * production into saved upgrade levels. At Awake, each entry of _ShipEquipmentsData gets an
 * UpgradeData counter and is stored in m_vAllUpgrades under its enum name, and callers address
 * everything by EShipEquipmentType. A counter adds up real time while the game runs, and it is
 * saved to player prefs together with the wall-clock moment of saving, so time spent outside the
 * game also counts when it is reloaded. When a counter runs out it passes its name to
 * EvCounterCompleted, which raises the matching level in SaveGame, marks it just upgraded, fires
 * the type event and the general event, and saves all counters. Starting a stage or a tournament
 * switches the per-frame check off, the stage selection dialog switches it back on, and pausing or
 * quitting saves the counters.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Rewired;

public class UpgradeManager : TSingleton<UpgradeManager>
{
    /// <summary>
    /// The names of these values are also the dictionary keys, the prefixes of the saved counter
    /// keys and the strings matched in EvCounterCompleted, so renaming one changes all three.
    /// </summary>
    public enum EShipEquipmentType
    {
        Shield,
        SingleShot,
        DoubleShot,
        Magnet,
        Missile,
        Laser,
        EnergyShield,
        MegaBomb
    }

    public enum ESingleShotLevel
    {
        LEVEL_1 = 1     // the first bought upgrade; level 0 comes with the ship
    }

    /// <summary>
    /// The labels follow the enum order for the inspector, but lookups go through each entry's
    /// _Type, so the array order does not decide which entry serves which type. Two entries with
    /// the same _Type make Awake throw on the dictionary Add.
    /// </summary>
    [ArrayPrettyIndexer("Equipment", new string[] { "Shield", "Single Shot", "Double Shot", "Magnet", "Missile", "Laser", "Energy Shield", "MegaBomb" })]
    public ShipEquipmentData[] _ShipEquipmentsData;

    /// <summary>
    /// Filled once in Awake and keyed by _Type.ToString(). Lookups through the plain indexer
    /// (prices, CheckIfCanBuy, EvCloudDataChanged) throw for a missing type, while the
    /// ContainsKey-guarded methods fall back to 0, false or "Null".
    /// </summary>
    private Dictionary<string, ShipEquipmentData> m_vAllUpgrades = new Dictionary<string, ShipEquipmentData>();

    /// <summary>
    /// These per-type events fire after the new level is already written to SaveGame and before
    /// EventUpgradeCompleted.
    /// </summary>
    public static event System.Action EventShieldCompleted;
    public static event System.Action EventSingleShotCompleted;
    public static event System.Action EventDoubleShotCompleted;
    public static event System.Action EventMagnetCompleted;
    public static event System.Action EventMissileCompleted;
    public static event System.Action EventLaserCompleted;
    public static event System.Action EventEnergyShieldCompleted;
    public static event System.Action EventMegaBombCompleted;

    /// <summary>
    /// Fired for every completed upgrade with the type, the new level and that type's maximum
    /// level, and always followed by SaveAll.
    /// </summary>
    public static event System.Action< EShipEquipmentType,
                                       int,
                                       int > EventUpgradeCompleted;

    /// <summary>
    /// True while at least one type is below its maximum level. A type with no data entry has
    /// maximum 0, so it counts only if its saved level is negative.
    /// </summary>
    public bool CanUpgradeAnything
    {
        get { return SaveGame.UpgradeLevelShield < GetMaxUpgradeLevel(EShipEquipmentType.Shield) ||
                    SaveGame.UpgradeLevelSingleShot < GetMaxUpgradeLevel(EShipEquipmentType.SingleShot) ||
                    SaveGame.UpgradeLevelDoubleShot < GetMaxUpgradeLevel(EShipEquipmentType.DoubleShot) ||
                    SaveGame.UpgradeLevelMissile < GetMaxUpgradeLevel(EShipEquipmentType.Missile) ||
                    SaveGame.UpgradeLevelMagnet < GetMaxUpgradeLevel(EShipEquipmentType.Magnet) ||
                    SaveGame.UpgradeLevelLaser < GetMaxUpgradeLevel(EShipEquipmentType.Laser) ||
                    SaveGame.UpgradeLevelEnergyShield < GetMaxUpgradeLevel(EShipEquipmentType.EnergyShield) ||
                    SaveGame.UpgradeLevelMegaBomb < GetMaxUpgradeLevel(EShipEquipmentType.MegaBomb); }
    }

    /// <summary>
    /// Reads and sets the component's enabled flag, which decides whether Unity calls Update each
    /// frame. Switching on first runs Update so that expired counters complete, then saves every
    /// counter. Switching off reloads every counter from its saved state plus the wall-clock time
    /// since that save, then checks for completion. Setting the same value again does nothing.
    /// </summary>
    public bool EnableCounter
    {
        get
        {
            return enabled;
        }
        set
        {
            if (enabled != value)
            {
                if (value == true)
                {
                    Update();
                    SaveAll();
                }
                else
                {
                    LoadAll();
                    Update();
                }

                enabled = value;
            }
        }
    }

    /// <summary>
    /// True when any type is below its maximum level, has no production running and costs no more
    /// than the stars collected right now.
    /// </summary>
    public bool CanBuyAnything
    {
        get { return CheckIfCanBuy(EShipEquipmentType.Shield) ||
                    CheckIfCanBuy(EShipEquipmentType.SingleShot) ||
                    CheckIfCanBuy(EShipEquipmentType.DoubleShot) ||
                    CheckIfCanBuy(EShipEquipmentType.Missile) ||
                    CheckIfCanBuy(EShipEquipmentType.Magnet) ||
                    CheckIfCanBuy(EShipEquipmentType.Laser) ||
                    CheckIfCanBuy(EShipEquipmentType.EnergyShield) ||
                    CheckIfCanBuy(EShipEquipmentType.MegaBomb);}
    }
    
    /// <summary>
    /// Works like CanBuyAnything, but a type counts only if its "Upgrade_CB_" key in player prefs
    /// is 0 or missing. For four types the key suffix differs from the enum name.
    /// </summary>
    public bool IsNewThingToBuy
    {
        get
        {
            return ((CheckIfCanBuy(EShipEquipmentType.Shield) && PlayerPrefsWrapper.GetInt("Upgrade_CB_Shield", 0) == 0) ||
                    (CheckIfCanBuy(EShipEquipmentType.SingleShot) && PlayerPrefsWrapper.GetInt("Upgrade_CB_SShot", 0) == 0) ||
                    (CheckIfCanBuy(EShipEquipmentType.DoubleShot) && PlayerPrefsWrapper.GetInt("Upgrade_CB_DShot", 0) == 0) ||
                    (CheckIfCanBuy(EShipEquipmentType.Missile) && PlayerPrefsWrapper.GetInt("Upgrade_CB_Missile", 0) == 0) ||
                    (CheckIfCanBuy(EShipEquipmentType.Magnet) && PlayerPrefsWrapper.GetInt("Upgrade_CB_Magnet", 0) == 0) ||
                    (CheckIfCanBuy(EShipEquipmentType.Laser) && PlayerPrefsWrapper.GetInt("Upgrade_CB_Laser", 0) == 0) ||
                    (CheckIfCanBuy(EShipEquipmentType.EnergyShield) && PlayerPrefsWrapper.GetInt("Upgrade_CB_EShield", 0) == 0) ||
                    (CheckIfCanBuy(EShipEquipmentType.MegaBomb) && PlayerPrefsWrapper.GetInt("Upgrade_CB_MBomb", 0) == 0));
        }
    }

    /// <summary>
    /// Counts bought upgrades from the saved levels. Shield and SingleShot add their level as it
    /// is. Every other type adds level + 1 once it is 0 or above and nothing at -1, because going
    /// from -1 to 0 runs through production like any other step. Example: Shield 2, SingleShot 1,
    /// DoubleShot 0 and all others -1 give 2 + 1 + 1 = 4.
    /// </summary>
    public int TotalNumBoughtUpgrades
    {
        get
        {
            int nOut = SaveGame.UpgradeLevelShield + SaveGame.UpgradeLevelSingleShot;

            if (SaveGame.UpgradeLevelDoubleShot > -1)
                nOut += SaveGame.UpgradeLevelDoubleShot + 1;

            if (SaveGame.UpgradeLevelMissile > -1)
                nOut += SaveGame.UpgradeLevelMissile + 1;

            if (SaveGame.UpgradeLevelMagnet > -1)
                nOut += SaveGame.UpgradeLevelMagnet + 1;

            if (SaveGame.UpgradeLevelLaser > -1)
                nOut += SaveGame.UpgradeLevelLaser + 1;

            if (SaveGame.UpgradeLevelEnergyShield > -1)
                nOut += SaveGame.UpgradeLevelEnergyShield + 1;

            if (SaveGame.UpgradeLevelMegaBomb > -1)
                nOut += SaveGame.UpgradeLevelMegaBomb + 1;

            return nOut;
        }
    }

    /// <summary>
    /// Only the instance that the base class kept as singleton does the setup, and a duplicate
    /// skips it. Init has to run before an entry is used, because it creates the UpgradeData
    /// counter that every other member of ShipEquipmentData reads.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        if (singleton == this)
        {
            for (int i = 0; i < _ShipEquipmentsData.Length; ++i)
            {
                // Each counter reports its completion to EvCounterCompleted with its type name.
                _ShipEquipmentsData[i].Init(new System.Action<string>(EvCounterCompleted));
                m_vAllUpgrades.Add(_ShipEquipmentsData[i]._Type.ToString(),
                                   _ShipEquipmentsData[i]);
            }

            // OnDestroy removes these subscriptions with newly built delegates. Delegates with the
            // same target and method compare equal, so those removals match.
            DialogConsolePauseMenu.EventQuitStage += new System.Action(EvQuitStage);
            CardUpgradeSpeedUp.EventCollected += new System.Action(EvCollectedCardSpeedUpUpgrade);
            CardTimedUpgradeSpeedUp.EventCollected += new System.Action(EvCollectedCardSpeedUpUpgrade);
            CardTimedUpgradeSpeedUp.EventFinished += new System.Action(EvCollectedCardSpeedUpUpgrade);
            DialogConsoleSelectStage.EventStartInitializing += new Action<DialogConsoleSelectStage>(EvDialogSelectStageMobileStartInitializing);
            DialogConsoleSelectStage.EventTournamentStarted += new Action<DialogConsoleSelectStage>(EnTournamentStarted);
            DialogConsoleSelectDifficulty.EventBtnStartStagePressed += new System.Action(EnStageStarted);
            SystemManager.EventOnApplicationQuit += new System.Action(EvOnApplicationQuit);

            SaveGame.Init();
        }
    }

    /// <summary>
    /// The speed-up card factor is applied before loading. While the counters are still stopped,
    /// the setter only stores the value. LoadAll then restores running productions with their
    /// saved, already scaled times, and Update completes any that ran out while the game was
    /// closed.
    /// </summary>
    protected override void SingletonStart()
    {
        InitSpeedUpCards();
        LoadAll();
        Update();
    }

    /// <summary>
    /// Only the singleton subscribed in Awake, so only it unsubscribes.
    /// </summary>
    protected override void OnDestroy()
    {
        if( singleton == this )
        {
            DialogConsolePauseMenu.EventQuitStage -= new System.Action(EvQuitStage);
            CardUpgradeSpeedUp.EventCollected -= new System.Action(EvCollectedCardSpeedUpUpgrade);
            CardTimedUpgradeSpeedUp.EventCollected -= new System.Action(EvCollectedCardSpeedUpUpgrade);
            CardTimedUpgradeSpeedUp.EventFinished -= new System.Action(EvCollectedCardSpeedUpUpgrade);
            DialogConsoleSelectStage.EventStartInitializing -= new Action<DialogConsoleSelectStage>(EvDialogSelectStageMobileStartInitializing);
            DialogConsoleSelectStage.EventTournamentStarted -= new Action<DialogConsoleSelectStage>(EnTournamentStarted);
            DialogConsoleSelectDifficulty.EventBtnStartStagePressed -= new System.Action(EnStageStarted);
            SystemManager.EventOnApplicationQuit -= new System.Action(EvOnApplicationQuit);
        }

        base.OnDestroy();
    }

    /// <summary>
    /// Going to the background first lets expired counters complete and then saves every counter
    /// with the current wall-clock moment. Coming back reloads them, which adds the time spent
    /// away, and then checks for completion. Nothing happens while the component is disabled.
    /// </summary>
    void OnApplicationPause(bool bPause)
    {
        if (bPause == true)
        {
            if (enabled == true)
            {
                Update();
                SaveAll();
            }
        }
        else
        {
            if (enabled == true)
            {
                LoadAll();
                Update();
            } 
        }
    }

    /// <summary>
    /// Quitting is handled the same way as going to the background.
    /// </summary>
    void EvOnApplicationQuit()
    {
        OnApplicationPause(true);
    }

    /// <summary>
    /// Unity's per-frame callback, which is also called directly from several places. A counter
    /// that finishes during this check is saved straight away, so its completed state reaches
    /// player prefs before the next SaveAll.
    /// </summary>
    void Update()
    {
        var iter = m_vAllUpgrades.GetEnumerator();

        while (iter.MoveNext())
        {
            if (iter.Current.Value.Update() == true)
                iter.Current.Value.SaveCounter(iter.Current.Key);
        }
    }

    /// <summary>
    /// False whenever no Promocje singleton exists.
    /// </summary>
    public bool IsDiscountAvailable(EShipEquipmentType eType)
    {
        return TSingleton<Promocje>.IsSingletonCreated && TSingleton<Promocje>.singleton.IsDiscountAvailable(eType);
    }

    /// <summary>
    /// Checks against the current saved level and the stars collected right now.
    /// </summary>
    public bool CheckIfCanBuy(EShipEquipmentType eType)
    {
        return CheckIfCanBuy(eType, GetUpgradeLevel(eType), SaveGame.CurrentNumCollectedStars);
    }
    
    public bool CheckIfCanBuy(EShipEquipmentType eType, int nNumStars)
    {
        return CheckIfCanBuy(eType, GetUpgradeLevel(eType), nNumStars);
    }

    /// <summary>
    /// Refuses at maximum level before asking the entry. The entry also refuses while production
    /// runs, and otherwise compares the price for nLevelUpgradeIndex with nNumStars. Example: with
    /// a price of 40, 40 stars can buy and 39 cannot.
    /// </summary>
    public bool CheckIfCanBuy(EShipEquipmentType eType, int nLevelUpgradeIndex, int nNumStars)
    {
        if (IsMaxLevel(eType))
            return false;
        return m_vAllUpgrades[eType.ToString()].CheckIfCanBuy(nLevelUpgradeIndex, nNumStars);
    }

    /// <summary>
    /// Speeding up needs a running counter and a cost no higher than the collected stars. The cost
    /// comes from the time left at this moment, so it drops as the counter runs.
    /// </summary>
    public bool CheckIfCanSpeedUp(EShipEquipmentType eType)
    {
        return IsUpgradeCounterEnabled(eType) && !(GetCostUpgradeNow(eType) > SaveGame.CurrentNumCollectedStars);
    }

    public bool CheckIfCanSpeedUp(EShipEquipmentType eType, int nNumStars)
    {
        return IsUpgradeCounterEnabled(eType) && !(GetCostUpgradeNow(eType) > nNumStars);
    }

    /// <summary>
    /// A type missing from the data has maximum 0, so its level counts as maximum once it is 0 or
    /// above.
    /// </summary>
    public bool IsMaxLevel(EShipEquipmentType eType)
    {
        return GetUpgradeLevel(eType) >= GetMaxUpgradeLevel(eType);
    }

    public bool IsUpgradeCounterEnabled(EShipEquipmentType eType)
    {
        if (m_vAllUpgrades.ContainsKey(eType.ToString()))
            return m_vAllUpgrades[eType.ToString()].CounterEnabled;

        return false;
    }

    public bool IsUpgradeCompleted(EShipEquipmentType eUpgradeType)
    {
        if (m_vAllUpgrades.ContainsKey(eUpgradeType.ToString()))
            return m_vAllUpgrades[eUpgradeType.ToString()].CounterCompleted;

        return false;
    }

    public void SetUpgradeCompleted(EShipEquipmentType eUpgradeType, bool bCompleted)
    {
        if (m_vAllUpgrades.ContainsKey(eUpgradeType.ToString()))
            m_vAllUpgrades[eUpgradeType.ToString()].CounterCompleted = bCompleted;
    }

    /// <summary>
    /// Finishes a running production at once through the normal completion path, so levels and
    /// events change just as they do on natural completion. No stars are taken here.
    /// </summary>
    public void SpeedUpProduction(EShipEquipmentType eUpgradeType)
    {
        if (m_vAllUpgrades.ContainsKey(eUpgradeType.ToString()))
            m_vAllUpgrades[eUpgradeType.ToString()].SpeedUpProduction();
    }

    /// <summary>
    /// Clears the just-upgraded marks, starts the counter for the step from the current level and
    /// saves at once, so a restart keeps the run. Starting at or above the maximum level leaves the
    /// counter stopped instead.
    /// </summary>
    public void StartUpgrade(EShipEquipmentType eUpgradeType)
    {
        if (m_vAllUpgrades.ContainsKey(eUpgradeType.ToString()))
        {
            int nLevelUpgrade = GetUpgradeLevel(eUpgradeType);
            int nMAxLevelUpgrade = GetMaxUpgradeLevel(eUpgradeType);
            SetJustUpgraded(eUpgradeType, false);
            m_vAllUpgrades[eUpgradeType.ToString()].StartProduction(nLevelUpgrade, nMAxLevelUpgrade);
            SaveAll();
        }
    }

    /// <summary>
    /// Same as the overload above, but the levels come from the caller. They choose the production
    /// time and whether anything starts at all.
    /// </summary>
    public void StartUpgrade(EShipEquipmentType eUpgradeType, int nLevelUpgrade, int nMaxLevelUpgrade)
    {
        if (m_vAllUpgrades.ContainsKey(eUpgradeType.ToString()))
        {
            SetJustUpgraded(eUpgradeType, false);
            m_vAllUpgrades[eUpgradeType.ToString()].StartProduction(nLevelUpgrade, nMaxLevelUpgrade);
            SaveAll();
        }
    }

    /// <summary>
    /// Stops without completing, so there is no level change and no event. The stopped state
    /// reaches player prefs only with the next save.
    /// </summary>
    public void StopUpgrade(EShipEquipmentType eUpgradeType)
    {
        if (m_vAllUpgrades.ContainsKey(eUpgradeType.ToString()))
            m_vAllUpgrades[eUpgradeType.ToString()].StopProduction();
    }

    /// <summary>
    /// The fraction of production still left, from 1 at the start down to 0. A missing type or a
    /// counter that is not running gives 0.
    /// </summary>
    public float GetProductionTimeLeft01(EShipEquipmentType eUpgradeType)
    {
        if (m_vAllUpgrades.ContainsKey(eUpgradeType.ToString()))
            return m_vAllUpgrades[eUpgradeType.ToString()].GetProductionTimeLeft01();

        return 0f;
    }

    /// <summary>
    /// Whole seconds left, rounded up. A counter stopped by StopProduction or by completion gives
    /// -1, because its production time is -1 and its time passed is 0.
    /// </summary>
    public float GetProductionTimeLeft(EShipEquipmentType eUpgradeType)
    {
        if (m_vAllUpgrades.ContainsKey(eUpgradeType.ToString()))
            return m_vAllUpgrades[eUpgradeType.ToString()].GetProductionTimeLeft();

        return 0f;
    }

    public int GetCostUpgradeNow(EShipEquipmentType eUpgradeType)
    {
        if (m_vAllUpgrades.ContainsKey(eUpgradeType.ToString()))
            return m_vAllUpgrades[eUpgradeType.ToString()].GetCostUpgradeNow();

        return 0;
    }

    /// <summary>
    /// The text "Null" comes back both for a missing type and for a counter that is not running.
    /// </summary>
    public string GetTextProductionTimeLeft(EShipEquipmentType eUpgradeType)
    {
        if (m_vAllUpgrades.ContainsKey(eUpgradeType.ToString()))
            return m_vAllUpgrades[eUpgradeType.ToString()].GetTextProductionTimeLeft();

        return "Null";
    }

    /// <summary>
    /// Indexes the dictionary directly, so an unknown type throws. The entry already returns a
    /// rounded int, so the float cast and RoundToInt here leave the value unchanged.
    /// </summary>
    public int GetUpgradePrice(EShipEquipmentType eType,
                               int nUpgradeLevelIndex)
    {
        return Mathf.RoundToInt((float)m_vAllUpgrades[eType.ToString()].GetUpgradePrice(nUpgradeLevelIndex));
    }

    public int GetUpgradePrice(EShipEquipmentType eType)
    {
        return GetUpgradePrice(eType, GetUpgradeLevel(eType));
    }

    /// <summary>
    /// Levels come from SaveGame. The -1 at the end is returned only for a value outside the enum,
    /// but -1 also appears as a saved level, which TotalNumBoughtUpgrades treats as nothing bought.
    /// </summary>
    public int GetUpgradeLevel(EShipEquipmentType eType)
    {
        switch (eType)
        {
            case EShipEquipmentType.Shield:
                {
                    return SaveGame.UpgradeLevelShield;
                }
            case EShipEquipmentType.SingleShot:
                {
                    return SaveGame.UpgradeLevelSingleShot;
                }
            case EShipEquipmentType.DoubleShot:
                {
                    return SaveGame.UpgradeLevelDoubleShot;
                }
            case EShipEquipmentType.Magnet:
                {
                    return SaveGame.UpgradeLevelMagnet;
                }
            case EShipEquipmentType.Missile:
                {
                    return SaveGame.UpgradeLevelMissile;
                }
            case EShipEquipmentType.Laser:
                {
                    return SaveGame.UpgradeLevelLaser;
                }
            case EShipEquipmentType.EnergyShield:
                {
                    return SaveGame.UpgradeLevelEnergyShield;
                }
            case EShipEquipmentType.MegaBomb:
                {
                    return SaveGame.UpgradeLevelMegaBomb;
                }
        }

        return -1;
    }

    /// <summary>
    /// Returns 0 for a type without a data entry.
    /// </summary>
    public int GetMaxUpgradeLevel(EShipEquipmentType eType)
    {
        if (m_vAllUpgrades.ContainsKey(eType.ToString()))
            return m_vAllUpgrades[eType.ToString()]._MaxUpgradeLevel;

        return 0;
    }

    /// <summary>
    /// Finds the smallest positive whole-second time left among all counters. The start value
    /// 10000000 doubles as the marker for none found. Stopped and finished counters give -1 or 0
    /// and are skipped. Example: counters with 120, -1 and 45 seconds left give 45, and if none is
    /// positive the result is 0.
    /// </summary>
    public int GetShortestProductionTime()
    {
        var iter = m_vAllUpgrades.GetEnumerator();
        int nShortestProductionTime = 10000000;

        while (iter.MoveNext())
        {
            int nProductionTime = iter.Current.Value.GetProductionTimeLeft();
            if( nProductionTime > 0 )
                nShortestProductionTime = Mathf.Min(nShortestProductionTime,
                                                   nProductionTime);
        }

        if (nShortestProductionTime == 10000000)
            nShortestProductionTime = 0;

        return nShortestProductionTime;
    }

    /// <summary>
    /// Stops every counter without completing it and reapplies the card speed-up. Completed flags
    /// and saved levels stay as they are, and nothing is saved here.
    /// </summary>
    public void Reset()
    {
        var iter = m_vAllUpgrades.GetEnumerator();

        while (iter.MoveNext())
            iter.Current.Value.StopProduction();

        InitSpeedUpCards();
    }

    /// <summary>
    /// Writes every counter under its type name; see UpgradeData.SaveCounter for what is stored.
    /// </summary>
    void SaveAll()
    {
        var iter = m_vAllUpgrades.GetEnumerator();
        while (iter.MoveNext())
            iter.Current.Value.SaveCounter(iter.Current.Key);
    }

    /// <summary>
    /// Overwrites every in-memory counter with its saved state, so anything changed since the last
    /// save is replaced.
    /// </summary>
    void LoadAll()
    {
        var iter = m_vAllUpgrades.GetEnumerator();
        while (iter.MoveNext())
            iter.Current.Value.LoadCounter(iter.Current.Key);
    }

    /// <summary>
    /// Reads the speed-up factor from CardsManager and gives it to every counter. A running counter
    /// can only get shorter from this, so if the factor later rises again, running counters keep
    /// their shorter time.
    /// </summary>
    void InitSpeedUpCards()
    {
        float fSpeedUp = TSingleton<CardsManager>.singleton.UpgradeProductionSpeedModificator;
        var iter = m_vAllUpgrades.GetEnumerator();
        while( iter.MoveNext() )
            iter.Current.Value.CardsUpgradeSpeedUpValue = fSpeedUp;
    }

    /// <summary>
    /// Turns a counter's name back into a type. Names that match no case are ignored.
    /// </summary>
    void EvCounterCompleted(string strUpgradeName)
    {
        switch (strUpgradeName)
        {
            case "Shield":
                {
                    EvShieldCompleted();
                }
                break;
            case "SingleShot":
                {
                    EvSingleShotCompleted();
                }
                break;
            case "DoubleShot":
                {
                    EvDoubleShotCompleted();
                }
                break;
            case "Magnet":
                {
                    EvMagnetCompleted();
                }
                break;
            case "Missile":
                {
                    EvMissileCompleted();
                }
                break;
            case "Laser":
                {
                    EvLaserCompleted();
                }
                break;
            case "EnergyShield":
                {
                    EvEnergyShieldCompleted();
                }
                break;
            case "MegaBomb":
                {
                    EvMegaBombCompleted();
                }
                break;
        }
    }

    /// <summary>
    /// Raises the saved level by one, clamped to the range from -1 to the maximum. A repeated
    /// completion at maximum therefore leaves the level unchanged but still fires the events and
    /// saves. The level is written before the events fire, so handlers read the new value.
    /// </summary>
    public void EvShieldCompleted()
    {
        SaveGame.UpgradeLevelShield = Mathf.Clamp(SaveGame.UpgradeLevelShield + 1, -1, GetMaxUpgradeLevel(EShipEquipmentType.Shield));

        if (SaveGame.UpgradeLevelShield >= 0)
            SetJustUpgraded(EShipEquipmentType.Shield, true);

        if (EventShieldCompleted != null)
            EventShieldCompleted();

        FireEventUpgradeCompleted(EShipEquipmentType.Shield, SaveGame.UpgradeLevelShield, GetMaxUpgradeLevel(EShipEquipmentType.Shield));
    }

    public void EvSingleShotCompleted()
    {
        SaveGame.UpgradeLevelSingleShot = Mathf.Clamp(SaveGame.UpgradeLevelSingleShot + 1, -1, GetMaxUpgradeLevel(EShipEquipmentType.SingleShot));

        if (SaveGame.UpgradeLevelSingleShot >= 0)
            SetJustUpgraded(EShipEquipmentType.SingleShot, true);

        if (EventSingleShotCompleted != null)
            EventSingleShotCompleted();

        FireEventUpgradeCompleted(EShipEquipmentType.SingleShot, SaveGame.UpgradeLevelSingleShot, GetMaxUpgradeLevel(EShipEquipmentType.SingleShot));
    }

    public void EvDoubleShotCompleted()
    {
        SaveGame.UpgradeLevelDoubleShot = Mathf.Clamp(SaveGame.UpgradeLevelDoubleShot + 1, -1, GetMaxUpgradeLevel(EShipEquipmentType.DoubleShot));
        
        if (SaveGame.UpgradeLevelDoubleShot >= 0)
            SetJustUpgraded(EShipEquipmentType.DoubleShot, true);

        if (EventDoubleShotCompleted != null)
            EventDoubleShotCompleted();

        FireEventUpgradeCompleted(EShipEquipmentType.DoubleShot, SaveGame.UpgradeLevelDoubleShot, GetMaxUpgradeLevel(EShipEquipmentType.DoubleShot));
    }

    public void EvMagnetCompleted()
    {
        SaveGame.UpgradeLevelMagnet = Mathf.Clamp(SaveGame.UpgradeLevelMagnet + 1, -1, GetMaxUpgradeLevel(EShipEquipmentType.Magnet));

        if (SaveGame.UpgradeLevelMagnet >= 0)
            SetJustUpgraded(EShipEquipmentType.Magnet, true);

        if (EventMagnetCompleted != null)
            EventMagnetCompleted();

        FireEventUpgradeCompleted(EShipEquipmentType.Magnet, SaveGame.UpgradeLevelMagnet, GetMaxUpgradeLevel(EShipEquipmentType.Magnet));
    }

    public void EvMissileCompleted()
    {
        SaveGame.UpgradeLevelMissile = Mathf.Clamp(SaveGame.UpgradeLevelMissile + 1, -1, GetMaxUpgradeLevel(EShipEquipmentType.Missile));

        if (SaveGame.UpgradeLevelMissile >= 0)
            SetJustUpgraded(EShipEquipmentType.Missile, true);

        if (EventMissileCompleted != null)
            EventMissileCompleted();

        FireEventUpgradeCompleted(EShipEquipmentType.Missile, SaveGame.UpgradeLevelMissile, GetMaxUpgradeLevel(EShipEquipmentType.Missile));
    }

    public void EvLaserCompleted()
    {
        SaveGame.UpgradeLevelLaser = Mathf.Clamp(SaveGame.UpgradeLevelLaser + 1, -1, GetMaxUpgradeLevel(EShipEquipmentType.Laser));

        if (SaveGame.UpgradeLevelLaser >= 0)
            SetJustUpgraded(EShipEquipmentType.Laser, true);

        // Only the step from -1 lands on 0 here. At that step the collected laser count is filled
        // to the global maximum and a secure flag is stored under "DontResetEquipLaser".
        if (SaveGame.UpgradeLevelLaser == 0)
        {
            SaveGame.CollectedNumLaser = TSingleton<GlobalGameData>.singleton._MaxNumCollectedLaser;
            PlayerPrefsWrapper.SetIntSecure("DontResetEquipLaser", 1);
        }

        if (EventLaserCompleted != null)
            EventLaserCompleted();

        FireEventUpgradeCompleted(EShipEquipmentType.Laser, SaveGame.UpgradeLevelLaser, GetMaxUpgradeLevel(EShipEquipmentType.Laser));
    }

    public void EvEnergyShieldCompleted()
    {
        SaveGame.UpgradeLevelEnergyShield = Mathf.Clamp(SaveGame.UpgradeLevelEnergyShield + 1, -1, GetMaxUpgradeLevel(EShipEquipmentType.EnergyShield));

        if (SaveGame.UpgradeLevelEnergyShield >= 0)
            SetJustUpgraded(EShipEquipmentType.EnergyShield, true);

        // As with the laser, the first step to level 0 fills the collected energy shield count and
        // sets its own secure flag.
        if (SaveGame.UpgradeLevelEnergyShield == 0)
        {
            SaveGame.CollectedNumEnergyShield = TSingleton<GlobalGameData>.singleton._MaxNumCollectedEnergyShield;
            PlayerPrefsWrapper.SetIntSecure("DontResetEquipShield", 1);
        }

        if (EventEnergyShieldCompleted != null)
            EventEnergyShieldCompleted();

        FireEventUpgradeCompleted(EShipEquipmentType.EnergyShield, SaveGame.UpgradeLevelEnergyShield, GetMaxUpgradeLevel(EShipEquipmentType.EnergyShield));
    }

    public void EvMegaBombCompleted()
    {
        SaveGame.UpgradeLevelMegaBomb = Mathf.Clamp(SaveGame.UpgradeLevelMegaBomb + 1, -1, GetMaxUpgradeLevel(EShipEquipmentType.MegaBomb));

        if (SaveGame.UpgradeLevelMegaBomb >= 0)
            SetJustUpgraded(EShipEquipmentType.MegaBomb, true);

        // As with the laser, the first step to level 0 fills the collected mega bomb count and
        // sets its own secure flag.
        if (SaveGame.UpgradeLevelMegaBomb == 0)
        {
            SaveGame.CollectedNumMegaBomb = TSingleton<GlobalGameData>.singleton._MaxNumCollectedMegaBomb;
            PlayerPrefsWrapper.SetIntSecure("DontResetEquipBomb", 1);
        }

        if (EventMegaBombCompleted != null)
            EventMegaBombCompleted();

        FireEventUpgradeCompleted(EShipEquipmentType.MegaBomb, SaveGame.UpgradeLevelMegaBomb, GetMaxUpgradeLevel(EShipEquipmentType.MegaBomb));
    }

    /// <summary>
    /// This is the shared tail of every completion handler. The SaveAll at the end stores the
    /// counter that just finished together with all the others.
    /// </summary>
    private void FireEventUpgradeCompleted(EShipEquipmentType eUpgradeType, int nCurrentUpgrade, int nMaxUpgrade)
    {
        if (EventUpgradeCompleted != null)
            EventUpgradeCompleted(eUpgradeType, nCurrentUpgrade, nMaxUpgrade);

        SaveAll();
    }

    /// <summary>
    /// Counters are checked once when a stage is quit, because the per-frame check may be off
    /// during the stage.
    /// </summary>
    void EvQuitStage()
    {
        Update();
    }

    /// <summary>
    /// Starting a stage or a tournament turns the per-frame check off. Production time still
    /// counts, because the next check adds all real time since the last recorded moment.
    /// </summary>
    void EnStageStarted()
    {
        EnableCounter = false;
    }

    void EnTournamentStarted(DialogConsoleSelectStage pDialog)
    {
        EnableCounter = false;
    }

    /// <summary>
    /// Stops the named counter. A name not in the dictionary throws KeyNotFoundException.
    /// </summary>
    void EvCloudDataChanged(string strUpgradeName)
    {
        m_vAllUpgrades[strUpgradeName].StopProduction();
    }

    /// <summary>
    /// Collecting a speed-up card, or a timed one finishing, only reapplies the current factor,
    /// which always comes from CardsManager.
    /// </summary>
    void EvCollectedCardSpeedUpUpgrade()
    {
        InitSpeedUpCards();
    }

    /// <summary>
    /// When the stage selection dialog starts initializing, the per-frame check is switched back
    /// on, which first completes expired counters and then saves.
    /// </summary>
    void EvDialogSelectStageMobileStartInitializing(DialogConsoleSelectStage coDialog)
    {
        EnableCounter = true;
    }

    /// <summary>
    /// Clears the just-upgraded marks for every type that has a data entry.
    /// </summary>
    public void ClearJustCompleted()
    {
        var iter = m_vAllUpgrades.GetEnumerator();
        while( iter.MoveNext() )
            SetJustUpgraded(iter.Current.Value._Type, false);
    }

    /// <summary>
    /// Writes the same value under two keys, "Quad…JC" and "Equipment…JC", but IsJustUpgraded reads
    /// only the first.
    /// </summary>
    public void SetJustUpgraded(EShipEquipmentType eType, bool bJustUpgraded)
    {
        PlayerPrefsWrapper.SetInt("Quad" + eType.ToString() + "JC", bJustUpgraded?1:0);
        PlayerPrefsWrapper.SetInt("Equipment" + eType.ToString() + "JC", bJustUpgraded?1:0);
    }

    public bool IsJustUpgraded(EShipEquipmentType eType)
    {
        return PlayerPrefsWrapper.GetInt("Quad" + eType.ToString() + "JC", 0) == 1;
    }

    /// <summary>
    /// Holds the inspector-set data for one equipment type plus its runtime counter. Every member
    /// except the price check forwards to m_UpgradeData, which is null until Init runs.
    /// </summary>
    [Serializable]
    public class ShipEquipmentData
    {
        public EShipEquipmentType _Type;
        public SOShipEquipmentPrice _Price;
        public SOShipEquipmentUpgradeTime _UpgradeTime;
        /// <summary>
        /// The highest level reachable, which is also the upper clamp for the saved level on
        /// completion.
        /// </summary>
        public int _MaxUpgradeLevel;

        protected UpgradeData m_UpgradeData;

        public float CardsUpgradeSpeedUpValue
        {
            get { return m_UpgradeData.CardsUpgradeSpeedUpValue; }
            set { m_UpgradeData.CardsUpgradeSpeedUpValue = value; }
        }

        public bool CounterEnabled
        {
            get { return m_UpgradeData.m_bCounterEnabled; }
        }

        public bool CounterCompleted
        {
            get { return m_UpgradeData.m_bCounterCompleted; }
            set { m_UpgradeData.m_bCounterCompleted = value; }
        }

        /// <summary>
        /// Creates a fresh counter, which starts stopped with a card factor of 1 and reports
        /// completion under the type name.
        /// </summary>
        public void Init(System.Action<string> counterCompleted)
        {
            m_UpgradeData = new UpgradeData(_UpgradeTime, _Type.ToString(), counterCompleted);
        }

        public bool Update()
        {
            return m_UpgradeData.Update();
        }

        public bool CheckCompleted()
        {
            return m_UpgradeData.CheckCompleted();
        }

        public void StartProduction(int nUpgradeLvl, int nMaxUpgradeLvl)
        {
            m_UpgradeData.StartProduction(nUpgradeLvl, nMaxUpgradeLvl);
        }

        public void StopProduction()
        {
            m_UpgradeData.StopProduction();
        }

        public void SpeedUpProduction()
        {
            m_UpgradeData.SpeedUpProduction();
        }

        public int GetProductionTimeLeft()
        {
            return m_UpgradeData.GetProductionTimeLeft();
        }

        public float GetProductionTimeLeft01()
        {
            return m_UpgradeData.GetProductionTimeLeft01();
        }

        public int GetCostUpgradeNow()
        {
            return m_UpgradeData.GetCostUpgradeNow();
        }

        public string GetTextProductionTimeLeft()
        {
            return m_UpgradeData.GetTextProductionTimeLeft();
        }

        public void SaveCounter(string strCounterName)
        {
            m_UpgradeData.SaveCounter(strCounterName);
        }

        public void LoadCounter(string strCounterName)
        {
            m_UpgradeData.LoadCounter(strCounterName);
        }

        public string FormatTime(float fSeconds)
        {
            return m_UpgradeData.FormatTime(fSeconds);
        }

        /// <summary>
        /// No second purchase is allowed while production runs. Otherwise the upgrade is affordable
        /// when the price is at most nNumStars.
        /// </summary>
        public bool CheckIfCanBuy(int nLevelUpgradeIndex, int nNumStars)
        {
            if (m_UpgradeData.m_bCounterEnabled == true)
                return false;

            return !(GetUpgradePrice(nLevelUpgradeIndex) > nNumStars);
        }

        /// <summary>
        /// Takes the base price for the level from _Price, halves it while a discount is on, scales
        /// it by the shop price factor from cards and rounds to the nearest int. Example: base 100
        /// with factor 0.9 and a discount gives 45, and without the discount 90. During the first
        /// two hangar upgrade tutorial steps, SingleShot never costs more than the stars collected,
        /// so that purchase is always affordable.
        /// </summary>
        public int GetUpgradePrice(int nUpgradeLevelIndex)
        {
            int nOut = 0;

            if (TSingleton<Promocje>.IsSingletonCreated && TSingleton<Promocje>.singleton.IsDiscountAvailable(_Type))
            {
                nOut = Mathf.RoundToInt(_Price[nUpgradeLevelIndex] * 0.5f * TSingleton<CardsManager>.singleton.ShopPriceModificator);
            }
            else
            {
                nOut = Mathf.RoundToInt(_Price[nUpgradeLevelIndex] * TSingleton<CardsManager>.singleton.ShopPriceModificator);
            }

            if (_Type == EShipEquipmentType.SingleShot &&
                (TutorialManager.Status == TutorialManager.EStatus.HANGAR_FIRST_UPGRADE || TutorialManager.Status == TutorialManager.EStatus.HANGAR_SECOND_UPGRADE))
                nOut = Mathf.Min(nOut, SaveGame.CurrentNumCollectedStars);

            return nOut;
        }
    }

    /// <summary>
    /// Times one production run. Time passed is added up from realtimeSinceStartup differences
    /// during play and from saved wall-clock moments across sessions. A production time of -1 marks
    /// that no run is going.
    /// </summary>
    public class UpgradeData
    {
        public event Action<string> EventCounterCompleted;

        public bool m_bCounterEnabled;
        public bool m_bCounterCompleted;
        /// <summary>
        /// Seconds counted toward the current run.
        /// </summary>
        public float m_fTimePassed;
        /// <summary>
        /// The realtimeSinceStartup value at the last check. Each check adds the difference since
        /// this moment.
        /// </summary>
        public float m_fLastRecordedTime;
        public SOShipEquipmentUpgradeTime m_coProductionTime;

        /// <summary>
        /// The production time before the card factor, kept so that a later factor can be applied
        /// to the unscaled value.
        /// </summary>
        private float m_fBaseProductionTime;
        private float m_fProductionTime;
        private float m_fProductionCost;
        private string m_strUpgradeName;
        /// <summary>
        /// Multiplies the production time; 1 means no card effect.
        /// </summary>
        private float m_fCardsUpgradeSpeedUpValue = 1f;

        public UpgradeData(SOShipEquipmentUpgradeTime coProductionTime, string strUpgradeName, Action<string> counterCompleted)
        {
            m_coProductionTime = coProductionTime;
            m_strUpgradeName = strUpgradeName;

            if (counterCompleted != null)
                EventCounterCompleted += counterCompleted;
        }

        public float CardsUpgradeSpeedUpValue
        {
            get { return m_fCardsUpgradeSpeedUpValue; }
            // Changes only a running counter, and only to make it shorter. The new time is the
            // base time times the new factor, and it is kept only if it is below the current time.
            // Example: a 600 s base at factor 1 runs 600 s, a factor of 0.5 cuts it to 300 s, and
            // a later factor of 1 leaves it at 300 s. Time already passed is kept.
            set
            {
                if (m_fCardsUpgradeSpeedUpValue != value)
                {
                    m_fCardsUpgradeSpeedUpValue = value;

                    if (m_bCounterEnabled)
                    {
                        float fNewProductionTime = m_fBaseProductionTime * m_fCardsUpgradeSpeedUpValue;
                        if (m_fProductionTime > fNewProductionTime)
                        {
                            m_fProductionTime = fNewProductionTime;
                            m_fProductionCost = m_fProductionTime * TSingleton<Hangar>.singleton._SpeedUpCost;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks only while running, and returns true just on the check that completes the run.
        /// </summary>
        public bool Update()
        {
            if (m_bCounterEnabled == true)
            {
                return CheckCompleted();
            }
            return false;
        }

        /// <summary>
        /// Adds the real time since the last check, then completes once the total reaches the
        /// production time. Completion resets the time passed, stops the counter, sets the
        /// completed flag and sets the production time to -1 before firing the event, so a handler
        /// that reads this counter sees it finished. Example: 300 s production, 290 s passed and 12
        /// s since the last check give 302 s, so the run completes.
        /// </summary>
        public bool CheckCompleted()
        {
            if (m_bCounterEnabled == true && m_fProductionTime >= 0f)
            {
                m_fTimePassed += Time.realtimeSinceStartup - m_fLastRecordedTime;
                m_fLastRecordedTime = Time.realtimeSinceStartup;

                if (m_fTimePassed >= m_fProductionTime)
                {
                    m_fTimePassed = 0f;
                    m_bCounterEnabled = false;
                    m_bCounterCompleted = true;
                    m_fProductionTime = -1f;

                    if (EventCounterCompleted != null)
                        EventCounterCompleted(m_strUpgradeName);

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Levels 0 and up take their step time from LvlUpgradeTime, while level -1 or below takes
        /// the activation time, and the result is scaled by the card factor. Example: a 600 s step
        /// with factor 0.75 runs 450 s. At or above the maximum level nothing runs. Either way, the
        /// time passed and the completed flag are reset.
        /// </summary>
        public void StartProduction(int nUpgradeLvl, int nMaxUpgradeLvl)
        {
            if (nUpgradeLvl < nMaxUpgradeLvl)
            {
                m_fBaseProductionTime = nUpgradeLvl >= 0 ? m_coProductionTime.LvlUpgradeTime(nUpgradeLvl) : m_coProductionTime._ActivationTime;
                m_fProductionTime = m_fBaseProductionTime;
                m_fProductionTime *= CardsUpgradeSpeedUpValue;
                m_fProductionCost = m_fProductionTime * TSingleton<Hangar>.singleton._SpeedUpCost;
                m_fLastRecordedTime = Time.realtimeSinceStartup;
                m_bCounterEnabled = true;
            }
            else
            {
                m_fBaseProductionTime = -1f;
                m_fProductionTime = -1f;
                m_fProductionCost = 0f;
                m_bCounterEnabled = false;
            }

            m_fTimePassed = 0f;
            m_bCounterCompleted = false;
        }

        /// <summary>
        /// Leaves m_bCounterCompleted as it is.
        /// </summary>
        public void StopProduction()
        {
            m_fBaseProductionTime = -1f;
            m_fProductionTime = -1f;
            m_fProductionCost = 0f;
            m_fTimePassed = 0f;
            m_bCounterEnabled = false;
        }

        /// <summary>
        /// Sets the time passed to the full production time and resets the last recorded moment, so
        /// CheckCompleted adds almost nothing and finishes the run through the normal event.
        /// </summary>
        public void SpeedUpProduction()
        {
            if (m_bCounterEnabled == true)
            {
                m_fTimePassed = m_fProductionTime;
                m_fLastRecordedTime = Time.realtimeSinceStartup;
                CheckCompleted();
            }
        }

        /// <summary>
        /// Rounded up, so 0.2 s left shows as 1. The result can be -1 when no run is going.
        /// </summary>
        public int GetProductionTimeLeft()
        {
            return Mathf.CeilToInt(m_fProductionTime - m_fTimePassed);
        }

        /// <summary>
        /// Returns 1 minus the passed fraction; example: 75 s of 300 s passed gives 0.75. Counters
        /// that are not running, or whose time passed is beyond the production time, give 0.
        /// </summary>
        public float GetProductionTimeLeft01()
        {
            if (m_bCounterEnabled == true && m_fProductionTime >= m_fTimePassed)
            {
                return (1f - m_fTimePassed / m_fProductionTime);
            }
            return 0f;
        }

        /// <summary>
        /// The cost grows with the time left at _SpeedUpCost per minute and is rounded up. Example:
        /// 130 s left at rate 2 gives about 4.33, so 5 stars. A time left of -1 gives a cost of 0.
        /// </summary>
        public int GetCostUpgradeNow()
        {
            return Mathf.CeilToInt(GetProductionTimeLeft() / 60f * TSingleton<Hangar>.singleton._SpeedUpCost);
        }

        public string GetTextProductionTimeLeft()
        {
            if (m_bCounterEnabled == true && m_fProductionTime >= m_fTimePassed)
            {
                return FormatTime(Mathf.CeilToInt(m_fProductionTime - m_fTimePassed));
            }
            return "Null";
        }

        /// <summary>
        /// The enabled and completed flags are always written. The times, and the current
        /// wall-clock moment under "CounterExit", are written only while running, so a stopped
        /// counter leaves its older time keys in place.
        /// </summary>
        public void SaveCounter(string strCounterName)
        {
            PlayerPrefsWrapper.SetIntSecure(strCounterName + "CounterEnabled", m_bCounterEnabled ? 1 : 0);
            PlayerPrefsWrapper.SetIntSecure(strCounterName + "CounterCompleted", m_bCounterCompleted ? 1 : 0);
            if (m_bCounterEnabled == true)
            {
                PlayerPrefsWrapper.SetFloatSecure(strCounterName + "CounterTime", m_fTimePassed);
                PlayerPrefsWrapper.SetFloatSecure(strCounterName + "CounterBaseProduction", m_fBaseProductionTime);
                PlayerPrefsWrapper.SetFloatSecure(strCounterName + "CounterProduction", m_fProductionTime);
                PlayerPrefsWrapper.SetFloatSecure(strCounterName + "CounterCost", m_fProductionCost);
                IDUtils.UtilTime.SaveTime(strCounterName + "CounterExit", System.DateTime.Now);
            }
        }

        /// <summary>
        /// Restores a running counter and adds the wall-clock time since its "CounterExit" moment,
        /// so time spent outside the game counts. If that passes the production time, the
        /// production time is raised to match, so the time left reads 0 and the next check
        /// completes the run. Example: 300 s production, 100 s saved and 500 s away give 600 s
        /// passed and 600 s production. A counter saved as stopped keeps its in-memory times.
        /// </summary>
        public void LoadCounter(string strCounterName)
        {
            m_bCounterEnabled = PlayerPrefsWrapper.GetIntSecure(strCounterName + "CounterEnabled", 0) == 1;
            m_bCounterCompleted = PlayerPrefsWrapper.GetIntSecure(strCounterName + "CounterCompleted", 0) == 1;
            if (m_bCounterEnabled == true)
            {
                m_fTimePassed = PlayerPrefsWrapper.GetFloatSecure(strCounterName + "CounterTime", 0f);
                m_fBaseProductionTime = PlayerPrefsWrapper.GetFloatSecure(strCounterName + "CounterBaseProduction", -1f);
                m_fProductionTime = PlayerPrefsWrapper.GetFloatSecure(strCounterName + "CounterProduction", -1f);
                m_fProductionCost = PlayerPrefsWrapper.GetFloatSecure(strCounterName + "CounterCost", 0f);
                m_fTimePassed += (float)IDUtils.UtilTime.GetPassedTime(IDUtils.UtilTime.LoadTime(strCounterName + "CounterExit"), System.DateTime.Now).TotalSeconds;
                m_fLastRecordedTime = Time.realtimeSinceStartup;

                if (m_fProductionTime < m_fTimePassed)
                    m_fProductionTime = m_fTimePassed;
            }
        }

        /// <summary>
        /// Rounds up to whole seconds and shows two digits per part: 3725 s gives 01:02:05, 125 s
        /// gives 02:05 and 42 s gives 00:42.
        /// </summary>
        public string FormatTime(float fSeconds)
        {
            int nSeconds = Mathf.CeilToInt(fSeconds);
            TimeSpan dateDifference = new TimeSpan(0, 0, nSeconds);

            if (dateDifference.Hours >= 1)
                return dateDifference.Hours.ToString("D2") + ":" + dateDifference.Minutes.ToString("D2") + ":" + dateDifference.Seconds.ToString("D2");

            if (dateDifference.Minutes >= 1)
                return dateDifference.Minutes.ToString("D2") + ":" + dateDifference.Seconds.ToString("D2");

            return "00:" + dateDifference.Seconds.ToString("D2");
        }
    }
}
