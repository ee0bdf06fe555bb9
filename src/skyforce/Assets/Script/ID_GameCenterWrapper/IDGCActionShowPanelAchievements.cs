// Shows the platform's own achievements panel to the signed-in player.
public class IDGCActionShowPanelAchievements : IDGCAction<IDGCActionShowPanelAchievements>
{
	protected override void Ask()
	{
		if (!CheckSignedIn())
			return;

		if (SteamSocial.ShowAchievements())
		{
			EvActionSuccess();
		}
		else
		{
			EvActionFailed(IDGCError.EErrorCode.NOT_SUPPORTED.ToString());
		}
	}
}
