/*
 * Shows the gamepad A-button icon only while a pause-menu entry that reacts to a press is
 * selected. The icon is hidden for the music and sound sliders and shown for exit and resume. Only
 * selection events are used, so the icon keeps its last state until another of these four is
 * selected, and the exit confirmation buttons never change it.
 */
using UnityEngine;

public class DialogConsolePauseMenuGamepadIcons : MonoBehaviour
{
    public GameObject _BtnA;

    private void Awake()
    {
        ButtonPauseMenuMusic.EventButtonSelected += EvBtnMusicSelected;
        ButtonPauseMenuSfx.EventButtonSelected += EvBtnSfxSelected;
        ButtonPauseMenuExit.EventButtonSelected += EvBtnExitSelected;
        ButtonPauseMenuResume.EventButtonSelected += EvBtnResumeSelected;
    }

    private void OnDestroy()
    {
        ButtonPauseMenuMusic.EventButtonSelected -= EvBtnMusicSelected;
        ButtonPauseMenuSfx.EventButtonSelected -= EvBtnSfxSelected;
        ButtonPauseMenuExit.EventButtonSelected -= EvBtnExitSelected;
        ButtonPauseMenuResume.EventButtonSelected -= EvBtnResumeSelected;
    }

    void EvBtnMusicSelected(ButtonPauseMenuMusic pButton)
    {
        _BtnA.SetActive(false);
    }

    void EvBtnSfxSelected(ButtonPauseMenuSfx pButton)
    {
        _BtnA.SetActive(false);
    }

    void EvBtnExitSelected(ButtonPauseMenuExit pButton)
    {
        _BtnA.SetActive(true);
    }

    void EvBtnResumeSelected(ButtonPauseMenuResume pButton)
    {
        _BtnA.SetActive(true);
    }
}
