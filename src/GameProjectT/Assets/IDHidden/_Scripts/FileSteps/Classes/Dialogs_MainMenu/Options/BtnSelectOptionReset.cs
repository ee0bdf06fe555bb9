/*
 * Options entry whose icon shows only while selected. Init hides the icon, and each change of
 * selection also realigns the buttons through _AlignButtons.
 */
using UnityEngine;

public class BtnSelectOptionReset : ButtonConsoleSelectOption
{
    public DialogFadeInOut _Icon;                   // Icon
    public AlignConsoleButtons _AlignButtons;       // Align buttons

    public override void Init()
    {
        base.Init();

        _Icon.SetVisible(false);
    }

    protected override void SetSelected(bool bSelected)
    {
        base.SetSelected(bSelected);

        _Icon.Visible = bSelected;
        _AlignButtons.Align();
    }

    public override void SetVisible(bool bVisible)
    {
        base.SetVisible(bVisible);

        _Icon.SetVisible(bVisible);
    }
}
