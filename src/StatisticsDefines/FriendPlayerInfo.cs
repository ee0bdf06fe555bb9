using System;

namespace StatisticsDefines
{
	// Info about the friend a wreck belongs to; FriendWreck only declares a field of it
	[Serializable]
	public class FriendPlayerInfo
	{
	}
}
