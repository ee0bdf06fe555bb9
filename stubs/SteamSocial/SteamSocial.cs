// Stand-in for Steam's sign-in and social services as the game's IDGCAction* classes reach them (the signed-in
// Steam user, the friends list, persona names, avatars, leaderboard scores and the overlay: Steamworks.NET's
// SteamUser, SteamFriends, SteamUserStats and SteamUtils images). Steam can't be had here and no Steam client
// runs (SteamManager.Initialized is false), so no one is signed in and each call answers as Steam does on a
// machine without it: no user, no friends, no names, no avatars, no scores, no overlay.
using UnityEngine;

public static class SteamSocial
{
	// Whether a Steam user is signed in (SteamUser.BLoggedOn): never, with no Steam client
	public static bool IsSignedIn
	{
		get { return false; }
	}

	// The signed-in user's id (SteamUser.GetSteamID); empty when no one is signed in
	public static string LocalUserId
	{
		get { return string.Empty; }
	}

	// Ids of the signed-in user's friends (SteamFriends.GetFriendCount / GetFriendByIndex)
	public static string[] GetFriendIds()
	{
		return new string[0];
	}

	// A user's persona name (SteamFriends.GetFriendPersonaName); empty when the user is unknown
	public static string GetUserName(string strUserId)
	{
		return string.Empty;
	}

	// A user's avatar, large or small (SteamFriends.GetLargeFriendAvatar / GetSmallFriendAvatar as a texture);
	// null when there is none
	public static Texture2D GetAvatar(string strUserId, bool bLarge)
	{
		return null;
	}

	// A user's score on a leaderboard (SteamUserStats.FindLeaderboard / DownloadLeaderboardEntriesForUsers);
	// false when the user has none
	public static bool GetScore(string strLeaderboardId, string strUserId, out long lScore)
	{
		lScore = 0;
		return false;
	}

	// Opens the overlay on a leaderboard, all of them for an empty id; false when the overlay can't open
	public static bool ShowLeaderboard(string strLeaderboardId)
	{
		return false;
	}

	// Opens the overlay on the game's achievements (SteamFriends.ActivateGameOverlay("achievements"));
	// false when the overlay can't open
	public static bool ShowAchievements()
	{
		return false;
	}
}
