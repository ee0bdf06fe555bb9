/*
 * Shows the end-of-stage score summary and plays it as a chain of reveal steps that ends with the
 * final total. ShowDialog first computes every point value, saves and reports the hi-scores, and
 * resets the widgets. The chain then starts when the fade screen finishes hiding. Each step
 * subscribes to the end event of a ScoreCounter, AnimControl or TotalPointsMover, and that event
 * fires the next step, with coroutines adding pauses in between. The order is base points, stars,
 * saved humans, destroyed objects, shield, medal multiplier and, optionally, the all-cards bonus.
 * m_nCurrentTotalPoints holds the running total on the shared total counter. Once SkipAnimation
 * sets m_bSkipAnimation, every later step fast-forwards and waits zero seconds. Select or ESC
 * leaves the dialog only after EvAnimationCompleted has run.
 */
using System;
using System.Collections;
using System.Diagnostics;
using UnityEngine;

public class DialogConsoleStageSummary : TDialog
{
	/// <summary>
	/// One medal slot per mission index. Completed marks the mission as done, and Visible tracks
	/// whether the slot has been revealed; the two are set independently.
	/// </summary>
	[Serializable]
	public class MedalData
	{
		public Renderer _Renderer;

		/// <summary>
		/// Set only by SetCompleted. The medal reveal loops read it to decide which slots raise the
		/// multiplier.
		/// </summary>
		private bool m_bCompleted;

		public bool Completed => m_bCompleted;

		public bool Visible
		{
			get
			{
				return _Renderer.gameObject.activeSelf;
			}
			set
			{
				_Renderer.gameObject.SetActive(value);
			}
		}

		/// <summary>
		/// Changes the material and the flag but not visibility; InitComponents hides every slot
		/// right after marking them.
		/// </summary>
		public void SetCompleted(Material coMaterialIconCompleted)
		{
			_Renderer.material = coMaterialIconCompleted;
			m_bCompleted = true;
		}
	}

	[Header("UI")]
	public TextMesh _TextCurrentStage;

	public Animation _AnimShowMedals;

	[Header("Score")]
	public TextMesh _TextBaseScore;

	public AnimControl _AdditionalPointsAnimControl;

	public ScoreCounter _BasePointsCounter;

	public Transform _BasicPointsPivotHidingPlane;

	[Header("Collected Stars")]
	public TextMesh _StarsSummary;

	public AnimControl _StarsPointsAnimControl;

	public Transform _StarsPivotHidingPlane;

	public ScoreCounter _StarsPointsCounter;

	public TextMesh _StarsBonusPoints;

	public GameObject _StarsBonusSlot;

	public Renderer _RendererStarsIcon;

	public Material _MaterialStarsIconPerfect;

	public AnimControl _StarsPerfectPointsAnimControl;

	[Header("Saved Humas")]
	public TextMesh _PeopleSavedSummary;

	public AnimControl _PeopleSavedPointsAnimControl;

	public Transform _PeopleSavedPivotHidingPlane;

	public ScoreCounter _PeopleSavedPointsCounter;

	public TextMesh _PeopleSavedBonusPoints;

	public GameObject _PeopleSavedBonusSlot;

	public Renderer _RendererPeopleSavedIcon;

	public Material _MaterialPeopleSavedIconPerfect;

	public AnimControl _PeopleSavedPerfectPointsAnimControl;

	[Header("Destroyed Objects")]
	public TextMesh _DestroyedObjects;

	public AnimControl _DestroyedObjectsPointsAnimControl;

	public Transform _DestroyedObjectsPivotHidingPlane;

	public ScoreCounter _DestroyedObjectsPointsCounter;

	public TextMesh _DestroyedObjectsBonusPoints;

	public GameObject _DestroyedObjectsBonusSlot;

	public Renderer _RendererDestroyedObjectsIcon;

	public Material _MaterialDestroyedObjectsPerfect;

	public AnimControl _DestroyedObjectsPerfectPointsAnimControl;

	[Header("Untouch")]
	public GameObject _ShieldRoot;

	public Transform _ShieldPivotHidingPlane;

	public AnimControl _ShieldPointsAnimControl;

	public ScoreCounter _ShieldPointsCounter;

	public TextMesh _ShieldBonusPoints;

	public GameObject _ShieldBonusSlot;

	public AnimControl _ShieldPerfectPointsAnimControl;

	public Renderer _RendererShieldIcon;

	public Material _MaterialShieldPerfect;

	public GameObject _HeartNotPerfect;

	public GameObject _HeartFailed;

	public GameObject _HeartSavedByCopilot;

	/// <summary>
	/// Pause in seconds between stat steps. Every wait becomes 0 once skipping.
	/// </summary>
	public float _IntroDelayMoveToNextStat = 0.25f;

	public float _DelayToShowSavedByCopilot = 0.25f;

	public float _DelayAfterShowedSavedByCopilot;

	/// <summary>
	/// Value passed to every FastForward call made by this dialog.
	/// </summary>
	public float _FastForwardAnim = 3f;

	public GameObject _AvatarSzpachlarz;

	[Header("Multiplier")]
	public TextMesh _Multiplier;

	public string _MultiplierTextID;

	[Header("Total Points")]
	public GameObject _HidingQuad;

	public Transform _TotalPointsPivotHidingPlane;

	public Transform _TotalPointsAllCardsPivotHidingPlane;

	public AnimControl _TotalPointsAnimControl;

	public ScoreCounter _TotalPointsCounter;

	public TextMesh _TextTotalPointsTitleBar;

	public TotalPointsMover _TotalPointsMover;

	public SOColor _SOColorPerfect;

	public DialogBounceScaleInOut _AnimScaleMultiplier;

	public GameObject _MedalsAllMissionsCompleted;

	/// <summary>
	/// Slot i belongs to mission i. Missions at or beyond this array's length get no medal.
	/// </summary>
	public MedalData[] _MedalsDataAllMissionsCompleted;

	public Renderer _RendererDifficultyIcon;

	public Renderer _RendererCircleDifficultyIcon;

	/// <summary>
	/// Indexed 0 to 3 for Normal, Hard, Insane and Nightmare, as chosen in InitComponents.
	/// </summary>
	public Material[] _DifficultyMaterials;

	public DialogBounceScaleInOut _TextBasePointsScaleAnim;

	public AudioClip _SfxMultiplierUp;

	public AudioClip _SfxNewHiScore;

	public GameObject _FxNewHiScore;

