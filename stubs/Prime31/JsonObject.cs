// Stand-in for Prime31's JsonObject (the Prime31 plugin can't be had here; only its JSON part is used),
// written from its callers in src/: a decoded JSON object whose ToString() is its JSON text.
using System.Collections.Generic;

namespace Prime31
{
	public class JsonObject : Dictionary<string, object>
	{
		public override string ToString()
		{
			return Json.encode(this);
		}
	}
}
