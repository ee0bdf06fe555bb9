public enum PropertyType
{
	Float,
	String,
	Int,
	Bool,
	/// <summary>
	/// Keep TypeCount last, so its value equals the number of real types.
	/// </summary>
	TypeCount // I use this to make a sanity check that all propertytypes are instantiated
}
