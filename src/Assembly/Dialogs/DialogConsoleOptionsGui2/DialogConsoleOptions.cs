/*
 * Options dialog that finds its option buttons by name, initialises them once and registers most
 * of them with a buttons mover for gamepad navigation. Going back, or pressing Controls, starts a
 * screen fade. When the fade ends, a one-shot handler hides this dialog and raises a static event
 * so the next screen can take over. Coming back from Controls shows this dialog again and fades
 * the screen back in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DialogConsoleOptions : TDialog
{
	public TButtonsMover _ButtonsMover;

	public BtnSelectOptionCloud _BtnCloud;

	public BtnSelectOptionResolution _BtnResolutions;

	private bool m_bResetPerformed;

	/// <summary>
	/// Makes InitStart run its body once, whether Start or ShowDialog reaches it first.
	/// </summary>
	private bool m_bInitPerformed;

	/// <summary>
	/// Maps names to buttons. An entry is null when the named component is not a
	/// ButtonConsoleSelectOption, because "as" then yields null.
	/// </summary>
	private Dictionary<string, ButtonConsoleSelectOption> m_vAllButtons = new Dictionary<string, ButtonConsoleSelectOption>();

	public static event Action EventEndFadingToMainMenu;

	public static event Action EventEndFadingToControls;

	public static event Action EventEndShowing;

	public static event Action EventEndHiding;

	/// <summary>
	/// Raised before the base show so listeners can hide their sliders and panels first.
	/// </summary>
	public static event Action EventDialogShowed;

	public override void Awake()
	{
		base.Awake();
		m_vAllButtons.Add("Btn_MainMenu_Controls", GetDialogComponent("Btn_MainMenu_Controls") as ButtonConsoleSelectOption);
		m_vAllButtons.Add("Btn_MainMenu_Stats", GetDialogComponent("Btn_MainMenu_Stats") as ButtonConsoleSelectOption);
		m_vAllButtons.Add("Btn_Options_Language", GetDialogComponent("Btn_Options_Language") as ButtonConsoleSelectOption);
		m_vAllButtons.Add("Btn_Options_Sfx", GetDialogComponent("Btn_Options_Sfx") as ButtonConsoleSelectOption);
		m_vAllButtons.Add("Btn_Options_Music", GetDialogComponent("Btn_Options_Music") as ButtonConsoleSelectOption);
		m_vAllButtons.Add("Btn_Options_Restore_IAP", GetDialogComponent("Btn_Options_Restore_IAP") as ButtonConsoleSelectOption);
		m_vAllButtons.Add("Btn_MainMenu_Help", GetDialogComponent("Btn_MainMenu_Help") as ButtonConsoleSelectOption);
		m_vAllButtons.Add("Btn_Options_Credits", GetDialogComponent("Btn_Options_Credits") as ButtonConsoleSelectOption);
		m_vAllButtons.Add("Btn_Options_Resolution", GetDialogComponent("Btn_Options_Resolution") as ButtonConsoleSelectOption);
		m_vAllButtons.Add("Btn_Options_Quality", GetDialogComponent("Btn_Options_Quality") as ButtonConsoleSelectOption);
		DialogConsoleControls.EventEndFadingToOptions += EvDialogControlsEndFadingToOptions;
	}

	public override void OnDestroy()
	{
		DialogConsoleControls.EventEndFadingToOptions -= EvDialogControlsEndFadingToOptions;
		// Removes any pending fade handler; removing one that was never added does nothing.
		FadeScreen.EventEndShowing -= EvEndFadingToMainMenu;
		FadeScreen.EventEndShowing -= EvEndFadingToControls;
		base.OnDestroy();
	}

	protected override void Start()
	{
		base.Start();
		InitStart();
	}

	private void InitStart()
	{
		if (m_bInitPerformed)
		{
			return;
		}
		using (Dictionary<string, ButtonConsoleSelectOption>.Enumerator enumerator = m_vAllButtons.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				// Null entries are skipped, so a missing button does not stop the others from
				// initialising.
				if (enumerator.Current.Value != null)
				{
					enumerator.Current.Value.Init();
				}
			}
		}
		// Every button is initialised before the mover receives any of them. Restore IAP is
		// initialised but never registered with the mover.
		_ButtonsMover.Init();
		_ButtonsMover.AddButton(GetDialogComponent("Btn_MainMenu_Controls").transform);
		_ButtonsMover.AddButton(GetDialogComponent("Btn_MainMenu_Help").transform);
		_ButtonsMover.AddButton(GetDialogComponent("Btn_MainMenu_Stats").transform);
		_ButtonsMover.AddButton(GetDialogComponent("Btn_Options_Sfx").transform);
		_ButtonsMover.AddButton(GetDialogComponent("Btn_Options_Music").transform);
		_ButtonsMover.AddButton(GetDialogComponent("Btn_Options_Resolution").transform);
		_ButtonsMover.AddButton(GetDialogComponent("Btn_Options_Quality").transform);
		_ButtonsMover.AddButton(GetDialogComponent("Btn_Options_Language").transform);
		_ButtonsMover.AddButton(GetDialogComponent("Btn_Options_Credits").transform);
		SetFocusOnComponent(_ButtonsMover);
		_ButtonsMover.SetFocus("Btn_MainMenu_Stats");
		m_bInitPerformed = true;
	}

	public sealed override void ShowDialog()
	{
		// Makes sure the buttons exist even if ShowDialog comes before Start.
		InitStart();
		if (DialogConsoleOptions.EventDialogShowed != null)
		{
			DialogConsoleOptions.EventDialogShowed();
		}
		base.ShowDialog();
		// Refresh runs after the base show, and focus goes back to Stats on every show.
		_BtnResolutions.Refresh();
		_ButtonsMover.SetFocus("Btn_MainMenu_Stats");
	}

	protected override void ButtonPressed(TDialogComponent coDialogComponent, int nTouchID, Camera coCamera)
	{
		// Presses are told apart by GameObject name; "Btn_A" acts as back.
		switch (coDialogComponent.name)
		{
		case "Btn_Options_Resolution":
			if (_BtnResolutions.IsNewResolutionSelected)
			{
				EvNewResolutionSelected();
			}
			break;
		case "Btn_MainMenu_Controls":
			EvBtnControlsPressed();
			break;
		case "Btn_A":
			EvKeyESCPressed();
			break;
		}
	}

	private void EvEndFadingToMainMenu()
	{
		// Unsubscribes itself so that one fade end triggers it only once.
		FadeScreen.EventEndShowing -= EvEndFadingToMainMenu;
		HideDialog();
		if (DialogConsoleOptions.EventEndFadingToMainMenu != null)
		{
			DialogConsoleOptions.EventEndFadingToMainMenu();
		}
	}

	public override void EvKeyESCPressed()
	{
		base.EvKeyESCPressed();
		FadeScreen.EventEndShowing += EvEndFadingToMainMenu;
		TSingleton<FadeScreen>.singleton.Visible = true;
	}

	private void EvBtnControlsPressed()
	{
		// Removing before adding keeps repeated presses during one fade from registering the
		// handler twice.
		FadeScreen.EventEndShowing -= EvEndFadingToControls;
		FadeScreen.EventEndShowing += EvEndFadingToControls;
		TSingleton<FadeScreen>.singleton.Visible = true;
	}

	private void EvEndFadingToControls()
	{
		FadeScreen.EventEndShowing -= EvEndFadingToControls;
		HideDialog();
		if (DialogConsoleOptions.EventEndFadingToControls != null)
		{
			DialogConsoleOptions.EventEndFadingToControls();
		}
	}

	private void EvBtnResetProgressPressed()
	{
		IDEtceteraWrapper.AddAlertDelegate(EvAlertButtonResetProgress);
		string[] buttons = new string[2]
		{
			TSingleton<LocalizationManager>.singleton.GetText("ID_RESTART_OK"),
			TSingleton<LocalizationManager>.singleton.GetText("ID_RESTART_CANCEL")
		};
		IDEtceteraWrapper.ShowAlertWithTitleMessageAndButtons(string.Empty, TSingleton<LocalizationManager>.singleton.GetText("ID_RESTART_PROMPT"), buttons);
	}

	private void ResetProgress()
	{
		int @int = PlayerPrefsWrapper.GetInt("SelectedLanguage", -1);
		int int2 = PlayerPrefsWrapper.GetInt("ConsumeNews");
		float @float = PlayerPrefsWrapper.GetFloat("SystemVers");
		float float2 = PlayerPrefsWrapper.GetFloat("ShowedGameVersion");
		float float3 = PlayerPrefsWrapper.GetFloat("ShowedNewsVersion");
		SaveGame.ResetSave();
		TutorialManager.ResetSave();
		TSingleton<CardsManager>.singleton.Reset();
		TSingleton<SkinsManager>.singleton.Reset();
		TSingleton<PrestigeManager>.singleton.Reset();
		TSingleton<AchievementsManager>.singleton.Reset();
		TSingleton<UpgradeManager>.singleton.Reset();
		TSingleton<Hangar>.singleton.Reset();
		TSingleton<GiftsManager>.singleton.Reset();
		GameSettings.SaveConfig();
		TSingleton<GameStatistics>.singleton.Reset();
		TSingleton<Promocje>.singleton.Reset();
		if (@int >= 0)
		{
			PlayerPrefsWrapper.SetInt("SelectedLanguage", @int);
		}
		PlayerPrefsWrapper.SetInt("ConsumeNews", int2);
		PlayerPrefsWrapper.SetFloat("SystemVers", @float);
		PlayerPrefsWrapper.SetFloat("ShowedGameVersion", float2);
		PlayerPrefsWrapper.SetFloat("ShowedNewsVersion", float3);
		GameSettings.SelectedStage = 1;
		GameSettings.SelectedDifficulty = EGameDifficulty.Normal;
		for (int i = 0; i < 9; i++)
		{
			for (int j = 0; j < 4; j++)
			{
				string text = string.Empty + (i + 1) + "_" + j;
				PlayerPrefsWrapper.DeleteKeySecure("BossKills_" + text);
				PlayerPrefsWrapper.DeleteKeySecure("FirstKillDate_" + text);
				PlayerPrefsWrapper.DeleteKeySecure("BossSpawn_" + text);
			}
		}
		m_bResetPerformed = true;
	}

	private void EvAlertButtonResetProgress(string strButton)
	{
		IDEtceteraWrapper.RemoveAlertDelegate(EvAlertButtonResetProgress);
		if (strButton == TSingleton<LocalizationManager>.singleton.GetText("ID_RESTART_OK"))
		{
			ResetProgress();
			TSingleton<IDAnalyticsManager>.singleton.LogEvent("GUI", "Btn_ResetProgressOK_Pressed", false);
		}
	}

	public override void EvEndShowing()
	{
		// After the base handling, the end of the show animation is passed on as a static event;
		// EvEndHiding does the same for hiding.
		base.EvEndShowing();
		if (DialogConsoleOptions.EventEndShowing != null)
		{
			DialogConsoleOptions.EventEndShowing();
		}
	}

	public override void EvEndHiding()
	{
		base.EvEndHiding();
		if (DialogConsoleOptions.EventEndHiding != null)
		{
			DialogConsoleOptions.EventEndHiding();
		}
	}

	private void EvNewResolutionSelected()
	{
	}

	private void SetResolution(Resolution newResolution)
	{
	}

	private void EvDialogControlsEndFadingToOptions(DialogConsoleControls pDialog)
	{
		// ShowDialog moves focus to Stats, so focus on Controls must be set after it.
		ShowDialog();
		TSingleton<FadeScreen>.singleton.Visible = false;
		_ButtonsMover.SetFocus("Btn_MainMenu_Controls");
	}
}
