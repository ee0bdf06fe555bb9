/*
 * Runs one level as a scene-wide singleton. Awake spawns the player ship, takes a snapshot of the
 * scene's waves, enemies, humans and star generators, and subscribes to static events from
 * players, enemies, bonuses, humans, dialogs and input. The state moves from Intro to Game when
 * the start-stage event arrives, and then to GameCompleted or GameOver; most handlers check that
 * state before they act. Score, lives, a meter called porno points, a distance bonus and the run's
 * statistics are all kept here and sent out through the static events declared at the top.
 * Completion is deferred: GameCompleted only shortens a shared timer and starts one coroutine,
 * which waits for that timer and for any radio avatar before it saves progress and shows the end
 * effect. Every handler added in Awake or OnEnable is removed again in OnDestroy or OnDisable.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Collections;
using System;

public class Stage : MonoBehaviour
{
    // communication events
    public static System.Action<int> EventAddPoints;
    /// <summary>
    /// Carries the new total and a flag. The Points setter passes true; PointsNoAnim,
    /// UpdateDistanceBonus and UpdateTimePoints pass false.
    /// </summary>
    public static System.Action<int, bool> EventPointsChanged;
    /// <summary>
    /// Raised with the remaining count each time a player other than the friend ship is destroyed.
    /// </summary>
    public static System.Action<int> EventLivesChanged;
    public static System.Action EventGameOver;
    public static System.Action EventOutroCompleted;
    public static System.Action EventStageCompleted;
    public static System.Action EventStartGame;
    public static System.Action EventQuitGame;
    public static System.Action EventCleanupStage;
    public static System.Action EventBossDestroyed;
    /// <summary>
    /// Raised after every kill with the destroyed and total unit counts.
    /// </summary>
    public static event System.Action<int, int> EventNumDestroyedObjectsChanged;
    public static System.Action EventDelayedGameCompletedStarted;
    public static event System.Action<string, EGameDifficulty> EventStageLoaded;
    /// <summary>
    /// Arguments are the current level's lower threshold, the current points, the upper threshold
    /// and the level index. AddPornoPoints clamps the current points into the level range;
    /// UsePornoPoints and ResetPornoPoints pass them unclamped.
    /// </summary>
    public static System.Action<int, int, int, int> EventPornoPointsChanged;
    public static System.Action EventEndlessLap;
    /// <summary>
    /// Raised only from ResetPornoPoints, after the meter has been zeroed.
    /// </summary>
    public static event System.Action EventResetPornoPoints;

    public ShaderVariantCollection sceneShaders;

    /// <summary>
    /// Assigned in Awake, so the most recently woken Stage wins. FireStageCompleted, FireGameOver
    /// and FirePornoPopup read _BonusStage through this field.
    /// </summary>
    public static Stage singleton;

    public Transform _GameCamera;
    public bool _BonusStage;
    /// <summary>
    /// Static, so its value survives across scene loads. EvStartGame clears it. While it is set,
    /// coop joining is blocked and no friend ship is created in Awake.
    /// </summary>
    public static bool _IntroStage = false;

    public bool _Endless;

    [Header("Flags")]
    public bool _EnableWeapons = true;

    // Stats
    [Header("Statistics")]
    //local only
    public int _Stats_StarsCollected;
    /// <summary>
    /// Sum of earned stars reported by the star-collected event. This is separate from
    /// _Stats_StarsCollected, which counts pickups.
    /// </summary>
    public int _Stats_StarsEarned;
    [HideInInspector]
    public int _Stats_ShotsFired;
    [HideInInspector]
    public int _Stats_SingleShotBulletsFired;
    [HideInInspector]
    public int _Stats_ShotsMissed;
    public int _Stats_HumanRescued;
    public int _Stats_UnitsDestroyed;
    [HideInInspector]
    public int _Stats_WavesDestroyed;
    public float _Stats_GameTime;
    [HideInInspector]
    public bool _Stats_ShipTookDamage;
    /// <summary>
    /// Set either by the saved-by-Blacharz event or by a ship-damage event that is flagged as
    /// saved.
    /// </summary>
    public bool _Stats_SavedByBlacharz;
    // total
    public int _Stats_UnitsTotal;
    public int _Stats_StarsTotal;
    public int _Stats_HumansTotal;
    public int _Stats_WavesTotal;

    [Header("Statistics Hack")]
    public Enemy[] _HiddenEnemies;

    [Header("Level End")]
    public Wave[] FinalBossLevelEnder;
    public GameObject LevelEnder;
    /// <summary>
    /// x is the short delay used once all bonuses and visible humans are gone after completion has
    /// started. y is the delay used when the level ender is reached or a bonus stage is cleared.
    /// </summary>
    public Vector2 LevelEnderMinMaxDelay = new Vector2(5, 5);
    private IntSecureFast m_nPoints;

    /// <summary>
    /// Lowest health fraction seen this run, clamped to 0..1. Start resets it to 1, and EvGameOver
    /// forces it to 0 before the statistics are sent.
    /// </summary>
    private float m_fMinimalShield01 = 1;
    /// <summary>
    /// Cleared when a coop player joins or when DelayCoopDisable runs out, so at most one coop ship
    /// can be added per stage.
    /// </summary>
    private bool m_bCanAddCoop = true;

    public bool CanAddCoop => m_bCanAddCoop;

    // Base structure
    private int _lifes = 1;
    /// <summary>
    /// Live enemy list. Awake seeds it from the objects named Wave and Terrain, spawn events grow
    /// it and kill events shrink it.
    /// </summary>
    private List<Enemy> _hostile_list = new List<Enemy>();
    private List<Bonus> _bonus_list = new List<Bonus>();
    /// <summary>
    /// Humans currently shown. Completion is cut short only when this list and the bonus list are
    /// both empty.
    /// </summary>
    private List<Human> m_vHumansVisible = new List<Human>();
    
    // Score
    private int _porno_points = 0;
    private int _extra_boss_points = 0;
    public int ExtraBossPoints { get { return _extra_boss_points; }  set { _extra_boss_points = value; } }
    public int Points
    {
        get => m_nPoints.Value;
        set
        {
            m_nPoints.Value = value;

            if (EventPointsChanged != null)
                EventPointsChanged(Points, true);
        }

    }
    public int PointsNoAnim
    {
        get => m_nPoints.Value;
        set
        {
            m_nPoints.Value = value;

            if (EventPointsChanged != null)
                EventPointsChanged(Points, false);
        }

    }
    public float MinimalShield01 => m_fMinimalShield01;

    private int m_nPornoExtraPoints = 0;
    public int CollectedPornoPoints
    {
        get => m_nPornoExtraPoints;
        set { m_nPornoExtraPoints = value; }
    }

    #region PORNO_POINTS_PROGRESS_BAR
    /// <summary>
    /// Meter thresholds indexed by porno_points_level. Level L spans entries L and L+1, so level 0
    /// covers 0..10 and level 3 covers 60..100.
    /// </summary>
    private int[] porno_points_levels = new int[] { 0, 10, 30, 60, 100, 150, 210, 270, 340, 440, 1000, 10000, 10000000 };
    private int PornoPoints
    {
        get => _porno_points;
        set { _porno_points = value; }
    }

    /// <summary>
    /// Changes only when UsePornoPoints claims a queued level or ResetPornoPoints zeroes it.
    /// Because of this, PornoPoints can run past the current range until a level is claimed.
    /// </summary>
    private int porno_points_level = 0;

    /// <summary>
    /// getPornoName reads this array without a range check, so callers must pass a level from 0 to
    /// 11.
    /// </summary>
    string[] porno_levels_names = new string[] { "", "NICE", "GOOD", "GREAT", "EXCELLENT", "WONDERFUL", "SUPERB", "GODLIKE", "FUNKY", "FANTASTIC", "DOMINATING", "EMPTY" };
    public string getPornoName(int level) { return porno_levels_names[level]; }
    /// <summary>
    /// Example: at level 0 the range is 0..10; after level 1 is claimed it becomes 10..30.
    /// </summary>
    private int PornoPointsRangeMin => porno_points_levels[porno_points_level];
    private int PornoPointsRangeMax => porno_points_levels[porno_points_level + 1];
    #endregion

    #region DISTANCE_BONUS_SCORE
    /// <summary>
    /// Z distance from the start position to LevelEnder, set in EvStartPositionChanged. It is
    /// 50000000 when there is no LevelEnder.
    /// </summary>
    private float m_fStageDistance = 0f;
    /// <summary>
    /// Full distance bonus for the stage, read from StageParams in Start. A value of 0 turns the
    /// feature off in Update and in FireDelayedGameCompleted.
    /// </summary>
    private int m_nDistanceBonusScore = 0;
    /// <summary>
    /// Portion of the distance bonus already added to the score.
    /// </summary>
    private int m_nCurrentDistanceBonusScore = 0;

    /// <summary>
    /// Share of m_nDistanceBonusScore that matches the camera's progress along z. Example: start z
    /// 0, LevelEnder z 1000, bonus 5000 and camera at z 250 give 0.25 × 5000 = 1250. Before the
    /// start or past the end, the fraction clamps to 0 or 1.
    /// </summary>
    public int DistanceBonusScore
    {
        get
        {
            int nBonusScore = 0;
            if (m_fStageDistance > 0f)
            {
                float fLerpDistance01 = Mathf.Clamp01((_GameCamera.position.z - m_vStageStartPosition.z) / m_fStageDistance);
                nBonusScore = Mathf.RoundToInt(fLerpDistance01 * m_nDistanceBonusScore);
            }
            return nBonusScore;
        }
    }
    #endregion

    private GameCamera m_coGameCamera;
    /// <summary>
    /// Looks up the GameCamera component on _GameCamera on first use and caches it.
    /// </summary>
    private GameCamera CoGameCamera
    {
        get
        {
            if (m_coGameCamera == null)
                m_coGameCamera = _GameCamera.GetComponent<GameCamera>();
            return m_coGameCamera;
        }
    }

    // Lifes
    public int Lifes { get { return _lifes; } set { _lifes = value; } }

    // Game state
    protected eStageState stage_state = eStageState.Intro;
    private Vector3 m_vStageStartPosition;
    private bool bossDestroyed;

    private Wave[] m_tWaves;
    private Enemy[] m_tEnemies;
    private Human[] m_tHumans;
    private StarsGenerator[] m_tGenerators;

    private GameObject m_PixelMissionEnd;

    [Header("Porno Points")]
    public GameObject _SfxPornoPointsLost;
    public GameObject[] PornoPopups;

    [Header("Pixel FX")]
    public GameObject PixelGameOver;
    public GameObject PixelStageCompleted;

    [Header("Christmas")]
    public bool _IsChristmasStage;

    [Header("Debug")]
    public bool _EnableOverride;
    public string _StageNameOverride;
    public EGameDifficulty _DifficultyOverride;

    /// <summary>
    /// Christmas stages always load the fixed Christmas ship. Otherwise the path ends in
    /// SelectedShip + 1, so ship 0 loads PlayerShip1.
    /// </summary>
    protected virtual string PlayerShipPrefabName => (_IsChristmasStage ? "PlayerShips/PlayerShipChristmas" : "PlayerShips/PlayerShip" + (GameSettings.SelectedShip + 1));

    protected virtual void Awake()
    {
        singleton = this;
        // Subscribed here and not in OnEnable, so ghost creation still reacts after cleanup has
        // disabled this component.
        Player.EventPlayerDestroyed += EvPlayerDestroyed;

        // stats init
        m_tWaves = (Wave[])FindObjectsOfType(typeof(Wave));
        m_tEnemies = (Enemy[])FindObjectsOfType(typeof(Enemy));
        m_tHumans = (Human[])FindObjectsOfType(typeof(Human));
        m_tGenerators = (StarsGenerator[])FindObjectsOfType(typeof(StarsGenerator));

        string levelName = GameSettings.SelectedStageName;
        EGameDifficulty difficulty = GameSettings.SelectedDifficulty;

        // Log which stage is been loaded
        if (EventStageLoaded != null)
            EventStageLoaded(levelName, difficulty);


        // A static shot modifier shared across stages, so it is reset for each new stage.
        WaveLooper._FireRateLerp = 0; // reset shots modifier

        // Make sure we are running in exactly TargetFramerate fps
        if (QualityManager._Selected == null)
            Application.targetFrameRate = QualityManager.TargetFramerate;

        // Initialize player objects
        GameObject prefab = Resources.Load(PlayerShipPrefabName) as GameObject;
        // Setting transform.parent keeps the world position, which is why the prefab's local
        // position and rotation are copied onto the clone afterwards.
        GameObject clone = (GameObject)Instantiate(prefab);
        if ((bool)CoGameCamera)
        {
            clone.transform.parent = CoGameCamera._Pivot;
        }			
        else
        {
            clone.transform.parent = _GameCamera;
        }

		// Seeds the start position and stage distance from the camera before any StartingPosition
		// event arrives, so DistanceBonusScore has a distance from the first frame.
		EvStartPositionChanged (_GameCamera.position);

        if (Player.singleton != null)
        {
			// A controller id outside 0..MaxPlayers-1 falls back to 0.
			if(GameInput.ControllingPlayerId >= 0 && GameInput.ControllingPlayerId < GameInput.MaxPlayers)
				Player.singleton.RewiredPlayerID = GameInput.ControllingPlayerId;
			else
				Player.singleton.RewiredPlayerID = 0;

            // Wingmen are only added when SelectedStage is above 0.
            if (GameSettings.SelectedStage > 0)
            {
                // add wingmans
                CreateWingmans(Player.singleton, false);
            }
        }
        clone.transform.localPosition = prefab.transform.localPosition;
        clone.transform.localRotation = prefab.transform.localRotation;

        // In coop mode Lifes keeps its current value; solo play resets it to one ship.
        if (!GameSettings.CooperativeMode)
        {
            Lifes = 1;
        }
        // FRIEND HACK !!!!!!!!
        if (!_IntroStage && TSingleton<SkinsManager>.singleton.CanSpawnFriendPlayer)
        {
            CreateFriendPlayer();
        }

        // store hostile objects
        GameObject wave_go = GameObject.Find("Wave");
        if (wave_go)
        {
            Enemy[] enemies = wave_go.GetComponentsInChildren<Enemy>();
            _hostile_list = new List<Enemy>(enemies);
        }
        else
        {
            _hostile_list = new List<Enemy>();
        }
        GameObject terrain_go = GameObject.Find("Terrain");
        if (terrain_go)
        {
            // Terrain enemies are collected including inactive ones, so enemies that activate
            // later are tracked too.
            Enemy[] terrainEnemies = terrain_go.GetComponentsInChildren<Enemy>(true);
            foreach (Enemy e in terrainEnemies)
            {
                _hostile_list.Add(e);
            }
        }

        // store bonus objects
        _bonus_list = new List<Bonus>();



        // Bind events
        Player.EventStarCollected += EvCollectedStar;
        BonusLife.EventLifeCollected += EvCollectedLife;
        Enemy.onSpawnedEvent += OnEnemySpawned;
        Enemy.onKilledEvent += OnEnemyKilled;
        Player.EventHealthChanged += EvHealthChanged;
        Player.EventShipTookDamage += EvShipTookDamage;
        Player.EventSavedByBlacharz += EvSavedByBlacharz;
        Bonus.EventCreated += OnBonusSpawned;
        Bonus.EventDestroyed += OnBonusDestroyed;
        Human.EventShown += EvHumanShown;
        Human.EventHidden += EvHumanHidden;
        Human.EventDestroyed += EvHumanDestroyed;
        Human.EventLostInAction += EvHumanLostInAction;
        Human.EventCollected += EvHumanCollected;
        DialogConsolePauseMenu.EventQuitStage += EvQuitStage;
        DialogConsoleEquipShip.EventQuitGame += EvQuitStage;
        OutroSequence.EventOutroFinished += EvOutroCompleted;
        OutroSequence.EventOutroActivated += EvOutroActivated;
        StartingPosition.EventStartPositionChanged += EvStartPositionChanged;
        BonusFriendlyShip.EventFriendlyShip += EvFriendlyShipCollected;
        Enemy.EventEnemyChainLost += EvEnemyChainLost;
        GameInput.EventVirtualButtonPressed += GameInput_EventVirtualButtonPressed;

        // game news
        gameObject.AddComponent<GameNews>();
        // WarmUp compiles the collection's shader variants during load instead of on first use.
        if (sceneShaders != null)
        {
            sceneShaders.WarmUp();
        }
    }

    /// <summary>
    /// Removes every handler added in Awake, plus the avatar and game-over handlers that are added
    /// later; removing a handler that was never added does nothing. It also clears CooperativeMode,
    /// so the next stage starts solo unless a coop player joins again.
    /// </summary>
    protected virtual void OnDestroy()
    {
        Player.EventPlayerDestroyed -= EvPlayerDestroyed;

        // Score collection
        Player.EventStarCollected -= EvCollectedStar;
        BonusLife.EventLifeCollected -= EvCollectedLife;
        Enemy.onSpawnedEvent -= OnEnemySpawned;
        Enemy.onKilledEvent -= OnEnemyKilled;
        Player.EventHealthChanged -= EvHealthChanged;
        Player.EventShipTookDamage -= EvShipTookDamage;
        Player.EventSavedByBlacharz -= EvSavedByBlacharz;
        Bonus.EventCreated -= OnBonusSpawned;
        Bonus.EventDestroyed -= OnBonusDestroyed;
        Human.EventShown -= EvHumanShown;
        Human.EventHidden -= EvHumanHidden;
        Human.EventDestroyed -= EvHumanDestroyed;
        Human.EventLostInAction -= EvHumanLostInAction;
        Human.EventCollected -= EvHumanCollected;
        DialogConsolePauseMenu.EventQuitStage -= EvQuitStage;
        DialogConsoleEquipShip.EventQuitGame -= EvQuitStage;
        OutroSequence.EventOutroFinished -= EvOutroCompleted;
        OutroSequence.EventOutroActivated -= EvOutroActivated;
        StartingPosition.EventStartPositionChanged -= EvStartPositionChanged;
        BonusFriendlyShip.EventFriendlyShip -= EvFriendlyShipCollected;
        Enemy.EventEnemyChainLost -= EvEnemyChainLost;
        RadioAvatarManager.EventAvatarFinished -= EvAvatarFinished;
        DialogGameOver.EventEndShowing -= EvHideScene;
        GameInput.EventVirtualButtonPressed -= GameInput_EventVirtualButtonPressed;

        StopAllCoroutines();

        GameSettings.CooperativeMode = false;
    }

    /// <summary>
    /// Fire or Select from any controller tries to add a coop ship. CreateCoopPlayer returns false
    /// for an id a player already owns, so the main player's own presses have no effect.
    /// </summary>
    private void GameInput_EventVirtualButtonPressed(GameInput.EVirtualButton btn, int playerId)
    {
        //-------------------------
        // check coop
        if (m_bCanAddCoop && !_IntroStage)
        {
            // When the stage has already started, the coop ship is spawned directly into play.
            if (btn == GameInput.EVirtualButton.Fire || btn == GameInput.EVirtualButton.Select)
            {
                bool ingame = isStarted();
                CreateCoopPlayer(playerId, ingame);
            }
        }
    }

	/// <summary>
	/// Runs after Awake. Coop is allowed only outside tournament and intro stages. Setting Points
	/// to 0 raises EventPointsChanged, so listeners display zero.
	/// </summary>
	void Start()
    {
        if (_IsChristmasStage)
        {
            // enforce a christmas character and christmas ship
            TSingleton<TechniciansManager>.singleton.SelectTechnician(1, true);
            TSingleton<SkinsManager>.singleton.SelectSkin(1, true);
        }

        // enable or disable coop depending on stage
        m_bCanAddCoop = !GameSettings.IsSelectedTournamentStage && !_IntroStage;
        Points = 0;
        ExtraBossPoints = 0;

        Bullet.speedMultiplier = 0.75f;

        // health
        m_fMinimalShield01 = 1.0f;


        // Logs the stage name and difficulty as the screen name, but only when the analytics
        // instance exists.
        if (GoogleAnalyticsV4.instance != null)
        {
            GoogleAnalyticsV4.instance.LogScreen(GameSettings.SelectedStageName + " " + GameSettings.SelectedDifficulty);
            
        }

        m_nDistanceBonusScore = TSingleton<StageParams>.singleton.DistanceBonusScore;
    }

    public void OnApplicationPause(bool bPause)
    {
        if (bPause)
        {
            SaveGame.CurrentNumCollectedStars = SaveGame.CurrentNumCollectedStarsNotSafe; // When user exit the game manaully or not, update the original stars
        }
    }

    /// <summary>
    /// On tournament stages each counted spawn raises the unit total once the stage has started. On
    /// other stages the total comes from CalculateStatistics.
    /// </summary>
    void OnEnemySpawned(Enemy enemy)
    {
        _hostile_list.Add(enemy);

        // add to total units
        if (GameSettings.IsSelectedTournamentStage && isStarted() && !enemy.ignoreStats)
        {
            _Stats_UnitsTotal++;
        }
    }

    /// <summary>
    /// Kills of ignoreStats enemies still score points but do not count toward the destroyed total.
    /// </summary>
    void OnEnemyKilled(Enemy enemy)
    {
        int nScore = enemy.points;

        _hostile_list.Remove(enemy);
        if (!enemy.ignoreStats)
            _Stats_UnitsDestroyed++;

        AddPoints(nScore);

        // update stats
        if (EventNumDestroyedObjectsChanged != null)
            EventNumDestroyedObjectsChanged(_Stats_UnitsDestroyed, _Stats_UnitsTotal);

        // A bonus stage completes on its last counted kill. Example: with a total of 20, the 20th
        // kill calls GameCompleted with LevelEnderMinMaxDelay.y, unless the stage has already
        // ended.
        if (_BonusStage && _Stats_UnitsDestroyed >= _Stats_UnitsTotal && 
            stage_state != eStageState.GameCompleted && stage_state != eStageState.GameOver)
        {
            GameCompleted(LevelEnderMinMaxDelay.y);
        }
    }

    /// <summary>
    /// Keeps the minimum, so a later rise in health never raises it.
    /// </summary>
    private void EvHealthChanged(float fHealth01, Player player)
    {
        m_fMinimalShield01 = Mathf.Clamp01(Mathf.Min(m_fMinimalShield01, fHealth01));
    }

    /// <summary>
    /// The first unsaved hit sets the flag and unsubscribes this handler, so later hits are not
    /// handled here at all.
    /// </summary>
    private void EvShipTookDamage(Player player, bool savedByBlacharz = false)
    {
        if (!savedByBlacharz)
        {
            _Stats_ShipTookDamage = true;
            Player.EventShipTookDamage -= EvShipTookDamage;
        }
        else
            _Stats_SavedByBlacharz = true;

    }

    /// <summary>
    /// The flag only needs to be set once, so the handler unsubscribes after the first notice.
    /// </summary>
    private void EvSavedByBlacharz(Player player)
    {
        _Stats_SavedByBlacharz = true;
        Player.EventSavedByBlacharz -= EvSavedByBlacharz;
    }

    /// <summary>
    /// Turning off LevelEnder stops Update's camera-crossing check, which leaves the outro's own
    /// finish to decide completion.
    /// </summary>
    private void EvOutroActivated()
    {
        if (LevelEnder != null) //Some levels might not have a level_ender
        {
            LevelEnder.SetActive(false);
        }
    }

    /// <summary>
    /// Uses a zero delay; the Min in GameCompleted makes this override any longer delay already
    /// pending.
    /// </summary>
    private void EvOutroCompleted()
    {
        if (EventOutroCompleted != null)
            EventOutroCompleted();

        GameCompleted(0);
    }

    /// <summary>
    /// Losing an enemy chain resets the meter with a sound. ResetPornoPoints ignores the call
    /// outside Game state.
    /// </summary>
    private void EvEnemyChainLost(Enemy coEnemy)
    {
        ResetPornoPoints(true);
    }

    /// <summary>
    /// Returns a copy of the list. GetEnemyUnitsList below returns the live list, so a caller's
    /// changes affect the tracking.
    /// </summary>
    public Enemy[] GetEnemyUnits()
    {
        return _hostile_list.ToArray();
    }

    public List<Enemy> GetEnemyUnitsList()
    {
        return _hostile_list;
    }

    void OnBonusSpawned(Bonus bonus)
    {
        _bonus_list.Add(bonus);
    }

    /// <summary>
    /// Each removed bonus checks again whether a pending completion can be shortened.
    /// </summary>
    void OnBonusDestroyed(Bonus bonus)
    {
        _bonus_list.Remove(bonus);
        CheckStageEnd();
    }

    /// <summary>
    /// Only bonuses of the given type that are inside the camera frustum count; off-screen ones do
    /// not.
    /// </summary>
    public bool IsBonusOnScene(eBonusType type)
    {
        foreach (Bonus bonus in _bonus_list)
        {
            if (bonus.Type == type)
            {
                Vector3 pos = bonus.transform.position;
                bool on_screen = CoGameCamera.IsInsideFrustrum(pos, 0.0f);
                if (on_screen)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Duplicates are ignored, so repeated show events leave a single entry.
    /// </summary>
    private void EvHumanShown(Human coHuman)
    {
        if (!m_vHumansVisible.Contains(coHuman))
            m_vHumansVisible.Add(coHuman);
    }

    private void EvHumanHidden(Human coHuman)
    {
        if (m_vHumansVisible.Contains(coHuman))
            m_vHumansVisible.Remove(coHuman);

        // Hiding a human can also allow a pending completion to be shortened.
        CheckStageEnd();
    }

    private void EvHumanDestroyed(Human coHuman)
    {
        if (m_vHumansVisible.Contains(coHuman))
            m_vHumansVisible.Remove(coHuman);

        CheckStageEnd();
    }

    /// <summary>
    /// On tournament stages each counted rescue also raises the human total, because there the
    /// total is not computed in advance.
    /// </summary>
    private void EvHumanCollected(Human coHuman)
    {
        if (!coHuman.ignoreStats)
        {
            if (GameSettings.IsSelectedTournamentStage)
                _Stats_HumansTotal++;

            _Stats_HumanRescued++;
        }
    }

    private void EvHumanLostInAction(Human coHuman)
    {
        if (GameSettings.IsSelectedTournamentStage && !coHuman.ignoreStats)
        {
            _Stats_HumansTotal++;
        }
    }

    /// <summary>
    /// Acts only after completion has started. Once no bonuses and no visible humans remain, the
    /// wait is cut to LevelEnderMinMaxDelay.x, or kept if the remaining wait is already shorter.
    /// </summary>
    void CheckStageEnd()
    {
        if (stage_state == eStageState.GameCompleted && _bonus_list.Count == 0 && m_vHumansVisible.Count == 0)
        {
            GameCompleted(LevelEnderMinMaxDelay.x);
        }
    }

    /// <summary>
    /// These two handlers follow the enabled state. After FireCleanupStageEvent disables the
    /// component, deaths no longer change Lifes and the start button no longer starts the stage.
    /// </summary>
    void OnEnable()
    {
        Player.EventPlayerDestroyed += onPlayerDestroyed;
        DialogConsoleEquipShip.EventStartStagePressed += EvStartGame;
    }

    void OnDisable()
    {
        Player.EventPlayerDestroyed -= onPlayerDestroyed;
        DialogConsoleEquipShip.EventStartStagePressed -= EvStartGame;
    }

    void Update()
    {
        // The distance bonus is updated in every state whenever the feature is on, not only during
        // Game.
        if (m_nDistanceBonusScore > 0)
            UpdateDistanceBonus(DistanceBonusScore);

        if (stage_state == eStageState.Game)
        {
            _Stats_GameTime += Time.deltaTime;
            bool bBossIsDestroyed = false;
            // The boss check runs each frame until it first passes. After that, each frame checks
            // for the LevelEnder crossing instead.
            if (!bossDestroyed)
            {
                if (FinalBossLevelEnder != null)
                {
                    // only destroyed when all children are destroyed!
                    bool bFinalLvlEnderDestroyed = true;

                    foreach (Wave w in FinalBossLevelEnder)
                    {
                        if (w != null)
                        {
                            // Null entries are skipped, and an empty array leaves the flag true,
                            // so the boss counts as destroyed.
                            bFinalLvlEnderDestroyed &= w.isWaveDestroyed();
                        }
                    }

                    bBossIsDestroyed = bFinalLvlEnderDestroyed;
                }
                else
                {
                    // no boss at end of level !
                    bBossIsDestroyed = true;
                }
                if (bBossIsDestroyed)
                {
                    bossDestroyed = true;
                    if (EventBossDestroyed != null)
                        EventBossDestroyed();
                }
            }
            else if (LevelEnder != null && LevelEnder.activeInHierarchy)
            {
                // Completion starts once the camera's z reaches LevelEnder's z. It happens only
                // once, because this block stops running when the state leaves Game.
                if (CoGameCamera.Position.z >= LevelEnder.transform.position.z)
                {
                    GameCompleted(LevelEnderMinMaxDelay.y);
                }
            }
        }

        // Polls the active extra boss points every frame while one is set and broadcasts its
        // current value.
        if(m_ActiveExtraBossPoints != null)
        {
            if (EventExtraPointsUpdates != null)
            {
                EventExtraPointsUpdates(m_ActiveExtraBossPoints.GetCurrentScortExtraScore());
            }
        }
    }

    /// <summary>
    /// Adds the distance bonus to the score in steps of at least 100, or all at once when the full
    /// amount is reached. Example: with 1200 already added and 1250 earned, the offset is 50 and
    /// nothing happens. At 1300 the offset is 100, so the score rises by 100 and 1300 is recorded
    /// as added.
    /// </summary>
    void UpdateDistanceBonus(int nBonusScore)
    {
        int offset = Mathf.FloorToInt(nBonusScore - m_nCurrentDistanceBonusScore);
        if (offset >= 100 || nBonusScore >= m_nDistanceBonusScore)
        {
            nBonusScore = Mathf.Max(nBonusScore, m_nDistanceBonusScore);
            m_nPoints += offset;
            if (EventPointsChanged != null)
                EventPointsChanged(m_nPoints.Value, false);

            m_nCurrentDistanceBonusScore += offset;
        }
    }

    /// <summary>
    /// Adds points and raises EventPointsChanged with false, without raising EventAddPoints.
    /// </summary>
    public void UpdateTimePoints(int points)
    {
        m_nPoints += points;
        if (EventPointsChanged != null)
            EventPointsChanged(m_nPoints.Value, false);
    }

    void onPlayerDestroyed(Player player)
    {
        //player not destroyed event is avoided for friend player 
        if (player != Player.friendPlayer)
        {
            // An infinite timer keeps a running WaitForGameCompleted loop from finishing. That way
            // a death during the completion delay can still end in game over.
            m_fGameCompletedTimer = float.PositiveInfinity;
            StopCoroutine(WaitForGameCompleted());

            Lifes--;

            if (EventLivesChanged != null)
                EventLivesChanged(Lifes);

            if (Lifes == 0)
            {
                EvGameOver();
            }
        }
    }

    /// <summary>
    /// Disabling the component stops Update and, through OnDisable, detaches the death and
    /// start-stage handlers.
    /// </summary>
    void FireCleanupStageEvent()
    {
        if (EventCleanupStage != null)
            EventCleanupStage();

        System.GC.Collect();

        enabled = false;
    }

    void EvStartGame()
    {
        // Normal stages compute their totals and pick box bonuses here at the start, after
        // anything spawned during the intro. Tournament stages count their totals as they go.
        if (!GameSettings.IsSelectedTournamentStage)
        {
            CalculateStatistics();
            TSingleton<MissionsManager>.singleton.StartAllMissions();
        }

        _IntroStage = false;

        System.GC.Collect();

        stage_state = eStageState.Game;

        // remember trophies shown or not
        PlayerPrefsWrapper.SetInt("ShowTrophy", 0);
        GameInput.AllControllersEnabled = true;

        // Opens a four-second window for a second player to join after the start; DelayCoopDisable
        // counts it down.
        m_fDisableCoopTimer = 4f;
        StartCoroutine(DelayCoopDisable());

        LaunchStartGameEvent();
    }

    /// <summary>
    /// Quitting goes straight to the GameOver state and cleanup. No statistics are sent and no end
    /// effect is shown.
    /// </summary>
    void EvQuitStage()
    {
        GameInput.AllControllersEnabled = true;

        stage_state = eStageState.GameOver;

        if (EventQuitGame != null)
            EventQuitGame();

        FireCleanupStageEvent();
    }

    /// <summary>
    /// Runs once when the game-over or completion dialog finishes showing. The end effect is
    /// detached from the camera before the cameras are switched off, and then the stage cleans up.
    /// </summary>
    void EvHideScene()
    {
        DialogGameOver.EventEndShowing -= EvHideScene;
        
        if (m_PixelMissionEnd)
            m_PixelMissionEnd.transform.parent = null;

        CoGameCamera.EnableCameras(false, true, false);

        FireCleanupStageEvent();
    }


    /// <summary>
    /// Order matters here: ResetPornoPoints must run while the state is still Game, because it
    /// returns early in any other state.
    /// </summary>
    public virtual void EvGameOver()
    {
        SaveGame.CurrentNumCollectedStars = SaveGame.CurrentNumCollectedStarsNotSafe; // When user exit the game manaully or not, update the original stars

        ResetPornoPoints(false);

        // send results
        m_fMinimalShield01 = 0;
        SendStatisticsToHeroku(false);

        LaunchGameOverEvent();

        FireGameOver();

        stage_state = eStageState.GameOver;

        // advance game stat
        GameStatistics.StagesFailed++;

        // Removing the handler before adding it keeps exactly one registration, even if game over
        // and completion both subscribe.
        DialogGameOver.EventEndShowing -= EvHideScene;
        DialogGameOver.EventEndShowing += EvHideScene;
    }

    void EvEndAnimFlyIntoStage()
    {
        stage_state = eStageState.Game;
    }

    
    float m_fGameCompletedTimer = float.PositiveInfinity;
    float m_fDisableCoopTimer = float.PositiveInfinity;

    /// <summary>
    /// Keeps the shortest delay requested. Only the first call switches the state, raises the event
    /// and starts the coroutine. Example: a call with 5, then one second later CheckStageEnd asks
    /// for 2, so 2 seconds remain instead of 4.
    /// </summary>
    void GameCompleted(float fDelay)
    {
        m_fGameCompletedTimer = Mathf.Min(m_fGameCompletedTimer, fDelay);
        if (stage_state != eStageState.GameCompleted)
        {
            stage_state = eStageState.GameCompleted;

            if (EventDelayedGameCompletedStarted != null)
                EventDelayedGameCompletedStarted();

            StartCoroutine(WaitForGameCompleted());
        }
    }

    /// <summary>
    /// Counts down once per frame by deltaTime. If a radio avatar is still showing when the timer
    /// ends, the finish is handed to EvAvatarFinished.
    /// </summary>
    IEnumerator WaitForGameCompleted()
    {
        while (m_fGameCompletedTimer > 0f)
        {
            m_fGameCompletedTimer -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        if (RadioAvatarManager.singleton.IsShowing)
        {
            RadioAvatarManager.EventAvatarFinished -= EvAvatarFinished;
            RadioAvatarManager.EventAvatarFinished += EvAvatarFinished;
        }
        else
        {
            FireDelayedGameCompleted();
        }
    }

    /// <summary>
    /// Completion is only fired from here while Lifes &gt; 0, after a half-second wait for the
    /// avatar to fade.
    /// </summary>
    void EvAvatarFinished()
    {
        RadioAvatarManager.EventAvatarFinished -= EvAvatarFinished;

        if (Lifes > 0)
        {
            // wait half seconds for avatar fade out
            StartCoroutine(WaitForAvatarHidden(0.5f));
        }
    }

    /// <summary>
    /// Example: start z 100 and LevelEnder z 1100 give a distance of 1000. Without a LevelEnder the
    /// very large distance keeps the earned distance bonus near zero until the final payout.
    /// </summary>
    void EvStartPositionChanged(Vector3 vPosition)
    {
        m_vStageStartPosition = vPosition;
        if (LevelEnder != null)
        {
            m_fStageDistance = LevelEnder.transform.position.z - m_vStageStartPosition.z;
        }
        else
        {
            m_fStageDistance = 50000000f;
        }
    }

    IEnumerator WaitForAvatarHidden(float fDelay)
    {
        while (fDelay > 0f)
        {
            fDelay -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        FireDelayedGameCompleted();
    }

    /// <summary>
    /// Pays out the rest of the distance bonus first. Passing the full amount makes
    /// UpdateDistanceBonus add whatever remains; for example, a full bonus of 5000 with 4300
    /// already added gives +700.
    /// </summary>
    void FireDelayedGameCompleted()
    {
        if (m_nDistanceBonusScore > 0)
            UpdateDistanceBonus(m_nDistanceBonusScore);

        EvGameCompleted();

        DialogGameOver.EventEndShowing -= EvHideScene;
        DialogGameOver.EventEndShowing += EvHideScene;
    }

    /// <summary>
    /// Progress is saved under keys made of the stage-type prefix, the stage number and the
    /// suffixes "Status", "HardCompleted" or "InsaneCompleted".
    /// </summary>
    void EvGameCompleted()
    {
        SaveGame.CurrentNumCollectedStars = SaveGame.CurrentNumCollectedStarsNotSafe; // When user exit the game manaully or not, update the original stars

        { // save status
            int nSelectedStage = GameSettings.SelectedStage;
            string strPrefix = GameSettings.GetStageStatusPrefix(GameSettings.SelectedStageType);

            // The completed status is written only for normal stages, while the difficulty flags
            // below are written for any stage type.
            if (GameSettings.IsSelectedNormalStage)
                PlayerPrefsWrapper.SetInt(strPrefix + nSelectedStage + "Status", (int)EGameProgress.COMPLETED);


            if (GameSettings.SelectedDifficulty == EGameDifficulty.Hard)
                PlayerPrefsWrapper.SetInt(strPrefix + nSelectedStage + "HardCompleted", 1);
            else if (GameSettings.SelectedDifficulty == EGameDifficulty.Insane)
                PlayerPrefsWrapper.SetInt(strPrefix + nSelectedStage + "InsaneCompleted", 1);
        }
        // send results
        SendStatisticsToHeroku(true);


        if (EventStageCompleted != null)
            EventStageCompleted();

        FireStageCompleted();

        WrecksManager.singleton.onLevelCompleted();

        // add stage completed to stat
        GameStatistics.StagesCompleted++;
    }

    /// <summary>
    /// The Points setter raises EventPointsChanged with true, and then EventAddPoints carries the
    /// amount that was added.
    /// </summary>
    public void AddPoints(int new_points)
    {
        Points += new_points;

        if (EventAddPoints != null)
            EventAddPoints(new_points);
    }

    /// <summary>
    /// On bonus stages the effect is attached to the camera pivot and takes the camera's rotation;
    /// otherwise it is attached to the camera transform. A zero local position centres it on its
    /// parent. The clone is stored so EvHideScene can detach it.
    /// </summary>
    void FireStageCompleted()
    {
        GameObject clone = (GameObject)Instantiate(PixelStageCompleted);
        Transform tr = clone.transform;

        //Hack to follow the camera
        if (singleton._BonusStage)
        {
            tr.parent = CoGameCamera._Pivot;
            tr.rotation = CoGameCamera.Rotation;
        }
        else
        {
            tr.parent = CoGameCamera.transform;
        }
        tr.localPosition = Vector3.zero;

        m_PixelMissionEnd = clone;
    }

    /// <summary>
    /// Uses the same attachment as FireStageCompleted. Nothing is spawned when PixelGameOver is not
    /// set.
    /// </summary>
    void FireGameOver()
    {
        if (PixelGameOver)
        {
            GameObject clone = (GameObject)Instantiate(PixelGameOver);
            Transform tr = clone.transform;

            //Hack to follow the camera
            if (singleton._BonusStage)
            {
                tr.parent = CoGameCamera._Pivot;
                tr.rotation = CoGameCamera.Rotation;
            }
            else
            {
                tr.parent = CoGameCamera.transform;
            }
            tr.localPosition = Vector3.zero;

            m_PixelMissionEnd = clone;
        }
    }

    /// <summary>
    /// id is the popup index, one below the meter level that UsePornoPoints claims.
    /// </summary>
    void FirePornoPopup(int id)
    {
        GameObject clone = (GameObject)Instantiate(PornoPopups[id]);
        Transform tr = clone.transform;

        //Hack to follow the camera
        if (singleton._BonusStage)
        {
            tr.parent = CoGameCamera._Pivot;
            tr.rotation = CoGameCamera.Rotation;
        }
        else
        {
            tr.parent = CoGameCamera.transform;
        }
        tr.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Holds reached level numbers, oldest first, until UsePornoPoints claims them. A reset clears
    /// it.
    /// </summary>
    private Queue porno_popup_queue = new Queue();

    /// <summary>
    /// Adds one point at a time so no threshold is skipped, and each exact hit of a threshold from
    /// 10 to 1000 queues the next level. Example: adding 5 to 8 passes 10 and queues level 1. The
    /// event is raised after every single point, and while level 0 is current its clamped value
    /// stays at 10.
    /// </summary>
    public virtual void AddPornoPoints(int new_points)
    {
        for (; new_points > 0; new_points--)
        {
            PornoPoints++;

            switch (PornoPoints)
            {
                case 10:
                    porno_popup_queue.Enqueue(1);
                    break;
                case 30:
                    porno_popup_queue.Enqueue(2);
                    break;
                case 60:
                    porno_popup_queue.Enqueue(3);
                    break;
                case 100:
                    porno_popup_queue.Enqueue(4);
                    break;
                case 150:
                    porno_popup_queue.Enqueue(5);
                    break;
                case 210:
                    porno_popup_queue.Enqueue(6);
                    break;
                case 270:
                    porno_popup_queue.Enqueue(7);
                    break;
                case 340:
                    porno_popup_queue.Enqueue(8);
                    break;
                case 440:
                    porno_popup_queue.Enqueue(9);
                    break;
                case 1000:
                    porno_popup_queue.Enqueue(10);
                    break;
            }

            // Callback to indicate app that points are changed
            if (EventPornoPointsChanged != null)
                EventPornoPointsChanged(PornoPointsRangeMin, Mathf.Clamp(PornoPoints, PornoPointsRangeMin, PornoPointsRangeMax), PornoPointsRangeMax, porno_points_level);
        }
    }

    /// <summary>
    /// Claims one queued level per call and does nothing on an empty queue. The level becomes
    /// current, its fixed bonus goes to Points and CollectedPornoPoints, and popup level−1 is
    /// shown. Example: claiming level 3 adds 1000 and shows PornoPopups[2].
    /// </summary>
    public void UsePornoPoints()
    {
        if (porno_popup_queue.Count <= 0) return;

        porno_points_level = (int)porno_popup_queue.Dequeue();

        int points = 0;

        switch (porno_points_level)
        {
            case 1:
                points = 100;
                FirePornoPopup(0);
                break;
            case 2:
                points = 500;
                FirePornoPopup(1);
                break;
            case 3:
                points = 1000;
                FirePornoPopup(2);
                break;
            case 4:
                points = 2000;
                FirePornoPopup(3);
                break;
            case 5:
                points = 5000;
                FirePornoPopup(4);
                break;
            case 6:
                points = 10000;
                FirePornoPopup(5);
                break;
            case 7:
                points = 20000;
                FirePornoPopup(6);
                break;
            case 8:
                points = 40000;
                FirePornoPopup(7);
                break;
            case 9:
                points = 80000;
                FirePornoPopup(8);
                break;
            case 10:
                points = 160000;
                FirePornoPopup(9);
                break;
        }

        Points += points;
        CollectedPornoPoints += points;

        // Callback to indicate app that points are changed
        if (EventPornoPointsChanged != null)
            EventPornoPointsChanged(PornoPointsRangeMin, PornoPoints, PornoPointsRangeMax, porno_points_level);
    }

    /// <summary>
    /// Ignored outside Game state, which is why the call order in EvGameOver matters.
    /// </summary>
    public virtual void ResetPornoPoints(bool bPlaySfx = false)
    {
        // don't reset if we are not playing!
        if (this.stage_state != eStageState.Game)
            return;

        // The loss sound plays only when a level had been claimed, SelectedStage is above 0 and
        // the sound manager exists.
        if (bPlaySfx && porno_points_level > 0 && GameSettings.SelectedStage > 0 && stage_state == eStageState.Game && TSingleton<SfxManager>.IsSingletonCreated)
            TSingleton<SfxManager>.singleton.Play(_SfxPornoPointsLost);

        PornoPoints = 0;
        porno_points_level = 0;

        // Callback to indicate app that points are changed
        if (EventPornoPointsChanged != null)
            EventPornoPointsChanged(PornoPointsRangeMin, PornoPoints, PornoPointsRangeMax, porno_points_level);

        // for cards
        if (EventResetPornoPoints != null)
            EventResetPornoPoints();


        // Clearing the queue discards levels that were reached but not yet claimed.
        porno_popup_queue.Clear();
    }

    /// <summary>
    /// Game and GameCompleted both count as started, so tournament spawn counting and in-game coop
    /// spawning go on during the completion delay.
    /// </summary>
    public bool isStarted()
    {
        return (stage_state == eStageState.Game || stage_state == eStageState.GameCompleted);
    }

    public bool isGameCompleted()
    {
        return (stage_state == eStageState.GameCompleted);
    }

    public bool isGameOver()
    {
        return (stage_state == eStageState.GameOver);
    }

    void CalculateStatistics()
    {
        // The pool holds the enemies from the Awake snapshot that still exist, the live hostile
        // list and _HiddenEnemies, each enemy only once.
        List<Enemy> hiddenEnemies = new List<Enemy>(m_tEnemies);

        // remove enemies marked to be destroyed
        hiddenEnemies.RemoveAll(x => x == null);

        for (int i = 0; i < _hostile_list.Count; ++i)
        {
            Enemy enem = _hostile_list[i];
            if (enem != null && !hiddenEnemies.Contains(enem))
                hiddenEnemies.Add(enem);
        }

        // add hidden units
        if (_HiddenEnemies != null)
        {
            for (int i = 0; i < _HiddenEnemies.Length; i++)
            {
                Enemy enem = _HiddenEnemies[i];
                if (enem != null && !hiddenEnemies.Contains(enem))
                    hiddenEnemies.Add(enem);
            }
        }


        _Stats_HumansTotal = 0;
        _Stats_UnitsTotal = 0;
        _Stats_StarsTotal = 0;
        _Stats_WavesTotal = 0;

        for (int i = 0; i != m_tHumans.Length; i++)
        {
            // Humans marked ignoreStats are left out of the total.
            _Stats_HumansTotal += m_tHumans[i].ignoreStats ? 0 : 1;
        }

        for (int i = 0; i != m_tWaves.Length; i++)
        {
            // Each wave adds EnemiesNumber copies of its prefab. Example: a wave of 4 whose prefab
            // has 3 stars adds 12. If that prefab is a boss with 10 health stars and children
            // worth 5, each copy adds 15 more, so 60 in all.
            int waveEnemies = m_tWaves[i].EnemiesNumber;
            Enemy enemy = m_tWaves[i].EnemyPrefab.GetComponent<Enemy>();
            if (!enemy.ignoreStats)
                _Stats_UnitsTotal += waveEnemies;
            _Stats_StarsTotal += waveEnemies * enemy.GetStartNo();
            Boss boss = enemy.GetComponent<Boss>();
            int bossStars = 0;
            if (boss)
            {
                // get stars from this boss
                bossStars += boss.GetHealthStartNo();

                // look into children
                Enemy[] bossEnemies = boss.gameObject.GetComponentsInChildren<Enemy>(true);
                for (int j = 0; j != bossEnemies.Length; j++)
                {
                    // skip the root (which is the Boss itself, also an Enemy)
                    if (bossEnemies[j] != enemy)
                    {
                        bossStars += bossEnemies[j].GetStartNo();
                        Boss bossChild = bossEnemies[j].GetComponent<Boss>();
                        if (bossChild)
                        {
                            bossStars += bossChild.GetHealthStartNo();
                        }
                    }
                }
            }
            _Stats_StarsTotal += waveEnemies * bossStars;

        }

        int boxIndex = -1;
        int wingmenIndex = -1;
        int chestIndex = -1;
        int ufoETIndex = -1;
        List<int> possibleIndices = new List<int>();
        List<int> golden_chest_possible_indices = new List<int>();
        List<int> card_possible_indices = new List<int>();

        // Records candidate boxes for each bonus kind. boxIndex ends up as the last box in the
        // pool, and that box receives the assigned-bonus flag.
        for (int i = 0; i != hiddenEnemies.Count; i++)
        {
            if (hiddenEnemies[i] != null)
            {
                Enemy enemy = hiddenEnemies[i].GetComponent<Enemy>();
                if (enemy.GetType() == typeof(EnemyBox))
                {
                    EnemyBox box = (EnemyBox)enemy;
                    if (box._UseFriends)
                    {
                        possibleIndices.Add(i);
                    }
                    if (box._GoldenChestFx != null)
                    {
                        golden_chest_possible_indices.Add(i);
                    }

                    if (box._UseCards)
                    {
                        card_possible_indices.Add(i);
                    }
                    // add more indices here per box lists
                    boxIndex = i;
                }
            }
        }

        // First get the index of the golden chest
        if (golden_chest_possible_indices.Count > 0 && TSingleton<TechniciansManager>.singleton.IsInitialized && TSingleton<TechniciansManager>.singleton.SelectedTechnician.SpawnGoldenChest)
        {
            int iIndex = 0;
            // When SelectedStage is 5, the candidate with the lowest z is chosen; on other stages
            // the pick is random.
            if (GameSettings.SelectedStage != 5)
            {
                iIndex = UnityEngine.Random.Range(0, golden_chest_possible_indices.Count - 1);
            }
            else
            {
                // In this stage, pick the golden chest box with the lowest z position
                float min_pz = hiddenEnemies[golden_chest_possible_indices[0]].transform.position.z;
                float pz = min_pz;
                for (int i = 1; i < golden_chest_possible_indices.Count; i++)
                {
                    pz = hiddenEnemies[golden_chest_possible_indices[i]].transform.position.z;
                    if (min_pz > pz)
                    {
                        iIndex = i;
                        min_pz = pz;
                    }
                }
            }

            chestIndex = golden_chest_possible_indices[iIndex];
            // Make sure this box is not the same as any other
            golden_chest_possible_indices.RemoveAt(iIndex);
            possibleIndices.Remove(chestIndex);
        }

        // The box holding the assigned bonus cannot also get the wingman. If no wingman is picked,
        // the per-stage count of games without a wingman spawn goes up by one.
        if (TSingleton<SkinsManager>.singleton._WingmenEnabled && !_IsChristmasStage)
        {
            possibleIndices.Remove(boxIndex);

            if (possibleIndices.Count > 0 && UnityEngine.Random.value < TSingleton<SkinsManager>.singleton.WingmanProbability(GameSettings.SelectedStage))
            {
                int index = UnityEngine.Random.Range(0, possibleIndices.Count - 1);
                wingmenIndex = possibleIndices[index];
            }
            else
            {
                TSingleton<SkinsManager>.singleton.SetGamesWithoutWingmanSpawn(GameSettings.SelectedStage,
                                TSingleton<SkinsManager>.singleton.GamesWithoutWingmanSpawn(GameSettings.SelectedStage) + 1);
            }
        }

        // Every box gets flags matching the chosen indices, and every pooled enemy is added to the
        // unit and star totals.
        for (int i = 0; i != hiddenEnemies.Count; i++)
        {
            bool boxIndAssigned = false;
            Enemy enemy = hiddenEnemies[i].GetComponent<Enemy>();
            if (enemy.GetType() == typeof(EnemyBox))
            {
                EnemyBox box = (EnemyBox)enemy;
                bool chestInd = ((i == chestIndex));
                bool wingmenInd = ((i == wingmenIndex));
                bool ufoETInd = ((i == ufoETIndex));
                boxIndAssigned = ((i == boxIndex));
                box.RandomizeBonus(boxIndAssigned, wingmenInd, chestInd, ufoETInd);
            }
            if (!enemy.ignoreStats)
                _Stats_UnitsTotal++;
            _Stats_StarsTotal += enemy.GetStartNo();
        }

        // Star generators add their stars, and the wave total is the number of waves found in
        // Awake.
        for (int i = 0; i != m_tGenerators.Length; i++)
        {
            _Stats_StarsTotal += m_tGenerators[i].GetStartNo();
        }

        _Stats_WavesTotal = m_tWaves.Length;
    }

    /// <summary>
    /// Adds stars to the total that the snapshot-based count does not include.
    /// </summary>
    public void AddExtraStageStars(int num)
    {
        _Stats_StarsTotal += num;
    }

    protected void LaunchStartGameEvent()
    {
        if (EventStartGame != null)
            EventStartGame();
    }

    /// <summary>
    /// Re-enables all controllers before raising game over, which undoes any lock set by
    /// DelayCoopDisable.
    /// </summary>
    protected void LaunchGameOverEvent()
    {
        GameInput.AllControllersEnabled = true;

        if (EventGameOver != null)
            EventGameOver();
    }

    /// <summary>
    /// A ghost is created only with the ghost card, in coop mode, for the first or second player,
    /// and while either ship's IsDestroyed is still false.
    /// </summary>
    void EvPlayerDestroyed(Player coPlayer)
    {
        // Check if we need to create ghosts of Player(s)
        if (TSingleton<CardsManager>.singleton.HasGhost)
        {
            if (GameSettings.CooperativeMode)
            {
                bool bCreateGhost = false;
                if (coPlayer == Player.singleton || coPlayer == Player.secondPlayer)
                {
                    if (!Player.singleton.IsDestroyed || !Player.secondPlayer.IsDestroyed)
                        bCreateGhost = true;
                }

                if(bCreateGhost)
                    CreateGhost(coPlayer);
            }
        }
    }

    /// <summary>
    /// A Star pickup counts 1 and a Star2x pickup counts 5. With the more-stars card active, points
    /// are halved by integer division, so 15 becomes 7.
    /// </summary>
    void EvCollectedStar(BonusStar coStar, int nEarnedStars, int nTotalStars)
    {
        if (coStar.Type == eBonusType.Star)
        {
            _Stats_StarsCollected++;
        }
        else if (coStar.Type == eBonusType.Star2x)
        {
            _Stats_StarsCollected += 5;
        }

        _Stats_StarsEarned += nEarnedStars;

        if (!TSingleton<CardsManager>.singleton.IsMoreStarsFromEnemiesActive)
        {
            AddPoints(coStar.Points);
        }
        else
        {
            AddPoints(coStar.Points / 2);
        }
    }

    void EvCollectedLife(BonusLife coBonus)
    {
        // Lives from a life bonus add straight to the ship count that decides game over.
        Lifes += coBonus.Lifes;
    }

    /// <summary>
    /// Each statistic is added only when it is positive, and the stars-collected value under "SC"
    /// is doubled while the star doubler is active. Medals are summed over every normal stage up to
    /// EStage.COUNT. "FP" is always sent. Nothing is sent without HerokuStatistics.singleton.
    /// </summary>
    void SendStatisticsToHeroku(bool levelComplete)
    {
        Hashtable statistics = new Hashtable();
        Hashtable flags = new Hashtable();

        if (_Stats_StarsCollected > 0)
        {
            int _val = Mathf.RoundToInt(
                _Stats_StarsCollected *
                (TSingleton<CardsManager>.singleton.IsStarDoublerActive ? 2 : 1));
            statistics.Add("SC", _val.ToString());
        }
        if (_Stats_HumanRescued > 0)
            statistics.Add("HR", _Stats_HumanRescued.ToString());
        if (_Stats_UnitsDestroyed > 0)
            statistics.Add("UD", _Stats_UnitsDestroyed.ToString());
        if (_Stats_GameTime > 0.0f)
            statistics.Add("GT", Mathf.RoundToInt(_Stats_GameTime).ToString());

        int medals = 0;
        for (int i = 0; i != (int)EStage.COUNT; i++)
            medals += MissionsManager.GetStageMedals(i, GameSettings.EStageType.NORMAL);
        if (medals > 0)
            flags.Add("SM", medals.ToString());

        flags.Add("FP", SaveGame.Firepower.ToString());

        if (HerokuStatistics.singleton != null)
            HerokuStatistics.singleton.SendStats(statistics, flags);
    }

    /// <summary>
    /// Only endless stages raise the lap event.
    /// </summary>
    public void EndlessLoop()
    {
        if (_Endless && EventEndlessLap != null)
            EventEndlessLap();
    }

    #region Wingmans

    /// <summary>
    /// Christmas stages get no wingmen. Each wingman card adds one wingman, at mirrored offsets of
    /// ±0.38 on x and −0.23 on z. bCoop picks the Coop prefab variant, though the calls in this
    /// class pass false.
    /// </summary>
    private void CreateWingmans(Player coPlayer, bool bCoop = false)
    {
        if (_IsChristmasStage)
            return;
        
        string strPrefabPath = "PlayerShips/PlayerWingman";
        if (bCoop)
            strPrefabPath += "Coop";

        if ((bool)coPlayer && TSingleton<CardsManager>.IsSingletonCreated)
        {
            if (TSingleton<CardsManager>.singleton.HasLeftWingman)
                CreateWingman(new Vector3(-0.38f, 0.0f, -0.23f), coPlayer, strPrefabPath + "_L");

            if (TSingleton<CardsManager>.singleton.HasRightWingman)
                CreateWingman(new Vector3(0.38f, 0.0f, -0.23f), coPlayer, strPrefabPath + "_R");
        }
    }

    /// <summary>
    /// The new wingman is not parented here; its placement comes from Init, which receives the
    /// offset and the owning player.
    /// </summary>
    private void CreateWingman(Vector3 vOffset, Player coPlayer, string strPrefabName)
    {
        GameObject prefab = Resources.Load(strPrefabName) as GameObject;
        GameObject wingmanClone = (GameObject)Instantiate(prefab);

        PlayerWingman wingman = wingmanClone.GetComponent<PlayerWingman>();
        wingman.Init(vOffset, coPlayer);


    }

    #endregion

    #region GHOSTS

    /// <summary>
    /// The ghost is initialized with the player that was just destroyed.
    /// </summary>
    private void CreateGhost(Player coPlayer)
    {
        GameObject prefab = Resources.Load("PlayerShips/PlayerShipGhost") as GameObject;
        GameObject wingmanClone = (GameObject)Instantiate(prefab);

        PlayerGhost ghost = wingmanClone.GetComponent<PlayerGhost>();
        ghost.Init(coPlayer);
    }
    #endregion

    #region COOP

    [ContextMenu("COOP!")]
    public void CreateCoopPlayerDebug()
    {
        CreateCoopPlayer(1);    // If created in play mode, the main player is occupying Id = 0
    }

    /// <summary>
    /// Rejects the request when joining is closed, on the intro stage, for an id outside 0..4, or
    /// for an id a player already owns. The ship is placed 1.2 units left of the prefab's local
    /// position under the camera pivot.
    /// </summary>
    public bool CreateCoopPlayer(int Id, bool inGame = false)
    {
        //check if we can create coop
        if (!m_bCanAddCoop || _IntroStage || Id < 0 || Id > 4)
            return false;
        foreach (Player player in Player._Players)
        {
            if (player.RewiredPlayerID == Id)
                return false;
        }

        // Default is on -X
        Vector3 vOffset = Vector3.right * -1.2f;

        // Make sure coop skin is valid
        TSingleton<SkinsManager>.singleton.CheckCoopSkin();

        // load prefab
        GameObject prefab = Resources.Load("PlayerShips/PlayerShipCoop") as GameObject;
        GameObject clone = (GameObject)Instantiate(prefab);

        // attach to root
        if (CoGameCamera)
        {
            clone.transform.parent = CoGameCamera._Pivot;
        }
        else
        {
            clone.transform.parent = _GameCamera;
        }
        clone.transform.localPosition = prefab.transform.localPosition + vOffset;
        clone.transform.localRotation = prefab.transform.localRotation;

        // initialize and store
        Player coPlayer = clone.GetComponent<Player>();
        coPlayer.SetSkin(TSingleton<SkinsManager>.singleton.SelectedSkinCoop);
        coPlayer.EnablePrimaryWeapons(false, false);
        // PlayerID takes Lifes before the increment below, so with one solo ship the coop ship
        // gets PlayerID 1.
        coPlayer.PlayerID = Lifes;
        coPlayer.RewiredPlayerID = Id;
        coPlayer.FlyingIntoOffsetX = vOffset.x;

        // initialize wingmans
        CreateWingmans(coPlayer, false);

        // add life
        Lifes++;

        //Start directly in game
        if (inGame)
        {
            coPlayer.DoStartGame();
            coPlayer.FlyingState = Player.EState.FLYING_INTO;
        }

        // remove ability to start
        m_bCanAddCoop = false;

        FireDelayedDisableCoop();

        // Coop sfx
        TSingleton<SfxManager>.singleton.Play(TSingleton<SfxManager>.singleton._SfxCoopSpawned);
        GameSettings.CooperativeMode = true;
        return true;
    }

    #endregion

    #region FRIEND_SYSTEM

    /// <summary>
    /// Creates the friend ship only once, 20 units to the right of its prefab position under the
    /// camera pivot, and stores it in Player.friendPlayer.
    /// </summary>
    private void CreateFriendPlayer()
    {
        if (!TSingleton<SkinsManager>.singleton.CanSpawnFriendPlayer)
            return;

        if (Player.friendPlayer == null)
        {
            // load friend in camera
            Vector3 vOffset = Vector3.right * 20;
            GameObject prefab = Resources.Load("PlayerShips/PlayerShipFriend") as GameObject;
            GameObject clone = (GameObject)Instantiate(prefab);

            // attach to root
            if (CoGameCamera)
            {
                clone.transform.parent = CoGameCamera._Pivot;
            }
            else
            {
                clone.transform.parent = _GameCamera;
            }
            clone.transform.localPosition = prefab.transform.localPosition + vOffset;
            clone.transform.localRotation = prefab.transform.localRotation;

            Player.friendPlayer = clone.GetComponent<PlayerFriend>();
        }
    }

    /// <summary>
    /// Creates the friend ship if needed, then applies the skin, activates it, resets it, enables
    /// its weapons and sets it to FLYING.
    /// </summary>
    public void SpawnFriendPlayer(int skinID)
    {
        if (!TSingleton<SkinsManager>.singleton.CanSpawnFriendPlayer)
            return;

        if (Player.friendPlayer == null)
            CreateFriendPlayer();

        Player.friendPlayer.SetSkin(skinID);
        Player.friendPlayer.gameObject.SetActive(true);

        Player.friendPlayer.ResetShip();
        Player.friendPlayer.EnableWeapons();
        Player.friendPlayer.FlyingState = Player.EState.FLYING;
    }

    private void EvFriendlyShipCollected(BonusFriendlyShip bfr)
    {
        SpawnFriendPlayer(bfr.SkinId);
    }
    #endregion

    #region Debug
    /// <summary>
    /// Loads the warmer named by StageParams and places it at the prefab's offset from the main
    /// camera. Parenting it to the camera makes it follow. Nothing happens when the prefab or the
    /// camera is absent.
    /// </summary>
    private void PrepareShaderWarmer()
    {
        string prefabName = "ShaderWarmers/" + TSingleton<StageParams>.singleton.StageShaderWarmerName;
        GameObject prefab = Resources.Load<GameObject>(prefabName);

        if (prefab != null)
        {
            if (CoGameCamera != null && CoGameCamera.MainCameraTransform)
            {
                Transform camTr = CoGameCamera.MainCameraTransform;

                Vector3 vOffset = prefab.GetComponent<ShaderWarmer>().positionOffset;
                Vector3 vPosition = camTr.position + vOffset;
                GameObject clone = Instantiate(prefab, vPosition, camTr.rotation);
                clone.transform.parent = camTr;
                clone.transform.localPosition = vOffset;
            }
        }
    }

    #endregion

    /// <summary>
    /// Set by SetActiveExtraBossPoints; Update polls it while it is non-null.
    /// </summary>
    private ExtraBossPoints m_ActiveExtraBossPoints = null;

    public static Action<int> EventExtraPointsUpdates = null;

    /// <summary>
    /// Passing null stops the per-frame broadcast.
    /// </summary>
    public void SetActiveExtraBossPoints(ExtraBossPoints extra_points)
    {
        m_ActiveExtraBossPoints = extra_points;
    }

    void FireDelayedDisableCoop()
    {
        if (EventDisableCoop != null)
            EventDisableCoop();
    }

    public static event System.Action EventDisableCoop;

    /// <summary>
    /// When the four seconds set in EvStartGame run out, joining closes. If no coop ship joined
    /// (Lifes below 2), all controllers are disabled.
    /// </summary>
    IEnumerator DelayCoopDisable()
    {
        while (m_fDisableCoopTimer > 0f)
        {
            m_fDisableCoopTimer -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        // remove ability to start
        m_bCanAddCoop = false;


        if (Lifes < 2)
        {
            GameInput.AllControllersEnabled = false;
        }

        FireDelayedDisableCoop();
    }

    /// <summary>
    /// EvStartGame and EvEndAnimFlyIntoStage move from Intro to Game. GameCompleted and GameOver
    /// are set by the completion, game-over and quit paths, and Update advances the stage only in
    /// Game.
    /// </summary>
    public enum eStageState
    {
        Intro,
        Game,
        Pause,
        GameOver,
        GameCompleted
    }
}
