/*
 * Drives the console prestige-achievements dialog. The overview button subclass turns selection
 * changes into static events that the dialog and its sibling panels listen to. The dialog builds
 * its scroll list once, in whichever of Start or ShowDialog runs first, and picks the focused
 * button each time it is shown. It leaves either back to the main menu or on to prestige
 * collection, and in both cases it waits for the screen fade to finish before hiding itself and
 * raising its own event.
 */
using UnityEngine;

public class ButtonConsolePrestigeAchievementOverview : ButtonConsoleSelectOption
{
	public static event System.Action<ButtonConsolePrestigeAchievementOverview> EventButtonSelected;
	public static event System.Action<ButtonConsolePrestigeAchievementOverview> EventButtonUnselected;

	public override void Init()
	{
		base.Init();
	}

	/// <summary>
	/// Unselected is raised before the base call, while IsSelected still holds the old value, and
	/// only on a true-to-false change. Selected is raised after the base call whenever bSelected is
	/// true, even if the button was already selected.
	/// </summary>
	protected override void SetSelected( bool bSelected )
	{
		if(IsSelected == true && bSelected == false)
		{
			if(EventButtonUnselected != null)
			{
				EventButtonUnselected(this);
			}
		}

		base.SetSelected(bSelected);

		if(bSelected == true)
		{
			if(EventButtonSelected != null)
			{
				EventButtonSelected(this);
			}
		}
	}

	public override void EvVirtualButtonPressed( GameInput.EVirtualButton eButton, int playerId, System.Action<TDialogComponent, int, Camera> performAction )
	{
		base.EvVirtualButtonPressed(eButton, playerId, performAction);
	}
}

public class DialogConsolePrestigeAchievements : TDialog
{
	[Header("Dialog Settings")]
	public DialogFadeInOut _FadeCurrentNumPrestige;
	public TextMesh _TextCurrentNumPrestige;
	public AlignItemsHorizontal _AlignNumPrestigePoints;

	[Header("Scrolls")]
	public TButtonsMover		_ScrollButtons;
	public StagesMover			_ScrollAchievements;
	public Animator				_MaskAnimator;
	public float				_ScrollTechniciansInitPosXBackFromOverview = 40f;

	[Header("Buttons")]
	[ArrayPrettyIndexer(1, "Button")]
	public ButtonConsoleSelectOption[] _Buttons;

	/// <summary>
	/// Set once InitStart has run, so the buttons are added to _ScrollButtons only one time.
	/// </summary>
	bool m_bInitStartPerformed = false;

	/// <summary>
	/// When true, the next ShowDialog puts focus on the first button and hides the achievements
	/// scroll and prestige counter. It is set by the first InitStart and by the main menu's
	/// prestige-achievements button.
	/// </summary>
	bool m_bSetFocusOnOverview = false;
	/// <summary>
	/// Tracks whether the overview button holds the selection. ESC uses it to decide between
	/// leaving the dialog and resetting focus.
	/// </summary>
	bool m_bOverviewSelected = false;

	public static event System.Action<DialogConsolePrestigeAchievements> EventShowed;
	public static event System.Action<DialogConsolePrestigeAchievements> EventEndFadingToMainMenu;
	public static event System.Action<DialogConsolePrestigeAchievements> EventEndFadingToCollectPrestige;

	public override void Awake()
	{
		base.Awake();

		DialogConsoleMainMenu.EventButtonPrestigeAchievementsPressed += DialogMainMenuConsole_EventButtonPrestigeAchievementsPressed;

		BestiaryPrestigeAchievementController.EventGotFocus += EvAchievementGotFocus;

		ButtonConsolePrestigeAchievementOverview.EventButtonSelected += EvButtonOverviewSelected;
		ButtonConsolePrestigeAchievementOverview.EventButtonUnselected += EvButtonOverviewUnselected;

		ButtonConsolePrestigeAchievement.EventCollectedStar += EvBtnCollectPressed;
	}

	public override void OnDestroy()
	{
		DialogConsoleMainMenu.EventButtonPrestigeAchievementsPressed -= DialogMainMenuConsole_EventButtonPrestigeAchievementsPressed;

		BestiaryPrestigeAchievementController.EventGotFocus -= EvAchievementGotFocus;

		ButtonConsolePrestigeAchievementOverview.EventButtonSelected -= EvButtonOverviewSelected;
		ButtonConsolePrestigeAchievementOverview.EventButtonUnselected -= EvButtonOverviewUnselected;

		ButtonConsolePrestigeAchievement.EventCollectedStar -= EvBtnCollectPressed;

		// Removes the fade handlers in case the dialog is destroyed while a fade is still running.
		FadeScreen.EventEndShowing -= EvEndFadingToDialogMainMenu;
		FadeScreen.EventEndShowing -= EvEndFadingToCollectPrestige;

		base.OnDestroy();
	}

	protected override void Start()
	{
		base.Start();
		InitStart();
	}

