/*
 * Laser button. Its count and upgrade level come from SaveGame and its cap is 5. It reruns the
 * base show/hide check both when slow motion is enabled and when the dialog reports a changed
 * collected laser count.
 */
using UnityEngine;

public class ButtonSlomoPowerupLaser : ButtonSlomoPowerup {
    public sealed override int CurrentNumPowerUps { get { return SaveGame.CollectedNumLaser; } set { SaveGame.CollectedNumLaser = value; } }
    public sealed override int UpgradeLevel { get { return SaveGame.UpgradeLevelLaser; } }
    public sealed override int MaxNumPowerUps { get { return 5; } }
    protected sealed override void Awake()
    {
        base.Awake();
        DialogSlomoPowerups.EventNumCollectedLaserChanged += EvCollectedPowerup;
    }

    protected sealed override void OnDestroy()
    {
        DialogSlomoPowerups.EventNumCollectedLaserChanged -= EvCollectedPowerup;
        base.OnDestroy();
    }

    private void EvCollectedPowerup()
    {
        Init();
    }
}