	[Header("All Cards Bonus")]
	public GameObject _CardRoot;

	public Transform _CardPivotHidingPlane;

	public ScoreCounter _AllCardsCounter;

	public TextMesh _AllCardsBonusPoints;

	public GameObject _AllCardsBonusSlot;

	public AnimControl _AllCardsPerfectAnimControl;

	public Renderer _RendererAllCardsIcon;

	public Material _MaterialAllCardsPerfect;

	/// <summary>
	/// Fraction of the multiplied total added when all cards are collected. For example, 12000 with
	/// 0.1 gives +1200, for 13200.
	/// </summary>
	public float _AllCardsPercentExtraPoints = 0.1f;

	/// <summary>
	/// True from InitDialog until EvAnimationCompleted. EvFadeScreenEndHiding starts the chain only
	/// while it is set.
	/// </summary>
	private bool m_bShowAnimation = true;

	private bool m_bSfxAwardMedalPlayed;

	/// <summary>
	/// Final multiplier: the difficulty value plus the missions' total multiplier.
	/// </summary>
	private int m_nMultiplierPoints = 1;

	/// <summary>
	/// Multiplier shown during the medal step. It starts at the difficulty value and gains one per
	/// revealed medal.
	/// </summary>
	private int m_nCurrentMultiplierPoints = 1;

	private bool m_bAnimationCompleted;

	/// <summary>
	/// Never cleared in this class once set. Later steps read it to fast-forward and to skip their
	/// delays.
	/// </summary>
	private bool m_bSkipAnimation;

	private bool m_bShowDialogFiendBeated;

	private bool m_bNewHiScore;

	private bool m_bFxNewHiScorePlayed;

	private bool m_bCollectedAllCards;

	private int m_nBasePoints;

	private int m_nPerfectShieldPoints;

	private int m_nPerfectStarPoints;

	private int m_nPerfectDestructionPoints;

	private int m_nPerfectSavedHumansPoints;

	private int m_nTotalPoints;

	/// <summary>
	/// Sum of base points and all perfect bonuses, before the multiplier and the card bonus.
	/// </summary>
	private int m_nTotalPointsNotMultiplied;

	private int m_nStageHiScore;

	private int m_nAllStagesHiScore;

	/// <summary>
	/// Value the shared total counter is currently counting to. Each bonus step starts from it.
	/// </summary>
	private int m_nCurrentTotalPoints;

	/// <summary>
	/// Original _Multiplier text, captured in Awake and used as a string.Format pattern with the
	/// multiplier as its argument.
	/// </summary>
	private string m_strTextMultiplier;

	private bool AllCardsCollected => m_bCollectedAllCards;

	/// <summary>
	/// Raised with the global hi-score when this run beats the stored stage hi-score.
	/// </summary>
	public static event Action<int> EventNewHiScore;

	public static event Action EventStartAnimation;

	public static event Action EventAnimationCompleted;

	public static event Action EventEndFadingToSelectStage;

	public static event Action EventBtnNextPressed;

	public static event Action EventEndHiding;

	public static event Action EventDialogShowed;

	/// <summary>
	/// Captures the multiplier pattern before any step overwrites _Multiplier.text.
	/// </summary>
	public override void Awake()
	{
		base.Awake();
		m_strTextMultiplier = _Multiplier.text;
	}

	public override void OnDestroy()
	{
		// Unsubscribes from the static fade event so a destroyed dialog is not called back.
		FadeScreen.EventEndHiding -= EvFadeScreenEndHiding;
		base.OnDestroy();
	}

	/// <summary>
	/// Before the animation ends, Select skips it, and only once. After it ends, Select continues
	/// to the next screen.
	/// </summary>
	public override void EvVirtualButtonPressed(GameInput.EVirtualButton eButton, int playerId)
	{
		base.EvVirtualButtonPressed(eButton, playerId);
		if (eButton == GameInput.EVirtualButton.Select)
		{
			if (!m_bAnimationCompleted)
			{
				if (!m_bSkipAnimation)
				{
					SkipAnimation();
				}
			}
			else
			{
				EvBtnNextStagePressed();
			}
		}
	}

	/// <summary>
	/// Any mouse press skips the animation, even after completion; the flag makes the skip run only
	/// once.
	/// </summary>
	public override bool EvMouseButtonDown(int nID, Vector3 vPos, Camera coCamera)
	{
		if (!m_bSkipAnimation)
		{
			SkipAnimation();
		}
		return base.EvMouseButtonDown(nID, vPos, coCamera);
	}

	/// <summary>
	/// InitPoints must run before InitDialog because InitComponents shows m_nBasePoints. Removing
	/// the handler before adding it keeps a reshown dialog from subscribing twice.
	/// </summary>
	public override void ShowDialog()
	{
		if (DialogConsoleStageSummary.EventDialogShowed != null)
		{
			DialogConsoleStageSummary.EventDialogShowed();
		}
		InitPoints();
		InitDialog();
		base.ShowDialog();
		FadeScreen.EventEndHiding -= EvFadeScreenEndHiding;
		FadeScreen.EventEndHiding += EvFadeScreenEndHiding;
	}

	private void InitDialog()
	{
		InitComponents();
		m_bShowAnimation = true;
		_AvatarSzpachlarz.SetActive(value: false);
	}

	public override void EvKeyESCPressed()
	{
		if (m_bAnimationCompleted)
		{
			EvBtnNextStagePressed();
		}
	}

	/// <summary>
	/// Raises EventBtnNextPressed, then chooses the exit. If the friends-to-beat check passes, the
	/// screen fades out and EvEndFadingOut hides the dialog. Otherwise the dialog hides at once and
	/// the stage selector loads.
	/// </summary>
	private void EvBtnNextStagePressed()
	{
		if (TSingleton<Tournament>.IsSingletonCreated)
		{
			TSingleton<Tournament>.singleton.RefreshServerData();
		}
		TSingleton<SkinsManager>.singleton.RetrieveFriendSkins();
		TSingleton<DialogManager>.singleton.PlayDefaultSfxOnTouchDown();
		if (DialogConsoleStageSummary.EventBtnNextPressed != null)
		{
			DialogConsoleStageSummary.EventBtnNextPressed();
		}
		PrepareDialogFriendsToBeat();
		if (m_bShowDialogFiendBeated)
		{
			// EvEndFadingOut removes itself, so this subscription fires once.
			FadeScreen.EventEndShowing += EvEndFadingOut;
			TSingleton<FadeScreen>.singleton.Visible = true;
		}
		else
		{
			ShowDialogSelectStage();
		}
	}

