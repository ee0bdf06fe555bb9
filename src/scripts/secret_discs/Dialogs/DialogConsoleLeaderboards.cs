/*
 * Runs the console leaderboards dialog. It registers its option buttons with a scroller once, and
 * shows one of two login panels based on the platform wrapper's cancel flag. It uses the screen
 * fade as a two-step transition: pressing a real friend's score or ESC attaches a one-shot handler
 * to FadeScreen.EventEndShowing and starts the fade. When the fade ends, that handler detaches
 * itself, hides the dialog and raises a static event so another screen can take over. Returning
 * from the compare dialog shows this dialog again and then clears the fade.
 */
using UnityEngine;

using System;

public class DialogConsoleLeaderboards : TDialog {

    [Header("Scrolls")]
    public TButtonsMover   _ScrollButtons;

    [Header("Buttons")]
    [ArrayPrettyIndexer(1, "Button")]
    public ButtonConsoleSelectOption[] _Buttons;

    [Header("Game Center")]
    public GameObject _NotLoggedIn;
    public GameObject _NotLoggedInTVOptions;

    /// <summary>
    /// Guards InitStart so buttons are initialised and added to the scroller only once, whether
    /// Start or ShowDialog gets there first.
    /// </summary>
    private bool    m_bInitStartPerformed   = false;

    private int     m_nIndexFocusBtnBackFromAvatars = 0;

    //-----------------------------------------------
    // Events...
    //-----------------------------------------------
    public static event Action<DialogConsoleLeaderboards>   EventShowed;
    public static event Action<DialogConsoleLeaderboards>   EventHided;
    public static event Action<DialogConsoleLeaderboards>   EventEndFadingToMainMenu;
    public static event Action                              EventEndFadingToComparePlayers;

	//-----------------------------------------------
	public override void Awake () {

        // Subscribes to static events, which are shared by every instance. OnDestroy must remove
        // each one, or the destroyed dialog would still receive them.
        base.Awake ();

        // Events...
        PanelLeaderboardsLeaderboardHiScore.EventFriendPressed	                            += EvFriendHiScorePressed;
        DialogConsoleCompare.EventDialogEndFadingToLeaderboards                             += EvDialogCompareEndFadingToLeaderboards;
        IDGameCenterWrapper.EventLogInSuccess	                                            += IDGameCenterWrapper_EventPlatformLogInSuccess;
        IDGameCenterWrapper.EventLogInFailed	                                            += IDGameCenterWrapper_EventPlatformLogInFailed;
    }

    public override void OnDestroy() {

        // Events...
        DialogConsoleCompare.EventDialogEndFadingToLeaderboards                             -= EvDialogCompareEndFadingToLeaderboards;
        PanelLeaderboardsLeaderboardHiScore.EventFriendPressed	                            -= EvFriendHiScorePressed;
        // The fade handlers are attached only while a transition is pending. Removing them here
        // covers a dialog destroyed mid-fade, and removing a handler that is not attached is
        // harmless.
        FadeScreen.EventEndShowing                                                          -= EvEndFadingToCompareScores;
        FadeScreen.EventEndShowing                                                          -= EvEndFadingToDialogMainMenu;
        IDGameCenterWrapper.EventLogInSuccess	                                            -= IDGameCenterWrapper_EventPlatformLogInSuccess;
        IDGameCenterWrapper.EventLogInFailed	                                            -= IDGameCenterWrapper_EventPlatformLogInFailed;

        base.OnDestroy ();
    }

	//-----------------------------------------------
	protected override void Start () {

        base.Start ();

        InitStart ();
    }

    //-----------------------------------------------
    private void InitStart() {

        // A second call returns at once, so buttons are never initialised twice or added to the
        // scroller again.
        if (m_bInitStartPerformed == true) {
            return;
        }

        _ScrollButtons.Init ();
        // Button order in the array becomes scroller order; _Buttons[0] is the one focused when
        // the dialog opens.
        for (int i = 0; i < _Buttons.Length; ++i) {
            _Buttons [i].Init ();
            _ScrollButtons.AddButton (_Buttons [i].transform);
        }

        SetFocusOnComponent (_ScrollButtons);
        
        m_bInitStartPerformed = true;
    }

