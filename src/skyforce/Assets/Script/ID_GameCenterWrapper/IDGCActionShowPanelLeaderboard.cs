// Shows the platform's own leaderboard panel (all leaderboards for an empty id) to the signed-in player.
public class IDGCActionShowPanelLeaderboard : IDGCAction<IDGCActionShowPanelLeaderboard>
{
	private string m_strLeaderboardID;

	public IDGCActionShowPanelLeaderboard(string strLeaderboardID)
	{
		m_strLeaderboardID = strLeaderboardID ?? string.Empty;
	}

	protected override void Ask()
	{
		if (!CheckSignedIn())
			return;

		if (SteamSocial.ShowLeaderboard(m_strLeaderboardID))
		{
			EvActionSuccess();
		}
		else
		{
			EvActionFailed(IDGCError.EErrorCode.NOT_SUPPORTED.ToString());
		}
	}
}
