/*
 * Runs the console trophies dialog, which has a button list scrolled by _ScrollButtons and a
 * trophy strip scrolled by _ScrollTrophies. The trophy strip moves to whichever trophy raises
 * EventGotFocus. Selecting the overview button plays the overview mask and hides the trophy strip.
 * Unselecting it restores the strip and the card mask. ESC depends on m_bOverviewSelected: in
 * overview it fades the screen, then hides the dialog and raises EventEndFadingToMainMenu;
 * otherwise it returns focus to the first button.
 */
using UnityEngine;
using System;
using Rewired;
using RewiredConsts;

public class DialogConsoleTrophies : TDialog 
{
	public static event Action<DialogConsoleTrophies>	EventShowed;
	public static event Action<DialogConsoleTrophies>	EventEndFadingToMainMenu;


	[Header("Scrolls")]
	public TButtonsMover			_ScrollButtons;
	public StagesMover				_ScrollTrophies;
	public Animator 				_MaskAnimator;
	/// <summary>
	/// X position that the trophy root is reset to when the overview is left while the trophy strip
	/// was hidden.
	/// </summary>
	public float 					_ScrollTrophiesInitPosXBackFromOverview = 40;

	[Header("Buttons")]
	[ArrayPrettyIndexer(1,"Button")]
	public ButtonConsoleSelectOption[]	_Buttons;


	private bool	m_bInitStartPerformed = false;
	/// <summary>
	/// Set by the overview select and unselect handlers; it decides whether ESC leaves the dialog
	/// or refocuses the first button.
	/// </summary>
	private bool 	m_bOverviewSelected = false;


	public override void Awake()
	{
		base.Awake();


		BestiaryTrophyController.EventGotFocus 					+= EvTrophyGotFocus;

		ButtonConsoleSelectTrophyOverview.EventButtonSelected 	+= EvButtonOverviewSelected;
		ButtonConsoleSelectTrophyOverview.EventButtonUnselected += EvButtonOverviewUnselected;
	}

	public override void OnDestroy()
	{
		BestiaryTrophyController.EventGotFocus -= EvTrophyGotFocus;

		FadeScreen.EventEndShowing 						-= EvEndFadingToDialogMainMenu;
		ButtonConsoleSelectTrophyOverview.EventButtonSelected 	-= EvButtonOverviewSelected;
		ButtonConsoleSelectTrophyOverview.EventButtonUnselected -= EvButtonOverviewUnselected;

		base.OnDestroy();
	}

	protected override void Start()
	{
		base.Start();

		InitStart();
	}

	/// <summary>
	/// ShowDialog can run before Start, so both call this method; the flag makes every call after
	/// the first do nothing and keeps the buttons from being added twice.
	/// </summary>
	private void InitStart()
	{
		// HACK - Don't move this code into Awake. We need to wait a frame for all the trophies to initialize
		if(m_bInitStartPerformed)
			return;

		_ScrollButtons.Init();

		// Buttons go into the mover in array order, and each is initialised before it is added.
		for(int i=0; i<_Buttons.Length; i++)
		{
			_Buttons[i].Init();
			_ScrollButtons.AddButton(_Buttons[i].transform);
		}

		SetFocusOnComponent(_ScrollButtons);

		m_bInitStartPerformed = true;
	}

	public override void ShowDialog()
	{
		InitStart();

		base.ShowDialog();

		if(EventShowed != null)
			EventShowed(this);

		_ScrollButtons.SetFocus(_Buttons[0].name);

		// Each time the dialog is shown, the trophy strip goes back to the origin and starts
		// hidden.
		_ScrollTrophies.SetFocus(Vector3.zero);

		_ScrollTrophies.SetVisible(false);

	}

	private void EvTrophyGotFocus(BestiaryTrophyController pTrophy)
	{
		if(pTrophy._FocusGameObject != null)
		{
			_ScrollTrophies.MoveTo(pTrophy._FocusGameObject.localPosition);
		}
	}

	public override void EvKeyESCPressed()
	{
		base.EvKeyESCPressed();

		if(m_bOverviewSelected)
		{
			// The handler is removed and then added, so repeated ESC presses leave only one
			// subscription; the handler also removes itself when it runs.
			FadeScreen.EventEndShowing 					-= EvEndFadingToDialogMainMenu;
			FadeScreen.EventEndShowing 					+= EvEndFadingToDialogMainMenu;
			TSingleton<FadeScreen>.singleton.Visible 	= true;
		}
		else
		{
			_ScrollButtons.SetFocus(_Buttons[0].name);
		}	
	}


	private void EvEndFadingToDialogMainMenu()
	{
		FadeScreen.EventEndShowing -= EvEndFadingToDialogMainMenu;
		
		HideDialog();
		
		
		if(EventEndFadingToMainMenu != null)
			EventEndFadingToMainMenu(this);
	}

	private void EvButtonOverviewSelected(ButtonConsoleSelectTrophyOverview pButton)
	{
		_MaskAnimator.Play("mask_overview");
		_ScrollTrophies.Visible = false;

		m_bOverviewSelected = true;

	}
	
	private void EvButtonOverviewUnselected(ButtonConsoleSelectTrophyOverview pButton)
	{
		//Cuando la X de los trofeos es la de overview, no lo movemos, porque en overview parece mover el trofeo seleccionado hacia la X de un trofeo de los de la izquierda y falta por otro lado del mask
		if(!_ScrollTrophies.Visible)
		{
			Vector3 pos 				= _ScrollTrophies._Root.localPosition;
			pos.x 						= _ScrollTrophiesInitPosXBackFromOverview;
			_ScrollTrophies._Root.localPosition = pos;
		}
		
		_ScrollTrophies.Visible = true;
		_MaskAnimator.Play("mask_cards");

		m_bOverviewSelected = false;

	}


}