	private void EvEndFadingOut()
	{
		FadeScreen.EventEndShowing -= EvEndFadingOut;
		HideDialog();
		if (DialogConsoleStageSummary.EventEndHiding != null)
		{
			DialogConsoleStageSummary.EventEndHiding();
		}
	}

	private void ShowDialogSelectStage()
	{
		HideDialog();
		if (DialogConsoleStageSummary.EventEndFadingToSelectStage != null)
		{
			DialogConsoleStageSummary.EventEndFadingToSelectStage();
		}
		TSingleton<LevelLoadingScreen>.singleton.LoadStage("StageSelector", true, true, true, false);
	}

	/// <summary>
	/// Normal gives 1, Hard 6, Insane 11, Nightmare 16. Any other value gives 1.
	/// </summary>
	private int GetDifficultyMultiplier()
	{
		switch (GameSettings.SelectedDifficulty)
		{
		case EGameDifficulty.Normal:
			return 1;
		case EGameDifficulty.Hard:
			return 6;
		case EGameDifficulty.Insane:
			return 11;
		case EGameDifficulty.Nightmare:
			return 16;
		default:
			return 1;
		}
	}

	/// <summary>
	/// Example: Hard (6) plus a missions multiplier of 2 gives 8. Base 1200 plus bonuses of 300
	/// makes 1500, times 8 is 12000. With all cards, 12000 × 0.1 adds 1200, for 13200.
	/// </summary>
	private void InitPoints()
	{
		m_nMultiplierPoints = GetDifficultyMultiplier();
		m_nCurrentMultiplierPoints = m_nMultiplierPoints;
		// The final multiplier includes the missions' share. The medal step later counts up from
		// the difficulty value alone.
		m_nMultiplierPoints += TSingleton<MissionsManager>.singleton.GetTotalMultiplier();
		// Boss extra points count as base points, so they are multiplied too.
		m_nBasePoints = Stage.singleton.Points + Stage.singleton.ExtraBossPoints;
		// Uses <=, so a stage with zero stars also earns the star bonus. Humans and units below
		// instead require a total above zero.
		if (Stage.singleton._Stats_StarsTotal <= Stage.singleton._Stats_StarsCollected)
		{
			m_nPerfectStarPoints = TSingleton<GlobalGameData>.singleton._BonusPointsForAllStars;
		}
		else
		{
			m_nPerfectStarPoints = 0;
		}
		if (Stage.singleton._Stats_HumansTotal > 0 && Stage.singleton._Stats_HumansTotal == Stage.singleton._Stats_HumanRescued)
		{
			m_nPerfectSavedHumansPoints = TSingleton<GlobalGameData>.singleton._BonusPointsForSavedPeople;
		}
		else
		{
			m_nPerfectSavedHumansPoints = 0;
		}
		if (Stage.singleton._Stats_UnitsTotal > 0 && Stage.singleton._Stats_UnitsDestroyed == Stage.singleton._Stats_UnitsTotal)
		{
			m_nPerfectDestructionPoints = TSingleton<GlobalGameData>.singleton._BonusPointsForDestroyedObjects;
		}
		else
		{
			m_nPerfectDestructionPoints = 0;
		}
		// Any damage taken, or a true damage flag, removes the untouched bonus.
		m_nPerfectShieldPoints = (Stage.singleton._Stats_ShipTookDamage ? 0 : TSingleton<GlobalGameData>.singleton._BonusPointsForUntouched);
		if (Stage.singleton._Stats_SavedByBlacharz)
		{
			Resources.Load<Texture2D>("Textures/menu_copilots_avatar_03");
		}
		m_nTotalPointsNotMultiplied = m_nBasePoints + m_nPerfectStarPoints + m_nPerfectSavedHumansPoints + m_nPerfectDestructionPoints + m_nPerfectShieldPoints;
		m_nTotalPoints = m_nTotalPointsNotMultiplied * m_nMultiplierPoints;
		m_bCollectedAllCards = TSingleton<CardsManager>.singleton.LastPermanentCardCollected;
		if (AllCardsCollected)
		{
			// Rounds to the nearest integer and is applied after the multiplier.
			m_nTotalPoints += Mathf.RoundToInt((float)m_nTotalPoints * _AllCardsPercentExtraPoints);
		}
		// The per-stage hi-score is stored under the stage name plus "_HiS". It defaults to 0.
		m_nStageHiScore = PlayerPrefsWrapper.GetIntSecure(GameSettings.SelectedStageName + "_HiS", 0);
		// Strictly greater, so tying the stored score is not a new hi-score. Both branches write
		// the key and report the global hi-score. The stage leaderboard gets this run's total or
		// the stored best.
		if (m_nTotalPoints > m_nStageHiScore)
		{
			PlayerPrefsWrapper.SetIntSecure(GameSettings.SelectedStageName + "_HiS", m_nTotalPoints);
			m_nAllStagesHiScore = GlobalGameData.GlobalHiScore;
			TSingleton<IDGameCenterWrapper>.singleton.CacheAppFriends();
			TSingleton<IDGameCenterWrapper>.singleton.ReportScore(m_nAllStagesHiScore, "SFR_GlobalHS");
			m_bNewHiScore = true;
			if (GameSettings.SelectedStageType == GameSettings.EStageType.NORMAL)
			{
				// The leaderboard id ends with the stage number padded to two digits; stage 7
				// gives "SFR_HS_07". Only NORMAL stage types report a per-stage score.
				TSingleton<IDGameCenterWrapper>.singleton.ReportScore(m_nTotalPoints, "SFR_HS_" + GameSettings.SelectedStage.ToString("D2"));
			}
			if (DialogConsoleStageSummary.EventNewHiScore != null)
			{
				DialogConsoleStageSummary.EventNewHiScore(m_nAllStagesHiScore);
			}
		}
		else
		{
			PlayerPrefsWrapper.SetIntSecure(GameSettings.SelectedStageName + "_HiS", m_nStageHiScore);
			m_nAllStagesHiScore = GlobalGameData.GlobalHiScore;
			TSingleton<IDGameCenterWrapper>.singleton.CacheAppFriends();
			TSingleton<IDGameCenterWrapper>.singleton.ReportScore(m_nAllStagesHiScore, "SFR_GlobalHS");
			if (GameSettings.SelectedStageType == GameSettings.EStageType.NORMAL)
			{
				TSingleton<IDGameCenterWrapper>.singleton.ReportScore(m_nStageHiScore, "SFR_HS_" + GameSettings.SelectedStage.ToString("D2"));
			}
		}
	}

