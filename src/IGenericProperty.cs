/// <summary>
/// A contract that exposes only a read-only property name string.
/// </summary>
public interface IGenericProperty
{
	string propertyName { get; }
}
