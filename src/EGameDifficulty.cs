/// <summary>
/// Four difficulty steps with implicit values from Normal 0 to Nightmare 3.
/// </summary>
public enum EGameDifficulty
{
    Normal,
    Hard,
    Insane,
    Nightmare
}
