/// <summary>
/// Game Center Wrapper for Steam: the signed-in Steam user, his scores on Steam's leaderboards and his achievements
/// </summary>
public class IDGameCenterWrapperSteam : IDGameCenterWrapper
{
	public override string ServiceName { get { return "Steam"; } }
	
	public override string ShortServiceName { get { return "ST"; } }
	
	public override bool IsLoggedIn { get { return SteamSocial.IsSignedIn; } }
	
	public override string PlayerIdentifier { get { return SteamSocial.LocalUserId; } }
	
	public override string PlayerAlias { get { return SteamSocial.GetUserName(SteamSocial.LocalUserId); } }
	
	public override void ReportScore( long lScore, string strLeaderboardName )
	{
		if(SteamSocial.UploadScore(strLeaderboardName, lScore))
		{
			FireEventReportScoreSuccess(strLeaderboardName);
		}
		else
		{
			FireEventReportScoreFailed(strLeaderboardName, IDGCError.EErrorCode.NOT_LOGGED_IN.ToString());
		}
	}
	
	public override void ReportAchievement( string strAchievementID, float fPercent )
	{
		// completed once: kept so, and not reported again
		if(fPercent >= 100.0f && !IsAchievementCompleted(strAchievementID) && SteamSocial.SetAchievement(strAchievementID))
		{
			m_vCompletedAchievements[strAchievementID] = 100.0f;
		}
	}
}
