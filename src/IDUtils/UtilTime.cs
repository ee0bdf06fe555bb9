using System;
using System.Globalization;

namespace IDUtils
{
	// Points in time kept in the save (secure prefs), for timers that run while the game is closed
	public static class UtilTime
	{
		public static void SaveTime(string strKey, DateTime dtTime)
		{
			// ToBinary keeps the DateTimeKind. The invariant culture lets the number parse back on
			// any locale.
			PlayerPrefsWrapper.SetStringSecure(strKey, dtTime.ToBinary().ToString(CultureInfo.InvariantCulture));
		}

		// A time never saved reads as now (no time passed)
		public static DateTime LoadTime(string strKey)
		{
			long nBinary;

			if (long.TryParse(PlayerPrefsWrapper.GetStringSecure(strKey, string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture, out nBinary))
			{
				try
				{
					// FromBinary throws ArgumentException for out-of-range values; those, like
					// unparsable text, fall through to now.
					return DateTime.FromBinary(nBinary);
				}
				catch (ArgumentException)
				{
				}
			}

			return DateTime.Now;
		}

		// Time from dtFrom to dtTo; never negative (a clock set back gives no time)
		public static TimeSpan GetPassedTime(DateTime dtFrom, DateTime dtTo)
		{
			TimeSpan tsPassed = dtTo - dtFrom;
			return tsPassed > TimeSpan.Zero ? tsPassed : TimeSpan.Zero;
		}
	}
}