	private void PrepareDialogFriendsToBeat()
	{
		// The friends dialog is shown only after the tutorial is completed and when either friend
		// count is above one.
		m_bShowDialogFiendBeated = TutorialManager.IsCompleted && (TSingleton<IDGameCenterWrapper>.singleton.NumCachedAppFriends > 1 || TSingleton<IDGameCenterWrapper>.singleton.NumAppFriends > 1);
	}

	/// <summary>
	/// Resets the bonus rows, medals, multiplier and difficulty icon to hidden. The base counter
	/// starts at its final value, and the total counter starts at 0.
	/// </summary>
	private void InitComponents()
	{
		_TextCurrentStage.text = TSingleton<LocalizationManager>.singleton.GetStageName(GameSettings.SelectedStageType, GameSettings.SelectedStage);
		_BasePointsCounter.Init(m_nBasePoints, m_nBasePoints);
		_TotalPointsCounter.Init(0, 0);
		_StarsPointsCounter.gameObject.SetActive(value: false);
		_PeopleSavedPointsCounter.gameObject.SetActive(value: false);
		_DestroyedObjectsPointsCounter.gameObject.SetActive(value: false);
		_ShieldPointsCounter.gameObject.SetActive(value: false);
		_AllCardsCounter.gameObject.SetActive(value: false);
		_StarsBonusSlot.SetActive(value: false);
		_PeopleSavedBonusSlot.SetActive(value: false);
		_DestroyedObjectsBonusSlot.SetActive(value: false);
		_ShieldBonusSlot.SetActive(value: false);
		_AllCardsBonusSlot.SetActive(value: false);
		_CardRoot.SetActive(value: false);
		_ShieldRoot.SetActive(value: false);
		_AnimScaleMultiplier.SetVisible(bVisible: false);
		_MedalsAllMissionsCompleted.SetActive(value: false);
		// There is no default case, so another difficulty leaves the icon's current material in
		// place.
		switch (GameSettings.SelectedDifficulty)
		{
		case EGameDifficulty.Normal:
			_RendererDifficultyIcon.material = _DifficultyMaterials[0];
			break;
		case EGameDifficulty.Hard:
			_RendererDifficultyIcon.material = _DifficultyMaterials[1];
			break;
		case EGameDifficulty.Insane:
			_RendererDifficultyIcon.material = _DifficultyMaterials[2];
			break;
		case EGameDifficulty.Nightmare:
			_RendererDifficultyIcon.material = _DifficultyMaterials[3];
			break;
		}
		// Hidden here; ShowDifficultyIcon reveals it during the medal step.
		_RendererDifficultyIcon.gameObject.SetActive(value: false);
		TMission[] missions = TSingleton<MissionsManager>.singleton._Missions;
		// A mission completed in this run or earlier marks the slot with the same index.
		for (int i = 0; i < missions.Length; i++)
		{
			if (!missions[i].Completed && !missions[i].CompletedPreviously)
			{
				continue;
			}
			int nMedalIndex = i;
			if (nMedalIndex < _MedalsDataAllMissionsCompleted.Length)
			{
				_MedalsDataAllMissionsCompleted[nMedalIndex].SetCompleted(missions[i]._MaterialIconMissionCompleted);
			}
		}
		// Every slot starts hidden whether completed or not. ShowMedal reveals them one at a time
		// by looking for slots that are Completed but not Visible.
		for (int j = 0; j < _MedalsDataAllMissionsCompleted.Length; j++)
		{
			_MedalsDataAllMissionsCompleted[j].Visible = false;
		}
		_TextTotalPointsTitleBar.text = TSingleton<LocalizationManager>.singleton.GetText("ID_GM_002");
		// The total panel starts over the base-points row, and each later step slides it to the
		// row being counted.
		_TotalPointsAnimControl.transform.position = _BasicPointsPivotHidingPlane.position;
		// On a first play this moves the tutorial on to the hangar upgrade stage and records the
		// shop tutorial launch.
		if (TutorialManager.Status == TutorialManager.EStatus.FIRST_PLAY)
		{
			TutorialManager.Status = TutorialManager.EStatus.HANGAR_FIRST_UPGRADE;
			GameStatistics.ShopTutorialLaunched();
		}
	}

	/// <summary>
	/// Slides the total panel from its current position to vPos over 0.25 seconds, in global
	/// coordinates.
	/// </summary>
	private void SetTotalPointsPosition(Vector3 vPos)
	{
		_TotalPointsMover.MoveFromTo(_TotalPointsAnimControl.transform.position, vPos, 0.25f, TotalPointsMover.EType.GLOBAL);
	}

	/// <summary>
	/// Starts the sequence. It removes itself first, so it runs once per ShowDialog. After
	/// completion, m_bShowAnimation is false and only EventStartAnimation is raised.
	/// </summary>
	private void EvFadeScreenEndHiding()
	{
		FadeScreen.EventEndHiding -= EvFadeScreenEndHiding;
		if (m_bShowAnimation)
		{
			// Resets the base-points scale animation to hidden, then sets it visible again.
			_TextBasePointsScaleAnim.SetVisible(bVisible: false);
			_TextBasePointsScaleAnim.Visible = true;
			EvEndCounterBasicPoints();
		}
		if (DialogConsoleStageSummary.EventStartAnimation != null)
		{
			DialogConsoleStageSummary.EventStartAnimation();
		}
	}

	/// <summary>
	/// Step 1: the total counts from 0 up to the base points.
	/// </summary>
	private void EvEndCounterBasicPoints()
	{
		m_nCurrentTotalPoints = m_nBasePoints;
		_TotalPointsCounter.Init(0, m_nCurrentTotalPoints);
		_TotalPointsCounter.EventEndCounting += EvCountingBasicPointsToTotalPointsCompleted;
		_TotalPointsCounter.StartAnim();
		if (m_bSkipAnimation)
		{
			_TotalPointsCounter.FastForward(_FastForwardAnim);
		}
	}

	/// <summary>
	/// The total counter is shared by every step, so each completion handler unsubscribes itself.
	/// Otherwise it would fire again when a later step's count ends.
	/// </summary>
	private void EvCountingBasicPointsToTotalPointsCompleted()
	{
		_TotalPointsCounter.EventEndCounting -= EvCountingBasicPointsToTotalPointsCompleted;
		StartCoroutine(DelayedCountingBasicPointsToTotalPointsCompleted());
	}

