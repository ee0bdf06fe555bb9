/*
 * Copilot variant that exposes _ModifierValue as LuckModifier in place of the base value of 0;
 * every other modifier keeps its default.
 */
using UnityEngine;

////////////////////////////////////////////////////////////////////////////////////////////////////////////////

public class Copilot_Luck : Copilot
{
    [Comment("ModifierValue zawiera wzrost szczescia\n\nWartosc procentowa = ModifierValue * 100%\nO tyle procent zwiekszane jest prawdopodobienstwo:\n-wypadniecia karty\n-wypadniecia skina\n-lucky shota\n-wlaczenia lucky shielda\n\nproponuje ustawic 0.1")]
    public int komentarz;

    public override float LuckModifier
    {
        get
        {
            // Returned unscaled, so an inspector value of 0.1 gives a LuckModifier of 0.1.
            return _ModifierValue;
        }
    }
}
