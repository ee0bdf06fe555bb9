using UnityEngine;
using System;

public class BonusShield : Bonus
{
    public static event System.Action<BonusShield, Player> EventShieldCollected;

    public int Shields;
    /// <summary>
    /// patronuje tylko i wyłącznie nad dodawaniem punktów w aktualnym stejdżu, punkty wyliczone w tym skrypcie nie patrzą na wagę danego bonusa
    /// waga jest patrzona przy zliczaniu jego istnienia w execitingu
    /// </summary>
    public int _Points;

    public GameObject _SfxOnCollectedMaxHealth;
    public GameObject _SfxOnCollectedNotMaxHealth;

    /// <summary>
    /// The sound is chosen before base.EvCollected runs. At full shield the pickup also adds
    /// _Points to the stage score and shows them as a popup.
    /// </summary>
    protected override void EvCollected(Player player)
    {
        _PrefabSfxOnCollected = player.IsMaxShield ? _SfxOnCollectedMaxHealth : _SfxOnCollectedNotMaxHealth;

        if (player.IsMaxShield)
        {
            Stage.singleton.Points += _Points;
            BonusManager.singleton.ShowPoints(transform.position, _Points);
        }
        
        base.EvCollected(player);

        if (EventShieldCollected != null)
            EventShieldCollected.Invoke(this, player);
    }

    public override bool isPrimaryWeapon()
    {
        return false;
    }
}
