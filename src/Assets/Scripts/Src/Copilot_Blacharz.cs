/*
 * Copilot variant whose only effect is to report SavesUntouch as true; it never reads
 * _ModifierValue.
 */
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////////////////////////////////////

public class Copilot_Blacharz : Copilot
{
    [Comment("ModifierValue nie ma znaczenia")]
    public int komentarz;

    public override bool SavesUntouch { get { return true; } }
}