	private IEnumerator DelayedCountingBasicPointsToTotalPointsCompleted()
	{
		// Every step's pause follows this pattern: the configured delay normally, and zero seconds
		// once skipping.
		yield return new WaitForSeconds(m_bSkipAnimation ? 0f : _IntroDelayMoveToNextStat);
		int stars_percent = 0;
		if (Stage.singleton._Stats_StarsTotal > 0)
		{
			// Truncates; 7 of 9 stars gives 77. With zero stars the row shows 0 percent while
			// InitPoints still awards the star bonus.
			stars_percent = (int)(100f * (float)Stage.singleton._Stats_StarsCollected / (float)Stage.singleton._Stats_StarsTotal);
		}
		_StarsPointsCounter.Init(0, stars_percent);
		_StarsPointsCounter.EventEndCounting += EvEndCounterStars;
		_StarsPointsCounter.gameObject.SetActive(value: true);
		_StarsPointsCounter.StartAnim();
		SetTotalPointsPosition(_StarsPivotHidingPlane.position);
		if (m_bSkipAnimation)
		{
			_StarsPointsCounter.FastForward(_FastForwardAnim);
		}
	}

	/// <summary>
	/// With a star bonus, the row turns the perfect colour, shows "+bonus" with its sound, and
	/// waits for the bonus animation. Without one, the flow jumps to the next stat and the total is
	/// unchanged.
	/// </summary>
	private void EvEndCounterStars()
	{
		if (m_nPerfectStarPoints > 0)
		{
			_RendererStarsIcon.material = _MaterialStarsIconPerfect;
			_StarsSummary.color = _SOColorPerfect._Color;
			_StarsBonusPoints.text = "+" + m_nPerfectStarPoints;
			_StarsPerfectPointsAnimControl.EventEndAnimation += EvEndAnimStarsPerfect;
			_StarsBonusSlot.SetActive(value: true);
			_StarsBonusPoints.GetComponent<AudioSource>().Play();
			if (m_bSkipAnimation)
			{
				_StarsPerfectPointsAnimControl.FastForward(_FastForwardAnim);
			}
		}
		else
		{
			_StarsBonusSlot.SetActive(value: false);
			EvCountingStarsPointsToTotalPointsCompleted();
		}
	}

	private void EvEndAnimStarsPerfect()
	{
		_StarsPerfectPointsAnimControl.EventEndAnimation -= EvEndAnimStarsPerfect;
		// The total counts up from the base points to base plus the star bonus.
		m_nCurrentTotalPoints = m_nBasePoints + m_nPerfectStarPoints;
		_TotalPointsCounter.Init(m_nBasePoints, m_nCurrentTotalPoints);
		_TotalPointsCounter.EventEndCounting += EvCountingStarsPointsToTotalPointsCompleted;
		_TotalPointsCounter.StartAnim();
		if (m_bSkipAnimation)
		{
			_TotalPointsCounter.FastForward(_FastForwardAnim);
		}
	}

	private void EvCountingStarsPointsToTotalPointsCompleted()
	{
		_TotalPointsCounter.EventEndCounting -= EvCountingStarsPointsToTotalPointsCompleted;
		StartCoroutine(DelayedCountingStarsPointsToTotalPointsCompleted());
	}

	private IEnumerator DelayedCountingStarsPointsToTotalPointsCompleted()
	{
		yield return new WaitForSeconds(m_bSkipAnimation ? 0f : _IntroDelayMoveToNextStat);
		_PeopleSavedPointsCounter.Init(0, Stage.singleton._Stats_HumanRescued, Stage.singleton._Stats_HumansTotal);
		_PeopleSavedPointsCounter.EventEndCounting += EvEndCounterSavedHumas;
		_PeopleSavedPointsCounter.gameObject.SetActive(value: true);
		_PeopleSavedPointsCounter.StartAnim();
		SetTotalPointsPosition(_PeopleSavedPivotHidingPlane.position);
		if (m_bSkipAnimation)
		{
			_PeopleSavedPointsCounter.FastForward(_FastForwardAnim);
		}
	}

	/// <summary>
	/// Same pattern as the stars step, but for the saved-humans bonus.
	/// </summary>
	private void EvEndCounterSavedHumas()
	{
		if (m_nPerfectSavedHumansPoints > 0)
		{
			_RendererPeopleSavedIcon.material = _MaterialPeopleSavedIconPerfect;
			_PeopleSavedSummary.color = _SOColorPerfect._Color;
			_PeopleSavedBonusPoints.text = "+" + m_nPerfectSavedHumansPoints;
			_PeopleSavedPerfectPointsAnimControl.EventEndAnimation += EvEndAnimSavedHumasPerfect;
			_PeopleSavedBonusSlot.SetActive(value: true);
			_PeopleSavedBonusPoints.GetComponent<AudioSource>().Play();
			if (m_bSkipAnimation)
			{
				_PeopleSavedPerfectPointsAnimControl.FastForward(_FastForwardAnim);
			}
		}
		else
		{
			_PeopleSavedBonusSlot.SetActive(value: false);
			EvCountingSavedHumasPointsToTotalPointsCompleted();
		}
	}

	private void EvEndAnimSavedHumasPerfect()
	{
		_PeopleSavedPerfectPointsAnimControl.EventEndAnimation -= EvEndAnimSavedHumasPerfect;
		// The count starts from the previous running total before that total is increased. The two
		// lines must stay in this order.
		_TotalPointsCounter.Init(m_nCurrentTotalPoints, m_nCurrentTotalPoints + m_nPerfectSavedHumansPoints);
		m_nCurrentTotalPoints += m_nPerfectSavedHumansPoints;
		_TotalPointsCounter.EventEndCounting += EvCountingSavedHumasPointsToTotalPointsCompleted;
		_TotalPointsCounter.StartAnim();
		if (m_bSkipAnimation)
		{
			_TotalPointsCounter.FastForward(_FastForwardAnim);
		}
	}

	private void EvCountingSavedHumasPointsToTotalPointsCompleted()
	{
		_TotalPointsCounter.EventEndCounting -= EvCountingSavedHumasPointsToTotalPointsCompleted;
		StartCoroutine(DelayedCountingSavedHumasPointsToTotalPointsCompleted());
	}

