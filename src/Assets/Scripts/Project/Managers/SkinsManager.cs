/*
 * Keeps the catalogue of ship skins and decides whether a stage box or cargo drops a skin, which
 * skin it is, and which collected skin each player flies. Awake wraps every entry of _AllSkins in
 * a SkinData keyed by _SkinID, restores the luck counters and both selections from secure prefs,
 * and subscribes to stage, dialog, cloud and pickup events. At each stage start
 * UpdateCollectedSkins rebuilds the set of skins available for the chosen stage and difficulty.
 * CheckIfCanSpawnSkin and GetRandomSkin then pick a skin into m_COCreatedSkin. The BonusSkin
 * events mark it created and collected, and EvStageCompleted runs ShowCollectedSkin, which awards
 * the part. The luck counters carry over between games and are written back on pause and quit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton manager, so only the instance equal to TSingleton&lt;SkinsManager&gt;.singleton
/// initialises data and subscribes to events; any other instance stays inert.
/// </summary>
public class SkinsManager : TSingleton<SkinsManager>
{
	// ----------------------------------------------------------------------------
	// STATIC
	// ----------------------------------------------------------------------------

	// advertisment moving
	[Header("Prefabs")]
	public GameObject _PrefabMovingCollectedSkin = null;

	// stage end card showing
	[Header("ShowingCollectedSkin")]
	public string _PrefabShowingCollectedSkinPath = null;
	public GameObject _PrefabSfxCollecedSkin = null;
	public Vector3 _IconOffset;
	public Vector3 _CompletedOffset;
	
	public const int NUM_SKINS = 9;

	/// <summary>
	/// Element 0 is forced collected in Awake and Reset and is the fallback of AnniversarySkin and
	/// getRandomUnlockedSkin. The selection code assumes element i carries skin number i+1, because
	/// it passes index+1 to SelectSkin.
	/// </summary>
	[ArrayPrettyIndexerAttribute(1, "Skin")]
	public Skin[] _AllSkins;
	public Skin _CoopSkin;
	
	public Color _GoldTextColor;
	public Color _GoldIconColor;
	
	[Header("Settings")]
	public int _CompleteStageToActivate = 2;
	/// <summary>
	/// Stars emitted and added to the stage total when a cargo pickup does not yield a skin.
	/// </summary>
	public int _StarsFromCargo = 50;
	public float _DelayShowingSkin = 0.5f;
	public float _TimeMovingSkin = 1.0f;
	public float _TimeShowingSkin = 1.0f;
	
	[Header("Luck Settings")]
	public float _ExtraLuckFromBadLuck = 0.1f;
	public float _MaxExtraLuckFromBadLuck = 0.5f;
	/// <summary>
	/// Added after every finished game in which no skin spawned, capped at
	/// _MaxExtraLuckFromGamesWithoutSkins; with the defaults the cap of 0.6 is reached after 120
	/// such games.
	/// </summary>
	public float _ExtraLuckFromGamesWithoutSkins = 0.005f;
	public float _MaxExtraLuckFromGamesWithoutSkins = 0.6f;
	/// <summary>
	/// Once m_nNumGamesWithoutSkin reaches this count, CheckIfCanSpawnSkin forces the probability
	/// to 1 and GetRandomSkin falls back to any available skin.
	/// </summary>
	public int _MaxNumGamesWithoutSkin = 100;
	
	[Tooltip("bazowe prawdopodobieństwo wingmana")]
	public float _WingmanProbabilityBase = 0.10f;
	[Tooltip("Zwiększenie prawdopodobieństwa wingmana po grze w której nie wypadł")]
	public float _WingmanProbabilityIncrease = 0.10f;
	
	[Header("Wingmani")]
	[Tooltip("Globalne włączenie wingmanów")]
	public bool _WingmenEnabled;
	
	/// <summary>
	/// Built once in Awake from _AllSkins and never cleared. GetCollectedSkin, SelectSkin and the
	/// cloud handler look skins up here by ID.
	/// </summary>
	private Dictionary<string, SkinData> m_vAllSkinsData			= new Dictionary<string, SkinData>();
	/// <summary>
	/// Skins that can drop on the currently selected stage, type and difficulty; rebuilt by
	/// UpdateCollectedSkins, and ShowCollectedSkin removes a skin from it once fully collected.
	/// </summary>
	private Dictionary<string, Skin>	m_vSkinsAvailable			= new Dictionary<string, Skin>();
	/// <summary>
	/// Collected skins that are not in the available set for the current stage.
	/// </summary>
	private Dictionary<string, Skin>	m_vSkinsAllCollected		= new Dictionary<string, Skin>();
	
	private float currentWingmanProbability = 0.0f;
	
	[HideInInspector]
	public bool recentlyCollectedGift;
	
	private bool		m_bActive;
	/// <summary>
	/// Set when GetRandomSkin returns a skin, so CheckIfCanSpawnSkin refuses a second box skin in
	/// the same stage.
	/// </summary>
	private bool		m_bSkinCreatedInBox;
	/// <summary>
	/// Set by the BonusSkin created event and cleared after every stage completion or game over; it
	/// decides whether that game counts as one without a skin.
	/// </summary>
	private bool		m_bSkinCreatedOnStage;
	private bool		m_bCollectedSkin;
	/// <summary>
	/// Persisted under "NGWCS" together with the two extra-luck floats.
	/// </summary>
	private int			m_nNumGamesWithoutSkin;
	private float		m_fExtraLuckFromBadLuck;
	private float		m_fExtraLuckFromGamesWithoutSkin;
	private GoTween		m_COSkinTween;
	private GameObject	m_GOCollectedSkin;
	/// <summary>
	/// The skin chosen by the last CreateRandomSkin call; EvSkinCollected and ShowCollectedSkin
	/// read it, and UpdateCollectedSkins clears it.
	/// </summary>
	private Skin		m_COCreatedSkin;
	private Skin		m_SelectedSkin;
	private Skin		m_SelectedSkinCoop;
	
	// ----------------------------------------------------------------------------
	// EVENTS
	// ----------------------------------------------------------------------------
	
	public static event System.Action EventReceivedFriendSkins;
	
	public static event System.Action				EventMovingSkinIconCompleted;
	public static event System.Action				EventStartShowingCollectedSkin;
	public static event System.Action				EventShowingCollectedSkinCompleted;
	public static event System.Action<SkinData>		EventNewSkinFromCloud;
	public static event System.Action<SkinData, Skin.SkinParts> EventCollectedSkin;
	
	public static event System.Action<int, bool>		EventShowroomShipSelected;
	public static event System.Action<int> EventSkinSelected;
	public static event System.Action<string>			EventCollectedSkinOnStage;
	// ----------------------------------------------------------------------------
	// METHODS
	// ----------------------------------------------------------------------------
	// pub
	
	//
	public bool IsSkinCollected
	{
		get { return m_bCollectedSkin; }
	}
	//
	public bool WasSkinCreatedInBox
	{
		get { return m_bSkinCreatedInBox; }
	}
	
	public bool NoCollisionDamage
	{
		get { return false; }
	}
	
	public bool MaxFirerateHalved
	{
		get { return false; }
	}
	
	public float CardProbabilityModifier
	{
		get
		{
			// In coop the larger of the two skins' modifiers applies.
			if( Player.secondPlayer == null )
				return SelectedSkinMainPlayer.CardProbabilityModifier;
			
			return Mathf.Max( SelectedSkinMainPlayer.CardProbabilityModifier, SelectedSkinCoop.CardProbabilityModifier );
		}
	}
	
	public bool CanSpawnFriendPlayer
	{
		get
		{
			// NumCollectedSkins includes the always-collected element 0, so a player who has only
			// the default skin plus one more reaches the required 2. The threshold rises to 3 when
			// the anniversary skin counts among them.
			return
				_WingmenEnabled &&
				PlayerPrefsWrapper.GetInt("Stage3Status", 0) != 0 &&
				( AnniversarySkin.IsCollected ? NumCollectedSkins >= 3 : NumCollectedSkins >= 2 );
        }
	}
	
	public float WingmanProbability( int stage )
	{
		// Not clamped: with the defaults and 3 recorded games it yields 0.10 + 3 × 0.10 = 0.40,
		// and from 9 games it exceeds 1.
		return _WingmanProbabilityBase + GamesWithoutWingmanSpawn( stage ) * _WingmanProbabilityIncrease;
	}
	
	public int GamesWithoutWingmanSpawn( int stage )
	{
		// The counter is stored per stage, so stage 4 uses the key "GamesWithoutWingmanSpawn4".
		return PlayerPrefsWrapper.GetIntSecure( "GamesWithoutWingmanSpawn" + stage, 0 );
	}
	
	public void SetGamesWithoutWingmanSpawn( int stage, int val )
	{
		PlayerPrefsWrapper.SetIntSecure( "GamesWithoutWingmanSpawn" + stage, val );
	}
	
	/// <summary>
	/// SelectSkin writes it on a non-temporary main-player selection, and ResetTempSkin restores
	/// it; -1 means nothing has been stored yet.
	/// </summary>
	private int m_storedSkinNumber = -1; // do przywrócenia po zakończeniu handicap stage
	
	public bool HasCollectedAnySkin
	{
		get
		{
			// Starts at 1, so the default skin at element 0 does not count.
			for( int idx = 1; idx < _AllSkins.Length; ++idx )
			{
				if( _AllSkins[ idx ].IsCollected )
					return true;
			}
			
			return false;
		}
	}

	public bool HasCollectedAnySkinParts
	{
		get
		{
			for( int idx = 1; idx < _AllSkins.Length; ++idx )
			{
				if( _AllSkins[ idx ].HasCollectedAnyParts )
					return true;
			}

			return false;
		}
	}

	//
	public bool IsActive
	{
		get { return m_bActive; }
		protected set { m_bActive = value; }
	}
	
	//
	public bool CanFindAnySkinPart
	{
		get
		{
			// Checks against the NORMAL stage type, Normal difficulty and the highest unlocked
			// stage, not the stage that is currently selected.
			for( int idx = 0; idx < _AllSkins.Length; ++idx )
			{
				if( !_AllSkins[idx].IsCollected &&
                    _AllSkins[idx].IsAvailableAtStage( GameSettings.EStageType.NORMAL, EGameDifficulty.Normal, GameSettings.GetMaxStageUnlocked() ) )
				{
					return true;
				}
			}
			
			return false;
		}
	}
	
	//
	public bool CollectedAllSkins
	{
		get
		{
			// Returns true on an empty array.
			for( int idx = 0; idx < _AllSkins.Length; ++idx )
			{
				if( !_AllSkins[idx].IsCollected )
				{
					return false;
				}
			}
			
			return true;
		}
	}
	
	//
	public int NumAvailableSkins
	{
		// Reflects only the last UpdateCollectedSkins call.
		get { return m_vSkinsAvailable.Count; }
	}
	
	//
	public int NumCollectedSkins
	{
		get { 
			int result = 0;
			for( int idx = 0; idx < _AllSkins.Length; ++idx )
			{
				if(_AllSkins[idx].IsCollected)
					result++;
			}
			return result;
		}
	}
	[HideInInspector]
	public int AnniversaryRewardSkinIdx = -1;
	//
	public string[] AllAvailableSkinsNames
	{
		get
		{
			// Returns a new array on each call, in the dictionary's enumeration order.
			List<string> vStr = new List<string>( m_vSkinsAvailable.Keys );
			return vStr.ToArray();
		}
	}
	
	//
	public Skin SelectedSkinMainPlayer
	{
		get { return m_SelectedSkin; }
	}
	
	//
	public Skin SelectedSkinCoop
	{
		get { return m_SelectedSkinCoop; }
	}
	//

	public bool ShouldAwardBonusSkin
	{
		get { return PlayerPrefsWrapper.GetIntSecure( "AwardBonusSkin", 0 ) == 1; }
		set { PlayerPrefsWrapper.SetIntSecure( "AwardBonusSkin", value ? 1 : 0 ); }
	}
	
	public bool IsBonusSkinAwarded
	{
		// The index check comes first, so -1 never reaches the array.
		get { return AnniversaryRewardSkinIdx >= 0 && m_vAllSkinsData[_AllSkins[AnniversaryRewardSkinIdx]._SkinID].IsCollected; }
	}
	
	public Skin AnniversarySkin {
		get
		{
			// Falls back to element 0 when no skin is flagged as the anniversary reward.
			if( AnniversaryRewardSkinIdx >= 0 )
				return	_AllSkins[ AnniversaryRewardSkinIdx ];
			
			return _AllSkins[0];
		}
	}
	
	public void AwardBonusSkin()
	{
		// Acts only while the persisted flag is set and an anniversary skin exists. It completes
		// the skin, records it as newly unlocked, raises EventCollectedSkin with the Body part,
		// and clears the flag so the award happens once per flag set.
		if( ShouldAwardBonusSkin && AnniversaryRewardSkinIdx >= 0 )
		{
			m_vAllSkinsData[_AllSkins[AnniversaryRewardSkinIdx]._SkinID].SetCollectedFully();
			PlayerPrefsWrapper.SetInt( "NewSkinUnlocked", _AllSkins[AnniversaryRewardSkinIdx]._SkinNumber );
			
			if( EventCollectedSkin != null )
				EventCollectedSkin( m_vAllSkinsData[_AllSkins[AnniversaryRewardSkinIdx]._SkinID], Skin.SkinParts.Body );
			
			ShouldAwardBonusSkin = false;
		}
	}
	
	public SkinData GetFirstActiveSkin()
	{
		// Returns the first collected entry in dictionary enumeration order, or null if none is
		// collected.
		var dictEnumerator = m_vAllSkinsData.GetEnumerator();
		
		while( dictEnumerator.MoveNext() )
		{
			if( dictEnumerator.Current.Value.IsCollected )
			{
				return dictEnumerator.Current.Value;
			}
		}
		
		return null;
	}
	
	// ----------------------------------------------------------------------------
	
	public bool CheckIfCanSpawnSkin( float fMinProb, bool lastBox )
	{
		// Radar stages never spawn skins.
		if( TSingleton<CardsManager>.singleton.IsPlayingRadarStage() )
		{
			return false;
		}
		// For the last box, a positive "BoxSkinProb" from config replaces the caller's minimum
		// probability.
		if (lastBox && TSingleton<ConfigManager>.singleton.getProperty<float>("BoxSkinProb") > 0f)
		{
			fMinProb = TSingleton<ConfigManager>.singleton.getProperty<float>("BoxSkinProb");
		}

		fMinProb += TSingleton<CardsManager>.singleton.ExtraSkinLuckModificator;
		
		// After _MaxNumGamesWithoutSkin games the chance becomes certain; the card bonus added
		// just before is overwritten.
		if( m_nNumGamesWithoutSkin >= _MaxNumGamesWithoutSkin )
			fMinProb = 1.0f;
			
		// Example: fMinProb 0.2 plus an extra of 0.1 from games without a skin passes when
		// Random.value ≤ 0.3. The roll only happens when active, no skin or card came from a box
		// yet, and at least one skin is available.
		if( IsActive && !WasSkinCreatedInBox && !TSingleton<CardsManager>.singleton.WasCardCreatedInBox &&
			NumAvailableSkins > 0 && Random.value <= fMinProb + m_fExtraLuckFromGamesWithoutSkin )
			return true;
		
		return false;
	}
	
	// overrides
	protected override void Awake()
	{
		base.Awake();
		
		// A duplicate instance keeps its own empty state and does not subscribe.
		if( this == TSingleton<SkinsManager>.singleton )
		{
			// Element 0 is marked fully collected both before and after the Init loop, so it ends
			// collected whatever Init does to its state.
			_AllSkins[0].SetCollectedFully();
			
			for( int idx = 0; idx < _AllSkins.Length; ++idx )
			{
				_AllSkins[idx].Init();
				// Dictionary.Add throws if two skins share a _SkinID.
				m_vAllSkinsData.Add( _AllSkins[idx]._SkinID, new SkinData( _AllSkins[idx] ) );
				
				// If several skins are flagged, the last one wins.
				if( _AllSkins[idx].AnniversaryRewardSkin )
				{
					AnniversaryRewardSkinIdx = idx;
				}
			}
			
			_AllSkins[0].SetCollectedFully();
			
			recentlyCollectedGift = false;
			
			// These keys are the same ones written in OnApplicationPause and EvOnApplicationQuit.
			m_fExtraLuckFromBadLuck = PlayerPrefsWrapper.GetFloatSecure( "ELFBLS", 0.0f );
			m_fExtraLuckFromGamesWithoutSkin = PlayerPrefsWrapper.GetFloatSecure( "ELFGWCS", 0.0f );
			m_nNumGamesWithoutSkin = PlayerPrefsWrapper.GetIntSecure( "NGWCS", 0 );
			
			BonusSkin.EventSkinCollected		+= EvSkinCollected;
			BonusSkin.EventSkinCreated			+= EvSkinCreatedOnStage;
			
			Stage.EventStageCompleted += EvStageCompleted;
			Stage.EventGameOver += EvGameOver;
			
			DialogConsoleSelectDifficulty.EventBtnStartStagePressed			+= EvBtnStartGamePressed;
			DialogConsoleSelectStage.EventTournamentStarted += DialogConsoleSelectStage_EventTournamentStarted;
			DialogConsoleSelectStage.EventStartInitializing += EvDialogSelectStageMobileStartInitializing;
			
			IDCloudGameSpecific.EventSkinFromCloud			+= EvSkinFromCloud;
			IDRefundator.EventSkinFromCloud					+= EvSkinFromCloud;
			
			SystemManager.EventOnApplicationQuit			+= EvOnApplicationQuit;
			
			// Skin number 1 is the default. If the stored number is not a collected skin,
			// SelectSkin returns false and the field keeps its previous value.
			SelectSkin( PlayerPrefsWrapper.GetIntSecure( "SelectedSkin", 1 ), true, false );
			SelectSkin( PlayerPrefsWrapper.GetIntSecure( "SelectedSkinCoop", 1 ), false, false );
			
			UpdateCollectedSkins();
			
			IDGameCenterWrapper.EventLogInSuccess += EvLoginToGCSuccess;
		}
	}
	
	protected override void SingletonStart()
	{
		base.SingletonStart();
		// nothing
	}
	
	protected override void OnDestroy()
	{
		// Unsubscribes only on the instance that subscribed in Awake.
		if( this == TSingleton<SkinsManager>.singleton )
		{
			BonusSkin.EventSkinCollected					-= EvSkinCollected;
			BonusSkin.EventSkinCreated						-= EvSkinCreatedOnStage;

			DialogConsoleSelectDifficulty.EventBtnStartStagePressed -= EvBtnStartGamePressed;
			DialogConsoleSelectStage.EventTournamentStarted -= DialogConsoleSelectStage_EventTournamentStarted;
			DialogConsoleSelectStage.EventStartInitializing -= EvDialogSelectStageMobileStartInitializing;
			
			Stage.EventStageCompleted -= EvStageCompleted;
			Stage.EventGameOver -= EvGameOver;
			
			IDCloudGameSpecific.EventSkinFromCloud			-= EvSkinFromCloud;
			IDRefundator.EventSkinFromCloud					-= EvSkinFromCloud;

			IDGameCenterWrapper.EventLogInSuccess -= EvLoginToGCSuccess;
			
			SystemManager.EventOnApplicationQuit			-= EvOnApplicationQuit;
		}
		
		base.OnDestroy();

	}
	//
	private void OnApplicationPause( bool bPause )
	{
		// On pause the luck counters are saved. The first time this runs with gifts unlocked, the
		// persisted flag is set and a local notification is scheduled 3600 seconds ahead; later
		// pauses skip it because the flag stays 1.
		if( bPause )
		{
			PlayerPrefsWrapper.SetFloatSecure( "ELFBLS", m_fExtraLuckFromBadLuck );
			PlayerPrefsWrapper.SetFloatSecure( "ELFGWCS", m_fExtraLuckFromGamesWithoutSkin );
			PlayerPrefsWrapper.SetIntSecure( "NGWCS", m_nNumGamesWithoutSkin );
			
			if ( TSingleton<GiftsManager>.singleton.Unlocked && PlayerPrefsWrapper.GetIntSecure( "CanAwardBonusSkin", 0 ) == 0 )
			{
				PlayerPrefsWrapper.SetIntSecure( "CanAwardBonusSkin", 1 );

				IDEtceteraWrapper.ScheduleNotification( 3600, 
													   "Sky Force Reloaded",
													   TSingleton<LocalizationManager>.singleton.GetText( "ID_SF2014_AWARD_2" ),
													   "PLAY", "empty", false );
			}
		}
		else
		{
			// On resume the gift flag is cleared before the retrieval calls.
			recentlyCollectedGift = false;
			RetrieveFriendSkins();
			RetrieveSkinForSF2014();
		}
	}
	
	
	//
	private void EvOnApplicationQuit( )
	{
		PlayerPrefsWrapper.SetFloatSecure( "ELFBLS", m_fExtraLuckFromBadLuck );
		PlayerPrefsWrapper.SetFloatSecure( "ELFGWCS", m_fExtraLuckFromGamesWithoutSkin );
		PlayerPrefsWrapper.SetIntSecure( "NGWCS", m_nNumGamesWithoutSkin );
	}
	
	public SkinData GetCollectedSkin( int nNr )
	{
		// Builds the key from the number, for example 3 becomes "Skin3". It returns the data
		// whether or not the skin is collected, and null for an unknown number.
		string strSkinId		= "Skin" + nNr.ToString();
		
		if( m_vAllSkinsData.ContainsKey( strSkinId ) )
			return m_vAllSkinsData[strSkinId];
		
		return null;
	}
	//
	public Skin GetRandomSkin( EGameDifficulty eDifficulty, bool lastBox )
	{
		// Rolls the luck in [0, 1].
		return GetRandomSkin( eDifficulty, UnityEngine.Random.value, lastBox );
	}
	//
	protected Skin GetRandomSkin( EGameDifficulty eDifficulty, float fLuck , bool lastBox)
	{
		// reduce luck by technician skill
		fLuck -= TSingleton<TechniciansManager>.singleton.SelectedTechnician.LuckModifier;
		//
		if( m_vSkinsAvailable.Count > 0 )
		{
			// For the last box, a positive "LuckInSkins" overrides the roll, and with it the
			// technician adjustment: 0.3 gives fLuck 0.7.
			if (lastBox && TSingleton<ConfigManager>.singleton.getProperty<float>("LuckInSkins") > 0f)
			{
				fLuck = 1f - TSingleton<ConfigManager>.singleton.getProperty<float>("LuckInSkins");
			}

			List<Skin> vFoundSkins	= new List<Skin>();
			
			// A skin is a candidate when its probability plus the bad-luck bonus reaches fLuck.
			// For example, 0.15 + 0.1 = 0.25 passes a roll of 0.2.
			if( m_nNumGamesWithoutSkin < _MaxNumGamesWithoutSkin )
			{
				var dictEnumerator = m_vSkinsAvailable.GetEnumerator();
				
				while( dictEnumerator.MoveNext() )
				{
					if( dictEnumerator.Current.Value.GetProbability( eDifficulty ) + m_fExtraLuckFromBadLuck >= fLuck )
					{
						vFoundSkins.Add( dictEnumerator.Current.Value );
					}
				}
			}
			else
			{
				var dictEnumerator = m_vSkinsAvailable.GetEnumerator();
				
				while( dictEnumerator.MoveNext() )
				{
					if( dictEnumerator.Current.Value.GetProbability( eDifficulty ) + m_fExtraLuckFromBadLuck >= fLuck )
					{
						vFoundSkins.Add( dictEnumerator.Current.Value );
					}
				}
				
				// Past the game cap, if no skin passes the threshold, every available skin becomes
				// a candidate, so a skin is returned whenever one is available.
				if( vFoundSkins.Count == 0 )
				{
					dictEnumerator = m_vSkinsAvailable.GetEnumerator();
					
					while( dictEnumerator.MoveNext() )
					{
						vFoundSkins.Add( dictEnumerator.Current.Value );
					}
				}
			}
			
			if( vFoundSkins.Count > 0 )
			{
				// Marks the box as used for this stage.
				m_bSkinCreatedInBox = true;
				
				// The integer Range excludes the maximum, so each candidate is equally likely.
				int rand				= Random.Range( 0, vFoundSkins.Count );
				
				return vFoundSkins[rand];
			}
			else
			{
				// A miss raises the bad-luck bonus for later rolls; it is reset only in
				// EvSkinCreatedOnStage.
				m_fExtraLuckFromBadLuck = Mathf.Clamp( m_fExtraLuckFromBadLuck + _ExtraLuckFromBadLuck, 0.0f, _MaxExtraLuckFromBadLuck );
			}
		}
		
		return null;
	}
	//
	public bool CreateRandomSkin( EGameDifficulty eDifficulty, bool lastBox )
	{
		if( IsActive )
		{
			// Overwrites m_COCreatedSkin even with null, which also cancels an earlier pick.
			m_COCreatedSkin = GetRandomSkin( eDifficulty, lastBox );
			return( m_COCreatedSkin != null );
		}
		
		return false;
	}
	//
	public bool CreateRandomSkin( EGameDifficulty eDifficulty, float fLuck, bool lastBox )
	{
		if( IsActive )
		{
			// Same as the overload above, but the caller supplies the luck; EvCargoCollected
			// passes 0, the lowest value in the roll range.
			m_COCreatedSkin = GetRandomSkin( eDifficulty, fLuck, lastBox);
			return( m_COCreatedSkin != null );
		}
		
		return false;
	}

	//
	public void AwardSkinPart( string SkinID, Skin.SkinParts thePart ,bool fromFriend = true)
	{
		// fromFriend defaults to true, so awards made through this method do not call
		// SendFriendSkins.
		CollectSkinPart( SkinID, thePart, fromFriend );
	}
	
	//
	private void CollectSkinPart( string strSkinId, Skin.SkinParts thePart, bool fromFriend )
	{
		// Unknown IDs and fully collected skins are ignored without raising an event.
		if( !string.IsNullOrEmpty( strSkinId ) && m_vAllSkinsData.ContainsKey( strSkinId ) && !m_vAllSkinsData[strSkinId].IsCollected )
		{
			if( !fromFriend ) SendFriendSkins( strSkinId, thePart );
			
			// NewSkinUnlocked is written only when this part completes the skin.
			if( m_vAllSkinsData[strSkinId].AddCollectedSkin( thePart ) && m_vAllSkinsData[strSkinId].IsCollected )
			{
				PlayerPrefsWrapper.SetInt( "NewSkinUnlocked", m_vAllSkinsData[strSkinId]._Skin._SkinNumber );
			}
			
			// The event fires for every accepted part, even when AddCollectedSkin returned false.
			if( EventCollectedSkin != null )
				EventCollectedSkin( m_vAllSkinsData[strSkinId], thePart );
		}
	}
	
	//
	public Skin GetSkinByID( string strSkinId )
	{
		if( !string.IsNullOrEmpty( strSkinId ) && m_vAllSkinsData.ContainsKey( strSkinId ) )
		{
			return m_vAllSkinsData[strSkinId]._Skin;
		}
		
		return null;
	}
	
	//
	public void Reset()
	{
		// Clears the parts of every skin and then restores element 0. The luck counters and the
		// wingman counters are left as they are.
		for( int idx = 0; idx < _AllSkins.Length; ++idx )
			m_vAllSkinsData[_AllSkins[idx]._SkinID].Reset();
		
		m_vAllSkinsData[_AllSkins[0]._SkinID].SetCollectedFully();
		m_bActive = false;
		SelectSkin( 1, true, false );
	}
	/// <summary>
	/// The animator and the particle emission are switched off before the visibility toggle, so the
	/// object does not animate or emit when it is shown again.
	/// </summary>
	public void ShowSkin( bool bShow )
	{
		if( m_GOCollectedSkin )
		{
			Animator animSkin = m_GOCollectedSkin.GetComponentInChildren<Animator>();
			if( animSkin )
			{
				animSkin.enabled = false;
			}
			
			ParticleSystem[] psSkin = m_GOCollectedSkin.GetComponentsInChildren<ParticleSystem>();
			foreach( ParticleSystem ps in psSkin )
			{
				ParticleSystem.EmissionModule emit = ps.emission;
				emit.enabled = false;
			}
			
			m_GOCollectedSkin.SetActive( bShow );
		}
	}
	//
	private IEnumerator ShowCollectedSkin( float fDelay )
	{
		// Waits one frame before announcing the sequence.
		yield return null;
		
		if( EventStartShowingCollectedSkin != null )
			EventStartShowingCollectedSkin();
		
		yield return new WaitForSeconds( fDelay );
		
		// Stops the icon tween before its object is replaced.
		if( m_COSkinTween != null )
			Go.removeTween( m_COSkinTween );
		
		Vector3 gui_pos;
		
		// Starts from the screen position of the moving icon and destroys it. Without an icon it
		// starts from the top-left screen corner plus _IconOffset.
		if( m_GOCollectedSkin )
		{
			gui_pos			= TSingleton<GUICamera>.singleton._GUICamera.WorldToScreenPoint( m_GOCollectedSkin.transform.position );
			Destroy(m_GOCollectedSkin);
		}
		else
		{
			gui_pos			= TSingleton<GUICamera>.singleton._GUICamera.ScreenToWorldPoint( new Vector3( 0.0f, Screen.height, 0.0f ) ) + _IconOffset;
			gui_pos			= TSingleton<GUICamera>.singleton._GUICamera.WorldToScreenPoint( gui_pos );
		}
		
		m_GOCollectedSkin	= Instantiate( Resources.Load<GameObject>( _PrefabShowingCollectedSkinPath ) ) as GameObject;
		var intro = m_GOCollectedSkin.GetComponent<CollectedCardIntro>();
		// Places the object halfway between the clip planes of the intro camera; with near 1 and
		// far 101 the depth is 51.
		gui_pos.z			= intro._Camera.nearClipPlane + ( intro._Camera.farClipPlane - intro._Camera.nearClipPlane ) / 2.0f;
		
		intro._MovingObject.position		= intro._Camera.ScreenToWorldPoint( gui_pos );
		// The object moves to the screen centre plus _CompletedOffset, and
		// EvMovingSkinToShowCompleted fires at the end.
		Vector3 dest_pos	= intro._Camera.ScreenToWorldPoint( new Vector3( Screen.width/2.0f, Screen.height/2.0f, gui_pos.z ) ) + _CompletedOffset;
		
		m_COSkinTween		= Go.to( intro._MovingObject, _TimeShowingSkin, new GoTweenConfig()
																		.position( dest_pos )
																		.setEaseType( GoEaseType.CubicInOut )
																		.onComplete( EvMovingSkinToShowCompleted ) );
		
		CollectedShipDisplay ship = m_GOCollectedSkin.GetComponentInChildren<CollectedShipDisplay>();
		ship.SetShipMaterial( m_COCreatedSkin.damageMaterials[0] );
		// The part is taken from UncollectedPart before CollectSkinPart runs, so the display shows
		// the part being awarded now.
		ship.showPartId = m_COCreatedSkin.UncollectedPart;
		ship.skinID = m_COCreatedSkin._SkinID;
		ship.SetStartingMaterials();
		
		// The part is actually granted here, with fromFriend false.
		CollectSkinPart( m_COCreatedSkin._SkinID, ship.showPartId, false );
		
		recentlyCollectedGift = true;
		TSingleton<GiftQueue>.singleton.RemoveGift( GiftQueue.GiftSource.Friend );
		
		// m_COCreatedSkin must still be in m_vSkinsAvailable, or the indexer throws
		// KeyNotFoundException. Removing a completed skin keeps later rolls in the same session
		// from picking it.
		if( m_vSkinsAvailable[m_COCreatedSkin._SkinID].IsCollected )
		{
			m_vSkinsAvailable.Remove( m_COCreatedSkin._SkinID );
		}
	}
	//
	private void EvSkinCollected( BonusSkin coSkin )
	{
		TSingleton<SfxManager>.singleton.Play( _PrefabSfxCollecedSkin );
		
		// Converts the pickup position from the game camera to the GUI camera, keeping the depth
		// of _IconOffset, and flies the icon to the top-left corner.
		Vector3	show_pos	= GameCamera.CoRaycastCamera.WorldToScreenPoint( coSkin.Position );
		Vector3	gui_pos		= TSingleton<GUICamera>.singleton._GUICamera.ScreenToWorldPoint( show_pos ) + new Vector3( 0.0f, 0.0f, _IconOffset.z );
		Vector3	dest_pos	= TSingleton<GUICamera>.singleton._GUICamera.ScreenToWorldPoint( new Vector3( 0.0f, Screen.height, 0.0f ) ) + _IconOffset;
		
		if( m_COSkinTween != null )
			Go.removeTween( m_COSkinTween );
		
		if( m_GOCollectedSkin )
			Destroy(m_GOCollectedSkin);
		
		// The icon and the stage event appear only when a skin was picked, but the collected flag
		// is set either way.
		if( m_COCreatedSkin != null )
		{
			m_GOCollectedSkin		= Instantiate( _PrefabMovingCollectedSkin, gui_pos, Quaternion.identity ) as GameObject;
			m_COSkinTween			= Go.to( m_GOCollectedSkin.transform, _TimeMovingSkin, new GoTweenConfig()
																							.position( dest_pos )
                                                                							.setEaseType( GoEaseType.CubicInOut )
                                                                							.onComplete( EvIconMovingSkinCompleted ) );
			
			if (EventCollectedSkinOnStage != null)
				EventCollectedSkinOnStage (m_COCreatedSkin._SkinID);
		}
		
		m_bCollectedSkin	= true;
	}
	//
	private void EvSkinCreatedOnStage( BonusSkin coSkin )
	{
		// Any skin spawn resets the games counter and the game-based bonus. The bad-luck bonus is
		// reset only when the spawn came from a picked skin.
		m_nNumGamesWithoutSkin = 0;
		
		if( m_COCreatedSkin != null )
			m_fExtraLuckFromBadLuck			= 0.0f;
		
		m_fExtraLuckFromGamesWithoutSkin	= 0.0f;
		
		m_bSkinCreatedOnStage				= true;
	}
	
	//
	private void EvCargoCollected( Cargo coCargo )
	{
		// One skin per stage: if a skin already spawned or the roll misses, the cargo yields stars
		// instead.
		if( !m_bSkinCreatedOnStage && CreateRandomSkin( GameSettings.SelectedDifficulty, 0.0f, false ) )
		{
			BonusManager.singleton.putBonus( eBonusType.Skin, coCargo.Position , true, 0.1f, false, false );
		}
		else
		{
			BonusManager.singleton.EmitStarsBold( coCargo.Position, _StarsFromCargo, 2.0f, false );
			Stage.singleton.AddExtraStageStars( _StarsFromCargo );
		}
	}
	
	//
	private void EvIconMovingSkinCompleted( AbstractGoTween coTween )
	{
		if( EventMovingSkinIconCompleted != null )
			EventMovingSkinIconCompleted();
	}
	
	//
	private void EvMovingSkinToShowCompleted( AbstractGoTween coTween )
	{
		if( EventShowingCollectedSkinCompleted != null )
			EventShowingCollectedSkinCompleted();
	}
	
	//
	private void EvBtnStartGamePressed()
	{
		// Resets the per-stage state for the newly chosen stage. The manager is active only when
		// "Stage3Status" equals 2.
		UpdateCollectedSkins();
		recentlyCollectedGift = false;
		m_bActive = PlayerPrefsWrapper.GetInt( "Stage3Status", 0 ) == 2;
	}
	private void DialogConsoleSelectStage_EventTournamentStarted (DialogConsoleSelectStage coDialog)
	{
		EvBtnStartGamePressed ();
	}

	private void EvDialogSelectStageMobileStartInitializing( DialogConsoleSelectStage coDialog )
	{
		// Restores the stored main skin before the stage state is rebuilt.
		ResetTempSkin();
		EvBtnStartGamePressed();
		if( TutorialManager.IsCompleted && TSingleton<GiftsManager>.singleton.Unlocked )DoAwardBonusSkin();
	}
	
	//
	private void ResetTempSkin()
	{
		// Greater than 0, so the initial -1 never triggers a restore.
		if( m_storedSkinNumber > 0 )
			SelectSkin( m_storedSkinNumber, true, false );
	}
	//
	private void EvStageCompleted()
	{
		// The show sequence needs both a pickup and a picked skin.
		if( m_bCollectedSkin && m_COCreatedSkin != null )
		{
			StartCoroutine( ShowCollectedSkin( _DelayShowingSkin ) );
		}
		
		// A game counts as one without a skin only while active and when nothing spawned.
		if( IsActive && !m_bSkinCreatedOnStage )
		{
			m_nNumGamesWithoutSkin++;
			m_fExtraLuckFromGamesWithoutSkin = Mathf.Clamp( m_fExtraLuckFromGamesWithoutSkin + _ExtraLuckFromGamesWithoutSkins, 0.0f, _MaxExtraLuckFromGamesWithoutSkins );
		}
		
		m_bSkinCreatedOnStage = false;
		
		// Activation is checked after the counting, so the stage that activates the manager is not
		// counted.
		if( !IsActive && GameSettings.SelectedStage == _CompleteStageToActivate && GameSettings.SelectedStageType == GameSettings.EStageType.NORMAL )
		{
			IsActive = true;
		}
	}
	
	private void EvGameOver()
	{
		// Same counting as a completed stage, without the show sequence or the activation.
		if( IsActive && !m_bSkinCreatedOnStage )
		{
			m_nNumGamesWithoutSkin++;
			m_fExtraLuckFromGamesWithoutSkin = Mathf.Clamp( m_fExtraLuckFromGamesWithoutSkin + _ExtraLuckFromGamesWithoutSkins, 0.0f, _MaxExtraLuckFromGamesWithoutSkins );
		}
		
		m_bSkinCreatedOnStage = false;
	}
	
	//
	private void EvSkinFromCloud( string strKey )
	{
		// The skin ID is the first five characters of the key, for example "Skin3" from a longer
		// key. The parts value is read under the full key.
		if( strKey.Length < 5 )
			return;
		
		string strSkinId = strKey.Substring( 0, 5 );
		
		if( !string.IsNullOrEmpty( strSkinId ) && m_vAllSkinsData.ContainsKey( strSkinId ) )
		{
			m_vAllSkinsData[strSkinId].SetCollected( PlayerPrefsWrapper.GetIntSecure( strKey, 0 ) );
			
			if( EventNewSkinFromCloud != null )
				EventNewSkinFromCloud( m_vAllSkinsData[strSkinId] );
		}
	}
	
	//
	[System.Diagnostics.Conditional("DEBUG_PARTS")]
	private void Log( string strMessage )
	{
		Debug.Log( "SkinsManager->" + strMessage );
	}
	
	//
	private void UpdateCollectedSkins()
	{
		// Only drops the references; the object and the tween are not destroyed here.
		m_bSkinCreatedInBox			= false;
		m_bCollectedSkin			= false;
		m_COSkinTween				= null;
		m_GOCollectedSkin			= null;
		m_COCreatedSkin				= null;
		
		m_vSkinsAvailable.Clear();
		m_vSkinsAllCollected.Clear();
		
		// When this flag combination holds, both sets stay empty, so NumAvailableSkins is 0 and no
		// skin can spawn that stage.
		bool hasSpawnedTimedCardCheat = CardsManager.IsSingletonCreated == true && CardsManager.singleton.HasActiveAnyTimedActiveCard == false && PlayerPrefsWrapper.GetInt( "ForceSpawnTimedCard", 0 ) == 1;
		if (!hasSpawnedTimedCardCheat)
		{
			for( int idx = 0; idx < _AllSkins.Length; ++idx )
			{
				// A skin that is both available and collected goes only into the available set.
				if( _AllSkins[idx].IsAvailableAtStage( GameSettings.SelectedStageType, GameSettings.SelectedDifficulty, GameSettings.SelectedStage ) )
				{
					m_vSkinsAvailable.Add( _AllSkins[idx]._SkinID, _AllSkins[idx] );
				}
				else if( _AllSkins[idx].IsCollected )
				{
					m_vSkinsAllCollected.Add( _AllSkins[idx]._SkinID, _AllSkins[idx] );
				}
			}
		}
	}
	public void OnGUISkins(ref Vector2 vPos, ref Vector2 vOffset)
	{
	}
	
	public Skin getRandomUnlockedSkin( int currentSkin = -1)
	{
		int numSkins = _AllSkins.Length;
		// The integer Range excludes the maximum, so the start lies in 0..numSkins-2. The walk
		// wraps, so with 9 skins and a start of 4 it checks 4..8 and then 0..3.
		int randomStart = UnityEngine.Random.Range(0,numSkins-1); // -1 bo nie ma tanka

		for (int i = 0; i < numSkins; ++i)
		{
			int curr = (i + randomStart) % numSkins;
			// Skips the excluded index and the main player's skin.
			if(_AllSkins[curr].IsCollected && curr != currentSkin && _AllSkins[curr] != m_SelectedSkin)
			{
				return _AllSkins[curr];
			}
		}
		// wszystkie skiny sa zablokowane albo zajete
		if (currentSkin >= 0) {
			return _AllSkins[currentSkin];
		}
		return _AllSkins[0]; // tank
	}
	
	internal void selectNextUnlockedSkin(bool mainPlayer = true){
        // Skin numbers are 1-based, so index = number - 1. The other player's skin is blocked from
        // selection, except skin number 1, which both players may share.
        int currentSkin = mainPlayer ? m_SelectedSkin._SkinNumber : m_SelectedSkinCoop._SkinNumber;
		
		int otherSkin = -1;
		if( mainPlayer && Player.secondPlayer != null )
			otherSkin = m_SelectedSkinCoop._SkinNumber;
		else if( !mainPlayer )
			otherSkin = m_SelectedSkin._SkinNumber;
		
		if( otherSkin == 1 )
			otherSkin = -1;
		
		int found = 0;
		int max = _AllSkins.Length;
		int newSkin;
		do
		{
			found++;
			// From number 3 the first try is index 3, number 4. The loop stops after at most
			// Length + 1 tries; if nothing fits, SelectSkin rejects the last try and the selection
			// stays as it was.
			newSkin = (currentSkin - 1 + found) % _AllSkins.Length;
		} while(found < _AllSkins.Length + 1 && ( !_AllSkins[newSkin].IsCollected || newSkin + 1 == otherSkin ) );
		
		SelectSkin( newSkin + 1, mainPlayer, false );
    }
	
	internal void selectPreviousUnlockedSkin(bool mainPlayer = true)
	{
		int currentSkin = mainPlayer ? m_SelectedSkin._SkinNumber : m_SelectedSkinCoop._SkinNumber;
		
		int otherSkin = -1;
		if( mainPlayer && Player.secondPlayer != null )
			otherSkin = m_SelectedSkinCoop._SkinNumber;
		else if( !mainPlayer )
			otherSkin = m_SelectedSkin._SkinNumber;
		
		if( otherSkin == 1 )
			otherSkin = -1;
		
		int found = 0;
		int max = _AllSkins.Length;
		int newSkin;
		do
		{
			found++;
			// Adds Length to keep the value non-negative: from number 1 with 9 skins the first try
			// is index 8, number 9.
			newSkin = (currentSkin - 1 + _AllSkins.Length - found) % _AllSkins.Length;
		} while(found < _AllSkins.Length + 1 && ( !_AllSkins[newSkin].IsCollected || newSkin + 1 == otherSkin ) );
		
		SelectSkin( newSkin + 1, mainPlayer, false );
	}
	
	public void CheckCoopSkin()
	{
		// Passes the main skin's index (number - 1) so the coop player gets a different collected
		// skin. SelectCoopSkin neither persists the choice nor raises events.
		if( m_SelectedSkinCoop == m_SelectedSkin )
			SelectCoopSkin( getRandomUnlockedSkin( SelectedSkinMainPlayer._SkinNumber - 1 ) );
	}
	
	public void SelectCoopSkin( Skin skin ) {
		m_SelectedSkinCoop = skin;
	}
	
	//
	public bool SelectSkin(int skinId, bool mainPlayer = true, bool temporary = false)
    {
		// Only collected skins can be selected. A non-temporary selection is persisted, and for
		// the main player it also becomes the number ResetTempSkin restores.
		// EventShowroomShipSelected reports success or failure either way.
		SkinData skinData = GetCollectedSkin( skinId );
		
		if( skinData != null && skinData.IsCollected )
		{
			if( mainPlayer )
				m_SelectedSkin = skinData._Skin;
			else
				m_SelectedSkinCoop = skinData._Skin;
			
			if( !temporary )
			{
				if( mainPlayer )
					m_storedSkinNumber = m_SelectedSkin._SkinNumber;
				
				if( mainPlayer )
					PlayerPrefsWrapper.SetIntSecure( "SelectedSkin", skinId );
				else
					PlayerPrefsWrapper.SetIntSecure( "SelectedSkinCoop", skinId );
			}
			
			if( EventShowroomShipSelected != null )
				EventShowroomShipSelected( skinId, true );
			
			if( EventSkinSelected != null )
				EventSkinSelected( skinId );
			
			return true;
		}
		
		if( EventShowroomShipSelected != null )
			EventShowroomShipSelected( skinId, false );
		
		return false;
	}
	protected void RetrieveSkinForSF2014()
	{	
		return;
	}
	
	private void EvRetrievePlayedSF2014Completed( bool bSuccess )
	{
	}
	public void DoAwardBonusSkin()
	{
	}
	
	private void SendFriendSkins( string _SkinID, Skin.SkinParts thePart )
	{
		// as of today there is no friends
		return;
	}

	public void RetrieveFriendSkins()
	{
		// as of today there is no friends
		return;

	}
	public void AwardRandomSkinPart()
	{
		// as of today there is no friends
		return;
	}

	public void AwardMostWantedSkinPart( GiftQueue.GiftSource source = GiftQueue.GiftSource.AdAward, string senderID = null )
	{
		
		// as of today there is no friends
		return;
	}

	//
	public void AwardCard( TCard card )
	{
		// as of today there is no friends
		return;
	}
	
	// as of today there is no friends received
	private void EvRetrievedFriendSkins( List<string> items )
	{
		
		// as of today there is no friends
		return;
	}
	/// <summary>
	/// Card data splits into at most 3 parts with the alias in the middle, so "a.b.c" gives "b".
	/// Other data splits into at most 4 parts with the alias third, so "a.b.c.d" gives "c". Any
	/// other part count yields an empty string.
	/// </summary>
	private string getSenderID( string data, bool isCard )
	{
		// finds alias inside data
		char[] separators = new char[]{'.'};
		
		string senderID = string.Empty;
		
		if( isCard )
		{
			string[] splits = data.Split( separators, 3 );
			
			if( splits.Length == 3 )
			{
				senderID = splits[1];
			}
		}
		else
		{
			string[] splits = data.Split( separators, 4 );
			
			if( splits.Length == 4 )
			{
				senderID = splits[2];
			}
		}
		
		return senderID;
	}
	
	public void ParseSkin( string data )
	{
	}

	private void EvLoginToGCSuccess()
	{
		RetrieveSkinForSF2014();
		RetrieveFriendSkins();
	}
	
	//
	public class FriendSkinData
	{
		public string friendAlias;
		public string friendID;
		public string skinID;
		public Skin.SkinParts partType;
	}

	//
	public class SkinData
	{
		public SkinData( Skin coSkin )
		{
			_Skin = coSkin;
		}
		
		public SkinData( Skin coSkin, float fCurrentTimer )
		{
			_Skin = coSkin;
		}
		
		public bool IsActive
		{
			get { return _Skin.IsCollected; }
		}
		
		public bool IsCollected
		{
			get { return _Skin.IsCollected; }
		}

		public bool HasCollectedAnyParts
		{
			get { return _Skin.HasCollectedAnyParts; }
		}

		public string SkinID
		{
			get { return _Skin._SkinID; }
		}
		
		public bool AddCollectedSkin( Skin.SkinParts thePart )
		{
			return _Skin.AddCollectedPart( thePart );
		}
		
		public void Reset()
		{
			// A parts value of 0 means no parts are collected.
			_Skin.SetCollectedParts( 0 );
		}
		
		public void SetCollected( int hash )
		{
			// Applies the parts value read from secure prefs for a cloud key.
			_Skin.SetCollectedParts( hash );
		}
		
		public void SetCollectedFully()
		{
			_Skin.SetCollectedFully();
		}

		public Skin _Skin;
	}
}
