using UnityEngine;
using System;
using System.Collections;

// A stage icon on the stage map (DialogConsoleSelectStage): its lock/selection state, the medals of its missions
// and the map effects (just unlocked, blinking). The status pref (m_sSelectedStageName, e.g. "Stage3Status")
// holds 0 = locked, 1 = unlocked, 2 = completed; the mission prefs hold MissionsManager.EMissionStatus values.
public abstract class StageData : MonoBehaviour
{
	[Header("Roots")]
	public Transform _Root;
	public GameObject _LockedRoot;
	public GameObject _LockedSelected;
	public GameObject _LockedNotSelected;
	public GameObject _UnlockedRoot;
	public GameObject _UnlockedSelected;
	public GameObject _UnlockedNotSelected;
	// path line leading to the stage on the map
	public GameObject _Line;

	[Header("Unlocking")]
	public bool _CompletePrevStageToUnlock = true;
	public bool CommingSoon;

	// [mission, difficulty] -> MissionsManager.EMissionStatus; read from the prefs by Init, not serialized (as Unity
	// does with a two-dimensional array)
	[NonSerialized]
	public int[,] _MissionsComplete = new int[4, 4];

	protected string m_sSelectedStageName;
	protected int m_nStageNumber;
	protected GameSettings.EStageType m_eStageType;

	protected bool m_bUnlocked;
	protected bool m_bSelected;
	protected bool m_bCompleted;
	protected bool m_bPrevStageUnlocked;

	protected bool m_bBtnHardPressed;
	protected bool m_bBtnInsinePressed;
	protected bool m_bBtnNightmarePressed;

	private bool m_bJustUnlocked;
	private bool m_bUnlockedButNotSelected;
	private GameObject m_goFxJustUnlocked;
	private IEnumerator m_FxWatcher;

	//------------------------------------------------
	public virtual bool Unlocked
	{
		get { return m_bUnlocked; }
		set
		{
			m_bUnlocked = value;
			if (_LockedRoot)
				_LockedRoot.SetActive(!m_bUnlocked);
			if (_UnlockedRoot)
				_UnlockedRoot.SetActive(m_bUnlocked);
		}
	}

	public virtual bool Selected
	{
		get { return m_bSelected; }
		set
		{
			m_bSelected = value;
			if (_UnlockedSelected)
				_UnlockedSelected.SetActive(m_bUnlocked && value);
			if (_UnlockedNotSelected)
				_UnlockedNotSelected.SetActive(m_bUnlocked && !value);
			if (_LockedSelected)
				_LockedSelected.SetActive(!m_bUnlocked && value);
			if (_LockedNotSelected)
				_LockedNotSelected.SetActive(!m_bUnlocked && !value);

			// Picking the stage clears the flag and its pref. Deselecting never sets it again.
			if (value)
				UnlockedButNotSelected = false;
		}
	}

	public bool Completed
	{
		get { return m_bCompleted; }
	}

	public virtual bool CanStartStage
	{
		get { return Unlocked && !CommingSoon; }
	}

	// unlocked in this visit of the map; shown with an effect by ShowJustUnlocked
	public bool JustUnlocked
	{
		get { return m_bJustUnlocked; }
		set { m_bJustUnlocked = value; }
	}

	// unlocked but the player has not picked it yet: the map points at it until then
	public bool UnlockedButNotSelected
	{
		get { return m_bUnlockedButNotSelected; }
		set
		{
			m_bUnlockedButNotSelected = value;
			// Before Init there is no stage name, so the flag is only kept in memory.
			if (!string.IsNullOrEmpty(m_sSelectedStageName))
				PlayerPrefsWrapper.SetInt("UnlockedNotSelected_St" + m_sSelectedStageName, value ? 1 : 0);
		}
	}

	public int SelectedStageIndex
	{
		// Stage numbers start at 1, so stage 3 has index 2.
		get { return m_nStageNumber - 1; }
	}

	public virtual int NumMedalsToUnlock
	{
		get { return 0; }
	}

	public virtual int HiScore
	{
		get { return PlayerPrefsWrapper.GetIntSecure(GameSettings.GetStageNamePrefix(m_eStageType) + m_nStageNumber + "_HiS", 0); }
	}

	public virtual bool IsNewDifficultyMedals
	{
		get { return false; }
	}

	//------------------------------------------------
	public virtual void Init(int nSelectedStage, DialogConsoleSelectStage coDialog, GameSettings.EStageType eStageType)
	{
		m_nStageNumber = nSelectedStage;
		m_eStageType = eStageType;
		// For stage 3 this gives the prefix followed by "3Status".
		m_sSelectedStageName = GameSettings.GetStageStatusPrefix(eStageType) + nSelectedStage + "Status";

		int nStatus = PlayerPrefsWrapper.GetInt(m_sSelectedStageName, 0);
		// Any non-zero status counts as unlocked, so a completed stage (2) is unlocked too.
		m_bUnlocked = nStatus != (int)EStageStatus.LOCKED;
		m_bCompleted = nStatus == (int)EStageStatus.COMPLETED;

		// The just-unlocked mark is never saved and lasts only until the next Init.
		m_bJustUnlocked = false;
		// The fields are set directly, so no roots are switched here. The visuals change only when
		// Unlocked or Selected is assigned.
		m_bUnlockedButNotSelected = PlayerPrefsWrapper.GetInt("UnlockedNotSelected_St" + m_sSelectedStageName, 0) == 1;
	}

	public virtual void SetJustUnlocked()
	{
		JustUnlocked = true;
	}

