/*
 * Mega-bomb button. Its count and upgrade level come from SaveGame and its cap is 3. It rechecks
 * visibility on the base slow-motion trigger and whenever the dialog reports a changed collected
 * mega-bomb count.
 */
using UnityEngine;

public class ButtonSlomoPowerupMegabomb : ButtonSlomoPowerup {
    public sealed override int CurrentNumPowerUps { get { return SaveGame.CollectedNumMegaBomb; } set { SaveGame.CollectedNumMegaBomb = value; } }
    public sealed override int UpgradeLevel { get { return SaveGame.UpgradeLevelMegaBomb; } }
    public sealed override int MaxNumPowerUps { get { return 3; } }
    protected sealed override void Awake()
    {
        base.Awake();
        DialogSlomoPowerups.EventNumCollectedMegabombChanged += EvCollectedPowerup;
    }

    protected sealed override void OnDestroy()
    {
        DialogSlomoPowerups.EventNumCollectedMegabombChanged -= EvCollectedPowerup;
        base.OnDestroy();
    }

    private void EvCollectedPowerup()
    {
        Init();
    }
}