	private IEnumerator DelayedCountingSavedHumasPointsToTotalPointsCompleted()
	{
		yield return new WaitForSeconds(m_bSkipAnimation ? 0f : _IntroDelayMoveToNextStat);
		int percent_destroyed_objects = 0;
		if (Stage.singleton._Stats_UnitsTotal > 0)
		{
			// Floors; 2 of 3 units gives 66. Zero units leaves 0.
			percent_destroyed_objects = Mathf.FloorToInt((float)Stage.singleton._Stats_UnitsDestroyed / (float)Stage.singleton._Stats_UnitsTotal * 100f);
		}
		_DestroyedObjectsPointsCounter.Init(0, percent_destroyed_objects);
		_DestroyedObjectsPointsCounter.EventEndCounting += EvEndCounterDestruction;
		_DestroyedObjectsPointsCounter.gameObject.SetActive(value: true);
		_DestroyedObjectsPointsCounter.StartAnim();
		SetTotalPointsPosition(_DestroyedObjectsPivotHidingPlane.position);
		if (m_bSkipAnimation)
		{
			_DestroyedObjectsPointsCounter.FastForward(_FastForwardAnim);
		}
	}

	/// <summary>
	/// Same pattern as the stars step, but for the full-destruction bonus.
	/// </summary>
	private void EvEndCounterDestruction()
	{
		if (m_nPerfectDestructionPoints > 0)
		{
			_DestroyedObjectsBonusPoints.text = "+" + m_nPerfectDestructionPoints;
			_RendererDestroyedObjectsIcon.material = _MaterialDestroyedObjectsPerfect;
			_DestroyedObjects.color = _SOColorPerfect._Color;
			_DestroyedObjectsPerfectPointsAnimControl.EventEndAnimation += EvEndAnimDestructionsPerfect;
			_DestroyedObjectsBonusSlot.SetActive(value: true);
			_DestroyedObjectsBonusPoints.GetComponent<AudioSource>().Play();
			if (m_bSkipAnimation)
			{
				_DestroyedObjectsPerfectPointsAnimControl.FastForward(_FastForwardAnim);
			}
		}
		else
		{
			_DestroyedObjectsBonusSlot.SetActive(value: false);
			EvCountingDestructionsPointsToTotalPointsCompleted();
		}
	}

	private void EvEndAnimDestructionsPerfect()
	{
		_DestroyedObjectsPerfectPointsAnimControl.EventEndAnimation -= EvEndAnimDestructionsPerfect;
		_TotalPointsCounter.Init(m_nCurrentTotalPoints, m_nCurrentTotalPoints + m_nPerfectDestructionPoints);
		m_nCurrentTotalPoints += m_nPerfectDestructionPoints;
		_TotalPointsCounter.EventEndCounting += EvCountingDestructionsPointsToTotalPointsCompleted;
		_TotalPointsCounter.StartAnim();
		if (m_bSkipAnimation)
		{
			_TotalPointsCounter.FastForward(_FastForwardAnim);
		}
	}

	private void EvCountingDestructionsPointsToTotalPointsCompleted()
	{
		_TotalPointsCounter.EventEndCounting -= EvCountingDestructionsPointsToTotalPointsCompleted;
		StartCoroutine(DelayedCountingDestructionsPointsToTotalPointsCompleted());
	}

	/// <summary>
	/// With the untouched bonus, the shield row counts 0 to 100, after the optional copilot
	/// display. Without it, the row appears with no bonus slot, and the flow waits for the total
	/// panel to reach the shield row. The move starts last, after the subscription is in place.
	/// </summary>
	private IEnumerator DelayedCountingDestructionsPointsToTotalPointsCompleted()
	{
		yield return new WaitForSeconds(m_bSkipAnimation ? 0f : _IntroDelayMoveToNextStat);
		if (m_nPerfectShieldPoints > 0)
		{
			_ShieldRoot.SetActive(value: true);
			_ShieldPointsCounter.Init(0, 100);
			_ShieldPointsCounter.EventEndCounting += EvEndCounterShield;
			_ShieldPointsCounter.gameObject.SetActive(value: true);
			// If the copilot saved the ship, the heart switches to the saved-by-copilot image for
			// _DelayAfterShowedSavedByCopilot seconds. It then switches back and shows the avatar
			// before counting starts.
			if (Stage.singleton._Stats_SavedByBlacharz)
			{
				yield return new WaitForSeconds(m_bSkipAnimation ? 0f : _DelayToShowSavedByCopilot);
				_HeartNotPerfect.SetActive(value: false);
				_HeartSavedByCopilot.SetActive(value: true);
				yield return new WaitForSeconds(m_bSkipAnimation ? 0f : _DelayAfterShowedSavedByCopilot);
				_HeartNotPerfect.SetActive(value: true);
				_AvatarSzpachlarz.SetActive(value: true);
				_HeartSavedByCopilot.SetActive(value: false);
			}
			_ShieldPointsCounter.StartAnim();
			if (m_bSkipAnimation)
			{
				_ShieldPointsCounter.FastForward(_FastForwardAnim);
			}
		}
		else
		{
			_ShieldRoot.SetActive(value: true);
			_ShieldBonusSlot.SetActive(value: false);
			_TotalPointsMover.EventEndMoving += WaitTotalPointsToReachShieldRoot;
		}
		SetTotalPointsPosition(_ShieldPivotHidingPlane.position);
	}

	private void WaitTotalPointsToReachShieldRoot()
	{
		_TotalPointsMover.EventEndMoving -= WaitTotalPointsToReachShieldRoot;
		StartCoroutine(DelayedWaitToReachShieldRoot());
	}

	/// <summary>
	/// Shows the failed heart after one pause and continues after a second pause.
	/// </summary>
	private IEnumerator DelayedWaitToReachShieldRoot()
	{
		yield return new WaitForSeconds(m_bSkipAnimation ? 0f : _IntroDelayMoveToNextStat);
		if (m_nPerfectShieldPoints <= 0)
		{
			_HeartNotPerfect.SetActive(value: false);
			_HeartFailed.SetActive(value: true);
		}
		yield return new WaitForSeconds(m_bSkipAnimation ? 0f : _IntroDelayMoveToNextStat);
		EvEndCounterShieldPointsToTotalPoints();
	}

