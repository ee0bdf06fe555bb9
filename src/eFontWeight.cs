/// <summary>
/// Four weights ordered from normal (0) to heavy (3).
/// </summary>
public enum eFontWeight
{
	normal,
	medium,
	bold,
	heavy
}
