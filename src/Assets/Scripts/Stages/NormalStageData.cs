/*
 * Drives the icon of one normal stage on the stage-select console. Init reads saved progress,
 * unlock state, difficulty button flags and mission states from player prefs. The Unlocked and
 * Selected setters then switch between the locked, plain unlocked, VIP, cargo and card variants.
 * CheckSpecialEvents decides which special icon, if any, replaces the plain one, and each private
 * visibility property re-runs the Selected setter so every change is redrawn at once.
 */
using UnityEngine;
using System;
using DG.Tweening;
using I2.Loc;

[Serializable]
public class NormalStageData : StageData
{
	[Header("Bonus Stage")]
	public string _BonusStageNumber = string.Empty;

	[Header("Medals Settings")]
	public StageIconMedals _StageIconMedals;

	[Header("VIP")]
	public GameObject _VipRoot;
	public GameObject _VipSelected;
	public GameObject _VipNotSelected;

	[Header("Cargo")]
	public GameObject _CargoRoot;
	public GameObject _CargoSelected;
	public GameObject _CargoNotSelected;

	[Header("Card")]
	public GameObject _CardRoot;
	public GameObject _CardSelected;
	public GameObject _CardNotSelected;
	public GameObject _CardMiniature;

	[Header("Boss")]
	public GameObject _BossIcon;

	private bool m_bVipVisible = false;
	private bool m_bCargoVisible = false;
	private bool m_bCardVisible = false;

	/// <summary>
	/// Assigning Selected to itself reapplies the current selection, which refreshes which icon
	/// roots are active.
	/// </summary>
	private bool VipIconVisible { get { return m_bVipVisible; } set { m_bVipVisible = value; Selected = Selected; } }
	private bool CargoIconVisible { get { return m_bCargoVisible; } set { m_bCargoVisible = value; Selected = Selected; } }
	private bool CardIconVisible { get { return m_bCardVisible; } set { m_bCardVisible = value; Selected = Selected; } }

	public override bool Unlocked
	{
		get { return base.Unlocked; }
		set
		{
			base.Unlocked = value;
			if (Unlocked)
			{
				_LockedRoot.SetActive(false);
				_UnlockedRoot.SetActive(true);
				_UnlockedSelected.SetActive(Selected);
				_UnlockedNotSelected.SetActive(!Selected);
				ShowLine(true);
			}
			else
			{
				_UnlockedRoot.SetActive(false);
				_LockedRoot.SetActive(true);
				_LockedSelected.SetActive(Selected);
				_LockedNotSelected.SetActive(!Selected);
				ShowLine(false);
			}
		}
	}

	public override bool Selected
	{
		get { return m_bSelected; }
		set
		{
			if (Unlocked)
			{
				// The plain unlocked root appears only when no special icon is visible, and only
				// roots that end up active get their selected and not-selected children switched.
				_UnlockedRoot.SetActive(!VipIconVisible && !CargoIconVisible && !CardIconVisible);
				_VipRoot.SetActive(VipIconVisible);
				_CargoRoot.SetActive(CargoIconVisible);
				_CardRoot.SetActive(CardIconVisible);
				if (_UnlockedRoot.activeSelf)
				{
					_UnlockedSelected.SetActive(value);
					_UnlockedNotSelected.SetActive(!value);
				}
				if (_VipRoot.activeSelf)
				{
					_VipSelected.SetActive(value);
					_VipNotSelected.SetActive(!value);
				}
				if (_CargoRoot.activeSelf)
				{
					_CargoSelected.SetActive(value);
					_CargoNotSelected.SetActive(!value);
				}
				if (_CardRoot.activeSelf)
				{
					_CardSelected.SetActive(value);
					_CardNotSelected.SetActive(!value);
				}
				ShowLine(true);
			}
			else
			{
				_LockedSelected.SetActive(value);
				_LockedNotSelected.SetActive(!value);
				ShowLine(false);
			}
			m_bSelected = value;

			// Selecting the stage clears the UnlockedButNotSelected flag that ShowJustUnlocked
			// sets.
			if(value)
			{
				UnlockedButNotSelected = false;
			}
		}
	}

	private int m_nMedalsToUnlock = 0;
	public override int NumMedalsToUnlock { get { return m_nMedalsToUnlock; } }

	/// <summary>
	/// The key joins the stage-type prefix, the stage number and "_HiS", and it defaults to 0 when
	/// nothing is saved.
	/// </summary>
	public override int HiScore { get { return PlayerPrefsWrapper.GetIntSecure(GameSettings.GetStageNamePrefix(m_eStageType) + m_nStageNumber + "_HiS", 0); } }

