/*
 * Turns the end of one dialog's fade or hide into the opening of the next. Each handler listens to
 * a static event of a dialog class, asks the DialogManager singleton to show the follow-up dialog
 * by name, and then hides the FadeScreen singleton. Subscriptions are made in Awake and removed in
 * OnDestroy, both only by the instance that is the singleton. The private ShowDialog variant waits
 * m_nDelayNumFramesAfterDialogShowed frames before hiding the fade; the game-over, stage-summary
 * and options-to-controls paths use it. Dialog names passed here must match names DialogManager
 * can find, or the request does nothing.
 */
using UnityEngine;



public class DialogManagerEventListener : TSingleton<DialogManagerEventListener>
{
	//sobre el frame en el que aparece el dialogo, la cuenta del delay
	private int				m_nDelayNumFramesAfterDialogShowed		= 10;
	
	
	private string m_strFriendIdToCompare	= string.Empty;

	public static event System.Action<string, string>	EventDialogGameCenterEndFadingToDialogCompareFriends;
	public static event System.Action<string, string>	EventDialogStageFriendToBeatEndFadingToDialogCompareFriends;
	public static event System.Action	EventShipForVideoCompleted;
	public static event System.Action	EventBtnCollectGiftPressed;



	private string m_strFriendNameToCompare	= string.Empty;

	protected override void Awake()
	{
		base.Awake();
		// Only the instance that became the singleton subscribes, and OnDestroy unsubscribes under
		// the same test.
		if(singleton == this)
		{
			DialogConsoleMainMenu.EventEndFadingToOptions						+= this.EvDialogMainMenuEndFadingToOptions;
			DialogConsoleMainMenu.EventEndFadingToBestiary						+= this.EvDialogMainMenuEndFadingToBestiary;
			
			DialogGameOver.EventEndShowing				+= this.EvDialogGameOverEndShowing;
			
			DialogConsoleBossTrophy.EventEndFadingToStageSummary				+= this.EvDialogTrophyEndHiding;

			DialogConsolePrestigeAchievements.EventEndFadingToCollectPrestige	+= this.EvDialogPrestigeAchievementsEndFadingToUnlockTechnitians;
			DialogConsoleMainMenu.EventEndFadingToSelectTechnician				+= this.EvDialogMainMenuEndFadingToSelectTechnitian;
			DialogConsoleUnlockTechnician.EventEndFadingToSelectTechnician		+= this.EvDialogUnlockTechnicianEndFadingToSelectTechnician;
			DialogConsoleMainMenu.EventEndFadingToPrestigeAchievements			+= EvDialogMainMenuEndFadingToPrestigeAchievements;
			DialogConsoleUnlockTechnician.EventEndFadingToPrestigeAchievements	+= this.EvDialogUnlockingTechniciansEndFadingToPrestigeAchievements;

			DialogConsoleMainMenu.EventEndFadingToTrophies						+= this.EvDialogMainMenuEndFadingToTrophies;
			DialogConsoleMainMenu.EventEndFadingToSelectShip					+= this.EvDialogMainMenuEndFadingToSelectShip;
			
			
			DialogConsoleLeaderboards.EventEndFadingToComparePlayers			+= this.EvDialogLeaderboardEndFadingToCompare;
			PanelLeaderboardsLeaderboardHiScore.EventFriendPressed				+= this.EvLeaderboardFriendPressed;
			DialogConsoleMainMenu.EventEndFadingToLeaderboards					+= this.EvDialogMainMenuEndFadingToLeaderboards;
					
			
			DialogConsoleUpgradeShop.EventFirstEnter							+= this.EvDialogUpgradeShopFirtsEnter;

			DialogConsoleSelectStage.EventEndFadingToSelectDifficulty			+= this.EvDialogSelectStageEndFadingToSelectDifficulty;

			//--------------------------------
			// gameout
			//--------------------------------
			
			DialogConsoleStageSummary.EventEndHiding							+= this.EvDialogStageSummaryEndHiding;
		
			DialogConsoleOptions.EventEndFadingToControls						+= this.EvDialogOptionsEndFadingToControls;	
		}
	}
	
