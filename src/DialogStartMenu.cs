/*
 * Main menu dialog that dispatches its buttons by name. Start, options and hiscore store the
 * pressed button, show the fade screen, and act when FadeScreen.EventEndShowing fires. Quitting
 * raises EventQuitGame, sends cloud data, fades out and then quits. Coming back from options
 * through DialogConsoleOptions shows the dialog again.
 */
using System;
using UnityEngine;

public class DialogStartMenu : TDialog
{
    public static event Action EventBtnHiscorePressed;
    public static event Action EventStartIntro;

    public static event Action EventQuitGame;

    public string _MoreGamesUrl = "www.moregames.example";

    private TDialogComponent m_COLastPressedButton;

    /// <summary>
    /// The static event handlers are removed so the fade screen or options dialog do not call a
    /// destroyed dialog.
    /// </summary>
    public override void OnDestroy()
    {
        FadeScreen.EventEndShowing -= EvFadeScreenToQuitEndShowing;
        DialogConsoleOptions.EventEndFadingToMainMenu -= EvDialogOptionsEndFadingToMainMenu;
        base.OnDestroy();
    }

    protected override void Start()
    {
        base.Start();

        // The fade is hidden so the menu starts uncovered.
        TSingleton<FadeScreen>.singleton.Visible = false;
        ShowDialog();
        GameInput.IsActive = true;
        DialogConsoleOptions.EventEndFadingToMainMenu += EvDialogOptionsEndFadingToMainMenu;
    }


    /// <summary>
    /// The button is stored before dispatch because EvFadeScreenEndShowing reads it later; names
    /// not listed are ignored.
    /// </summary>
    protected override void ButtonPressed(
        TDialogComponent coDialogComponent,
        int nTouchID,
        Camera coCamera
        )
    {
        m_COLastPressedButton = coDialogComponent;

        switch (coDialogComponent.name)
        {
            case "BtnStartGame":
                EvBtnStartGamePressed();
                break;
            case "BtnGameCenter":
                EvBtnHiscorePressed();
                break;
            case "BtnOptions":
                EvBtnOptionsPressed();
                break;
            case "BtnMoreGames":
                EvBtnMoreGamesPressed();
                break;
            case "BtnExit":
                EvBtnExitPressed();
                break;
        }
    }

    private void EvBtnStartGamePressed()
    {
        TSingleton<FadeScreen>.singleton.Visible = true;
        // Removing before adding keeps a single subscription, so repeated presses during one fade
        // run the handler once.
        FadeScreen.EventEndShowing -= EvFadeScreenEndShowing;
        FadeScreen.EventEndShowing += EvFadeScreenEndShowing;
    }
    private void EvBtnHiscorePressed()
    {
        TSingleton<FadeScreen>.singleton.Visible = true;

        FadeScreen.EventEndShowing -= EvFadeScreenEndShowing;
        FadeScreen.EventEndShowing += EvFadeScreenEndShowing;

        // The hiscore event is raised right away, before the fade finishes.
        if (EventBtnHiscorePressed != null)
        {
            EventBtnHiscorePressed();
        }
    }
    private void EvBtnOptionsPressed()
    {
        TSingleton<FadeScreen>.singleton.Visible = true;
        FadeScreen.EventEndShowing -= EvFadeScreenEndShowing;
        FadeScreen.EventEndShowing += EvFadeScreenEndShowing;
    }

    private void EvBtnMoreGamesPressed()
    {
        Application.OpenURL(_MoreGamesUrl);
    }


    private void EvBtnExitPressed()
    {
        QuitGame();
    }


    #region FadeScreen Events

    /// <summary>
    /// Runs when the fade has covered the screen. It unsubscribes itself so it runs once per fade,
    /// then acts on the last pressed button.
    /// </summary>
    public void EvFadeScreenEndShowing()
    {
        HideDialog();
        FadeScreen.EventEndShowing -= EvFadeScreenEndShowing;
        switch (m_COLastPressedButton.name)
        {
            case "BtnGameCenter":
                TSingleton<DialogManager>.singleton.ShowDialog("DialogConsoleStageFriendsToBeat");
                break;
            case "BtnOptions":
                TSingleton<DialogManager>.singleton.ShowDialog("DialogConsoleOptions");
                break;
            case "BtnStartGame":
                if (EventStartIntro != null)
                {
                    // EventStartIntro is raised before the stage load starts.
                    EventStartIntro();
                }
                TSingleton<LevelLoadingScreen>.singleton.LoadStage("MainMenu", true, true, true);
                break;
        }



        // The fade is hidden after the chosen action has started.
        TSingleton<FadeScreen>.singleton.Visible = false;
    }

    /// <summary>
    /// Reached when the options dialog finishes fading back, so the menu is shown and the fade
    /// hidden.
    /// </summary>
    void EvDialogOptionsEndFadingToMainMenu()
    {
        ShowDialog();
        TSingleton<FadeScreen>.singleton.Visible = false;
    }

    private void EvSignInToGameCenter()
    {
        FadeScreen.EventEndHiding -= EvSignInToGameCenter;

        
    }

    private void EvSinedToGameCenter()
    {
        if (Visible == true)
        {
            TSingleton<IDGameCenterWrapper>.singleton.ShowPanel();
        }
    }


    #endregion

    #region IGameScreen methods

    public override void EvKeyESCPressed()
    {
        QuitGame();
    }

    private void EvFadeScreenToQuitEndShowing()
    {
        FadeScreen.EventEndShowing -= EvFadeScreenToQuitEndShowing;
        Application.Quit();
    }

    #endregion

    /// <summary>
    /// The order matters: the handler is subscribed before the fade is made visible, so
    /// Application.Quit runs when the fade completes.
    /// </summary>
    private void QuitGame()
    {
        if (EventQuitGame != null)
        { EventQuitGame(); }

        TSingleton<IDCloudManager>.singleton.SendDataToCloud();

        FadeScreen.EventEndShowing -= EvFadeScreenToQuitEndShowing;
        FadeScreen.EventEndShowing += EvFadeScreenToQuitEndShowing;

        TSingleton<FadeScreen>.singleton.Visible = true;
    }
}