	public virtual void ShowJustUnlocked(GameObject goPrefab, Action EventDestroyed)
	{
		if (JustUnlocked)
		{
			// The mark is cleared first, so a second call does not replay the effect.
			JustUnlocked = false;

			CreateFxJustUnlocked(goPrefab, EventDestroyed);

			Unlocked = true;
			UnlockedButNotSelected = true;

			// Status 1 is stored so that the next Init reads the stage as unlocked.
			PlayerPrefsWrapper.SetInt(m_sSelectedStageName, 1);
		}
	}

	// the medals icon of the subclasses shows newly unlocked difficulties; a plain stage has none
	public virtual void ShowDifficultyMedals(DialogConsoleSelectStage coDialog)
	{
	}

	//------------------------------------------------
	public bool IsAnyMissionJustCompleted(EGameDifficulty eDifficulty)
	{
		for (int i = 0; i < _MissionsComplete.GetLength(0); i++)
		{
			// GetLength(0) is the number of missions. The second index is the difficulty.
			if (_MissionsComplete[i, (int)eDifficulty] == (int)MissionsManager.EMissionStatus.JUST_COMPLETED)
				return true;
		}
		return false;
	}

	// awards one just completed medal: it becomes a plain completed one
	public virtual void ShowOneMissionJustCompleted(EGameDifficulty eDifficulty, GameObject goPrefabJustCompleted)
	{
		for (int i = 0; i < _MissionsComplete.GetLength(0); i++)
		{
			if (_MissionsComplete[i, (int)eDifficulty] == (int)MissionsManager.EMissionStatus.JUST_COMPLETED)
			{
				// The pref is saved as completed, so this medal is not shown as new again.
				_MissionsComplete[i, (int)eDifficulty] = (int)MissionsManager.EMissionStatus.COMPLETED;
				PlayerPrefsWrapper.SetInt(MissionsManager.GetNameForMission(m_nStageNumber, i, eDifficulty, m_eStageType), (int)MissionsManager.EMissionStatus.COMPLETED);

				if (goPrefabJustCompleted && _Root)
				{
					GameObject goFx = (GameObject)Instantiate(goPrefabJustCompleted);
					goFx.transform.parent = _Root;
					goFx.transform.localPosition = Vector3.zero;
				}
				// Only one medal is awarded per call. The caller repeats while
				// IsAnyMissionJustCompleted is true.
				break;
			}
		}
	}

	//------------------------------------------------
	// touch feedback of the icon; the icon looks pressed in the subclasses that have one
	public virtual void EvTouchDown(bool bOverCollider)
	{
	}

	public virtual void EvTouchUp(bool bOverCollider)
	{
		// Assigning the same value reapplies the selected/not selected roots, which restores the
		// look after a touch.
		Selected = Selected;
	}

	//------------------------------------------------
	// the locked icon blinks (run by the dialog as a coroutine) until StopBlinking
	public IEnumerator StartBlinking(float fBlinkTime)
	{
		bool bVisible = true;
		// The loop never ends by itself. The coroutine has to be stopped, and StopBlinking called
		// afterwards.
		while (true)
		{
			// Each half period flips visibility, so a full blink lasts fBlinkTime. For example, 1
			// gives 0.5 s hidden and then 0.5 s shown.
			yield return new WaitForSeconds(fBlinkTime * 0.5f);

			bVisible = !bVisible;
			if (_LockedRoot)
				_LockedRoot.SetActive(bVisible);
		}
	}

	public void StopBlinking()
	{
		// Blinking may have left the locked root hidden, so it is set back to match Unlocked.
		if (_LockedRoot)
			_LockedRoot.SetActive(!Unlocked);
	}

	protected void ShowLine(bool bShow)
	{
		if (_Line)
			_Line.SetActive(bShow);
	}

	//------------------------------------------------
	protected void CreateFxJustUnlocked(GameObject goPrefab, Action EventDestroyed)
	{
		// Only one effect exists at a time. Stopping the old watcher means its callback is never
		// called.
		HideJustUnlockedFx();

		if (goPrefab == null)
		{
			// Without a prefab the callback is called at once, so a caller waiting for it is not
			// left waiting.
			if (EventDestroyed != null)
				EventDestroyed();
			return;
		}

		m_goFxJustUnlocked = (GameObject)Instantiate(goPrefab);
		Transform trFx = m_goFxJustUnlocked.transform;
		// The icon itself is the parent when no _Root is set.
		trFx.parent = _Root ? _Root : transform;
		trFx.localPosition = Vector3.zero;

		m_FxWatcher = WaitForFxDestroyed(m_goFxJustUnlocked, EventDestroyed);
		StartCoroutine(m_FxWatcher);
	}

	public void HideJustUnlockedFx()
	{
		if (m_FxWatcher != null)
		{
			StopCoroutine(m_FxWatcher);
			m_FxWatcher = null;
		}
		if (m_goFxJustUnlocked)
		{
			Destroy(m_goFxJustUnlocked);
		}
		m_goFxJustUnlocked = null;
	}

	// the effect destroys itself when it is over
	private IEnumerator WaitForFxDestroyed(GameObject goFx, Action EventDestroyed)
	{
		// A destroyed Unity object tests as false, which ends the wait.
		while (goFx)
		{
			yield return null;
		}

		// The fields are cleared before the callback, so a callback that starts a new effect does
		// not have it wiped afterwards.
		m_FxWatcher = null;
		m_goFxJustUnlocked = null;
		if (EventDestroyed != null)
			EventDestroyed();
	}
}