	protected override void OnDestroy()
	{
		if(singleton == this)
		{

			DialogConsoleMainMenu.EventEndFadingToOptions						-= this.EvDialogMainMenuEndFadingToOptions;						
			DialogConsoleMainMenu.EventEndFadingToBestiary						-= this.EvDialogMainMenuEndFadingToBestiary;		
			
			DialogGameOver.EventEndShowing				-= this.EvDialogGameOverEndShowing;
						
			DialogConsoleBossTrophy.EventEndFadingToStageSummary				-= this.EvDialogTrophyEndHiding;

			DialogConsolePrestigeAchievements.EventEndFadingToCollectPrestige	-= this.EvDialogPrestigeAchievementsEndFadingToUnlockTechnitians;
			DialogConsoleMainMenu.EventEndFadingToSelectTechnician				-= this.EvDialogMainMenuEndFadingToSelectTechnitian;
			DialogConsoleUnlockTechnician.EventEndFadingToSelectTechnician		-= this.EvDialogUnlockTechnicianEndFadingToSelectTechnician;
			DialogConsoleMainMenu.EventEndFadingToPrestigeAchievements			-= EvDialogMainMenuEndFadingToPrestigeAchievements;
			DialogConsoleUnlockTechnician.EventEndFadingToPrestigeAchievements	-= this.EvDialogUnlockingTechniciansEndFadingToPrestigeAchievements;
			DialogConsoleMainMenu.EventEndFadingToTrophies						-= this.EvDialogMainMenuEndFadingToTrophies;
			DialogConsoleMainMenu.EventEndFadingToSelectShip					-= this.EvDialogMainMenuEndFadingToSelectShip;
			
			
			DialogConsoleLeaderboards.EventEndFadingToComparePlayers			-= this.EvDialogLeaderboardEndFadingToCompare;
			PanelLeaderboardsLeaderboardHiScore.EventFriendPressed				-= this.EvLeaderboardFriendPressed;
			DialogConsoleMainMenu.EventEndFadingToLeaderboards					-= this.EvDialogMainMenuEndFadingToLeaderboards;
	
			
			DialogConsoleUpgradeShop.EventFirstEnter							-= this.EvDialogUpgradeShopFirtsEnter;
	
			

			DialogConsoleSelectStage.EventEndFadingToSelectDifficulty			-= this.EvDialogSelectStageEndFadingToSelectDifficulty;
			//--------------------------------
			// gameout
			//--------------------------------
			
			DialogConsoleStageSummary.EventEndHiding							-= this.EvDialogStageSummaryEndHiding;
		
			DialogConsoleOptions.EventEndFadingToControls						-= this.EvDialogOptionsEndFadingToControls;	
		}
		
		// The base cleanup runs for every instance, after the handlers are removed.
		base.OnDestroy();
	}
	
	//--------------------------------------------------------
	// GAMEOUT
	//--------------------------------------------------------
		