	/// <summary>
	/// With the bonus, shows "+bonus", plays its sound and sets the perfect icon, then waits for
	/// the bonus animation to add it to the total.
	/// </summary>
	private void EvEndCounterShield()
	{
		if (m_nPerfectShieldPoints > 0)
		{
			_ShieldBonusPoints.text = "+" + m_nPerfectShieldPoints;
			_ShieldPerfectPointsAnimControl.EventEndAnimation += EvEndAnimShieldPerfect;
			_ShieldBonusSlot.SetActive(value: true);
			_ShieldBonusPoints.GetComponent<AudioSource>().Play();
			_RendererShieldIcon.material = _MaterialShieldPerfect;
			if (m_bSkipAnimation)
			{
				_ShieldPerfectPointsAnimControl.FastForward(_FastForwardAnim);
			}
		}
		else
		{
			_ShieldBonusSlot.SetActive(value: false);
			EvEndCounterShieldPointsToTotalPoints();
		}
	}

	/// <summary>
	/// Adds the shield bonus to the running total, with the same ordering as the other bonus steps.
	/// </summary>
	private void EvEndAnimShieldPerfect()
	{
		_ShieldPerfectPointsAnimControl.EventEndAnimation -= EvEndAnimShieldPerfect;
		_TotalPointsCounter.Init(m_nCurrentTotalPoints, m_nCurrentTotalPoints + m_nPerfectShieldPoints);
		m_nCurrentTotalPoints += m_nPerfectShieldPoints;
		_TotalPointsCounter.EventEndCounting += EvEndCounterShieldPointsToTotalPoints;
		_TotalPointsCounter.StartAnim();
		if (m_bSkipAnimation)
		{
			_TotalPointsCounter.FastForward(_FastForwardAnim);
		}
	}

	/// <summary>
	/// Reached from the shield bonus count or from the no-bonus path; the unsubscribe has no effect
	/// on the second. The total panel moves to its final slot, or to the card slot when all cards
	/// were collected. Normally the medal clip plays and ShowMedal continues the chain. When
	/// skipping, every completed medal is revealed at once, and the flow goes straight on.
	/// </summary>
	private void EvEndCounterShieldPointsToTotalPoints()
	{
		_TotalPointsCounter.EventEndCounting -= EvEndCounterShieldPointsToTotalPoints;
		_MedalsAllMissionsCompleted.SetActive(value: true);
		// Removing before adding keeps EvEndMovingTotalPoints to a single subscription.
		_TotalPointsMover.EventEndMoving -= EvEndMovingTotalPoints;
		_TotalPointsMover.EventEndMoving += EvEndMovingTotalPoints;
		if (!AllCardsCollected)
		{
			SetTotalPointsPosition(_TotalPointsPivotHidingPlane.position);
		}
		else
		{
			SetTotalPointsPosition(_CardPivotHidingPlane.position);
		}
		if (!m_bSkipAnimation)
		{
			_AnimShowMedals.Play("AnimShowMedals");
			ShowDifficultyIcon();
		}
		else
		{
			ShowDifficultyIcon();
			bool bAllMedalsCompleted = true;
			for (int i = 0; i < _MedalsDataAllMissionsCompleted.Length; i++)
			{
				if (_MedalsDataAllMissionsCompleted[i].Completed)
				{
					UpdateAnimMedal(i);
				}
				else
				{
					bAllMedalsCompleted = false;
				}
			}
			// When skipping, the difficulty icons turn the perfect colour only if every slot is
			// completed.
			if (bAllMedalsCompleted)
			{
				_RendererDifficultyIcon.material.color = _SOColorPerfect._Color;
				_RendererCircleDifficultyIcon.material.color = _SOColorPerfect._Color;
			}
			_AnimShowMedals.Stop();
			EvEndMultiplierPointsToTotalPoints();
		}
	}

	/// <summary>
	/// Hides the quad once the panel arrives, unless the card step still has to run.
	/// EvEndMovingToCardBonus hides it in that case.
	/// </summary>
	private void EvEndMovingTotalPoints()
	{
		_TotalPointsMover.EventEndMoving -= EvEndMovingTotalPoints;
		if (!AllCardsCollected)
		{
			_HidingQuad.SetActive(value: false);
		}
	}

	/// <summary>
	/// Adds one to the multiplier, reveals slot nIndex, and sets the total instantly to
	/// unmultiplied × multiplier. Example: 1500 at difficulty 6 gives ×7 = 10500 for the first
	/// medal. EvAnimationCompleted later replaces the displayed total with m_nTotalPoints.
	/// </summary>
	private void UpdateAnimMedal(int nIndex)
	{
		m_nCurrentMultiplierPoints++;
		_MedalsDataAllMissionsCompleted[nIndex].Visible = true;
		_Multiplier.text = string.Format(m_strTextMultiplier, m_nCurrentMultiplierPoints);
		m_nCurrentTotalPoints = m_nTotalPointsNotMultiplied * m_nCurrentMultiplierPoints;
		_TotalPointsCounter.Init(m_nCurrentTotalPoints, m_nCurrentTotalPoints);
		_AnimScaleMultiplier.SetVisible(bVisible: false);
		_AnimScaleMultiplier.Visible = true;
		// Normally plays for each medal. Once skipping, it plays for the first medal only, because
		// the flag then stays true.
		if (!m_bSfxAwardMedalPlayed || !m_bSkipAnimation)
		{
			GetComponent<AudioSource>().PlayOneShot(_SfxMultiplierUp);
			m_bSfxAwardMedalPlayed = m_bSkipAnimation;
		}
	}

	/// <summary>
	/// Reveals the first completed but hidden slot. The medal step ends when no such slot remains,
	/// or when the revealed slot is the last array entry. If the last completed slot is not the
	/// last entry, the step ends on the next call, which finds nothing.
	/// </summary>
	public void ShowMedal()
	{
		int nShownIndex = -1;
		for (int i = 0; i < _MedalsDataAllMissionsCompleted.Length; i++)
		{
			if (_MedalsDataAllMissionsCompleted[i].Completed && !_MedalsDataAllMissionsCompleted[i].Visible)
			{
				nShownIndex = i;
				UpdateAnimMedal(i);
				break;
			}
		}
		if (nShownIndex == -1 || nShownIndex == _MedalsDataAllMissionsCompleted.Length - 1)
		{
			_AnimShowMedals.Stop();
			EvEndMultiplierPointsToTotalPoints();
		}
	}

	public void ShowMedal1()
	{
		ShowMedal();
	}

	public void ShowMedal2()
	{
		ShowMedal();
	}

	public void ShowMedal3()
	{
		ShowMedal();
	}

