/*
 * Tracks the player's collectible cards: loads saved copy counts and remaining timers at startup,
 * rebuilds the pool of cards that may drop each time a stage starts, rolls whether and which card
 * a box or cargo yields, plays the fly-to-icon and reveal animations after pickup, and exposes
 * per-card gameplay modifiers. Control runs through game events subscribed in Awake: start-game
 * fills m_vCardsAvailable, CreateRandomCard or CreateRadarCard sets m_COCreatedCard, BonusCard
 * events record creation and pickup, and stage completion starts ShowCollectedCard, which stores
 * the new count. Luck bonuses build up across games without a card and are saved on pause and
 * quit. CardData pairs each TCard with its count and countdown, ticked every frame by Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using UnityEngine;
using Debug = UnityEngine.Debug;

public class CardsManager : TSingleton<CardsManager>
{
	public const int NUM_CARDS = 30;

	[Header("Prefabs")]
	public GameObject _PrefabMovingCollectedCard;

	[Header("ShowingCollectedCard")]
	public string _PrefabShowingCollectedCardPath;

	public GameObject _PrefabMovingCollectedCardTimed;

	[Header("ShowingCollectedCardTimed")]
	public string _PrefabShowingCollectedCardTimedPath;

	public GameObject _PrefabSfxCollecedCard;

	/// <summary>
	/// Added to the GUI camera's world position of the top-left screen corner to get the icon
	/// target; its z also sets the depth of the moving icon's start point in EvCardCollected.
	/// </summary>
	public Vector3 _IconOffset;
	/// <summary>
	/// Offset from the screen centre for the point where the reveal card stops.
	/// </summary>
	public Vector3 _CompletedOffset;

	[Header("Settings")]
	public int _CompleteStageToActivate = 2;


	/// <summary>
	/// Stars emitted and added to the stage total when a cargo pickup does not yield a card.
	/// </summary>
	public int _StarsFromCargo = 50;

	public float _DelayShowingCard = 0.5f;
	public float _TimeMovingCard = 1f;
	public float _TimeShowingCard = 1f;


	public float _LuckyEShieldActiveTime = 3f;

	[Header("Luck Settings")]
	public float _ExtraLuckFromBadLuck = 0.1f;
	public float _MaxExtraLuckFromBadLuck = 0.5f;


	/// <summary>
	/// Added to m_fExtraLuckFromGamesWithoutCard after each finished game with no card created;
	/// with 0.005 and a 0.6 cap it takes 120 such games to reach the cap.
	/// </summary>
	public float _ExtraLuckFromGamesWithoutCards = 0.005f;
	public float _MaxExtraLuckFromGamesWithoutCards = 0.6f;
	/// <summary>
	/// Once m_nNumGamesWithoutCard reaches this, a last box always passes CheckIfCanSpawnCard and
	/// GetRandomCard takes every available permanent card regardless of luck.
	/// </summary>
	public int _MaxNumGamesWithoutCard = 100;
	[ArrayPrettyIndexer(1, "Card")]
	public TCard[] _AllCards;
	/// <summary>
	/// Same CardData objects as m_vAllCardsData, kept as an array so Update can tick timers without
	/// dictionary enumeration.
	/// </summary>
	CardData[] m_tAllCardsData = new CardData[0];
	Dictionary<string, CardData> m_vAllCardsData = new Dictionary<string, CardData>();
	/// <summary>
	/// Cards that may drop on the current stage; rebuilt in EvBtnStartGamePressed and shrunk in
	/// ShowCollectedCard when a card reaches its maximum.
	/// </summary>
	Dictionary<string, TCard> m_vCardsAvailable = new Dictionary<string, TCard>();
	/// <summary>
	/// Permanent cards that are maxed and not available at the stage; its size only decides whether
	/// CCard24 stays in the pool.
	/// </summary>
	Dictionary<string, TCard> m_vCardsAllCollected = new Dictionary<string, TCard>();

	public Color _GoldTextColor;

	/// <summary>
	/// EvCardCreatedOnStage, EvBtnStartGamePressed and EvCollectedSkinOnStage write these same
	/// strings as literals, so changing a constant alone does not change the stored keys.
	/// </summary>
	public const string PP_FORCE_SPAWN_TIMED_CARD = "ForceSpawnTimedCard";
	public const string PP_SPAWNED_TIMED_CARD = "TimedCardSpawned_";

	/// <summary>
	/// Raised when the pickup icon finishes its tween to the corner.
	/// </summary>
	public static event Action EventMovingCardIconCompleted;
	/// <summary>
	/// Raised one frame into ShowCollectedCard, before the reveal delay.
	/// </summary>
	public static event Action EventStartShowingCollectedCard;
	public static event Action EventShowingCollectedCardCompleted;
	/// <summary>
	/// Raised after a cloud sync has overwritten a card's in-memory count.
	/// </summary>
	public static event System.Action<CardData> EventNewCardFromCloud;
	/// <summary>
	/// Raised after every successful increment in IncNumCollectedCard.
	/// </summary>
	public static event System.Action<CardData> EventCollectedCard;

	public bool CreatedTimedCard
	{
		// Reads m_COCreatedCard, which EvBtnStartGamePressed sets to null, so this is meaningful
		// only after a card has been created for the stage.
		get { return m_COCreatedCard.IsTimedActive; }
	}

	public bool IsCardCollected
	{
		get { return m_bCollectedCard; }
	}

	public bool WasCardCreatedInBox
	{
		get { return m_bCardCreatedInBox; }
	}

	public bool LastPermanentCardCollected
	{
		// Reads the stored count of CCard24 straight from secure prefs rather than the in-memory
		// CardData.
		get { return PlayerPrefsWrapper.GetIntSecure("CCard24", 0) > 0; }
	}

	public bool HasCollectedAnyCard
	{
		get
		{
			Dictionary<string, CardData>.Enumerator enumerator = m_vAllCardsData.GetEnumerator();
			// Cards flagged _IgnoreStats never count; returns on the first counted card with at
			// least one copy.
			while (enumerator.MoveNext())                                                 { if (!enumerator.Current.Value._Card._IgnoreStats) { if (enumerator.Current.Value.NumCollected > 0) return true; } }
			return false;
		}
	}

	public bool HasActiveAnyTimedActiveCard
	{
		get
		{
			Dictionary<string, CardData>.Enumerator enumerator = m_vAllCardsData.GetEnumerator();
			// Permanent cards keep a zero timer in the shown code, so in practice this finds
			// running timed cards.
			while (enumerator.MoveNext())                                                   { if (enumerator.Current.Value.TimeLeft > 0f) return true; }
			return false;
		}
	}

	/// <summary>
	/// Returns true when some permanent card below its maximum could appear on any unlocked normal
	/// stage at any difficulty up to that stage's maximum. Timed cards reach the inner loop but
	/// only hit continue, so they never make this true.
	/// </summary>
	public bool CanSpawnAnyCardOnAvailableStages()
	{
		bool active = HasActiveAnyTimedActiveCard;
		int maxStagesAvaliable = GameSettings.GetMaxStageUnlocked();
		// Card number 24 is considered only when exactly 23 permanent cards are owned; at any
		// other count it is skipped.
		bool limit = false;                          if (NumCollectedPermanentCards == 23) limit = true;
		for (int i = 0;i < _AllCards.Length; i++)
		{
			TCard tCard = _AllCards[i];
			if (!limit && tCard._CardNumber == 24) continue;
			if (tCard.IsTimedActive || !tCard.IsMaxNumber)
			{
				// Stages run from 0 up to and including the highest unlocked one; with max stage 3
				// that is stages 0, 1, 2 and 3.
				for (int idxStage = 0;idxStage <= maxStagesAvaliable; idxStage++)
				{
					if (RadarController.DontSpawnOnStage5 && idxStage == 5) continue;

					int maxDiff = (int)GameSettings.GetMaxStageDifficulty(GameSettings.EStageType.NORMAL, idxStage);

					// Difficulties 0 to 3 are tried, but only those not above the stage's maximum
					// difficulty pass the check below.
					for (int idxDiff = 0;idxDiff <= 3; idxDiff++)
					{
						if (idxDiff <= maxDiff && tCard.IsAvailableAtStage(GameSettings.EStageType.NORMAL, (EGameDifficulty)idxDiff, idxStage))
						{
							if (tCard.IsTimedActive)
							{
								continue;
							}
							else if (!tCard.IsMaxNumber)
							{
								return true;
							}
						}
					}
				}
			}
		}
		return false;
	}

	public bool IsActive
	{
		get { return m_bActive; }
		protected set { m_bActive = value; }
	}

	public int NumAvailableCards
	{
		get { return m_vCardsAvailable.Count; }
	}

	public int NumCollectedCards
	{
		get
		{
			int num = 0;
			Dictionary<string, CardData>.Enumerator enumerator = m_vAllCardsData.GetEnumerator();
			// Counts distinct cards with at least one copy, not total copies.
			while (enumerator.MoveNext())                                                 { if (!enumerator.Current.Value._Card._IgnoreStats) { if (enumerator.Current.Value.NumCollected > 0) num++; } }
			return num;
		}
	}

	public int NumCollectedPermanentCards
	{
		get
		{
			int num = 0;
			Dictionary<string, CardData>.Enumerator enumerator = m_vAllCardsData.GetEnumerator();
			// Same as NumCollectedCards but leaves out timed cards.
			while (enumerator.MoveNext())
			{
				if (!enumerator.Current.Value._Card._IgnoreStats)
				{
					if (!enumerator.Current.Value.IsTimedActive)
					{
						if (enumerator.Current.Value.NumCollected > 0) num++;
					}
				}
			}
			return num;
		}
	}

	public bool AllCardsCollected
	{
		get
		{
			Dictionary<string, CardData>.Enumerator enumerator = m_vAllCardsData.GetEnumerator();
			// Timed cards count too; an empty dictionary gives true.
			while (enumerator.MoveNext())                                                 { if (!enumerator.Current.Value._Card._IgnoreStats) { if (enumerator.Current.Value.NumCollected == 0) return false; } }
			return true;
		}
	}

	public string[] AllAvailableCardsNames
	{
		get
		{
			// Returns a copy so callers cannot change the pool.
			List<string> list = new List<string>(m_vCardsAvailable.Keys);
			return list.ToArray();
		}
	}

	public Dictionary<string, TCard> AllAvailableCards
	{
		// Shallow copy of the pool; the TCard objects are shared.
		get { return new Dictionary<string, TCard>(m_vCardsAvailable); }
	}

	public List<CardData> AllActiveTimedCards
	{
		get
		{
			List<CardData> result = new List<CardData>();
			Dictionary<string, CardData>.Enumerator enumerator = m_vAllCardsData.GetEnumerator();
			while (enumerator.MoveNext()) { if (enumerator.Current.Value.TimeLeft > 0f) result.Add(enumerator.Current.Value); }
			return result;
		}
	}

	public CardData GetFirstActiveCard()
	{
		Dictionary<string, CardData>.Enumerator enumerator = m_vAllCardsData.GetEnumerator();
		// Returns whichever running timed card the dictionary enumerates first; null when none is
		// running.
		while (enumerator.MoveNext()) { if (enumerator.Current.Value.TimeLeft > 0f) return enumerator.Current.Value; }

		return null;
	}

	//--------------------------------------------------------------//
	public bool CheckIfCanSpawnCard(float fMinProb, bool lastBox)
	{
		// A positive "BoxCardProb" config value replaces the caller's probability before the
		// CCard2 and skin bonus is added; e.g. 0.1 plus 0.05 gives 0.15.
		if (TSingleton<ConfigManager>.singleton.getProperty<float>("BoxCardProb") > 0) fMinProb = TSingleton<ConfigManager>.singleton.getProperty<float>("BoxCardProb");
		fMinProb += ExtraCardLuckModificator;

		int ForceCardOnStage = PlayerPrefsWrapper.GetIntSecure("ForceCardOnStage", -1);
		// A pending radar card (positive ForceCardOnStage) blocks every random box card.
		if (ForceCardOnStage > 0) return false;

		// After the maximum number of games without a card, the last box gets probability 1; the
		// "TCCG" pref flag does the same for any box.
		if (lastBox && m_nNumGamesWithoutCard >= _MaxNumGamesWithoutCard) fMinProb = 1;
		if (PlayerPrefsWrapper.GetIntSecure("TCCG", 0) == 1) fMinProb = 1;

		// Also requires an active manager, no card or skin already created in a box this stage,
		// and a non-empty pool; e.g. 0.15 plus games luck 0.2 spawns when Random.value is at most
		// 0.35.
		if (IsActive && !WasCardCreatedInBox && !TSingleton<SkinsManager>.singleton.WasSkinCreatedInBox && NumAvailableCards > 0 &&
			UnityEngine.Random.value <= fMinProb + m_fExtraLuckFromGamesWithoutCard)
		{
			Debug.Log("WillSpawnCard!");
			return true;
		}
		return false;
	}
	
	private bool m_bActive;
	/// <summary>
	/// Set when GetRandomCard or CreateRadarCard picks a card; blocks a second box card in the same
	/// stage and is cleared at stage start.
	/// </summary>
	private bool m_bCardCreatedInBox;
	/// <summary>
	/// Set when a BonusCard is created on the stage; stops cargo from creating another card and
	/// stops the stage from counting as a miss. Cleared at stage end or game over.
	/// </summary>
	private bool m_bCardCreatedOnStage;
	/// <summary>
	/// Set on pickup; EvStageCompleted needs it before starting the reveal.
	/// </summary>
	private bool m_bCollectedCard;
	private int m_nNumGamesWithoutCard;
	private float m_fExtraLuckFromGamesWithoutCard;
	private float m_fExtraLuckForPermanentCards;
	//--------------------------------------------------------------//
	protected override void Awake()
	{
		// Only the surviving singleton instance loads data and subscribes, matching the check in
		// OnDestroy.
		base.Awake();

		if (this == TSingleton<CardsManager>.singleton)
		{
			m_tAllCardsData = new CardData[_AllCards.Length];
			for (int i = 0;i < _AllCards.Length; i++)
			{
				// Timed cards also restore their remaining seconds from "<id>_Time"; permanent
				// cards start with a zero timer.
				if (!_AllCards[i].IsTimedActive) m_tAllCardsData[i] = new CardData(PlayerPrefsWrapper.GetIntSecure(_AllCards[i]._CardID, 0), _AllCards[i]);
				else m_tAllCardsData[i] = new CardData(PlayerPrefsWrapper.GetIntSecure(_AllCards[i]._CardID, 0), _AllCards[i], PlayerPrefsWrapper.GetFloatSecure(_AllCards[i]._CardID + "_Time", 0));
				// Dictionary.Add throws on a repeated _CardID.
				m_vAllCardsData.Add(_AllCards[i]._CardID, m_tAllCardsData[i]);
			}
			m_fExtraLuckForPermanentCards = PlayerPrefsWrapper.GetFloatSecure("ELFBL", 0);
			m_fExtraLuckFromGamesWithoutCard = PlayerPrefsWrapper.GetFloatSecure("ELFGWC", 0);
			m_nNumGamesWithoutCard = PlayerPrefsWrapper.GetIntSecure("NGWC", 0);
			BonusCard.EventCardCollected += EvCardCollected;
			BonusCard.EventCardCreated += EvCardCreatedOnStage;
			Stage.EventStageCompleted += EvStageCompleted;
			Stage.EventGameOver += EvGameOver;
			DialogConsoleSelectDifficulty.EventBtnStartStagePressed += EvBtnStartGamePressed;
			DialogConsoleSelectStage.EventTournamentStarted += DialogConsoleSelectStage_EventTournamentStarted;
			IDCloudGameSpecific.EventCardFromCloud += EvCardFromCloud;
			IDRefundator.EventCardFromCloud += EvCardFromCloud;
			Cargo.EventCollected += EvCargoCollected;
			SystemManager.EventOnApplicationQuit += EvOnApplicationQuit;
			SkinsManager.EventCollectedSkinOnStage += EvCollectedSkinOnStage;
		}
	}

	//--------------------------------------------------------------//
	protected override void OnDestroy()
	{
		if (this == TSingleton<CardsManager>.singleton)
		{
			BonusCard.EventCardCollected -= EvCardCollected;
			BonusCard.EventCardCreated -= EvCardCreatedOnStage;
			DialogConsoleSelectDifficulty.EventBtnStartStagePressed -= EvBtnStartGamePressed;
			Stage.EventStageCompleted -= EvStageCompleted;
			Stage.EventGameOver -= EvGameOver;
			IDCloudGameSpecific.EventCardFromCloud -= EvCardFromCloud;
			IDRefundator.EventCardFromCloud -= EvCardFromCloud;
			Cargo.EventCollected -= EvCargoCollected;
			SystemManager.EventOnApplicationQuit -= EvOnApplicationQuit;
			SkinsManager.EventCollectedSkinOnStage -= EvCollectedSkinOnStage;
		}

		// call base class
		base.OnDestroy();
	}

	//--------------------------------------------------------------//
	void OnApplicationPause(bool bPause)
	{
		// Pausing saves timers and luck counters; resuming disables the component for one frame,
		// so Update skips the resume frame.
		if (bPause)
		{
			SaveTimedActiveCards();
			PlayerPrefsWrapper.SetFloatSecure("ELFBL", m_fExtraLuckForPermanentCards);
			PlayerPrefsWrapper.SetFloatSecure("ELFGWC", m_fExtraLuckFromGamesWithoutCard);
			PlayerPrefsWrapper.SetIntSecure("NGWC", m_nNumGamesWithoutCard);
		}
		else StartCoroutine(DelayEnableUpdate());
	}

	//--------------------------------------------------------------//
	IEnumerator DelayEnableUpdate()
	{
		this.enabled = false;
		yield return null;
		this.enabled = true;
	}

	//--------------------------------------------------------------//
	void EvOnApplicationQuit()
	{
		SaveTimedActiveCards();
		PlayerPrefsWrapper.SetFloatSecure("ELFBL", m_fExtraLuckForPermanentCards);
		PlayerPrefsWrapper.SetFloatSecure("ELFGWC", m_fExtraLuckFromGamesWithoutCard);
		PlayerPrefsWrapper.SetIntSecure("NGWC", m_nNumGamesWithoutCard);
	}

	//--------------------------------------------------------------//
	void Update()
	{
		// Unscaled time keeps timed cards counting down while the game's time scale is changed.
		for (int i = 0;i < m_tAllCardsData.Length; i++)
		{
			m_tAllCardsData[i].Update(Time.unscaledDeltaTime);
		}
	}

	//--------------------------------------------------------------//
	public int GetNumCollectedCards(string strCardID)
	{
		if (m_vAllCardsData.ContainsKey(strCardID)) return m_vAllCardsData[strCardID].NumCollected;
		return 0;
	}

	public CardData GetCollectedCard(int nNr)
	{
		// Builds the ID from the number, e.g. 5 gives "CCard5"; null when no such card exists.
		string strCardID = "CCard" + nNr;
		if (m_vAllCardsData.ContainsKey(strCardID)) return m_vAllCardsData[strCardID];
		return null;
	}

	//--------------------------------------------------------------//
	public CardData GetCollectedCard(string strCardID)
	{
		if (m_vAllCardsData.ContainsKey(strCardID)) return m_vAllCardsData[strCardID];
		return null;
	}

	//--------------------------------------------------------------//
	public TCard GetRandomCard(EGameDifficulty eDifficulty, bool lastBox)
	{
		return GetRandomCard(eDifficulty, UnityEngine.Random.value, lastBox);
	}

	//--------------------------------------------------------------//
	public TCard GetRandomPermanentCard()
	{
		List<TCard> vCards = new List<TCard>();
		float fTotalProb = 0f;
		// Weighted pick by _ProbNormal over available permanent cards other than CCard24. With
		// weights 1 and 3, the total is 4; a roll of 2.5 passes the first cumulative 1, then hits
		// the cumulative 4, so the second card is chosen.
		for (int i = 0;i < _AllCards.Length; i++)
		{
			if (!_AllCards[i].IsTimedActive && _AllCards[i].IsAvailable() && _AllCards[i]._CardID != "CCard24")
			{
				vCards.Add(_AllCards[i]);
				fTotalProb += _AllCards[i]._ProbNormal;
			}
		}

		if (vCards.Count > 0)
		{
			float fRand = UnityEngine.Random.Range(0, fTotalProb);
			float fCurrentProb = 0;

			for (int i = 0;i < vCards.Count; i++)
			{
				fCurrentProb += vCards[i]._ProbNormal;
				if (fRand < fCurrentProb) return vCards[i];
			}
		}

		return null;
	}

	//--------------------------------------------------------------//
	public int GetNumAvailablePermanentCards()
	{
		// The list is built only to be counted.
		List<TCard> vCards = new List<TCard>();
		for (int i = 0;i < _AllCards.Length; i++)
		{
			if (!_AllCards[i].IsTimedActive && _AllCards[i].IsAvailable() && _AllCards[i]._CardID != "CCard24")
			{
				vCards.Add(_AllCards[i]);
			}
		}

		return vCards.Count;
	}

	//--------------------------------------------------------------//
	public TCard GetTimedCard(string strCardID)
	{
		if (m_vAllCardsData.ContainsKey(strCardID)) return m_vAllCardsData[strCardID]._Card;
		return null;
	}

	//--------------------------------------------------------------//
	public TCard GetRandomTimedCard()
	{
		List<TCard> vCards = new List<TCard>();
		float fTotalProb = 0f;
		// Same weighted pick as GetRandomPermanentCard, but over available timed cards.
		for (int i = 0;i < _AllCards.Length; i++)
		{
			if (_AllCards[i].IsTimedActive && _AllCards[i].IsAvailable())
			{
				vCards.Add(_AllCards[i]);
				fTotalProb += _AllCards[i]._ProbNormal;
			}
		}
		if (vCards.Count > 0)
		{
			float fRand = UnityEngine.Random.Range(0, fTotalProb);
			float fCurrentProb = 0;
			for (int i = 0;i < vCards.Count; i++)
			{
				fCurrentProb += vCards[i]._ProbNormal;
				if (fRand < fCurrentProb) return vCards[i];
			}
		}
		return null;
	}

	//--------------------------------------------------------------//
	public TCard GetRandomTimedCard(List<int> vExcludeCardNumbers)
	{
		List<TCard> vCards = new List<TCard>();
		float fTotalProb = 0f;
		for (int i = 0;i < _AllCards.Length; i++)
		{
			// Cards are excluded by _CardNumber, not by _CardID.
			if (_AllCards[i].IsTimedActive && _AllCards[i].IsAvailable() && !vExcludeCardNumbers.Contains(_AllCards[i]._CardNumber))
			{
				vCards.Add(_AllCards[i]);
				fTotalProb += _AllCards[i]._ProbNormal;
			}
		}

		if (vCards.Count > 0)
		{
			float fRand = UnityEngine.Random.Range(0, fTotalProb);
			float fCurrentProb = 0;

			for (int i = 0;i < vCards.Count; i++)
			{
				fCurrentProb += vCards[i]._ProbNormal;
				if (fRand < fCurrentProb) return vCards[i];
			}
		}

		return null;
	}

	//--------------------------------------------------------------//
	public int GetNumAvailableTimedCards()
	{
		List<TCard> vCards = new List<TCard>();
		for (int i = 0;i < _AllCards.Length; i++)
		{
			if (_AllCards[i].IsTimedActive && _AllCards[i].IsAvailable())
			{
				vCards.Add(_AllCards[i]);
			}
		}

		return vCards.Count;
	}

	/// <summary>
	/// A card passes the luck filter when its probability for eDifficulty, plus the bad-luck bonus
	/// for permanent cards, is at least fLuck. The final weighted pick uses
	/// GameSettings.SelectedDifficulty. If the pick is timed, the card is re-drawn from all
	/// available timed cards. When nothing passes, the bad-luck bonus grows and null is returned.
	/// </summary>
	protected TCard GetRandomCard(EGameDifficulty eDifficulty, float fLuck, bool lastBox)
	{
		// The technician's LuckModifier lowers the threshold, e.g. 0.7 - 0.1 = 0.6.
		fLuck -= TSingleton<TechniciansManager>.singleton.SelectedTechnician.LuckModifier;

		if (m_vCardsAvailable.Count > 0)
		{
			// A positive "LuckInCards" on the last box replaces fLuck entirely, including the
			// technician adjustment; e.g. 0.3 gives a threshold of 0.7.
			if (lastBox && TSingleton<ConfigManager>.singleton.getProperty<float>("LuckInCards") > 0) fLuck = 1 - TSingleton<ConfigManager>.singleton.getProperty<float>("LuckInCards");

			List<TCard> vPossibleCards = new List<TCard>();
			if (m_nNumGamesWithoutCard < _MaxNumGamesWithoutCard)
			{
				Dictionary<string, TCard>.Enumerator enumerator = m_vCardsAvailable.GetEnumerator();
				// Example: with fLuck 0.7 and a bonus of 0.25, a permanent card with probability
				// 0.5 passes (0.75), while a timed card with 0.5 fails.
				while (enumerator.MoveNext())                                                 { if (enumerator.Current.Value.GetProbability(eDifficulty) + ((enumerator.Current.Value.IsTimedActive) ? 0 : m_fExtraLuckForPermanentCards) >= fLuck) vPossibleCards.Add(enumerator.Current.Value); }
			}
			else
			{
				Dictionary<string, TCard>.Enumerator enumerator = m_vCardsAvailable.GetEnumerator();
				// Past the game limit, every available permanent card is a candidate regardless of
				// luck; only if there is none does the luck filter apply, without the bonus.
				while (enumerator.MoveNext())                                                 { if (!enumerator.Current.Value.IsTimedActive) vPossibleCards.Add(enumerator.Current.Value); }

				if (vPossibleCards.Count == 0)
				{
					enumerator = m_vCardsAvailable.GetEnumerator();
					while (enumerator.MoveNext())              { if (enumerator.Current.Value.GetProbability(eDifficulty) >= fLuck) vPossibleCards.Add(enumerator.Current.Value); }
				}
			}

			if (vPossibleCards.Count > 0)
			{
				// Set before the draw, so it is set even if the weighted loops below return
				// nothing.
				m_bCardCreatedInBox = true;

				float fTotalProb = 0;
				for (int i = 0;i < vPossibleCards.Count; i++)
				{
					fTotalProb += vPossibleCards[i].GetProbability(GameSettings.SelectedDifficulty);
				}

				float fRand = UnityEngine.Random.Range(0, fTotalProb);
				fTotalProb = 0;
				for (int i = 0;i < vPossibleCards.Count; i++)
				{
					fTotalProb += vPossibleCards[i].GetProbability(GameSettings.SelectedDifficulty);
					if (fRand <= fTotalProb)
					{
						// A timed pick triggers a second draw over every available timed card,
						// ignoring the luck filter, weighted by the same probabilities.
						if (vPossibleCards[i].IsTimedActive)
						{
							vPossibleCards.Clear();
							Dictionary<string, TCard>.Enumerator enumerator = m_vCardsAvailable.GetEnumerator();
							while (enumerator.MoveNext())                                                 { if (enumerator.Current.Value.IsTimedActive) vPossibleCards.Add(enumerator.Current.Value); }

							fTotalProb = 0;
							for (int j = 0;j < vPossibleCards.Count; j++)
							{
								fTotalProb += vPossibleCards[j].GetProbability(GameSettings.SelectedDifficulty);
							}

							fRand = UnityEngine.Random.Range(0, fTotalProb);
							fTotalProb = 0;

							for (int j = 0;j < vPossibleCards.Count; j++)
							{
								fTotalProb += vPossibleCards[j].GetProbability(GameSettings.SelectedDifficulty);
								if (fRand <= fTotalProb) return vPossibleCards[j];
							}
						}
						else return vPossibleCards[i];
					}
				}
			}
			else
			{
				// Only a draw with no candidate raises the permanent-card bonus;
				// EvCardCreatedOnStage resets it when a permanent card is created.
				m_fExtraLuckForPermanentCards = Mathf.Clamp(m_fExtraLuckForPermanentCards + _ExtraLuckFromBadLuck, 0f, _MaxExtraLuckFromBadLuck);
			}
		}
		return null;
	}

	/// <summary>
	/// A positive ForceCardOnStage pref means a radar card is waiting for its stage.
	/// </summary>
	public bool IsRadarCardGenerated { get { return (PlayerPrefsWrapper.GetIntSecure("ForceCardOnStage", -1) > 0); } }

	public bool IsPlayingRadarStage()
	{
		int nCardNumber = PlayerPrefsWrapper.GetIntSecure("ForceCardOnStage", -1);
		if (nCardNumber > 0)
		{
			int nStageNumber = PlayerPrefsWrapper.GetIntSecure("ForceCardStageNum", -1);
			int nStageDifficulty = PlayerPrefsWrapper.GetIntSecure("ForceCardStageDifficulty", -1);

			// Both the stored stage number and difficulty must match the current selection.
			if (nStageNumber == GameSettings.SelectedStage && nStageDifficulty == (int)GameSettings.SelectedDifficulty) return true;
		}
		return false;
	}

	public bool CreateRadarCard()
	{
		if (IsActive)
		{
			TCard coRadarCard = null;

			if (IsPlayingRadarStage())
			{
				int nCardNumber = PlayerPrefsWrapper.GetIntSecure("ForceCardOnStage", -1);
				// The last card whose _CardNumber matches the stored number wins.
				foreach (var itr in _AllCards)
				{
					if (itr._CardNumber == nCardNumber) coRadarCard = itr;
				}

				if (coRadarCard != null) m_bCardCreatedInBox = true;
				else
				{
					Debug.LogError("Nie mozemy tej karty wreczyc, a powinnismy moc!");
					CreateRandomCard(GameSettings.SelectedDifficulty, 0, true);
				}
			}

			// Off the radar stage this stores null and returns false.
			m_COCreatedCard = coRadarCard;
			return (m_COCreatedCard != null);
		}
		return false;
	}
	//--------------------------------------------------------------//
	public bool CreateRandomCard(EGameDifficulty eDifficulty, bool lastBox)
	{
		if (IsActive)
		{
			// An inactive manager returns false and leaves m_COCreatedCard unchanged.
			m_COCreatedCard = GetRandomCard(eDifficulty, lastBox);
			return (m_COCreatedCard != null);
		}
		return false;
	}

	//--------------------------------------------------------------//
	public bool CreateRandomCard(EGameDifficulty eDifficulty, float fLuck, bool lastBox)
	{
		if (IsActive)
		{
			// EvCargoCollected passes luck 0; after the technician modifier, e.g. 0 - 0.1 = -0.1,
			// every card with a probability of at least -0.1 passes the filter.
			m_COCreatedCard = GetRandomCard(eDifficulty, fLuck, lastBox);
			return (m_COCreatedCard != null);
		}

		return false;
	}

	//--------------------------------------------------------------//
	public void AddAwardedCard()
	{
		// Prefers available non-gold cards, then any available card except number 24, then CCard24
		// if it is not yet owned; the pick among candidates is uniform.
		List<TCard> vCards = new List<TCard>();
		for (int i = 0; i < _AllCards.Length; i++)
		{
			if (_AllCards[i].IsAvailable())
			{
				if (!_AllCards[i]._Gold)
					vCards.Add(_AllCards[i]);
			}
		}
		if (vCards.Count == 0)
		{
			for (int i = 0; i < _AllCards.Length; i++)
			{
				if (_AllCards[i].IsAvailable())
				{
					if (_AllCards[i]._CardNumber != 24)
						vCards.Add(_AllCards[i]);
				}
			}
		}
		if (vCards.Count == 0 && !HasShipExtraTexture)
		{
			vCards.Add(m_vAllCardsData["CCard24"]._Card);
		}
		if (vCards.Count > 0)
		{
			TCard coCard = vCards[UnityEngine.Random.Range(0, vCards.Count)];
			// Passing true makes IncNumCollectedCard call the card's own collected handler.
			IncNumCollectedCard(coCard._CardID, true);
		}
	}

	public void AwardCard(string cardID, bool fromFriend = true)
	{
		IncNumCollectedCard(cardID, fromFriend);
	}

	//--------------------------------------------------------------//
	void IncNumCollectedCard(string strCardId, bool fromFriend = false)
	{
		// Skips null, empty or unknown IDs and cards already at their maximum.
		if (!string.IsNullOrEmpty(strCardId) && m_vAllCardsData.ContainsKey(strCardId) && !m_vAllCardsData[strCardId].IsMaxNumber)
		{
			// The first copy of a card, except card number 31, sets the new-card flags in plain
			// prefs.
			if (m_vAllCardsData[strCardId].NumCollected == 0 && m_vAllCardsData[strCardId]._Card._CardNumber != 31)
			{
				PlayerPrefsWrapper.SetInt("NewCardUnlocked", 1);
				PlayerPrefsWrapper.SetInt("BestiaryJU" + strCardId, 1);
			}
			// For a timed card the count stays 1 and the timer is extended instead.
			m_vAllCardsData[strCardId].AddCollectedCard();
			// The new count is stored at once, so permanent counts need no saving on quit.
			PlayerPrefsWrapper.SetIntSecure(strCardId, m_vAllCardsData[strCardId].NumCollected);

			// The reveal path leaves this false and calls EvCollectedCard itself at the end of
			// ShowCollectedCard.
			if (fromFriend)
			{
				m_vAllCardsData[strCardId]._Card.EvCollectedCard();
			}

			if (EventCollectedCard != null) {
				EventCollectedCard(m_vAllCardsData [strCardId]);
			}
		}
	}

	//--------------------------------------------------------------//
	void SendCardToFriends(string _CardID)
	{
		// Runs only while the game-center wrapper exists and is logged in; the player's own ID is
		// removed from the friend list.
		if (TSingleton<IDGameCenterWrapper>.IsSingletonCreated && TSingleton<IDGameCenterWrapper>.singleton.IsLoggedIn)
		{
			Dictionary<string, IDSocialUserData> appFriends = TSingleton<IDGameCenterWrapper>.singleton.GetAppFriends();
			if (appFriends.ContainsKey(TSingleton<IDGameCenterWrapper>.singleton.PlayerIdentifier)) appFriends.Remove(TSingleton<IDGameCenterWrapper>.singleton.PlayerIdentifier);

			// przygotowujemy dane.
			List<string> friendIDs = new List<string>(appFriends.Keys);
			List<string> cardIDs = new List<string>();
			// The callback clears friendIDs and keeps only friends whose cached value parses as an
			// int, then pushes the new-card string to them with a lifetime of 30 days (2,592,000
			// seconds).
			Action<Hashtable> callback = delegate(Hashtable counts)
			{
				friendIDs.Clear();
				foreach (string friendID in counts.Keys)
				{
					int count = 1;

					if (int.TryParse((string)counts[friendID], out count))
					{
						friendIDs.Add(friendID);
					}
				}
				string cardIDString = "NewCard." + _CardID + "." + TSingleton<IDGameCenterWrapper>.singleton.PlayerIdentifier + "." + TSingleton<IDGameCenterWrapper>.singleton.PlayerAlias;
				cardIDs.Add(cardIDString);
				HerokuStatistics.PushServerCache(friendIDs, cardIDs, (int)TimeSpan.FromDays(30).TotalSeconds, null);
			};

			HerokuStatistics.PeekServerCache(friendIDs, callback);
		}
	}

	//--------------------------------------------------------------//
	public void ParseCard(string data)
	{
	}

	//--------------------------------------------------------------//
	public void Reset()
	{
		for (int i = 0; i < _AllCards.Length; i++)
		{
			// Resets in-memory counts and timers only; stored prefs are not touched.
			m_vAllCardsData[_AllCards[i]._CardID].Reset();
		}

		m_bActive = false;
	}

	//--------------------------------------------------------------//
	public void ShowCard(bool bShow)
	{
		// Only acts when a card object exists; the animator and particle emission are switched off
		// before visibility changes, so re-showing does not restart them.
		if (m_GOCollectedCard)
		{
			Animator coAnimator = m_GOCollectedCard.GetComponentInChildren<Animator>();
			if (coAnimator) coAnimator.enabled = false;

			ParticleSystem[] vTabParticles = m_GOCollectedCard.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem coUi in vTabParticles)
			{
				ParticleSystem.EmissionModule temp = coUi.emission;
				temp.enabled = false;
			}

			m_GOCollectedCard.SetActive(bShow);
		}
	}

	/// <summary>
	/// Current tween of the icon or reveal card; any running one is removed before a new one
	/// starts.
	/// </summary>
	GoTween m_COCardTween;
	GameObject m_GOCollectedCard;
	TCard m_COCreatedCard;
	/// <summary>
	/// Waits a frame, raises the start event, then waits fDelay. It then replaces the icon with the
	/// reveal prefab at the icon's screen position, or at the top-left offset if no icon exists,
	/// and tweens it to the screen centre. The collected count is stored only here. It expects
	/// m_COCreatedCard to be non-null, which EvStageCompleted checks.
	/// </summary>
	IEnumerator ShowCollectedCard(float fDelay)
	{
		yield return null;
		if (EventStartShowingCollectedCard != null) EventStartShowingCollectedCard();
		yield return new WaitForSeconds(fDelay);

		if (m_COCardTween != null) Go.removeTween(m_COCardTween);

		Vector3 vGuiPos;

		if (m_GOCollectedCard)
		{
			vGuiPos = TSingleton<GUICamera>.singleton._GUICamera.WorldToScreenPoint(m_GOCollectedCard.transform.position);
			GameObject.Destroy(m_GOCollectedCard);
		}
		else
		{
			vGuiPos = TSingleton<GUICamera>.singleton._GUICamera.ScreenToWorldPoint(new Vector3(0, Screen.height, 0)) + _IconOffset;
			vGuiPos = TSingleton<GUICamera>.singleton._GUICamera.WorldToScreenPoint(vGuiPos);
		}

		if (m_COCreatedCard.IsTimedActive) m_GOCollectedCard = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>(_PrefabShowingCollectedCardTimedPath));
		else m_GOCollectedCard = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>(_PrefabShowingCollectedCardPath));

		CollectedCardIntro intro = m_GOCollectedCard.GetComponent<CollectedCardIntro>();
		// Puts the card halfway between the intro camera's clip planes, e.g. near 0.3 and far
		// 100.3 give depth 50.3, so ScreenToWorldPoint lands inside the view.
		vGuiPos.z = intro._Camera.nearClipPlane + (intro._Camera.farClipPlane - intro._Camera.nearClipPlane) / 2;
		intro._MovingObject.position = intro._Camera.ScreenToWorldPoint(vGuiPos);
		Vector3 vDestPos = intro._Camera.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height / 2f, vGuiPos.z)) + _CompletedOffset;

		m_COCardTween = Go.to(intro._MovingObject, _TimeShowingCard, new GoTweenConfig().position(vDestPos).setEaseType(GoEaseType.CubicInOut).onComplete(EvMovingCardToShowCompleted));
		// The increment happens before the pool check below, so IsMaxNumber already reflects the
		// new copy.
		IncNumCollectedCard(m_COCreatedCard._CardID);
		TSingleton<SkinsManager>.singleton.recentlyCollectedGift = true;
		TSingleton<GiftQueue>.singleton.RemoveGift(GiftQueue.GiftSource.Friend);

		if (m_vCardsAvailable.ContainsKey(m_COCreatedCard._CardID))
		{
			CollectedCardRotator card = m_GOCollectedCard.GetComponentInChildren<CollectedCardRotator>();

			// A texture scale of 0.5 shows half the width; an offset of 0.5 times _TextureOffset
			// selects the left half for 0 and the right half for 1, while 0.835 in height with
			// offset 0.165 shows the upper part.
			card._Card.GetComponent<Renderer>().material.SetTexture("_MainTex", m_COCreatedCard.LoadTexture());
			card._Card.GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(0.5f, 0.835f));
			card._Card.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0.5F * m_COCreatedCard._TextureOffset, 0.165f));

			// Numbers below 25 are shown as they are; 25 and above are shown minus 24, e.g. 27
			// becomes "03".
			if (m_COCreatedCard._CardNumber < 25) card._Number.text = m_COCreatedCard._CardNumber.ToString("00");
			else card._Number.text = (m_COCreatedCard._CardNumber - 24).ToString("00");

			card._Label.GetComponent<LocalizationTextMesh>()._TextID = m_COCreatedCard._DescriptionID;
			card._Label.text = TSingleton<LocalizationManager>.singleton.GetText(m_COCreatedCard._DescriptionID);
			card._Label.GetComponent<LocalizationTextMeshManualResize>().ManualScaleUpdate();
			if (m_COCreatedCard._Gold)
			{
				card._Rewers.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0.5f, 0.167f));
				card._Frame.GetComponent<Renderer>().material.SetTexture("_MainTex", card._GoldFrameTexture);
				card._Label.color = _GoldTextColor;
			}
			if (QualityManager._Selected != null)
				card._Rewers.GetComponent<Renderer>().material.mainTexture.mipMapBias = QualityManager._Selected.GlobalMipmapBias;
			
			card._Label.GetComponent<Renderer>().material.SetFloat("_Glossiness", 1f);
			card._Number.GetComponent<Renderer>().material.SetFloat("_Glossiness", 0f);
			// After three end-of-frame waits, a card that has reached its maximum is removed from
			// this stage's pool.
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();

			if (m_vCardsAvailable[m_COCreatedCard._CardID].IsMaxNumber) m_vCardsAvailable.Remove(m_COCreatedCard._CardID);
		}

		// The card's own collected handler runs last, after the display has been set up.
		m_COCreatedCard.EvCollectedCard();
	}

	int GetNumNotTimedActiveCards()
	{
		int nNum = 0;
		for (int i = 0; i < _AllCards.Length; i++)
		{
			// Counts every permanent card in _AllCards, including CCard24 and cards flagged
			// _IgnoreStats.
			if (!_AllCards[i].IsTimedActive) nNum++;
		}
		return nNum;
	}

	void SaveTimedActiveCards()
	{
		Dictionary<string, CardData>.Enumerator enumerator = m_vAllCardsData.GetEnumerator();
		while (enumerator.MoveNext())
		{
			// Only timed cards' timers are saved here; permanent counts are written at each
			// increment.
			if (enumerator.Current.Value.IsTimedActive)
			{
				PlayerPrefsWrapper.SetFloatSecure(enumerator.Current.Value.CardID + "_Time", enumerator.Current.Value.TimeLeft);
			}
		}
	}

	//--------------------------------------------------------------//
	void EvCardCollected(BonusCard coCard)
	{
		TSingleton<SfxManager>.singleton.Play(_PrefabSfxCollecedCard);

		// The pickup point is converted from the gameplay camera to the GUI camera's world space
		// at the icon's depth.
		Vector3 vScreenPos = GameCamera.CoRaycastCamera.WorldToScreenPoint(coCard.Position);
		Vector3 vWorldPos = TSingleton<GUICamera>.singleton._GUICamera.ScreenToWorldPoint(vScreenPos) + new Vector3(0, 0, _IconOffset.z);
		Vector3 vGuiPos = TSingleton<GUICamera>.singleton._GUICamera.ScreenToWorldPoint(new Vector3(0, Screen.height, 0)) + _IconOffset;

		if (m_COCardTween != null) Go.removeTween(m_COCardTween);
		if (m_GOCollectedCard) GameObject.Destroy(m_GOCollectedCard);

		// Without a created card no icon is spawned, but the collected flag is still set;
		// EvStageCompleted also checks m_COCreatedCard.
		if (m_COCreatedCard != null)
		{
			if (m_COCreatedCard.IsTimedActive) m_GOCollectedCard = (GameObject)GameObject.Instantiate(_PrefabMovingCollectedCardTimed, vWorldPos, Quaternion.identity);
			else m_GOCollectedCard = (GameObject)GameObject.Instantiate(_PrefabMovingCollectedCard, vWorldPos, Quaternion.identity);

			m_COCardTween = Go.to(m_GOCollectedCard.transform, _TimeMovingCard, new GoTweenConfig().position(vGuiPos).setEaseType(GoEaseType.CubicInOut).onComplete(EvIconMovingCardCompleted));
		}
		m_bCollectedCard = true;
	}

	//--------------------------------------------------------------//
	void EvCardCreatedOnStage(BonusCard coCard)
	{
		// Any card on the stage resets the games-without-card counter and its luck.
		m_nNumGamesWithoutCard = 0;

		if (m_COCreatedCard != null)
		{
			// A permanent card clears the bad-luck bonus and forces a timed card next stage; a
			// timed card is marked as spawned and clears that force, which drives the rotation in
			// EvBtnStartGamePressed.
			if (!m_COCreatedCard.IsTimedActive)
			{
				m_fExtraLuckForPermanentCards = 0;
				PlayerPrefsWrapper.SetInt("ForceSpawnTimedCard", 1);
			}
			else
			{
				PlayerPrefsWrapper.SetInt("TimedCardSpawned_" + m_COCreatedCard._CardID, 1);

				PlayerPrefsWrapper.SetInt("ForceSpawnTimedCard", 0);
			}
		}
		
		m_fExtraLuckFromGamesWithoutCard = 0;
		m_bCardCreatedOnStage = true;
	}

	//--------------------------------------------------------------//
	void EvCargoCollected(Cargo coCargo)
	{
		// The luck-0 roll runs only if no card already appeared this stage; otherwise, or if it
		// fails, the cargo pays out stars.
		if (!m_bCardCreatedOnStage && CreateRandomCard(GameSettings.SelectedDifficulty, 0, false))
		{
			BonusManager.singleton.putBonus(eBonusType.Card, coCargo.Position, true, 0.1f, false, false);
		}
		else
		{
			BonusManager.singleton.EmitStarsBold(coCargo.Position, _StarsFromCargo, 2f, false);
			Stage.singleton.AddExtraStageStars(_StarsFromCargo);
		}
	}

	//--------------------------------------------------------------//
	void EvIconMovingCardCompleted(AbstractGoTween coTween)
	{
		if (EventMovingCardIconCompleted != null) EventMovingCardIconCompleted();
	}

	//--------------------------------------------------------------//
	void EvMovingCardToShowCompleted(AbstractGoTween coTween)
	{
		if (EventShowingCollectedCardCompleted != null) EventShowingCollectedCardCompleted();
	}

	//--------------------------------------------------------------//
	void DialogConsoleSelectStage_EventTournamentStarted(DialogConsoleSelectStage pDialog)
	{
		EvBtnStartGamePressed();
	}

	//--------------------------------------------------------------//
	void EvBtnStartGamePressed()
	{
		// The more-stars flag is fixed at stage start, so a timer ending mid-stage does not change
		// the multiplier.
		m_bMoreStarsFromEnemies = IsTimedCardMoreStarsFromEnemiesActive;
		m_bCardCreatedInBox = false;
		m_bCollectedCard = false;
		m_COCardTween = null;
		m_GOCollectedCard = null;
		m_COCreatedCard = null;

		m_vCardsAvailable.Clear();
		m_vCardsAllCollected.Clear();

		bool hasActiveTimedCard = HasActiveAnyTimedActiveCard;
		// Timed cards join the pool only when no timed card is already running.
		if (!hasActiveTimedCard)
		{
			List<string> vNumTimedCards = new List<string>();
			for(int i = 0;i < _AllCards.Length; i++)
			{
				if (_AllCards[i].IsTimedActive && _AllCards[i].IsAvailableAtStage(GameSettings.SelectedStageType, GameSettings.SelectedDifficulty, GameSettings.SelectedStage))
				{
					m_vCardsAvailable.Add(_AllCards[i]._CardID, _AllCards[i]);
					vNumTimedCards.Add(_AllCards[i]._CardID);
				}
			}

			if (m_vCardsAvailable.Count > 0)
			{
				int nNumSpawnedAlready = 0;
				for (int i = 0; i < vNumTimedCards.Count; i++)
				{
					if (PlayerPrefsWrapper.GetInt("TimedCardSpawned_" + vNumTimedCards[i], 0) == 1)
					{
						nNumSpawnedAlready++;
					}
				}

				// Rotation: timed cards already marked as spawned are dropped. Once all available
				// ones are marked, the marks are cleared and all of them stay. Example: three
				// candidates with two marked leaves one; all three marked resets the marks and
				// keeps all three.
				if (nNumSpawnedAlready >= vNumTimedCards.Count)
				{
					for (int i = 0; i < vNumTimedCards.Count; i++)
					{
						PlayerPrefsWrapper.SetInt("TimedCardSpawned_" + vNumTimedCards[i], 0);
					}
				}
				else
				{
					for (int i = 0; i < vNumTimedCards.Count; i++)
					{
						if (PlayerPrefsWrapper.GetInt("TimedCardSpawned_" + vNumTimedCards[i], 0) == 1)
						{
							m_vCardsAvailable.Remove(vNumTimedCards[i]);
						}
					}
				}
			}
		}

		// When forcing applies, permanent cards are never added, so the pool holds only timed
		// cards.
		bool bForceTimedCardOnThisStage = (!hasActiveTimedCard && PlayerPrefsWrapper.GetInt("ForceSpawnTimedCard", 0) == 1 && m_vCardsAvailable.Count > 0);

		if (!bForceTimedCardOnThisStage)
		{
			for (int i = 0; i < _AllCards.Length; i++)
			{
				if (!_AllCards[i].IsTimedActive)
				{
					if (_AllCards[i].IsAvailableAtStage(GameSettings.SelectedStageType, GameSettings.SelectedDifficulty, GameSettings.SelectedStage))
						m_vCardsAvailable.Add(_AllCards[i]._CardID, _AllCards[i]);
					else if (!_AllCards[i]._IgnoreStats && _AllCards[i].IsMaxNumber)
						m_vCardsAllCollected.Add(_AllCards[i]._CardID, _AllCards[i]);
				}
			}
		}

		if (m_vCardsAvailable.ContainsKey("CCard24"))
		{
			// CCard24 stays only when the maxed, unavailable permanent cards number at least the
			// permanent count minus one; with 25 permanent cards, 24 must be in that map.
			if (m_vCardsAllCollected.Count < GetNumNotTimedActiveCards() - 1) m_vCardsAvailable.Remove("CCard24");
		}

		// With the default of 2 this reads "Stage2Status".
		m_bActive = PlayerPrefsWrapper.GetInt("Stage" + _CompleteStageToActivate + "Status", 0) == 2;
	}

	//--------------------------------------------------------------//
	void EvStageCompleted()
	{
		// The reveal starts only when a created card was also picked up.
		if (m_bCollectedCard && m_COCreatedCard != null)
		{
			StartCoroutine(ShowCollectedCard(_DelayShowingCard));
		}

		// A finished game with no card on the stage counts as a miss and raises the games luck.
		if (IsActive && !m_bCardCreatedOnStage)
		{
			m_nNumGamesWithoutCard++;
			m_fExtraLuckFromGamesWithoutCard = Mathf.Clamp(m_fExtraLuckFromGamesWithoutCard + _ExtraLuckFromGamesWithoutCards, 0f, _MaxExtraLuckFromGamesWithoutCards);
		}
		m_bCardCreatedOnStage = false;

		if (!IsActive && GameSettings.SelectedStage == _CompleteStageToActivate && GameSettings.SelectedStageType == GameSettings.EStageType.NORMAL)
		{
			IsActive = true;
		}
	}

	//--------------------------------------------------------------//
	void EvGameOver()
	{
		// Game over counts misses the same way but starts no reveal, so a card picked up here is
		// never stored.
		if (IsActive && !m_bCardCreatedOnStage)
		{
			m_nNumGamesWithoutCard++;
			m_fExtraLuckFromGamesWithoutCard = Mathf.Clamp(m_fExtraLuckFromGamesWithoutCard + _ExtraLuckFromGamesWithoutCards, 0f, _MaxExtraLuckFromGamesWithoutCards);
		}
		m_bCardCreatedOnStage = false;
	}

	//--------------------------------------------------------------//
	void EvCardFromCloud(string strKey)
	{
		if (!string.IsNullOrEmpty(strKey) && m_vAllCardsData.ContainsKey(strKey))
		{
			// The in-memory count is reloaded from what the cloud sync wrote to prefs.
			m_vAllCardsData[strKey].SetNumCards(PlayerPrefsWrapper.GetIntSecure(strKey, 0));
			// With 24 or more permanent cards, the pending radar card's stage, difficulty and card
			// prefs are cleared.
			if (NumCollectedPermanentCards >= 24)
			{
				PlayerPrefsWrapper.SetIntSecure("ForceCardStageNum", -1);
				PlayerPrefsWrapper.SetIntSecure("ForceCardStageDifficulty", -1);
				PlayerPrefsWrapper.SetIntSecure("ForceCardOnStage", -1);
			}
			if (EventNewCardFromCloud != null)
			{
				EventNewCardFromCloud(m_vAllCardsData[strKey]);
			}
		}
	}

	void EvCollectedSkinOnStage(string strSkinID)
	{
		// A skin pickup on a stage forces a timed card on the next one.
		PlayerPrefsWrapper.SetInt("ForceSpawnTimedCard", 1);
	}

	//--------------------------------------------------------------//
	[Conditional("DEBUG_CARDS")]
	void Log(string strMessage)
	{
		Debug.Log("CardsManager->" + strMessage);
	}

	[Conditional("UNITY_EDITOR")]
	void AwakeEditor()
	{
		// Editor-only: when no cards are set, copies the settings from the "#System" prefab's
		// CardsManager and builds the pool.
		if (_AllCards == null)
		{
			CardsManager cm = ((GameObject)Resources.Load("Prefabs/#System")).GetComponent<CardsManager>();
			_AllCards = cm._AllCards;
			_PrefabMovingCollectedCard = cm._PrefabMovingCollectedCard;
			_PrefabShowingCollectedCardPath = cm._PrefabShowingCollectedCardPath;
			_PrefabMovingCollectedCardTimed = cm._PrefabMovingCollectedCardTimed;
			_PrefabShowingCollectedCardTimedPath = cm._PrefabShowingCollectedCardTimedPath;
			_CompletedOffset = cm._CompletedOffset;
			_DelayShowingCard = cm._DelayShowingCard;
			_IconOffset = cm._IconOffset;
			_TimeMovingCard = cm._TimeMovingCard;
			_TimeShowingCard = cm._TimeShowingCard;
			_GoldTextColor = cm._GoldTextColor;
			_PrefabSfxCollecedCard = cm._PrefabSfxCollecedCard;
			EvBtnStartGamePressed();
		}
	}

	/// <summary>
	/// Compiled in when either DEBUG_CARDS or CONSOLE_ENABLED is defined.
	/// </summary>
	[Conditional("DEBUG_CARDS")]
	[Conditional("CONSOLE_ENABLED")]
	public void UnlockAll()
	{
		IDUtils.UtilTime.SaveTime("CardsManagerTime", System.DateTime.Now);

		// Writes count 1 for CCard1 to CCard40 straight into prefs; in-memory CardData keeps its
		// old counts.
		for (int i = 1; i <= 40; i++)
		{
			PlayerPrefsWrapper.SetIntSecure("CCard" + i, 1);
		}
	}

	//--------------------------------------------------------------//
	public void OnGUICards(ref Vector2 vPos, ref Vector2 vOffset)
	{
	}
	//--------------------------------------------------------------//
	// Api
	//--------------------------------------------------------------//

	public float ExtraLuckForPermanentCards
	{
		get { return m_fExtraLuckForPermanentCards; }
		set { m_fExtraLuckForPermanentCards = value; }
	}
	public int HangarNumExtraSpace
	{
		get { return 0; }
	}
	public float ExtraCardLuckModificator
	{
		// Added to the box spawn threshold in CheckIfCanSpawnCard.
		get { return m_vAllCardsData["CCard2"].Modificator + TSingleton<SkinsManager>.singleton.CardProbabilityModifier; }
	}
	public float ExtraSkinLuckModificator
	{
		get { return m_vAllCardsData["CCard12"].Modificator; }
	}
	public bool LuckyEnergyShieldAvailable
	{
		get { return m_vAllCardsData["CCard3"].NumCollected > 0; }
	}
	public float LuckyEnergyShieldModificator
	{
		get { return m_vAllCardsData["CCard3"].Modificator; }
	}
	public float HangarProductionSpeedModificator
	{
		get { return 1; }
	}
	//--------------------------------------------------------------//
	public bool HasLeftWingman
	{
		get { return m_vAllCardsData["CCard6"].NumCollected > 0; }
	}
	public bool HasRightWingman
	{
		get { return m_vAllCardsData["CCard5"].NumCollected > 0; }
	}
	public float UpgradeProductionSpeedModificator
	{
		get { return 1; }
	}
	public float SaveHumansSpeedModificator
	{
		// The modifier is clamped to 0..0.9, so the result never drops below 0.1; e.g. 0.25 gives
		// 0.75.
		get { return 1f - Mathf.Clamp(m_vAllCardsData["CCard8"].Modificator, 0, 0.9f); }
	}
	public bool FuryModeAvailable
	{
		get { return m_vAllCardsData["CCard9"].NumCollected > 0; }
	}
	public int NumExtraFirerates
	{
		// Copies of CCard10 plus the rounded CCard27 modifier, which is 0 once that timer has
		// ended.
		get { return m_vAllCardsData["CCard10"].NumCollected + Mathf.RoundToInt(m_vAllCardsData["CCard27"].Modificator); }
	}
	public int NumTimedMaxFirerates
	{
		get { return Mathf.RoundToInt(m_vAllCardsData["CCard27"].Modificator); }
	}
	public bool IsTimedMaxFirerate
	{
		get { return Mathf.RoundToInt(m_vAllCardsData["CCard27"].Modificator) > 0; }
	}
	public float MissileForceModificator
	{
		get { return 1 + m_vAllCardsData["CCard13"].Modificator; }
	}
	public float MissileExtraFirerateModificator
	{
		// Returns 1 when the card is not owned; otherwise the count-times-value modifier.
		get { return (m_vAllCardsData["CCard35"].NumCollected > 0) ? m_vAllCardsData["CCard35"].Modificator : 1f; }
	}
	public float LaserForceModificator
	{
		get { return 1 + m_vAllCardsData["CCard32"].Modificator; }
	}
	public float MegabombForceModificator
	{
		get { return 1 + m_vAllCardsData["CCard33"].Modificator; }
	}
	public float EnergyShieldTimeModificator
	{
		get { return 1; }
	}
	public float ShipRescueRangeModificator
	{
		get { return 1 + m_vAllCardsData["CCard17"].Modificator; }
	}
	public float ShopPriceModificator
	{
		// e.g. a modifier of 0.2 gives 0.8.
		get { return 1 - m_vAllCardsData["CCard18"].Modificator; }
	}
	public bool HasHealthRegen
	{
		get { return m_vAllCardsData["CCard19"].NumCollected > 0; }
	}
	public float HealthRegenSpeed
	{
		get { return m_vAllCardsData["CCard19"].Modificator; }
	}
	public int NumExtraEnergyShields
	{
		get { return m_vAllCardsData["CCard20"].NumCollected; }
	}
	public int NumExtraLasers
	{
		get { return m_vAllCardsData["CCard21"].NumCollected; }
	}
	public int NumExtraMegaBombs
	{
		get { return m_vAllCardsData["CCard22"].NumCollected; }
	}
	public float ShipSpeedModificator
	{
		get { return 1 + m_vAllCardsData["CCard23"].Modificator; }
	}
	public bool HasShipExtraTexture
	{
		get { return m_vAllCardsData["CCard24"].NumCollected > 0; }
	}
	public int MagnesExtraUpgrade
	{
		get { return 0; }
	}
	public bool HasRandomPowerupAtStart
	{
		get { return m_vAllCardsData["CCard30"].IsActive; }
	}
	public bool HasDisableEMPField
	{
		get { return m_vAllCardsData["CCard11"].IsActive; }
	}


	public bool HasExtraHealth
	{
		get { return (false); }
	}

	protected bool HasStarDoubler
	{
		get { return false; }
	}

	public float DroneExtraPowerup
	{
		get { return m_vAllCardsData["CCard36"].Modificator; }
	}

	public bool HasGhost
	{
		get { return m_vAllCardsData["CCard37"].NumCollected > 0; }
	}

	public bool IsStarDoublerActive
	{
		get { return HasStarDoubler; }
	}
	public bool IsPowerStationLaserActive
	{
		get { return m_vAllCardsData["CCard14"].IsActive; }
	}
	public bool IsPowerStationMegabombActive
	{
		get { return m_vAllCardsData["CCard15"].IsActive; }
	}
	public bool IsPowerStationEShieldActive
	{
		get { return m_vAllCardsData["CCard16"].IsActive; }
	}

	/// <summary>
	/// Latched in EvBtnStartGamePressed from CCard38's active state.
	/// </summary>
	bool m_bMoreStarsFromEnemies = false;

	public bool IsMoreStarsFromEnemiesActive
	{
		get { return m_bMoreStarsFromEnemies; }
	}

	public int MoreStarsFromEnemiesMultiplier
	{
		// Convert.ToInt32 rounds the card value to the nearest int, with halves going to the even
		// number.
		get { return m_bMoreStarsFromEnemies ? Convert.ToInt32(m_vAllCardsData["CCard38"]._Card.GetValue()) : 1; }
	}

	bool IsTimedCardMoreStarsFromEnemiesActive
	{
		get { return m_vAllCardsData["CCard38"].IsActive; }
	}

	public class FriendCardData
	{
		public string friendId;
		public string friendAlias;
		public string cardID;
	}

	/// <summary>
	/// Pairs a TCard with its owned count and remaining seconds; a timed card holds count 1 while
	/// its timer runs.
	/// </summary>
	public class CardData
	{
		public TCard _Card;
		int m_nNumCollected;
		float m_fTimer;
		bool m_bJustCollected;

		public event Action<CardData> EventTimedCardFinished;

		public CardData(int nNumCollected, TCard coCard)
		{
			m_nNumCollected = nNumCollected;
			_Card = coCard;
		}
		public CardData(int nNumCollected, TCard coCard, float fCurrentTimer)
		{
			m_nNumCollected = nNumCollected;
			_Card = coCard;
			m_fTimer = fCurrentTimer;
		}

		public bool IsActive
		{
			get
			{
				// Permanent cards are active once owned; timed cards only while the timer is above
				// zero.
				if (!IsTimedActive) return m_nNumCollected > 0;
				return TimeLeft > 0f;
			}
		}

		public bool IsTimedActive
		{
			get { return _Card.IsTimedActive; }
		}

		public bool IsMaxNumber
		{
			get { return _Card.IsMaxNumber; }
		}

		public bool IsJustCollected
		{
			get { return m_bJustCollected; }
			private set { m_bJustCollected = value; }
		}

		public bool IsCollected
		{
			get { return NumCollected > 0; }
		}
		public int NumCollected
		{
			get { return m_nNumCollected; }
		}
		public float TimeLeft
		{
			get { return m_fTimer; }
			// Negative values are stored as 0.
			set { m_fTimer = Mathf.Max(value, 0); }
		}
		public string TextTimeLeft
		{
			get { return FormatTime(Mathf.CeilToInt(m_fTimer)); }
		}
		public float TimeLeft01
		{
			// e.g. 30 seconds left of 120 gives 0.25.
			get { return Mathf.Clamp01(TimeLeft / TimeActive); }
		}
		public float TimeActive
		{
			get { return _Card.TimeActive; }
		}
		public float Modificator
		{
			get
			{
				// Count times card value, e.g. 3 copies of 0.05 give 0.15; timed cards give 0 once
				// the timer reaches zero.
				if (!IsTimedActive) return m_nNumCollected * _Card.GetValue();
				if (TimeLeft > 0) return m_nNumCollected * _Card.GetValue();
				return 0;
			}
		}
		public string CardID
		{
			get { return _Card._CardID; }
		}
		public string Description
		{
			get { return TSingleton<LocalizationManager>.singleton.GetText(_Card._DescriptionID); }
		}
		public string Story
		{
			get { return TSingleton<LocalizationManager>.singleton.GetText(_Card._StoryID); }
		}
		public string Name
		{
			get { return TSingleton<LocalizationManager>.singleton.GetText(_Card._ShortDescriptionID); }
		}

		public void AddCollectedCard()
		{
			if (!IsTimedActive)
			{
				// Permanent cards stop counting at their maximum.
				if (!_Card.IsMaxNumber) m_nNumCollected++;
			}
			else
			{
				m_nNumCollected = 1;
				// Collecting a running timed card stacks time, e.g. 40 seconds left plus 120 gives
				// 160.
				m_fTimer += _Card.TimeActive;
			}
			IsJustCollected = true;
		}
		public void SetNumCards(int nNumCards)
		{
			m_nNumCollected = nNumCards;
		}
		public void Reset()
		{
			m_nNumCollected = 0;
			m_fTimer = 0;
		}
		public void Update(float fDeltaTime)
		{
			// When the timer crosses zero it is pinned at 0, so the finish handlers fire once.
			if (IsTimedActive && m_fTimer > 0)
			{
				m_fTimer -= fDeltaTime;
				if (m_fTimer <= 0)
				{
					m_fTimer = 0;
					_Card.EvTimeCardFinished();
					if (EventTimedCardFinished != null) EventTimedCardFinished(this);
				}
			}
		}
		public void InitJustCollected()
		{
			// Unlike AddCollectedCard, this resets the timer to the full duration instead of
			// adding to it.
			if (_Card.IsTimedActive) m_fTimer = _Card.TimeActive;
			IsJustCollected = false;
		}

		public string FormatTime(float fSeconds)
		{
			// Rounds up to whole seconds, e.g. 3725 gives "01:02:05", 75 gives "01:15" and 9 gives
			// "00:09".
			int minutes = Mathf.CeilToInt(fSeconds);
			TimeSpan span = new TimeSpan(0, 0, minutes);

			if (span.Hours >= 1)
				return span.Hours.ToString("D2") + ":" + span.Minutes.ToString("D2") + ":" + span.Seconds.ToString("D2");
			if (span.Minutes >= 1)
				return span.Minutes.ToString("D2") + ":" + span.Seconds.ToString("D2");
			return "00" + ":" + span.Seconds.ToString("D2");
		}
	}
}