	private void EvDialogGameOverEndShowing()
	{			
		// The fade is made visible first and is hidden frames later by the coroutine that the
		// local ShowDialog starts.
		TSingleton< FadeScreen >.singleton.SetVisible( true );
	
	
		if(!GameSettings.IsSelectedTournamentStage)
		{
			// Creates the friends-to-beat dialog without showing it, so it is registered before
			// the screens that follow. Tournament stages use the tournament variant.
			TSingleton<DialogManager>.singleton.CreateDialogOnDemand("DialogConsoleStageFriendsToBeat");
		}	
		else
		{
			TSingleton<DialogManager>.singleton.CreateDialogOnDemand("DialogConsoleTournamentFriendsToBeat");
		}
		// Si ha completado uno de los boss, muestra el trofeo
		if(!GameSettings.IsSelectedTournamentStage)
		{		
			// A positive ShowTrophy preference routes through the boss trophy dialog first. When
			// that dialog ends fading to the summary, EvDialogTrophyEndHiding shows the stage
			// summary.
			if(PlayerPrefsWrapper.GetInt("ShowTrophy",0) > 0 )
			{
				ShowDialog("DialogConsoleBossTrophy");
			}
			else
			{				
				ShowDialog ("DialogConsoleStageSummary");
			}
		}
		else
		{
			// Tournament stages skip the trophy and summary and go straight to the tournament
			// friends-to-beat dialog.
			ShowDialog("DialogConsoleTournamentFriendsToBeat");
		}	
	}
	
	private void EvDialogTrophyEndHiding()
	{		
		TSingleton< FadeScreen >.singleton.SetVisible( true );
		if(!GameSettings.IsSelectedTournamentStage)
		{
			// Repeating the creation is harmless, because CreateDialogOnDemand does nothing for a
			// name that is already registered.
			TSingleton<DialogManager>.singleton.CreateDialogOnDemand("DialogConsoleStageFriendsToBeat");
		}
		else
		{
			TSingleton<DialogManager>.singleton.CreateDialogOnDemand("DialogConsoleTournamentFriendsToBeat");
		}
		TSingleton<DialogManager>.singleton.ShowDialog("DialogConsoleStageSummary");		
		// The fade is turned on and off within this one call; unlike the game-over path, there is
		// no frame delay.
		TSingleton< FadeScreen >.singleton.Visible = false;
	}
	
	private void EvDialogMainMenuEndFadingToOptions()
	{		
		// Like the other menu handlers below, this shows the target dialog and then hides the fade
		// at once, in the same frame.
		TSingleton<DialogManager>.singleton.ShowDialog("DialogConsoleOptions");
		TSingleton< FadeScreen >.singleton.Visible = false;
	}

	private void EvDialogMainMenuEndFadingToBestiary()
	{		
		TSingleton<DialogManager>.singleton.ShowDialog("DialogConsoleBestiary");
		TSingleton< FadeScreen >.singleton.Visible = false;
	}
	//--------------------------------------------------------
	// PRESTIGE / TECHNICIANTS
	//--------------------------------------------------------
	private void EvDialogPrestigeAchievementsEndFadingToUnlockTechnitians(DialogConsolePrestigeAchievements pDialog)
	{
		// The sending dialog is not used; only the event matters.
		TSingleton<DialogManager>.singleton.ShowDialog("DialogConsoleUnlockingTechnicians");
		TSingleton< FadeScreen >.singleton.Visible = false;
	}

	private void EvDialogMainMenuEndFadingToSelectTechnitian()
	{		
		TSingleton<DialogManager>.singleton.ShowDialog("DialogConsoleSelectTechnicians");
		TSingleton< FadeScreen >.singleton.Visible = false;
	}

	private void EvDialogUnlockTechnicianEndFadingToSelectTechnician(DialogConsoleUnlockTechnician pDialog)
	{		
		TSingleton<DialogManager>.singleton.ShowDialog("DialogConsoleSelectTechnicians");
		TSingleton< FadeScreen >.singleton.Visible = false;
	}
		

	private void EvDialogMainMenuEndFadingToPrestigeAchievements()
	{		
		TSingleton<DialogManager>.singleton.ShowDialog("DialogConsolePrestigeAchievements");
		TSingleton< FadeScreen >.singleton.Visible = false;
	}

	private void EvDialogUnlockingTechniciansEndFadingToPrestigeAchievements(DialogConsoleUnlockTechnician pDialog)
	{		
		TSingleton<DialogManager>.singleton.ShowDialog("DialogConsolePrestigeAchievements");
		TSingleton< FadeScreen >.singleton.Visible = false;
	}

