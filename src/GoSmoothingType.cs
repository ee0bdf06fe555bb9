/// <summary>
/// Two interpolation choices; Lerp is 0 and so the default value.
/// </summary>
public enum GoSmoothingType
{
	Lerp,
	Slerp
}
