// Stands in for Rewired (the input plugin can't be had here); written from its callers in src/.
// Enums that src/ names. Values follow Rewired's where inspector data may hold them.

namespace Rewired
{
	public enum ControllerType
	{
		Keyboard = 0,
		/// <summary>
		/// Rewired's Mouse, 1, is absent.
		/// </summary>
		Joystick = 2
	}

	// Which side of an axis an element contributes to
	public enum Pole
	{
		Positive = 0,
		Negative = 1
	}

	public enum AxisRange
	{
		Full = 0,
		Positive = 1,
		Negative = 2
	}

	public enum UpdateLoopType
	{
		Update = 0
	}

	public enum InputActionEventType
	{
		Update = 0,
		ButtonJustPressed,
		ButtonJustReleased
	}
}
