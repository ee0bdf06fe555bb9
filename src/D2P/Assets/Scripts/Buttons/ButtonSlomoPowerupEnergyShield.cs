/*
 * Energy-shield button. Its count and upgrade level are read from and written to SaveGame, and its
 * cap is 5. Besides the base slow-motion trigger, it reruns the show/hide check whenever the
 * dialog reports that the collected energy-shield count changed.
 */
using UnityEngine;

public class ButtonSlomoPowerupEnergyShield : ButtonSlomoPowerup {
    public sealed override int CurrentNumPowerUps { get { return SaveGame.CollectedNumEnergyShield; } set { SaveGame.CollectedNumEnergyShield = value; } }
    public sealed override int UpgradeLevel { get { return SaveGame.UpgradeLevelEnergyShield; } }
    public sealed override int MaxNumPowerUps { get { return 5; } }
    protected sealed override void Awake()
    {
        base.Awake();
        DialogSlomoPowerups.EventNumCollectedEnergyShieldChanged += EvCollectedPowerup;
    }

    protected sealed override void OnDestroy()
    {
        DialogSlomoPowerups.EventNumCollectedEnergyShieldChanged-=EvCollectedPowerup;
        base.OnDestroy();
    }

    private void EvCollectedPowerup()
    {
        Init();
    }
}
