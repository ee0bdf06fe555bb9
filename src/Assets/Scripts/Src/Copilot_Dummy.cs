/*
 * Copilot variant that turns on DummySpawner; its Comment attribute holds the inspector note about
 * _ModifierValue.
 */
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////////////////////////////////////

public class Copilot_Dummy : Copilot
{
    [Comment("ModifierValue zawiera czas zycia wabika w sekundach\nPrzerwa miedzy wabikami jest dwa do trzech razy dluzsza niz czas zycia (losowo)")]
    public int komentarz;

    public override bool DummySpawner { get { return true; } }
}
