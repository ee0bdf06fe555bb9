/// <summary>
/// Loop modes; RestartFromBeginning is 0 and so the default value.
/// </summary>
public enum GoLoopType
{
	RestartFromBeginning,
	PingPong
}
