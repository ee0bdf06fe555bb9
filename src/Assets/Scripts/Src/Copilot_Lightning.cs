/*
 * Copilot variant that only reports HasLightningGun as true and leaves the other modifiers at
 * their defaults.
 */
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////////////////////////////////////

public class Copilot_Lightning : Copilot
{
    [Comment("ModifierValue nie ma znaczenia")]
    public int komentarz;

    public override bool HasLightningGun { get { return true; } }
}
