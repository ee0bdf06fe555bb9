/// <summary>
/// Adds no events; GetValue returns _StarsMultipier, which defaults to 2.0.
/// </summary>
public class CardTimedMoreStarsFromEnemies : TTimedCard
{
    public float _StarsMultipier = 2.0f;

    public override float GetValue()
    {
        return _StarsMultipier;
    }
}
