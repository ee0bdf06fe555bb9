/*
 * Runs the console dialog that picks a difficulty for the selected stage. ShowDialog calls Init.
 * Init reads four mission states for each difficulty from PlayerPrefs, passes them to the panel,
 * the icon mover and the four buttons, and enables only the unlocked buttons. It then restores the
 * difficulty last chosen for this stage and stage type. Moving the selection writes
 * GameSettings.SelectedDifficulty and saves it. Pressing any button except BtnBack starts the
 * stage after a short pause, while BtnBack fades out and raises EventEndFadingToSelectStage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DialogConsoleSelectDifficulty : TDialog
{
	#region Internal class
	/// <summary>
	/// Holds the status of the four missions of one difficulty. The array is fixed at 4, so any
	/// index outside 0-3 throws.
	/// </summary>
	public class MissionsData
	{
		private MissionsManager.EMissionStatus[] m_tMissionsState = new MissionsManager.EMissionStatus[4];

		public void SetMissionState(int nIndex, MissionsManager.EMissionStatus eState)
		{
			m_tMissionsState[nIndex] = eState;
		}

		/// <summary>
		/// Strict: only COMPLETED counts, so one JUST_COMPLETED mission makes this false.
		/// </summary>
		public bool AllCompleted
		{
			get
			{
				for (int i = 0; i < m_tMissionsState.Length; ++i)
				{
					if (m_tMissionsState[i] != MissionsManager.EMissionStatus.COMPLETED)
					{
						return false;
					}
				}
				return true;
			}
		}

		public bool HasJustCompleted
		{
			get
			{
				for (int i = 0; i < m_tMissionsState.Length; ++i)
				{
					if (m_tMissionsState[i] == MissionsManager.EMissionStatus.JUST_COMPLETED)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool IsJustCompleted(int nIndex)
		{ return m_tMissionsState[nIndex] == MissionsManager.EMissionStatus.JUST_COMPLETED; }

		public bool IsCompleted(int nIndex)
		{ return m_tMissionsState[nIndex] == MissionsManager.EMissionStatus.COMPLETED; }

		/// <summary>
		/// Unlike AllCompleted, this counts JUST_COMPLETED too. For example, states COMPLETED,
		/// JUST_COMPLETED and two others give 2.
		/// </summary>
		public int NumCompleted
		{
			get
			{
				int nNum = 0;
				for (int i = 0; i < m_tMissionsState.Length; ++i)
				{
					if (m_tMissionsState[i] == MissionsManager.EMissionStatus.COMPLETED || m_tMissionsState[i] == MissionsManager.EMissionStatus.JUST_COMPLETED)
					{
						++nNum;
					}
				}
				return nNum;
			}
		}

		public MissionsManager.EMissionStatus GetState(int nIndex)
		{ return m_tMissionsState[nIndex]; }

	}
	#endregion

	#region Event
	public static event System.Action EventBtnStartStagePressed;
	public static event System.Action EventEndFadingToSelectStage;
	#endregion

	#region Attributes
	//Inspector Attribute
	public TButtonsMover _ButtonsMover;
	public DialogDifficultyPanel _DifficultyPanel;
	public DialogConsoleDifficultyIconMover _IconMover;
	public TextMesh _BtnConfirm;

	//Private Attribute
	private GameSettings.EStageType m_eStageType;

	[Header("Missions Data")]
	public MissionsData[] m_tMissions = new MissionsData[4];

	private int m_nNrSelectedStage = -1;
	/// <summary>
	/// Looks buttons up by their object names, and those names must match the switch in
	/// EvComponentSelected.
	/// </summary>
	private Dictionary<string, BtnSelectDifficulty> m_vAllButtons = new Dictionary<string, BtnSelectDifficulty>();
	#endregion

	#region Functions
	//Initate some AddOn components
	public override void Awake()
	{
		base.Awake();
		//Adding BtnSelectDifficulty in the dictionary depending on thir name
		m_vAllButtons.Add("BtnNormal", GetDialogComponent("BtnNormal") as BtnSelectDifficulty);
		m_vAllButtons.Add("BtnHard", GetDialogComponent("BtnHard") as BtnSelectDifficulty);
		m_vAllButtons.Add("BtnInsine", GetDialogComponent("BtnInsine") as BtnSelectDifficulty);
		m_vAllButtons.Add("BtnNightmare", GetDialogComponent("BtnNightmare") as BtnSelectDifficulty);

		//Subscribing to the ButtonsMover event when a button is select, to change the display
		_ButtonsMover.EventComponentSelected += new System.Action<Transform>(EvComponentSelected);
	}

	//Initiate the dialog
	public override void ShowDialog()
	{
		base.ShowDialog();
		Init();
	}

	//Called when a button is pressed and change the colors of buttons
	private void EvComponentSelected(Transform coComponent)
	{
		// A name not in the switch leaves SelectedDifficulty unchanged, but the display is still
		// refreshed and the value saved.
		if (coComponent != null)
		{
			//Changing the difficulty
			switch (coComponent.name)
			{
				case "BtnNormal": GameSettings.SelectedDifficulty = EGameDifficulty.Normal; break;
				case "BtnHard": GameSettings.SelectedDifficulty = EGameDifficulty.Hard; break;
				case "BtnInsine": GameSettings.SelectedDifficulty = EGameDifficulty.Insane; break;
				case "BtnNightmare": GameSettings.SelectedDifficulty = EGameDifficulty.Nightmare; break;
			}
			//Updating the display
			_IconMover.SetFocus(GameSettings.SelectedDifficulty);
			_DifficultyPanel.ShowDifficulty(GameSettings.SelectedDifficulty);

			// The key combines the stage number and the stage type, so each stage keeps its own
			// last difficulty, and Init reads it back.
			PlayerPrefsWrapper.SetInt("TmpDiff" + m_nNrSelectedStage + m_eStageType.ToString(), (int)GameSettings.SelectedDifficulty);
		}
	}

	private void Init()
	{
		m_nNrSelectedStage = GameSettings.SelectedStage;
		m_eStageType = GameSettings.SelectedStageType;
		// With no saved value this defaults to 0 cast to EGameDifficulty.
		GameSettings.SelectedDifficulty = (EGameDifficulty)PlayerPrefsWrapper.GetInt("TmpDiff" + m_nNrSelectedStage + m_eStageType.ToString(), 0);

		// The mission data must be loaded before the panel, the icon mover and the buttons below
		// read m_tMissions.
		InitMissions(EGameDifficulty.Normal, m_nNrSelectedStage);
		InitMissions(EGameDifficulty.Hard, m_nNrSelectedStage);
		InitMissions(EGameDifficulty.Insane, m_nNrSelectedStage);
		InitMissions(EGameDifficulty.Nightmare, m_nNrSelectedStage);

		// The high score is always read with the NORMAL stage prefix plus the stage number plus
		// "_HiS", whatever the selected stage type.
		_DifficultyPanel.Init(m_tMissions, m_nNrSelectedStage, PlayerPrefsWrapper.GetIntSecure(GameSettings.GetStageNamePrefix(GameSettings.EStageType.NORMAL) + m_nNrSelectedStage + "_HiS", 0));
		_DifficultyPanel.ShowDifficultyNow(GameSettings.SelectedDifficulty);
		_IconMover.Init(m_tMissions);
		_IconMover.SetFocusNow(GameSettings.SelectedDifficulty);

		m_vAllButtons["BtnNormal"].Init(EGameDifficulty.Normal, m_nNrSelectedStage, m_tMissions[0]);
		m_vAllButtons["BtnHard"].Init(EGameDifficulty.Hard, m_nNrSelectedStage, m_tMissions[1]);
		m_vAllButtons["BtnInsine"].Init(EGameDifficulty.Insane, m_nNrSelectedStage, m_tMissions[2]);
		m_vAllButtons["BtnNightmare"].Init(EGameDifficulty.Nightmare, m_nNrSelectedStage, m_tMissions[3]);

		// Unlocking runs as a chain: Hard needs all Normal missions, Insane needs all Hard
		// missions, and Nightmare also needs SaveGame.NightmareUnlocked.
		m_vAllButtons["BtnHard"].gameObject.SetActive(m_tMissions[0].AllCompleted);
		m_vAllButtons["BtnInsine"].gameObject.SetActive(m_tMissions[1].AllCompleted);
		m_vAllButtons["BtnNightmare"].gameObject.SetActive(SaveGame.NightmareUnlocked && m_tMissions[2].AllCompleted);

		_ButtonsMover.Init();
		SetFocusOnComponent(_ButtonsMover);

		// Read after the SetActive calls above, so it reflects whether Hard is unlocked now.
		bool bShowTutorialBtn = m_vAllButtons["BtnHard"].gameObject.activeSelf;

		Renderer[] tRenderers = m_vAllButtons["BtnNormal"].gameObject.GetComponentsInChildren<Renderer>(true);
		foreach (Renderer coRenderer in tRenderers)
		{
			// When Hard is locked, every renderer under the Normal button is switched off. The
			// button object itself stays active and is still added below.
			coRenderer.enabled = bShowTutorialBtn;
		}

		// Buttons are added in difficulty order and only when active, so the mover's list matches
		// what is unlocked.
		_ButtonsMover.AddButton(m_vAllButtons["BtnNormal"].transform);
		if (m_vAllButtons["BtnHard"].gameObject.activeSelf)
		{
			_ButtonsMover.AddButton(m_vAllButtons["BtnHard"].transform);
			_BtnConfirm.text = TSingleton<LocalizationManager>.singleton.GetText("ID_CONSOLE_TUTORIAL_SELECT");
		}
		else
		{
			_BtnConfirm.text = TSingleton<LocalizationManager>.singleton.GetText("ID_CONSOLE_NEXT");
		}
		if (m_vAllButtons["BtnInsine"].gameObject.activeSelf)
		{
			_ButtonsMover.AddButton(m_vAllButtons["BtnInsine"].transform);
		}
		if (m_vAllButtons["BtnNightmare"].gameObject.activeSelf)
		{
			_ButtonsMover.AddButton(m_vAllButtons["BtnNightmare"].transform);
		}

		//Update the selected stage depending on the selected stage from the map
		switch (GameSettings.SelectedDifficulty)
		{
			case EGameDifficulty.Normal: _ButtonsMover.SetFocus("BtnNormal"); break;
			case EGameDifficulty.Hard: _ButtonsMover.SetFocus("BtnHard"); break;
			case EGameDifficulty.Insane: _ButtonsMover.SetFocus("BtnInsine"); break;
			case EGameDifficulty.Nightmare: _ButtonsMover.SetFocus("BtnNightmare"); break;
			default: _ButtonsMover.SetFocus("BtnNormal"); break;
		}
	}

	private void InitMissions(EGameDifficulty eDifficulty, int nStageNr)
	{
		// A new MissionsData each time, so no state carries over from an earlier stage.
		m_tMissions[(int)eDifficulty] = new MissionsData();
		for (int i = 0; i < 4; ++i)
		{
			// Each of the four missions is read by its name from MissionsManager for this stage,
			// difficulty and NORMAL type. A missing key gives 0, cast to the status enum.
			m_tMissions[(int)eDifficulty].SetMissionState(i, (MissionsManager.EMissionStatus)PlayerPrefsWrapper.GetInt(MissionsManager.GetNameForMission(nStageNr, i, eDifficulty, GameSettings.EStageType.NORMAL), 0));
		}
	}

	//Called when a button is pressed (like the BACK button in this case)
	protected override void ButtonPressed(TDialogComponent coDialogComponent, int nTouchID, Camera coCamera)
	{
		// Any component other than BtnBack counts as start-stage.
		if (coDialogComponent.name != "BtnBack")
		{
			// Controllers are disabled before the stage starts, so nothing else on this dialog
			// reacts.
			GameInput.AllControllersEnabled = false;
			GetComponent<AudioSource>().Play();

			if (EventBtnStartStagePressed != null)
			{
				EventBtnStartStagePressed();
			}

			// Moves the tutorial on to its next step only in the two play statuses; every other
			// status is left alone.
			if(TutorialManager.Status == TutorialManager.EStatus.FIRST_PLAY)
			{
				TutorialManager.Status = TutorialManager.EStatus.HANGAR_FIRST_UPGRADE;
			}
			else if (TutorialManager.Status == TutorialManager.EStatus.SECOND_PLAY)
			{
				TutorialManager.Status = TutorialManager.EStatus.HANGAR_SECOND_UPGRADE;
			}

			StartCoroutine(DelayedStartStage(0.1f));
		}
		else
		{
			EvKeyESCPressed();
		}
	}

	private IEnumerator DelayedStartStage(float fTime)
	{
		// Input is inactive during the short wait and is turned back on just before the stage
		// loads.
		GameInput.IsActive = false;
		yield return new WaitForSeconds(fTime);
		GameInput.IsActive = true;

		//Starting the stage
		TSingleton<LevelLoadingScreen>.singleton.LoadStage(GameSettings.SelectedStageName, true, true, true, true);
	}

	//Called when ESCAPE is pressed
	public override void EvKeyESCPressed()
	{
		base.EvKeyESCPressed();
		// Removing before adding keeps exactly one subscription, even if ESC is pressed again
		// during the fade.
		FadeScreen.EventEndShowing -= new System.Action(EvFadeToDialogSelectStage_Completed);
		FadeScreen.EventEndShowing += new System.Action(EvFadeToDialogSelectStage_Completed);
		TSingleton<FadeScreen>.singleton.Visible = true;
	}

	//Hide the dialog when the sceen finish to fade to black and select the stage to be ready
	private void EvFadeToDialogSelectStage_Completed()
	{
		// The handler unsubscribes itself, so it runs once per fade-out.
		FadeScreen.EventEndShowing -= new System.Action(EvFadeToDialogSelectStage_Completed);
		HideDialog();
		if (EventEndFadingToSelectStage != null)
		{
			EventEndFadingToSelectStage();
		}
	}
	#endregion

}