	private void EvDialogMainMenuEndFadingToTrophies()
	{		
		TSingleton<DialogManager>.singleton.ShowDialog("DialogConsoleTrophies");
		TSingleton< FadeScreen >.singleton.Visible = false;
	}
	
	private void EvDialogMainMenuEndFadingToSelectShip()
	{		
		TSingleton<DialogManager>.singleton.ShowDialog("DialogConsoleSelectShip");
		TSingleton< FadeScreen >.singleton.Visible = false;
	}
	
	//--------------------------------------------------------
	// LEADERBOARDS
	//--------------------------------------------------------	
	
	private void EvLeaderboardFriendPressed(IDSocialUserData pFriend)
	{
		// Only stores the chosen friend's id and alias in preferences; nothing is shown here.
		PlayerPrefsWrapper.SetString("PlayerIDToCompere", pFriend._Id);
		PlayerPrefsWrapper.SetString("PlayerAliasToCompere", pFriend._Alias);				
	}
			
	private void EvDialogLeaderboardEndFadingToCompare( )
	{		
		TSingleton< DialogManager >.singleton.ShowDialog( "DialogConsoleCompare" );
		TSingleton< FadeScreen >.singleton.Visible = false;
	}
	
	private void EvDialogMainMenuEndFadingToLeaderboards()
	{		
		TSingleton<DialogManager>.singleton.ShowDialog("DialogConsoleLeaderboards");
		TSingleton< FadeScreen >.singleton.Visible = false;
	}
	
	//--------------------------------
	// HANGAR
	//--------------------------------
	
	private void EvDialogUpgradeShopFirtsEnter()
	{
		// The tutorial is shown without touching the fade.
		TSingleton<DialogManager>.singleton.ShowDialog("DialogTutorialHangarFirstEnter");
	}
	
	//--------------------------------
	// SELECT STAGE
	//--------------------------------

	private void EvDialogSelectStageEndFadingToSelectDifficulty(DialogConsoleSelectStage pDialog)
	{		
		TSingleton<DialogManager>.singleton.ShowDialog("DialogConsoleSelectDifficulty");
		TSingleton< FadeScreen >.singleton.Visible = false;
	}
	
	/// <summary>
	/// Shows the dialog at once but leaves the fade visible; the coroutine hides it after the
	/// delay.
	/// </summary>
	private void ShowDialog(string strDialog)
	{
		TSingleton<DialogManager>.singleton.ShowDialog(strDialog);
		StartCoroutine(DelayedShowDialog(strDialog));
	}

	private System.Collections.IEnumerator DelayedShowDialog(string strDialog)
	{
		// Each yield null resumes on the next frame, so with the default of 10 the fade is hidden
		// 10 frames after the call.
		int i = 0;
		while(i < m_nDelayNumFramesAfterDialogShowed)
		{
			yield return null;
			
			++i;
		}		
		TSingleton< FadeScreen >.singleton.Visible = false;
	}
	
	private void EvDialogStageSummaryEndHiding()
	{
		// Uses the delayed variant, so the fade stays up for several frames after the
		// friends-to-beat dialog appears.
		ShowDialog("DialogConsoleStageFriendsToBeat");
	}
	
	//--------------------------------
	// OPTIONS
	//--------------------------------
	private void EvDialogOptionsEndFadingToControls()
	{
		ShowDialog("DialogConsoleControls");
		// The fade is hidden at once here, and the coroutine started by ShowDialog hides it again
		// after the delay.
		TSingleton< FadeScreen >.singleton.Visible = false;
	}
	
	//--------------------------------
	// DEBUG
	//--------------------------------
	
	[System.Diagnostics.Conditional ("DEBUG_DIALOGS")]
	private void Log(string strMessage)
	{
		// Calls are dropped from builds unless the DEBUG_DIALOGS symbol is defined.
		Debug.Log(strMessage);
	}
}