	/// <summary>
	/// Turns the difficulty icons the perfect colour whatever the medal states are.
	/// </summary>
	public void ShowMedal4()
	{
		ShowMedal();
		_RendererDifficultyIcon.material.color = _SOColorPerfect._Color;
		_RendererCircleDifficultyIcon.material.color = _SOColorPerfect._Color;
	}

	/// <summary>
	/// Shows the difficulty-only multiplier and resets the total to the unmultiplied sum, so each
	/// medal multiplies from this base.
	/// </summary>
	public void ShowDifficultyIcon()
	{
		_Multiplier.text = string.Format(m_strTextMultiplier, GetDifficultyMultiplier());
		_AnimScaleMultiplier.SetVisible(bVisible: true);
		_RendererDifficultyIcon.gameObject.SetActive(value: true);
		_TotalPointsCounter.Init(m_nTotalPointsNotMultiplied, m_nTotalPointsNotMultiplied);
		m_nCurrentTotalPoints = m_nTotalPointsNotMultiplied;
	}

	/// <summary>
	/// Ends the sequence directly, or first runs the all-cards step.
	/// </summary>
	private void EvEndMultiplierPointsToTotalPoints()
	{
		_TotalPointsCounter.EventEndCounting -= EvEndMultiplierPointsToTotalPoints;
		if (!AllCardsCollected)
		{
			EvAnimationCompleted();
		}
		else
		{
			StartCoroutine(DelayedWaitToReachAllCardsRoot());
		}
	}

	/// <summary>
	/// The card row counts 0 to 100, but counting starts only when the total panel reaches the card
	/// pivot.
	/// </summary>
	private IEnumerator DelayedWaitToReachAllCardsRoot()
	{
		yield return new WaitForSeconds(m_bSkipAnimation ? 0f : _IntroDelayMoveToNextStat);
		_AllCardsCounter.Init(0, 100);
		_AllCardsCounter.EventEndCounting += EvEndAnimCountingAllCards;
		_AllCardsCounter.gameObject.SetActive(value: true);
		_CardRoot.SetActive(value: true);
		_TotalPointsMover.EventEndMoving -= EvEndMovingToCardBonus;
		_TotalPointsMover.EventEndMoving += EvEndMovingToCardBonus;
		SetTotalPointsPosition(_TotalPointsAllCardsPivotHidingPlane.position);
	}

	private void EvEndMovingToCardBonus()
	{
		_TotalPointsMover.EventEndMoving -= EvEndMovingToCardBonus;
		_HidingQuad.SetActive(value: false);
		_AllCardsCounter.StartAnim();
		if (m_bSkipAnimation)
		{
			_AllCardsCounter.FastForward(_FastForwardAnim);
		}
	}

	/// <summary>
	/// Shows the card bonus slot with its sound and perfect icon. The final total with the card
	/// bonus appears in EvAnimationCompleted.
	/// </summary>
	private void EvEndAnimCountingAllCards()
	{
		_AllCardsPerfectAnimControl.EventEndAnimation += EvEndAnimPerfectAllCards;
		_AllCardsBonusSlot.SetActive(value: true);
		_AllCardsBonusPoints.GetComponent<AudioSource>().Play();
		_RendererAllCardsIcon.material = _MaterialAllCardsPerfect;
		if (m_bSkipAnimation)
		{
			_AllCardsPerfectAnimControl.FastForward(_FastForwardAnim);
		}
	}

	private void EvEndAnimPerfectAllCards()
	{
		StartCoroutine(DelayedEvEndMovingToCardBonus());
	}

	private IEnumerator DelayedEvEndMovingToCardBonus()
	{
		yield return new WaitForSeconds(m_bSkipAnimation ? 0f : _IntroDelayMoveToNextStat);
		EvAnimationCompleted();
	}

	/// <summary>
	/// Sets the total to m_nTotalPoints, including the card bonus, whatever the previous steps
	/// displayed. On a new hi-score it recolours the total and its title. The hi-score effect plays
	/// only once.
	/// </summary>
	private void EvAnimationCompleted()
	{
		_TotalPointsCounter.Init(m_nTotalPoints, m_nTotalPoints);
		if (m_bNewHiScore)
		{
			_TotalPointsCounter._TextMesh.color = _SOColorPerfect._Color;
			_TextTotalPointsTitleBar.text = TSingleton<LocalizationManager>.singleton.GetText("ID_GM_001");
			_TextTotalPointsTitleBar.color = _SOColorPerfect._Color;
		}
		if (m_bNewHiScore && !m_bFxNewHiScorePlayed)
		{
			m_bFxNewHiScorePlayed = true;
			GetComponent<AudioSource>().PlayOneShot(_SfxNewHiScore);
			if (_FxNewHiScore != null)
			{
				_FxNewHiScore.SetActive(value: true);
			}
		}
		m_bShowAnimation = false;
		// After this point, Select and ESC move on to the next screen.
		m_bAnimationCompleted = true;
		if (DialogConsoleStageSummary.EventAnimationCompleted != null)
		{
			DialogConsoleStageSummary.EventAnimationCompleted();
		}
	}

	/// <summary>
	/// Fast-forwards the AnimControls and ScoreCounters found in children at this moment. Counters
	/// and animations started later check m_bSkipAnimation and fast-forward themselves.
	/// </summary>
	private void SkipAnimation()
	{
		AnimControl[] animControls = GetComponentsInChildren<AnimControl>();
		for (int i = 0; i < animControls.Length; i++)
		{
			animControls[i].FastForward(_FastForwardAnim);
		}
		ScoreCounter[] scoreCounters = GetComponentsInChildren<ScoreCounter>();
		for (int j = 0; j < scoreCounters.Length; j++)
		{
			scoreCounters[j].FastForward(_FastForwardAnim);
		}
		m_bSkipAnimation = true;
	}

	/// <summary>
	/// Detaches from the intro/outro helper, clears it, and starts the sequence as a fade end
	/// would.
	/// </summary>
	private void EvEndShowingFromOutro()
	{
		_DialogInOut._EvEndShowing -= EvEndShowingFromOutro;
		_DialogInOut = null;
		EvFadeScreenEndHiding();
	}

	/// <summary>
	/// Calls to this method are compiled only when the DEBUG_DIALOG_SUMMARY symbol is defined.
	/// </summary>
	[Conditional("DEBUG_DIALOG_SUMMARY")]
	private void Log(string strLog)
	{
		UnityEngine.Debug.Log(GetType().Name + " -> " + strLog);
	}
}
