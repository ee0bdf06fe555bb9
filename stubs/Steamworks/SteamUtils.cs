// Stand-in for Steamworks.NET's SteamUtils (Steam can't be had here): the country is this machine's region, as
// a two-letter code ("IV" when .NET runs with the invariant culture).
using System.Globalization;

namespace Steamworks
{
	public static class SteamUtils
	{
		public static string GetIPCountry()
		{
			return RegionInfo.CurrentRegion.TwoLetterISORegionName.ToUpperInvariant();
		}
	}
}
