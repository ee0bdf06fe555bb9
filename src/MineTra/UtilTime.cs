using System;
using System.Globalization;

namespace MineTra
{
	public static class UtilTime
	{
		// Seconds since 1970-01-01 UTC, digits only (used to make a download URL unique)
		public static string GetTimeStamp()
		{
			// The cast drops the fraction: 1.9 seconds after the epoch gives "1".
			long nSeconds = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
			return nSeconds.ToString(CultureInfo.InvariantCulture);
		}
	}
}
