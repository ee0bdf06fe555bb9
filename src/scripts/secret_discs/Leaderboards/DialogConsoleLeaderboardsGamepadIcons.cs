/*
 * Shows or hides four gamepad hint icons under the leaderboards dialog as focus moves between
 * score panels, entries and tournament buttons. Panel selection attaches state-change and
 * player-selection handlers, and unselection detaches them, so entry events count only while a
 * score panel is selected. In the shown code only the compare icon is ever turned on: for an
 * active panel or a selected friend that is not a placeholder entry. Every change ends by asking
 * an optional AlignConsoleButtons on this object to re-lay out the icons.
 */
using UnityEngine;

//*************************************************
// Controls the visibility of gamepad icons on dialog
// DialogConsoleLeaderboards.
//*************************************************
public class DialogConsoleLeaderboardsGamepadIcons : MonoBehaviour {

    public GameObject   _IconProfile;
    public GameObject   _IconRefresh;
    public GameObject   _IconCompare;
    public GameObject   _IconSelect;

    //-----------------------------------------------
    private void Awake () {

        // Selection events stay attached for the object's lifetime. The player-selection handlers
        // attached here are also removed and re-added by the panel handlers.
        PanelLeaderboardsLeaderboardHiScore.EventSelected  += EvPanelLeaderboardHiScoreSelected;
        PanelLeaderboardsLeaderboardHiScore.EventUnselected  += EvPanelLeaderboardHiScoreUnselected;

        PanelLeaderboardsLeaderboardHiScore.EventLocalPlayerSelected    += EvLocalPlayerSelected;
        PanelLeaderboardsLeaderboardHiScore.EventFriendSelected         += EvFriendSelected;

        ButtonConsoleLeaderboardTournamentWorld.EventButtonSelected     += EvButtonTournamentWorldSelected;
        ButtonConsoleLeaderboardTournamentLocal.EventButtonSelected     += EvButtonTournamentLocalSelected;

        ButtonConsoleLeaderboardTournamentFriends.EventButtonSelected   += EvButtonTournamentFriendsSelected;
    }

    //-----------------------------------------------
    private void OnDestroy () {

        PanelLeaderboardsLeaderboardHiScore.EventSelected -= EvPanelLeaderboardHiScoreSelected;
        PanelLeaderboardsLeaderboardHiScore.EventUnselected -= EvPanelLeaderboardHiScoreUnselected;

        PanelLeaderboardsLeaderboardHiScore.EventLocalPlayerSelected    -= EvLocalPlayerSelected;
        PanelLeaderboardsLeaderboardHiScore.EventFriendSelected         -= EvFriendSelected;
        // EventStateChanged is attached only while a panel is selected, so it is removed here in
        // case the object is destroyed while a panel is still selected.
        PanelLeaderboardsLeaderboardHiScore.EventStateChanged           -= EvPanelLeaderboardHiScoreStateChanged;

        ButtonConsoleLeaderboardTournamentWorld.EventButtonSelected     -= EvButtonTournamentWorldSelected;
        ButtonConsoleLeaderboardTournamentLocal.EventButtonSelected     -= EvButtonTournamentLocalSelected;

        ButtonConsoleLeaderboardTournamentFriends.EventButtonSelected   -= EvButtonTournamentFriendsSelected;
    }

    //-----------------------------------------------
    private void EvPanelLeaderboardHiScoreSelected( PanelLeaderboardsLeaderboardHiScore pPanel ) {

        // Remove-then-add leaves exactly one subscription even if selection fires twice without an
        // unselect in between.
        PanelLeaderboardsLeaderboardHiScore.EventStateChanged -= EvPanelLeaderboardHiScoreStateChanged;
        PanelLeaderboardsLeaderboardHiScore.EventStateChanged += EvPanelLeaderboardHiScoreStateChanged;

        // The player-selection handlers get the same treatment. Without the removal, a second add
        // would make each friend event run twice.
        PanelLeaderboardsLeaderboardHiScore.EventLocalPlayerSelected -= EvLocalPlayerSelected;
        PanelLeaderboardsLeaderboardHiScore.EventFriendSelected -= EvFriendSelected;

        PanelLeaderboardsLeaderboardHiScore.EventLocalPlayerSelected += EvLocalPlayerSelected;
        PanelLeaderboardsLeaderboardHiScore.EventFriendSelected += EvFriendSelected;

        // Applies the panel's current state right away instead of waiting for its next state
        // change.
        EvPanelLeaderboardHiScoreStateChanged (pPanel);
    }

    //-----------------------------------------------
    private void EvPanelLeaderboardHiScoreUnselected( PanelLeaderboardsLeaderboardHiScore pPanel ) {
        
        // After this, friend and local-player selections are ignored until a panel is selected
        // again, even though Awake attached those handlers.
        PanelLeaderboardsLeaderboardHiScore.EventStateChanged -= EvPanelLeaderboardHiScoreStateChanged;
        PanelLeaderboardsLeaderboardHiScore.EventLocalPlayerSelected -= EvLocalPlayerSelected;
        PanelLeaderboardsLeaderboardHiScore.EventFriendSelected -= EvFriendSelected;
    }