	/// <summary>
	/// Runs from both Start and ShowDialog, so the dialog is set up whichever of them is called
	/// first.
	/// </summary>
	void InitStart()
	{
		if(m_bInitStartPerformed == true)
		{
			return;
		}

		_ScrollButtons.Init();

		for(int i = 0; i < _Buttons.Length; ++i)
		{
			_ScrollButtons.AddButton(_Buttons[i].transform, -1);
		}

		SetFocusOnComponent(_ScrollButtons);

		m_bSetFocusOnOverview = true;

		m_bInitStartPerformed = true;
	}

	public override void ShowDialog()
	{
		// ShowDialog can run before Start, so the scroll list is built here if it is still empty.
		InitStart();

		base.ShowDialog();

		// Raised before any text or focus is set, so the panels that listen for it reset their own
		// state first.
		if(EventShowed != null )
		{
			EventShowed(this);
		}

		_TextCurrentNumPrestige.text = TSingleton<PrestigeManager>.singleton.CurrentNumPrestige.ToString();
		_AlignNumPrestigePoints.Align();

		for(int i = 0; i < _Buttons.Length; ++i)
		{
			_Buttons[i].Init();
		}

		// Both branches read _Buttons[0], so the array needs at least one entry. The first entry
		// is the one treated as the overview's default focus.
		if(m_bSetFocusOnOverview == true)
		{
			_ScrollButtons.SetFocus(_Buttons[0].name);
			_ScrollAchievements.SetFocus(Vector3.zero);

			_ScrollAchievements.SetVisible(false);
			_FadeCurrentNumPrestige.SetVisible(false);

			m_bSetFocusOnOverview = false;
		}
		else
		{
			// Re-applies the focus the scroll had before, so returning to the dialog keeps the
			// last selected button.
			_ScrollButtons.SetFocus(_ScrollButtons.GetFocusName());
		}
	}

	public override void EvKeyESCPressed()
	{
		base.EvKeyESCPressed();

		if(m_bOverviewSelected == true)
		{
			// Removing the handler before adding it keeps at most one subscription, even if ESC is
			// pressed again during the fade.
			FadeScreen.EventEndShowing -= EvEndFadingToDialogMainMenu;
			FadeScreen.EventEndShowing += EvEndFadingToDialogMainMenu;
			TSingleton<FadeScreen>.singleton.Visible = true;
		}
		else
		{
			// Discard change in the focused technician to do not animate while the dialog is closing
			_ScrollButtons.SetFocus(_Buttons[0].name);
		}
	}

	void DialogMainMenuConsole_EventButtonPrestigeAchievementsPressed()
	{
		m_bSetFocusOnOverview = true;
	}

	/// <summary>
	/// The handler removes itself so that later, unrelated fades do not hide this dialog.
	/// </summary>
	void EvEndFadingToDialogMainMenu()
	{
		FadeScreen.EventEndShowing -= EvEndFadingToDialogMainMenu;
		HideDialog();

		if(EventEndFadingToMainMenu != null)
		{
			EventEndFadingToMainMenu(this);
		}
	}

	void EvAchievementGotFocus( BestiaryPrestigeAchievementController pPrestigeAchievement )
	{
		// This dialog is also used on desktop so that pFocusGameObject might not exist
		if(pPrestigeAchievement._FocusGameObject != null)
		{
			_ScrollAchievements.MoveTo(pPrestigeAchievement._FocusGameObject.localPosition);
		}
	}

	void EvButtonOverviewSelected( ButtonConsolePrestigeAchievementOverview pButton )
	{
		_FadeCurrentNumPrestige.Visible = false;

		_ScrollAchievements.Visible = false;

		_MaskAnimator.Play("mask_overview");
		m_bOverviewSelected = true;
	}

	void EvButtonOverviewUnselected( ButtonConsolePrestigeAchievementOverview pButton )
	{
		// If the scroll was hidden, which is the case when coming back from the overview, its root
		// x is reset to _ScrollTechniciansInitPosXBackFromOverview (40 by default) before it is
		// shown again.
		if(_ScrollAchievements.Visible == false)
		{
			Vector3 vPos = _ScrollAchievements._Root.localPosition;
			vPos.x = _ScrollTechniciansInitPosXBackFromOverview;
			_ScrollAchievements._Root.localPosition = vPos;
		}

		_ScrollAchievements.Visible = true;

		_FadeCurrentNumPrestige.Visible = true;

		_MaskAnimator.Play("mask_cards");
		m_bOverviewSelected = false;
	}

	void EvBtnCollectPressed( ButtonConsolePrestigeAchievement pButton )
	{
		// The same remove-then-add pattern used on ESC, so repeated collect presses during one
		// fade hide the dialog only once.
		FadeScreen.EventEndShowing -= EvEndFadingToCollectPrestige;
		FadeScreen.EventEndShowing += EvEndFadingToCollectPrestige;
		TSingleton<FadeScreen>.singleton.Visible = true;
	}

	void EvEndFadingToCollectPrestige()
	{
		FadeScreen.EventEndShowing -= EvEndFadingToCollectPrestige;
		HideDialog();

		if(EventEndFadingToCollectPrestige != null)
		{
			EventEndFadingToCollectPrestige(this);
		}
	}
}
