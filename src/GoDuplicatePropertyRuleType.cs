/// <summary>
/// specifies what to do with a duplicate property being added to a GOTween.
/// </summary>
public enum GoDuplicatePropertyRuleType
{
	/// <summary>
	/// None is zero, the default when no rule is chosen.
	/// </summary>
	None,
	RemoveRunningProperty, // removes the property thats already running
	DontAddCurrentProperty // doesnt add the new property being added
}
