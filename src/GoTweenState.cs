/// <summary>
/// Tween lifecycle states; Running is 0, the default for new fields.
/// </summary>
public enum GoTweenState
{
	Running,
	Paused,
	Complete,
	Destroyed
}