    //-----------------------------------------------
    private void EvPanelLeaderboardHiScoreStateChanged( PanelLeaderboardsLeaderboardHiScore pPanel ) {

        // In every state except ACTIVE, all four icons are hidden, apart from refresh in ERROR;
        // the default case hides everything for any other state value.
        switch (pPanel.State) {

            case PanelLeaderboardsLeaderboardHiScore.EState.UPDATING:
                _IconProfile.SetActive (false);
                _IconRefresh.SetActive (false);
                _IconCompare.SetActive (false);
                _IconSelect.SetActive  (false);
                break;

            case PanelLeaderboardsLeaderboardHiScore.EState.ERROR:
                _IconProfile.SetActive (false);
                _IconRefresh.SetActive (true);
                _IconCompare.SetActive (false);
                _IconSelect.SetActive  (false);
                break;

            case PanelLeaderboardsLeaderboardHiScore.EState.NO_INTERNET:
                _IconProfile.SetActive (false);
                _IconRefresh.SetActive (false);
                _IconCompare.SetActive (false);
                _IconSelect.SetActive  (false);
                break;

            case PanelLeaderboardsLeaderboardHiScore.EState.NOT_LOGGED_IN:
                _IconProfile.SetActive (false);
                _IconRefresh.SetActive (false);
                _IconCompare.SetActive (false);
                _IconSelect.SetActive  (false);
                break;

            case PanelLeaderboardsLeaderboardHiScore.EState.LOGGING_IN:
                _IconProfile.SetActive (false);
                _IconRefresh.SetActive (false);
                _IconCompare.SetActive (false);
                _IconSelect.SetActive  (false);
                break;

            case PanelLeaderboardsLeaderboardHiScore.EState.ACTIVE:
                _IconProfile.SetActive (false);
                _IconRefresh.SetActive (false);
                // Compare appears only when the selected entry is neither the player's own nor a
                // placeholder. Example: own score gives false && …, so hidden; a real friend gives
                // true && true, so shown.
                _IconCompare.SetActive (pPanel.IsSelectedPlayer == false && pPanel.IsSelectedNotFakePlayer == true);
                _IconSelect.SetActive  (false);
                break;

            default:
                _IconProfile.SetActive (false);
                _IconRefresh.SetActive (false);
                _IconCompare.SetActive (false);
                _IconSelect.SetActive  (false);
                break;
        }

        // Alignment runs after visibility changes so the layout uses the final set of active
        // icons.
        AlignIcons ();
    }

    //-----------------------------------------------
    private void AlignIcons() {
        // The component is looked up on each call and is optional; without it the icons keep their
        // current positions.
        AlignConsoleButtons ac  = GetComponent<AlignConsoleButtons>();
        if (ac != null) {
            ac.Align ();
        }
    }

    //-----------------------------------------------
    private void EvButtonTournamentWorldSelected( ButtonConsoleLeaderboardTournamentWorld pButton ) {
        // Tournament buttons offer none of these actions, so every icon is hidden.
        _IconProfile.SetActive (false);
        _IconRefresh.SetActive (false);
        _IconCompare.SetActive (false);
        _IconSelect.SetActive  (false);
        AlignIcons ();
    }

    //-----------------------------------------------
    private void EvButtonTournamentLocalSelected( ButtonConsoleLeaderboardTournamentLocal pButton ) {
        _IconProfile.SetActive (false);
        _IconRefresh.SetActive (false);
        _IconCompare.SetActive (false);
        _IconSelect.SetActive  (false);
        AlignIcons ();
    }

    //-----------------------------------------------
    private void EvButtonTournamentFriendsSelected( ButtonConsoleLeaderboardTournamentFriends pButton ) {
        _IconProfile.SetActive (false);
        _IconRefresh.SetActive (false);
        _IconCompare.SetActive (false);
        _IconSelect.SetActive  (false);
        AlignIcons ();
    }

    //-----------------------------------------------
    private void EvLocalPlayerSelected( IDSocialUserData pLocalPlayer ) {
        // Selecting the player's own entry hides every icon, since comparing with yourself is not
        // offered.
        _IconProfile.SetActive (false);
        _IconRefresh.SetActive (false);
        _IconCompare.SetActive (false);
        _IconSelect.SetActive  (false);
        AlignIcons ();
    }

    //-----------------------------------------------
    private void EvFriendSelected( IDSocialUserData pLocalPlayer ) {
        _IconProfile.SetActive (false);
        _IconRefresh.SetActive (false);
        // The same "_FHS_" test the dialog uses before opening the compare screen, so the icon
        // appears only when pressing the entry would lead there.
        _IconCompare.SetActive (pLocalPlayer.Id.Contains ("_FHS_") == false);
        _IconSelect.SetActive  (false);
        AlignIcons ();
    }

    //-----------------------------------------------
    private void IDGameCenterWrapper_EventPlatformLogInCanceled() {
        // Only realigns; icon visibility is left as the last handler set it.
        AlignIcons ();
    }
}