	//-----------------------------------------------
	public override void ShowDialog() {

        // The dialog can be shown before Unity calls Start, for example from the compare dialog's
        // event, so initialisation is forced here too.
        InitStart ();

        base.ShowDialog ();

        // EVENTS...
        if (DialogConsoleLeaderboards.EventShowed != null) {
            DialogConsoleLeaderboards.EventShowed (this);
        }

        // Each showing resets focus to the first button, which assumes _Buttons holds at least one
        // entry.
        _ScrollButtons.SetFocus (_Buttons [0].name);

        // Update signed in Logged in TV screen, that with avatars...
        _NotLoggedIn.SetActive (IDGameCenterWrapper.singleton.PlatformCurrentGameWasCancelPressed == false);
        _NotLoggedInTVOptions.SetActive (IDGameCenterWrapper.singleton.PlatformCurrentGameWasCancelPressed == true);
    }

    public override void HideDialog() {

        base.HideDialog ();

        if (DialogConsoleLeaderboards.EventHided != null) {
            DialogConsoleLeaderboards.EventHided (this);
        }
    }

    //-----------------------------------------------
    private void IDGameCenterWrapper_EventPlatformLogInSuccess() {
        // Update signed in Logged in TV screen, that with avatars...
        _NotLoggedIn.SetActive (IDGameCenterWrapper.singleton.PlatformCurrentGameWasCancelPressed == false);
        _NotLoggedInTVOptions.SetActive (IDGameCenterWrapper.singleton.PlatformCurrentGameWasCancelPressed == true);
    }

    //-----------------------------------------------
    private void IDGameCenterWrapper_EventPlatformLogInFailed( string strError ) {

        // Update signed in Logged in TV screen, that with avatars...
        _NotLoggedIn.SetActive (IDGameCenterWrapper.singleton.PlatformCurrentGameWasCancelPressed == false);
        _NotLoggedInTVOptions.SetActive (IDGameCenterWrapper.singleton.PlatformCurrentGameWasCancelPressed == true);
    }

    //-----------------------------------------------
    private void EvFriendHiScorePressed( IDSocialUserData pFriend ) {

        // Entries whose Id contains "_FHS_" do nothing when pressed, so only other entries lead to
        // the compare screen.
        if (pFriend.Id.Contains ("_FHS_") == false) {

            // Removing before adding keeps exactly one subscription, so repeated presses during
            // the fade do not hide the dialog or raise the event more than once.
            FadeScreen.EventEndShowing                      -= EvEndFadingToCompareScores;
            FadeScreen.EventEndShowing                      += EvEndFadingToCompareScores;
            // Starting the fade is what eventually fires EventEndShowing and runs
            // EvEndFadingToCompareScores.
            TSingleton<FadeScreen>.singleton.Visible        = true;
        }
    }

    public void EvEndFadingToCompareScores() {

        // Detaches first so this handler runs once per fade; a later fade started for the main
        // menu would otherwise also send the player to the compare screen.
        FadeScreen.EventEndShowing                      -= EvEndFadingToCompareScores;

        HideDialog();

        if (DialogConsoleLeaderboards.EventEndFadingToComparePlayers != null ) {
            DialogConsoleLeaderboards.EventEndFadingToComparePlayers ();
        }
    }

    private void EvEndFadingToDialogMainMenu() {

        // One-shot for the same reason as the compare handler: later fades must not hide the
        // dialog again.
        FadeScreen.EventEndShowing                  -= EvEndFadingToDialogMainMenu;

        HideDialog();

        if (DialogConsoleLeaderboards.EventEndFadingToMainMenu != null ) {
            DialogConsoleLeaderboards.EventEndFadingToMainMenu (this);
        }
    }

    //-----------------------------------------------
    private void EvDialogCompareEndFadingToLeaderboards() {

        // Shows the dialog while the screen is still faded out, then lifts the fade so the player
        // sees it already built.
        ShowDialog ();

        TSingleton<FadeScreen>.singleton.Visible   = false;
    }

    //-----------------------------------------------
    public override void EvKeyESCPressed () {

        base.EvKeyESCPressed ();

        // Remove-then-add keeps a single subscription if ESC is pressed again before the fade
        // finishes.
        FadeScreen.EventEndShowing                  -= EvEndFadingToDialogMainMenu;
        FadeScreen.EventEndShowing                  += EvEndFadingToDialogMainMenu;
        TSingleton<FadeScreen>.singleton.Visible    = true;
    }
}
