/*
 * Shows a one-time confirm/cancel prompt about cloud progress once the loading screen finishes
 * hiding. Awake subscribes only while the "MMCheckCloudProgress" preference (default 1) is
 * non-zero, and Start builds the button list and hides the dialog at once. Either button writes 0
 * to that preference, so later Awake calls skip the subscription. Confirm reloads the "MainMenu"
 * stage and consumes cloud data when the fade screen has finished showing.
 */
using UnityEngine;

public class DialogMainMenuCloudProgress : TDialog
{
    [Header("Buttons")]
    public TButtonsMover _ButtonsMover;                     // Buttons mover
    public ButtonConsoleSelectOption _BtnConfirm;           // Confirm button
    public ButtonConsoleSelectOption _BtnCancel;            // Cancel button

    public override void Awake()
    {
        base.Awake();

        if (IDCloudWrapper.CloudEnabled)
            TSingleton<IDCloudManager>.singleton.ConsumeCloudData();

        if (PlayerPrefsWrapper.GetInt("MMCheckCloudProgress", 1) != 0)
            LevelLoadingScreen.EventEndHiding += EvFadeScreenEndHiding;
    }

    public override void OnDestroy()
    {
        // Both handlers are removed whether or not they were added, since removing an absent
        // handler from a C# event has no effect.
        LevelLoadingScreen.EventFadeScreenEndShowing -= EvFadeScreenEndShowing;
        LevelLoadingScreen.EventEndHiding -= EvFadeScreenEndHiding;

        base.OnDestroy();
    }

    protected override void Start()
    {
        base.Start();

        _BtnConfirm.Init();
        _BtnCancel.Init();

        _ButtonsMover.Init();
        _ButtonsMover.AddButton(_BtnCancel.transform);
        _ButtonsMover.AddButton(_BtnConfirm.transform);
        SetFocusOnComponent(_ButtonsMover);

        // Hidden right after setup. EvFadeScreenEndHiding is what shows it.
        HideDialogNow();
    }

    // Called when fade screen ended hiding
    private void EvFadeScreenEndHiding()
    {
        // Focus starts on Cancel each time the dialog appears.
        _ButtonsMover.SetFocus(_BtnCancel.name);

        ShowDialog();
    }

    // Called when fade screen ended showing
    void EvFadeScreenEndShowing()
    {
        TSingleton<IDCloudManager>.singleton.ConsumeCloudData();
        // Unsubscribes itself, so the data is consumed only once per Confirm.
        LevelLoadingScreen.EventFadeScreenEndShowing -= EvFadeScreenEndShowing;
    }

    protected override void ButtonPressed(TDialogComponent coDialogComponent, int nTouchID, Camera coCamera)
    {
        // Dispatch is by GameObject name. Renaming either button object stops it responding, and
        // any other name is ignored.
        switch (coDialogComponent.name)
        {
            case "Btn_Cancel":
                EvBtnCancelPressed();
                break;
            case "Btn_Confirm":
                EvBtnConfirmPressed();
                break;
        }
    }

    // Btn cancel pressed
    private void EvBtnCancelPressed()
    {
		PlayerPrefsWrapper.SetInt("MMCheckCloudProgress", 0);

        IDCloudWrapper.CloudEnabled = false;
        HideDialog();
    }

    // Btn confirm pressed
    private void EvBtnConfirmPressed()
    {
		PlayerPrefsWrapper.SetInt("MMCheckCloudProgress", 0);

        // Removing before adding keeps at most one subscription, because a C# event accepts the
        // same handler twice and would then call it twice.
        LevelLoadingScreen.EventFadeScreenEndShowing -= EvFadeScreenEndShowing;
        LevelLoadingScreen.EventFadeScreenEndShowing += EvFadeScreenEndShowing;
        TSingleton<LevelLoadingScreen>.singleton.LoadStage("MainMenu", true, true, true);
    }

    public override void EvKeyESCPressed()
    {
        base.EvKeyESCPressed();
        // ESC acts like Cancel after the base handling.
        EvBtnCancelPressed();
    }
}
