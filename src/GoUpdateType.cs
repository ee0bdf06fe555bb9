/// <summary>
/// Update loop choices; Update is 0 and so the default value.
/// </summary>
public enum GoUpdateType
{
	Update,
	LateUpdate,
	FixedUpdate,
	TimeScaleIndependentUpdate
}