	public override void Init(int nSelectedStage, DialogConsoleSelectStage coDialog, GameSettings.EStageType eStageType)
	{
		base.Init(nSelectedStage, coDialog, eStageType);
		
		m_nMedalsToUnlock = TSingleton<StageParams>.singleton.StageMedalsToUnlock(nSelectedStage, eStageType);
		
		// prev stage unlocked?
		if (nSelectedStage > 1)
		{
			// Stage numbers start at 1 but the array starts at 0, so stage 3 reads its predecessor
			// from _Stages[1]; stage 1 keeps the base value.
			m_bPrevStageUnlocked = coDialog._Stages[nSelectedStage - 2].Unlocked;
		}
		TextMesh[] atxtLabels = _UnlockedRoot.GetComponentsInChildren<TextMesh>();
		foreach(var label in atxtLabels)
		{
			// set stage number
			if(string.IsNullOrEmpty(_BonusStageNumber))
			{
				// Every TextMesh under the unlocked root gets the same label, so stage 7 shows
				// "07" unless a bonus number is set.
				label.text = nSelectedStage.ToString("D2");
			}
			else
			{
				label.text = _BonusStageNumber;
			}
		}

		// Special roots start hidden until CheckSpecialEvents decides which one applies.
		_VipRoot.SetActive(false);
		_CargoRoot.SetActive(false);
		_CardRoot.SetActive(false);

		// 0 = locked, 1 = unlocked(but not completed), 2 = completed
		m_bCompleted = PlayerPrefsWrapper.GetInt(m_sSelectedStageName, 0) == 2;
		// Completion is read before the setter runs, and this assignment also switches the locked
		// or unlocked visuals.
		Unlocked = PlayerPrefsWrapper.GetInt(m_sSelectedStageName, 0) != 0;

		m_bBtnHardPressed = PlayerPrefsWrapper.GetInt("Btn_Hard_St" + m_sSelectedStageName, 0) == 1;
		m_bBtnInsinePressed = PlayerPrefsWrapper.GetInt("Btn_Insine_St" + m_sSelectedStageName, 0) == 1;
		m_bBtnNightmarePressed = PlayerPrefsWrapper.GetInt("Btn_Nightmare_St" + m_sSelectedStageName, 0) == 1;
		// missions
		for (int i = 0; i < 4; ++i)
		{
			// _Normal
			this._MissionsComplete[i, 0] = PlayerPrefsWrapper.GetInt(MissionsManager.GetNameForMission(nSelectedStage, i, EGameDifficulty.Normal, eStageType), 0);
			// _Hard
			this._MissionsComplete[i, 1] = PlayerPrefsWrapper.GetInt(MissionsManager.GetNameForMission(nSelectedStage, i, EGameDifficulty.Hard, eStageType), 0);
			// _Insane
			this._MissionsComplete[i, 2] = PlayerPrefsWrapper.GetInt(MissionsManager.GetNameForMission(nSelectedStage, i, EGameDifficulty.Insane, eStageType), 0);
			// _Nightmare
			this._MissionsComplete[i, 3] = PlayerPrefsWrapper.GetInt(MissionsManager.GetNameForMission(nSelectedStage, i, EGameDifficulty.Nightmare, eStageType), 0);

			// The miniature stays hidden unless CheckSpecialEvents turns it on later.
			if(_CardMiniature != null)
			{
				_CardMiniature.SetActive(false);
			}
		}

		// unlock all

		if (GameSettings.UnlockAll && !this.CommingSoon)
		{
			// UnlockAll overrides the saved state only in memory, since nothing is written back,
			// and it skips stages marked as coming soon.
			this.Unlocked = true;
            this.m_bCompleted = true;
		}
	 

		// Medals and the boss icon are set after unlock and completion are final, and the boss
		// icon shows only for completed stages.
		_StageIconMedals.Init(this, coDialog);
		if (_BossIcon != null)
		{
			_BossIcon.SetActive(m_bCompleted);
		}
        CheckSpecialEvents();
		ShowLine(Unlocked);
	}

	public override void SetJustUnlocked()
	{
		this.JustUnlocked = true;
	}

	public override void ShowJustUnlocked(GameObject goPrefab, Action EventDestroyed)
	{
		if (JustUnlocked)
		{
			// The flag is cleared first, so a second call does nothing; the stage is then saved as
			// 1, meaning unlocked but not completed.
			this.JustUnlocked = false;

			CreateFxJustUnlocked(goPrefab, EventDestroyed);

			Unlocked = true;
			UnlockedButNotSelected = true;
			
			_StageIconMedals.SetDifficultyVisible(true, EGameDifficulty.Normal);
			
			PlayerPrefsWrapper.SetInt(m_sSelectedStageName, 1);
		}
	}

