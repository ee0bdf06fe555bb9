/*
 * Keeps a count of ready planes in a hangar and refills it over time. Elapsed production seconds
 * build up in m_fTimePassed: through Update while the component is enabled, through realtime
 * deltas while it is disabled, and through the wall-clock gap across pause or quit, which is saved
 * in PlayerPrefs. UpdateNumPlanesInHangar turns that time into whole planes, using
 * m_fCurrentTimeProduction. That value is recomputed from upgrade levels, a clamp and a card
 * speed-up multiplier. Starting a stage or tournament uses up a plane and completing a stage gives
 * one back. Awake sets the capacity fields, and Init then overrides them and restores the saved
 * state, so Init must run after Awake.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Hangar : TSingleton<Hangar> {

	//*******

	[ArrayPrettyIndexer(1, "Upgrade Level")]
	public int[] _UpgradeExtraTimeProduction;	//[sec] czas produkcji statków z danej amunicji...

	/// <summary>
	/// Copied into m_nHangarCapacity in Awake; Init later replaces it with
	/// _UpgradedHangarMaxNumPlanesInHangar.
	/// </summary>
	public int _MaxNumPlanesInHangar = 10;
	/// <summary>
	/// Base time that every TotalTimeProduction result starts from, before the upgrade terms are
	/// added.
	/// </summary>
	public int _PlaneTimeProdution = 600;		//[sec] 10 minut
	public int _PlaneTimeProdutionClamp = 99999;
	/// <summary>
	/// Charged per remaining minute in SpeedUpCost, with the total rounded up.
	/// </summary>
	public int _SpeedUpCost = 10;				//cena speed up'a za pełną minutę
	/// <summary>
	/// Returned by GetProductionTime for level 0, so each upgrade track adds at least this much.
	/// </summary>
	public int _BaseUpgradeExtraTimeProduction = 600;	//[sec] domyślny czas produkcji statków

	//*******

	[Header("IAP Hangar Settings")]
	public int _UpgradedHangarMaxNumPlanesInHangar = 20;
	/// <summary>
	/// Init applies this, together with _UpgradedHangarMaxNumPlanesInHangar, in place of the Awake
	/// values.
	/// </summary>
	public int _UpgradedHangarPlaneTimeProdutionClamp = 120;	//[sec]

	/// <summary>
	/// Raised on every NumPlanesInHangar assignment with the stored count, even when the count did
	/// not change.
	/// </summary>
	public static event Action<int> EventNewPlanesInHangar;
    public static event Action<int> EventBtnStartStagePressed;
    public static event Action<int> EventBtnStartTournamentPressed;
 
    //+++++++

	private int m_nNumPlanesInHangar = 20;
	/// <summary>
	/// Base capacity; MaxNumPlanesInHangar adds the card extra space on top of it.
	/// </summary>
	private int m_nHangarCapacity = 10;
	private int m_nPlaneTimeProdutionClamp = 99999;
	private bool m_bIAPSpeedUpProduction;
	private bool m_bBuildForWeekendEnabled;
	private int m_nNumExraSpaceInHangar;

	/// <summary>
	/// Applied after the clamp in TotalTimeProduction, so a value below 1 can bring the time under
	/// the clamp.
	/// </summary>
	private float m_fProductionSpeedUpValue = 1.0f;	//1.0f - bez przyspieszenia, wartość określa przyspieszenie 

	/// <summary>
	/// Progress toward the plane being built; it can exceed one production time until
	/// UpdateNumPlanesInHangar subtracts whole planes.
	/// </summary>
	private float m_fTimePassed;
	/// <summary>
	/// Realtime mark; while the component is disabled, elapsed time is measured from here instead
	/// of from Update.
	/// </summary>
	private float m_fLastRecordedTime;
	/// <summary>
	/// Production time of the plane in progress, fixed when that plane started; zero or less makes
	/// a plane appear on the next update.
	/// </summary>
	private float m_fCurrentTimeProduction;


	//++++++++

	public bool EnableCounter {
		// Turning the counter off stores the realtime mark; turning it on adds the gap since that
		// mark to the progress. Turning it on is refused while the hangar is full, so the timer
		// does not run with nothing to build.
		set {
			if (base.enabled != value) {
				if (!value) {
					base.enabled = value;
					m_fLastRecordedTime = Time.realtimeSinceStartup;
				} else if (!IsMaxPlanesInHangar){
					base.enabled = value;
					m_fTimePassed += (Time.realtimeSinceStartup - m_fLastRecordedTime);
				}
			}
		}
		get { return base.enabled; }
	}

	/// <summary>
	/// For example, a capacity of 20 plus 2 extra card slots gives 22.
	/// </summary>
	public int MaxNumPlanesInHangar { get { return m_nHangarCapacity + m_nNumExraSpaceInHangar; } }

	/// <summary>
	/// Each of the five upgrade tracks adds GetProductionTime for levels 0 through its level
	/// inclusive, so even at all-zero levels it adds five base times. Example with both base times
	/// at 600: 600 + 5×600 = 3600, clamped by an upgraded clamp of 120 to 120, then a 0.5 speed-up
	/// gives 60.
	/// </summary>
	public int TotalTimeProduction {
		get {
			int   nTimeProd = _PlaneTimeProdution;
			if (SaveGame.IsIntroPlayed) {
				for(int i=0; i<=Mathf.Clamp(SaveGame.UpgradeLevelShield, 0, 10); i++)
					nTimeProd += GetProductionTime(i);

				for(int i=0; i<=SaveGame.UpgradeLevelSingleShot; i++)
					nTimeProd += GetProductionTime(i);

				for(int i=0; i<=SaveGame.UpgradeLevelDoubleShot; i++)
					nTimeProd += GetProductionTime(i);

				for(int i=0; i<=SaveGame.UpgradeLevelMissile; i++)
					nTimeProd += GetProductionTime(i);

				for(int i=0; i<=SaveGame.UpgradeLevelMagnet; i++)
					nTimeProd += GetProductionTime(i);
			}

			// The clamp comes before the speed-up multiplier, so the speed-up still takes effect
			// when the clamp binds.
			nTimeProd = Mathf.Clamp(nTimeProd, 0, m_nPlaneTimeProdutionClamp);
			nTimeProd = Mathf.RoundToInt((float)nTimeProd * m_fProductionSpeedUpValue);

			return nTimeProd;
		}
	}

	//-------

	private int GetProductionTime(int level) {
		// Levels above 0 map onto blocks of _MaxUpgradeVal levels and interpolate inside a block.
		// Example with _MaxUpgradeVal 5 and level 7: it shifts to 6, which gives index 1 and a
		// fraction of 0.2, so the result lies 20% of the way from entry 1 to entry 2.
		int nVal = _BaseUpgradeExtraTimeProduction;
		if (level > 0) {

			level--;
			int nUpgradesIndex = level / TSingleton<GlobalGameData>.singleton._MaxUpgradeVal;
			float fLerp = (float)(level % TSingleton<GlobalGameData>.singleton._MaxUpgradeVal) / (float)TSingleton<GlobalGameData>.singleton._MaxUpgradeVal;
			
			nVal = Mathf.RoundToInt( Mathf.Lerp((float)_UpgradeExtraTimeProduction[nUpgradesIndex], (float)_UpgradeExtraTimeProduction[nUpgradesIndex+1], fLerp) );
		} 

		return nVal;
	}
	//-------

	public int NumPlanesInHangar { 
		set {

			// Caps the value before the comparisons below.
			value = Mathf.Min(value, MaxNumPlanesInHangar);

			// Reads the count from before this assignment: a hangar that was full had nothing in
			// production, so the timer restarts now.
			if (IsMaxPlanesInHangar) {
				m_fTimePassed = 0.0f;
				m_fLastRecordedTime = Time.realtimeSinceStartup;
			}

			//value miało być w takim przedziale [0, MaxNumPlanesInHangar] ale z extra space od upgradesów wychodzą większe wartości
			//por. NumPlanesInHangar = TSingleton<Hangar>.singleton.NumPlanesInHangar + 1 
			if (!BuildForWeekendEnabled || value <= m_nNumPlanesInHangar) {
				// The lower bound keeps a decrement from 0 at 0; the result is saved at once.
				m_nNumPlanesInHangar = Mathf.Clamp(value, 0, MaxNumPlanesInHangar);
				PlayerPrefsWrapper.SetIntSecure("HangarNumPlanes", m_nNumPlanesInHangar);
			}
			
			if (EventNewPlanesInHangar != null) 
				EventNewPlanesInHangar(m_nNumPlanesInHangar);
		}

		get { return m_nNumPlanesInHangar; }
	}


	public bool IsMaxPlanesInHangar { get { return NumPlanesInHangar == MaxNumPlanesInHangar; }}
	public bool  IsPlaneInHangar { get { return NumPlanesInHangar > 0; }}

	public int SpeedUpCost { 
		// Example: a production time of 600 with 450 seconds passed leaves 150 s = 2.5 minutes,
		// and at a cost of 10 that gives 25.
		get { return Mathf.CeilToInt(_SpeedUpCost * (m_fCurrentTimeProduction - Mathf.Clamp(m_fTimePassed, 0.0f, m_fCurrentTimeProduction))/60.0f); }
	}	
	//miałem wcześniej zwracaćgdy isPlanes in Hangar, ale to bez sensu bo SpeedUp() jest ustawiający na max statków 
	// a [SpeedupCost] dzieoł na  UpdateNumPlanesInHangar() na [NumPlanes] a te do IsMaxPlanesInHangar

	public bool BuildForWeekendEnabled { get{ return m_bBuildForWeekendEnabled; } }

	/// <summary>
	/// Keeps the fraction of the current plane already built when the multiplier changes. Example:
	/// 300 of 600 seconds passed is a ratio of 0.5, so with a new total of 300 the progress becomes
	/// 150.
	/// </summary>
	private float ProductionSpeedUpValue {
		set {
			if (m_fProductionSpeedUpValue != value) {
				float fTimeRatio = 1.0f;
				if (m_fTimePassed > 0.0f && m_fCurrentTimeProduction > 0.0f)
					fTimeRatio = m_fTimePassed / m_fCurrentTimeProduction;

				m_fProductionSpeedUpValue = value;

				m_fCurrentTimeProduction = TotalTimeProduction;
				m_fTimePassed = m_fCurrentTimeProduction * fTimeRatio;
			}
		}
	}
	
	//++++++

	protected override void Awake() {
		base.Awake();

		// Only the instance that became the singleton subscribes; a duplicate skips all of this
		// setup.
		if (TSingleton<Hangar>.singleton == this) {

			DialogConsoleSelectDifficulty.EventBtnStartStagePressed += EvBtnStartStagePressed;
			DialogConsoleSelectStage.EventTournamentStarted += EvBtnStartTournamentPressed;
			
			DialogConsolePauseMenu.EventBtnMainMenuPressed += EvGameOver;

			Stage.EventStageCompleted += EvGameCompleted;
			Stage.EventGameOver += EvGameOver;
	
			CardHangarExtraSpace.EventCollected += EvCollectedCardHangarExtraSpace;
			CardHangarSpeedUpProduction.EventCollected += EvUpdateCardHangarSpeedUpProduction;
			CardTimedHangarSpeedUpProduction.EventCollected += EvUpdateCardHangarSpeedUpProduction;
			CardTimedHangarSpeedUpProduction.EventFinished += EvUpdateCardHangarSpeedUpProduction;

			CardsManager.EventNewCardFromCloud += EvNewCardFromCloud;
			TutorialManager.EventTutorialCompleted += EvTutorialCompleted;
			
			IDGameCenterWrapper.EventLogInSuccess += EvLoginToGCSuccess;

			ConfigManager.OnDataUpdated += RefreshBuildForWeekend;
			ConfigManager.OnManagerInitialized += RefreshBuildForWeekend;
			DialogConsoleSelectStage.EventStartInitializing += EvDialogSelectStageStartInitializing;

			SystemManager.EventOnApplicationQuit += EvOnApplicationQuit;

			// The hangar survives scene loads, so its timer keeps running between menus and
			// stages.
			GameObject.DontDestroyOnLoad(gameObject);

			m_nHangarCapacity = _MaxNumPlanesInHangar;
			m_nPlaneTimeProdutionClamp =  _PlaneTimeProdutionClamp;
		}

	}

	

	/// <summary>
	/// Init runs only on the singleton, after Awake has set the base capacity.
	/// </summary>
	protected override void SingletonStart() { if (TSingleton<Hangar>.singleton == this) { Init(); } }

	protected override void OnDestroy() { 
		// Removes exactly the subscriptions made in Awake, so the static events stop calling into
		// a destroyed instance.
		if (TSingleton<Hangar>.singleton == this) { 

			DialogConsoleSelectDifficulty.EventBtnStartStagePressed -= EvBtnStartStagePressed;
			DialogConsoleSelectStage.EventTournamentStarted -= EvBtnStartTournamentPressed;
			
			DialogConsolePauseMenu.EventBtnMainMenuPressed -= EvGameOver;

			Stage.EventStageCompleted -= EvGameCompleted;
			Stage.EventGameOver -= EvGameOver;	
	
			CardHangarExtraSpace.EventCollected -= EvCollectedCardHangarExtraSpace;
			CardHangarSpeedUpProduction.EventCollected -= EvUpdateCardHangarSpeedUpProduction;
			CardTimedHangarSpeedUpProduction.EventCollected -= EvUpdateCardHangarSpeedUpProduction;
			CardTimedHangarSpeedUpProduction.EventFinished -= EvUpdateCardHangarSpeedUpProduction;

			CardsManager.EventNewCardFromCloud -= EvNewCardFromCloud;
			TutorialManager.EventTutorialCompleted -= EvTutorialCompleted;

			IDGameCenterWrapper.EventLogInSuccess -= EvLoginToGCSuccess;
			ConfigManager.OnDataUpdated -= RefreshBuildForWeekend;
			DialogConsoleSelectStage.EventStartInitializing -= EvDialogSelectStageStartInitializing;
			ConfigManager.OnManagerInitialized -= RefreshBuildForWeekend;

			SystemManager.EventOnApplicationQuit -= EvOnApplicationQuit;
		}
		base.OnDestroy(); 
	}

	//-------

	private void OnApplicationPause(bool bPause) {

		// On pause, any realtime delta not yet added is folded in before the wall-clock time,
		// progress and production time are saved. On resume, the saved wall-clock gap is added
		// instead.
		if (bPause) {
			if (!base.enabled) {
				m_fTimePassed += (Time.realtimeSinceStartup - m_fLastRecordedTime);
				m_fLastRecordedTime = Time.realtimeSinceStartup;
			}
			IDUtils.UtilTime.SaveTime("HangarExitTime", DateTime.Now);
			PlayerPrefsWrapper.SetFloatSecure("HangarTimePassed", m_fTimePassed);
			PlayerPrefsWrapper.SetFloatSecure("HangarTotalTimeProd", m_fCurrentTimeProduction);

		} else {
			// The mark is reset first, so the disabled path in UpdateNumPlanesInHangar starts
			// measuring from now and the gap is counted only once.
			m_fLastRecordedTime = Time.realtimeSinceStartup;
			m_fTimePassed += (float)IDUtils.UtilTime.GetPassedTime(IDUtils.UtilTime.LoadTime("HangarExitTime"), DateTime.Now).TotalSeconds;
			UpdateNumPlanesInHangar();
		}
	}

	/// <summary>
	/// Quitting saves the same state as pausing.
	/// </summary>
	private void EvOnApplicationQuit() { OnApplicationPause(true); }

	//-------

	private void Update() {
		// Runs only while enabled; unscaled time keeps production independent of Time.timeScale.
		m_fTimePassed += Time.unscaledDeltaTime;
		UpdateNumPlanesInHangar();			//autoUpdate statków jak mineły odpowiednie czasy
	}

	//*******

	private void Init() {
		
		// Replaces the capacity and clamp that Awake set.
		m_nHangarCapacity = _UpgradedHangarMaxNumPlanesInHangar;
		m_nPlaneTimeProdutionClamp = _UpgradedHangarPlaneTimeProdutionClamp;

		m_bIAPSpeedUpProduction = true;

		// Until the tutorial is complete, the saved count is forced to full.
		if (!TutorialManager.IsCompleted) {		
			PlayerPrefsWrapper.SetIntSecure("HangarNumPlanes", MaxNumPlanesInHangar);
		}
		// Extra space, speed-up and weekend settings are loaded before the count is read, because
		// MaxNumPlanesInHangar and TotalTimeProduction depend on them.
		InitExtraSpaceFromCards();
		InitProductionSpeedUp();

		RefreshBuildForWeekend();

		m_nNumPlanesInHangar = Mathf.Clamp(PlayerPrefsWrapper.GetIntSecure("HangarNumPlanes", MaxNumPlanesInHangar), 0, MaxNumPlanesInHangar);
		// The saved timer is restored only when something is being built.
		if (NumPlanesInHangar < MaxNumPlanesInHangar) {
			m_fTimePassed = PlayerPrefsWrapper.GetFloatSecure("HangarTimePassed", 0.0f);
			m_fTimePassed += (float)IDUtils.UtilTime.GetPassedTime(IDUtils.UtilTime.LoadTime("HangarExitTime"), DateTime.Now).TotalSeconds;

			m_fCurrentTimeProduction = PlayerPrefsWrapper.GetFloatSecure("HangarTotalTimeProd", -1.0f);
			// A saved time above the current clamp is cut down; the -1 default passes through Min
			// unchanged and triggers the recompute below.
			m_fCurrentTimeProduction = Math.Min(m_fCurrentTimeProduction, (float)m_nPlaneTimeProdutionClamp);
			
			if (m_fCurrentTimeProduction == -1.0f) m_fCurrentTimeProduction = TotalTimeProduction;

			UpdateNumPlanesInHangar();
		} 
		
		EnableCounter = false;
	}

	//---------

	private void RefreshBuildForWeekend() {
		// The stored key holds the weekend ship count when the mode is on and 0 when it is off, so
		// it serves as both flag and count.
		bool bOldValBuildForWeekendEnabled = PlayerPrefsWrapper.GetIntSecure("BuildForWeekendEnabled", 0) > 0;
		int nNumShipsForWeekend;
		
		// Before the config is ready, the stored values are used; afterwards "MaxShipsForWeekend"
		// decides.
		if (!TSingleton<ConfigManager>.singleton.fullyInitialized) {
			// użyj wartości z playerPrefsów
			m_bBuildForWeekendEnabled = bOldValBuildForWeekendEnabled;
			nNumShipsForWeekend = PlayerPrefsWrapper.GetIntSecure("BuildForWeekendEnabled", 0);
		} else {
			// użyj wartości z pliku konfiguracyjnego
			m_bBuildForWeekendEnabled = TSingleton<ConfigManager>.singleton.getProperty<int>("MaxShipsForWeekend") > 0;
			nNumShipsForWeekend = TSingleton<ConfigManager>.singleton.getProperty<int>("MaxShipsForWeekend");
		}

		// czy nastąpiła zmiana wartości?
		if (m_bBuildForWeekendEnabled != bOldValBuildForWeekendEnabled) {
			Debug.LogError("Zmiana buildForWeekend! było: " + bOldValBuildForWeekendEnabled + " jest: " +  m_bBuildForWeekendEnabled);
			// zmiany wartości
			m_nHangarCapacity = m_bBuildForWeekendEnabled ? TSingleton<ConfigManager>.singleton.getProperty<int>("MaxShipsForWeekend") : 10;
			// When the mode turns off, the saved count is restored and capped at the new capacity;
			// when it turns on, the hangar is filled to the weekend capacity.
			if (bOldValBuildForWeekendEnabled) {
				int nNumPlanesInHangar = PlayerPrefsWrapper.GetIntSecure("HangarNumPlanes", MaxNumPlanesInHangar);
				nNumPlanesInHangar = Mathf.Min(nNumPlanesInHangar, MaxNumPlanesInHangar);
				m_nNumPlanesInHangar = nNumPlanesInHangar;
				Debug.LogError("resetuję licbę statków do: " + nNumPlanesInHangar);
			} else {
				m_nNumPlanesInHangar = MaxNumPlanesInHangar;	//aby nie było doładowywania pustych statków w tym miejscu
				Debug.LogError("Ustawiam liczbę statków na maksa: " + NumPlanesInHangar);
			}
		} else {
			// bez zmian
			if (bOldValBuildForWeekendEnabled) {
				m_nHangarCapacity = nNumShipsForWeekend;
			}
		}
		PlayerPrefsWrapper.SetIntSecure("BuildForWeekendEnabled", m_bBuildForWeekendEnabled ? nNumShipsForWeekend : 0);
	}

	//-------

	public void				Reset() { 
		// Stops the counter, clears the timer, fills the hangar and saves that state, then Init
		// reloads everything from it.
		base.enabled = false;
		m_fTimePassed = 0.0f;
		m_fLastRecordedTime = Time.realtimeSinceStartup;
		m_fCurrentTimeProduction = 0.0f;
		NumPlanesInHangar = MaxNumPlanesInHangar;
		IDUtils.UtilTime.SaveTime("HangarExitTime", DateTime.Now);
		PlayerPrefsWrapper.SetFloatSecure("HangarTimePassed", m_fTimePassed);
		PlayerPrefsWrapper.SetFloatSecure("HangarTotalTimeProd", m_fCurrentTimeProduction);
 		Init();
	}

	public void ResetPlanes() { 
		// Stores a full count first, so the Init run inside Reset reads full.
		PlayerPrefsWrapper.SetIntSecure("HangarNumPlanes", MaxNumPlanesInHangar);
		Reset(); 
	}

	/// <summary>
	/// Clamping keeps the result between 0 and the full production time.
	/// </summary>
	public float GetTimeLeft() { return m_fCurrentTimeProduction - Mathf.Clamp(m_fTimePassed, 0.0f, m_fCurrentTimeProduction); }

	/// <summary>
	/// Returns the fraction already built, for example 150 of 600 seconds gives 0.25; a full hangar
	/// or zero time gives 1.
	/// </summary>
	public float GetTimeLeft01() {
		if (!IsMaxPlanesInHangar && m_fCurrentTimeProduction > 0.0f) {
			return Mathf.Clamp(m_fTimePassed, 0.0f, m_fCurrentTimeProduction) / m_fCurrentTimeProduction;
		}
		return 1.0f;
	}

	//*******
	
	private void EvLostPlane() {
		Player.CleanupCollectedUpgrades();
	
		if (SaveGame.IsIntroPlayed) {

			// A full hangar starts producing from this moment.
			if (IsMaxPlanesInHangar) {	//zerujemy timer prduckjci statków
				m_fLastRecordedTime = Time.realtimeSinceStartup;
				m_fTimePassed = 0.0f;
			}
			NumPlanesInHangar--;
		}
	}

	public int UpdateNumPlanesInHangar() {

		// While disabled there is no Update, so realtime since the mark is added here.
		if (!base.enabled) {
			m_fTimePassed += (Time.realtimeSinceStartup - m_fLastRecordedTime);
			m_fLastRecordedTime = Time.realtimeSinceStartup;
		}

		int nNumNewPlanes = 0;
		if (m_fCurrentTimeProduction > 0.0f) {
			// Truncation keeps only whole planes. Example: 1500 seconds at 600 per plane gives 2
			// planes and leaves 300.
			nNumNewPlanes = (int)(m_fTimePassed / m_fCurrentTimeProduction);	
		} else {
			// A zero production time yields exactly one plane per call.
			nNumNewPlanes++;		//czasy budowy równe zero, statek od razu powstaje
		}

		if (nNumNewPlanes > 0) {
			m_fTimePassed -= nNumNewPlanes * m_fCurrentTimeProduction;
			// The next plane takes the current upgrade state into account.
			m_fCurrentTimeProduction = TotalTimeProduction;
			NumPlanesInHangar += nNumNewPlanes;
		}

		return NumPlanesInHangar;
	}

	public int GetTotalProductionTimeForAllPlanes() {
		//policz czas brakujących statków
		int nTimeForPlanes = 0;
		// Adds the remainder of the plane in progress, then a full TotalTimeProduction for each
		// further missing plane. Example: 17 of 20 planes with 200 s left at 600 each gives 200 +
		// 2×600 = 1400.
		if (NumPlanesInHangar < MaxNumPlanesInHangar) {
			nTimeForPlanes += Mathf.RoundToInt(GetTimeLeft());
			
			int nNumLatePlanes = MaxNumPlanesInHangar - NumPlanesInHangar;
			if (nNumLatePlanes > 1) {
				nNumLatePlanes--;
				nTimeForPlanes += Mathf.RoundToInt((float)(nNumLatePlanes * TotalTimeProduction));
			}
		}
		return nTimeForPlanes;
	}

	public void SpeedUp() { 
		if (!IsMaxPlanesInHangar) { 
			// Makes progress equal one production time, so the update below adds exactly one
			// plane.
			m_fTimePassed = m_fCurrentTimeProduction;
			UpdateNumPlanesInHangar();
		}
	}

	//-------

	private void EvGameOver() {

		// Config changes are picked up between games.
		RefreshBuildForWeekend();

			Player.CleanupCollectedUpgrades();

			if (SaveGame.IsIntroPlayed && IsMaxPlanesInHangar) {
			//zeruj czas produckji statków
				m_fLastRecordedTime = Time.realtimeSinceStartup;
				m_fTimePassed = 0.0f;
			}
	}
	
	private void EvGameCompleted()
	{
		RefreshBuildForWeekend();

		// Gives back the plane used at the start; the setter drops this increase while weekend
		// build is on.
		NumPlanesInHangar++;
	}

    private void EvBtnStartStagePressed() {
		// Uses up a plane, then forwards the new count to listeners.
		NumPlanesInHangar--;
        if (EventBtnStartStagePressed != null) EventBtnStartStagePressed(NumPlanesInHangar);
    }

    private void EvBtnStartTournamentPressed(DialogConsoleSelectStage pDialog) {
		NumPlanesInHangar--;
        if (EventBtnStartTournamentPressed != null) EventBtnStartTournamentPressed(NumPlanesInHangar);
    }

	//---------

	private void EvCollectedCardHangarExtraSpace() {
		InitExtraSpaceFromCards();
	}

	private void InitExtraSpaceFromCards() { m_nNumExraSpaceInHangar = TSingleton<CardsManager>.singleton.HangarNumExtraSpace; }

	//---------

	private void EvUpdateCardHangarSpeedUpProduction() {
		InitProductionSpeedUp();
	}

	private void InitProductionSpeedUp() {
		// The setter recomputes times only when the multiplier differs.
		ProductionSpeedUpValue = TSingleton<CardsManager>.singleton.HangarProductionSpeedModificator;
	}

	//-------

	private void EvNewCardFromCloud(CardsManager.CardData cCardData) { 

		//jakaś nowa karta wpłynęła, sprawdzamy extraSpace i speedUp

		InitExtraSpaceFromCards();
		InitProductionSpeedUp();
	}

	//-------

	private void EvTutorialCompleted() { m_fCurrentTimeProduction = TotalTimeProduction; }

	//++++++

	public void RetrieveFriendWrecks() {
		// Requests the server cache entry keyed by the player identifier plus ":WRECK", only while
		// Game Center is created and logged in.
		if (TSingleton<IDGameCenterWrapper>.IsSingletonCreated && TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn) {
			List<string> listKeys = new List<string>();
			listKeys.Add(TSingleton<IDGameCenterWrapper>.singleton.PlayerIdentifier + ":WRECK");
			HerokuStatistics.PullServerCache(listKeys, EvRetrievedFriendWrecks);
		}
	}

	private void EvRetrievedFriendWrecks(List<string> items) { }

	private void EvLoginToGCSuccess() { RetrieveFriendWrecks(); }

	/// <summary>
	/// Opening stage selection starts per-frame counting; the request is refused while the hangar
	/// is full.
	/// </summary>
	private void EvDialogSelectStageStartInitializing(DialogConsoleSelectStage coDialog) { EnableCounter = true; }

	//---------

	[System.Diagnostics.Conditional("DEBUG_HANGAR")]
	private void Log(string strMessage) { Debug.Log(GetType().Name + " -> " + strMessage); }
}
