/*
 * Provides a base MonoBehaviour whose virtual properties return neutral gameplay modifiers and
 * flags. Each subclass shown here overrides one of them to turn on its effect. Display text comes
 * from LocalizationManager using keys set in the inspector, and the unlock state compares the
 * prestige requirement with PrestigeManager's current count.
 */
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////////////////////////////////////

public class Copilot : MonoBehaviour
{

#region Inspector

    public int _CopilotNumber;

    /// <summary>
    /// LocalizationManager key.
    /// </summary>
    public string _NameID;
    public string _BrokenNameID;
    public string _DescriptionID;

    [Header("Requirements")]
    public int _PrestigeRequired;

    [Header("Resources")]
    public string _MaterialAvatar;
    public string _MaterialAvatarSelected;
    public string _MaterialAvatarGold;
    public string _MaterialAvatarGoldDark;
    public string _MaterialAvatarRoomNotSelected;
    public string _MaterialAvatarRoomSelected;

    /// <summary>
    /// The base getters never read this value; only the subclasses that return it from an override
    /// give it an effect.
    /// </summary>
    public float _ModifierValue = 1f;

#endregion Inspector

#region Properties

    /// <summary>
    /// Additive values default to 0 and multipliers default to 1, which are the neutral values for
    /// addition and multiplication.
    /// </summary>
    public virtual float LuckModifier { get { return 0; } }

    public virtual float ShieldModifier { get { return 0; } }

    public virtual float PowerupPriceModifier { get { return 1; } }

    public virtual float WingmanPowerModifier { get { return 1; } }

    public virtual float ShipSpeedModifier { get { return 1; } }

    public virtual bool PointsForPowerups { get { return false; } }

    public virtual bool HasDirtyShield { get { return false; } }

    public virtual bool HasFancyShooting { get { return false; } }

    public virtual bool HasLightningGun { get { return false; } }

	public virtual bool FuryCharger { get { return false; } }

	public virtual float FuryMoveDamping { get { return 1; } }

    public virtual float BulletSpeedMultiplier { get { return 1; } }
    
    public virtual bool PanicButton { get { return false; } }
    
    public virtual bool DummySpawner { get { return false; } }

    public virtual bool SpawnGoldenChest { get { return false; } }

    public virtual bool SavesUntouch { get { return false; } }

    public string Name { get { return TSingleton<LocalizationManager>.singleton.GetText(_NameID); } }

    public string BrokenName { get { return TSingleton<LocalizationManager>.singleton.GetText(_BrokenNameID); } }    

    public string Description { get { return TSingleton<LocalizationManager>.singleton.GetText(_DescriptionID); } }

    /// <summary>
    /// Compares with &lt;=, so a requirement of 2 is locked at prestige 1 and unlocked at prestige
    /// 2 or higher.
    /// </summary>
    public bool IsUnlocked { get { return _PrestigeRequired <= TSingleton<PrestigeManager>.singleton.CurrentNumPrestige; } }

#endregion Properties
}
