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
	
	// The Steam user is signed in from launch: logged in at start; his app friends are asked for on each log-in
	protected override void SingletonStart()
	{
		base.SingletonStart();
		EventLogInSuccess += EvSteamLogInSuccess;
		if(IsLoggedIn)
		{
			LogIn();
		}
	}
	
	protected override void OnDestroy()
	{
		EventLogInSuccess -= EvSteamLogInSuccess;
		base.OnDestroy();
	}
	
	private void EvSteamLogInSuccess()
	{
		RetrieveAppFriends("SFR_GlobalHS");
	}
	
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
