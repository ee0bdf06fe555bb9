using System;


/// <summary>
/// describes which component this shake applies to
/// </summary>
[Flags]
public enum GoShakeType
{
	/// <summary>
	/// Single bits combine with |; no member is zero.
	/// </summary>
	Position = 1 << 0,
	Scale = 1 << 1,
	Eulers = 1 << 2
}
