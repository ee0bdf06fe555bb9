// Stand-in for Steam's sign-in and social services as the game's IDGCAction* classes and IDGameCenterWrapperSteam
// reach them (the signed-in Steam user, the friends list, persona names, avatars, leaderboard scores, achievements
// and the overlay: Steamworks.NET's SteamUser, SteamFriends, SteamUserStats and SteamUtils images). Steam can't be
// had here: by default no Steam client runs and no one is signed in, so each call answers as Steam does on a
// machine without it. A test's own call signs a user in and gives him friends with their names and scores; the
// scores uploaded and the achievements set are kept, so that what the game reads back is what it wrote. There
// are no avatars and no overlay.
using System.Collections.Generic;
using UnityEngine;

public static class SteamSocial
{
	static string s_strLocalUserId = string.Empty;
	static readonly List<string> s_vFriendIds = new List<string>();
	static readonly Dictionary<string, string> s_vNames = new Dictionary<string, string>();
	static readonly Dictionary<string, long> s_vScores = new Dictionary<string, long>();	// by leaderboard + "/" + user
	static readonly HashSet<string> s_vAchievements = new HashSet<string>();

	// A test's own call: no one signed in, nothing kept
	public static void Reset()
	{
		s_strLocalUserId = string.Empty;
		s_vFriendIds.Clear();
		s_vNames.Clear();
		s_vScores.Clear();
		s_vAchievements.Clear();
	}

	// A test's own call: signs a user in with his persona name
	public static void SignIn(string strUserId, string strName)
	{
		s_strLocalUserId = strUserId;
		s_vNames[strUserId] = strName;
	}

	// A test's own call: gives the signed-in user a friend with his persona name and his score on a leaderboard
	public static void AddFriend(string strUserId, string strName, string strLeaderboardId, long lScore)
	{
		if (!s_vFriendIds.Contains(strUserId))
			s_vFriendIds.Add(strUserId);
		s_vNames[strUserId] = strName;
		s_vScores[strLeaderboardId + "/" + strUserId] = lScore;
	}

	// Whether a Steam user is signed in (SteamUser.BLoggedOn)
	public static bool IsSignedIn
	{
		get { return s_strLocalUserId.Length > 0; }
	}

	// The signed-in user's id (SteamUser.GetSteamID); empty when no one is signed in
	public static string LocalUserId
	{
		get { return s_strLocalUserId; }
	}

	// Ids of the signed-in user's friends (SteamFriends.GetFriendCount / GetFriendByIndex)
	public static string[] GetFriendIds()
	{
		return IsSignedIn ? s_vFriendIds.ToArray() : new string[0];
	}

	// A user's persona name (SteamFriends.GetPersonaName / GetFriendPersonaName); empty when the user is unknown
	public static string GetUserName(string strUserId)
	{
		string strName;
		return IsSignedIn && s_vNames.TryGetValue(strUserId, out strName) ? strName : string.Empty;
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
		return IsSignedIn && s_vScores.TryGetValue(strLeaderboardId + "/" + strUserId, out lScore);
	}

	// Uploads the signed-in user's score to a leaderboard, his best kept (SteamUserStats.UploadLeaderboardScore,
	// KeepBest); false when no one is signed in
	public static bool UploadScore(string strLeaderboardId, long lScore)
	{
		long lBest;
		if (IsSignedIn && (!GetScore(strLeaderboardId, s_strLocalUserId, out lBest) || lBest < lScore))
			s_vScores[strLeaderboardId + "/" + s_strLocalUserId] = lScore;
		return IsSignedIn;
	}

	// Sets an achievement of the signed-in user and stores it (SteamUserStats.SetAchievement / StoreStats);
	// false when no one is signed in
	public static bool SetAchievement(string strAchievementId)
	{
		if (IsSignedIn)
			s_vAchievements.Add(strAchievementId);
		return IsSignedIn;
	}

	// Whether the signed-in user has an achievement (SteamUserStats.GetAchievement)
	public static bool GetAchievement(string strAchievementId)
	{
		return IsSignedIn && s_vAchievements.Contains(strAchievementId);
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
