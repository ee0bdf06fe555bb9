/*
 * Copilot variant that only reports SpawnGoldenChest as true and leaves every other modifier at
 * the base default.
 */
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////////////////////////////////////

public class Copilot_GoldenChest : Copilot
{
    [Comment("ModifierValue nie ma znaczenia")]
    public int komentarz;

    public override bool SpawnGoldenChest { get { return true; } }
}
