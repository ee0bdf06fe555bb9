/// <summary>
/// specifies how to LookAt a transform
/// </summary>
public enum GoLookAtType
{
	/// <summary>
	/// None is zero, so tweening to toEulerAngles is the default.
	/// </summary>
	None, // no lookat, rotation is tweened to toEulerAngles
	NextPathNode, // cannon is always looking at the smoothed value ahead so that it appears to navigate the curves smoothly
	TargetTransform
}