	public override bool IsNewDifficultyMedals { get { return _StageIconMedals.IsNewDifficultyMedals; } }

	public override void ShowDifficultyMedals(DialogConsoleSelectStage coDialog)
	{
		_StageIconMedals.ShowNewDifficultyMedals(coDialog);
	}

	public override void ShowOneMissionJustCompleted(EGameDifficulty eDifficulty, GameObject goPrefabJustCompleted)
	{
		for (int i = 0; i < _MissionsComplete.GetLength(0); i += 1)
		{
			// A value of 2 marks a mission just completed, and only the first one found is shown,
			// set back to 1 and saved on each call.
			if (_MissionsComplete[i, (int)eDifficulty] == 2)
			{
				// get rid of the shine
				_MissionsComplete[i, (int)eDifficulty] = 1;

				_StageIconMedals.ShowMissionsJustCompleted(i, eDifficulty, goPrefabJustCompleted);
				PlayerPrefsWrapper.SetInt(MissionsManager.GetNameForMission(m_nStageNumber, i, eDifficulty, GameSettings.EStageType.NORMAL), 1);
				break;
			}
		}	
	}
	
	public override void EvTouchDown(bool bOverCollider)
    {
		// Touch-down hides both children of whichever root is showing, checking VIP first, then
		// cargo, then card, and EvTouchUp restores them through Selected.
		if (!VipIconVisible && !CargoIconVisible && !CardIconVisible)
        {
			if (Unlocked)
            {
				_UnlockedNotSelected.SetActive(false);
				_UnlockedSelected.SetActive(false);
			}
			else
            {
				_LockedNotSelected.SetActive(false);
				_LockedSelected.SetActive(false);
			}
		}
		else
        {
			if(VipIconVisible)
			{
				_VipNotSelected.SetActive(false);
				_VipSelected.SetActive(false);
			}
			else if(CargoIconVisible)
			{
				_CargoNotSelected.SetActive(false);
				_CargoSelected.SetActive(false);
			}
			else if(CardIconVisible)
			{
				_CardNotSelected.SetActive(false);
				_CardSelected.SetActive(false);
			}
		}
	}
	
	public override void EvTouchUp(bool bOverCollider)
    {
		Selected = Selected;
	}
	public void CheckSpecialEvents()
    {
		if (!Unlocked)
        {
			return;
		}
		
		bool bCardIconVisible = false;
		// At 24 or more permanent cards the forced-card keys are reset to -1, so no stage matches
		// the check below.
		if (TSingleton<CardsManager>.singleton.NumCollectedPermanentCards >= 24)
        {
			PlayerPrefsWrapper.SetIntSecure("ForceCardStageNum", -1);
			PlayerPrefsWrapper.SetIntSecure("ForceCardStageDifficulty", -1);
			PlayerPrefsWrapper.SetIntSecure("ForceCardOnStage", -1);
		}
		if (PlayerPrefsWrapper.GetIntSecure("ForceCardStageNum", -1) == m_nStageNumber)
        {
			int nForceCardStageDifficulty = PlayerPrefsWrapper.GetIntSecure("ForceCardStageDifficulty", -1);
			// The difficulty key uses the stage number minus one and defaults to -2, so it never
			// equals the -1 default of the forced difficulty.
			int nSelectedDifficulty = PlayerPrefsWrapper.GetInt(GameSettings.StageNamePrefix + "_SelDif" + (m_nStageNumber - 1), -2);
			if (nForceCardStageDifficulty == nSelectedDifficulty)
            {
				bCardIconVisible = true;
			}
			// The miniature shows when this stage is forced for a card on another difficulty, and
			// it is hidden while the full card icon is shown.
			if (_CardMiniature)
            {
				_CardMiniature.SetActive(!bCardIconVisible);
			}
		}
        else if(_CardMiniature)
        {
			_CardMiniature.SetActive(false);
		}
		CardIconVisible = bCardIconVisible;

		// The card icon takes precedence over VIP and cargo, and without a Promocje singleton
		// those two keep whatever values they already had.
		if (bCardIconVisible)
        {
			VipIconVisible = false;
			CargoIconVisible = false;
		}
        else if (TSingleton<Promocje>.IsSingletonCreated)
        {
			if (TSingleton<Promocje>.singleton.isVipAvailable() && TSingleton<Promocje>.singleton.getVipStage() == m_nStageNumber)
            {
				VipIconVisible = true;
				CargoIconVisible = false;
			}
			else if (TSingleton<Promocje>.singleton.IsCargoAvailable(m_nStageNumber))
            {
				CargoIconVisible = true;
				VipIconVisible = false;
			}
			else if (Unlocked)
            {
				VipIconVisible = false;
				CargoIconVisible = false;
			}
		}
	}
}
