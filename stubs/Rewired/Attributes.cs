// Stands in for Rewired (the input plugin can't be had here); written from its callers in src/.
// Editor-only attributes: they carry metadata and do nothing at run time.

using System;

namespace Rewired
{
	// Marks an int field as an action id picked from the given constants class
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class ActionIdPropertyAttribute : Attribute
	{
		public ActionIdPropertyAttribute(Type type)
		{
			// The type only drives Rewired's inspector
		}
	}
}

namespace Rewired.Dev
{
	// On the generated RewiredConsts.Action constants
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class ActionIdFieldInfoAttribute : Attribute
	{
		public string categoryName;
		public string friendlyName;
	}

	// On the generated RewiredConsts.Player constants
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class PlayerIdFieldInfoAttribute : Attribute
	{
		public string friendlyName;
	}
}
