/*
 * Shows the overview panel while the overview button is selected and fades it out when any single
 * achievement is selected. Each time the prestige-achievements dialog is shown, the panel starts
 * hidden, through SetVisible(false), until the overview selection event arrives.
 */
using UnityEngine;

public class PanelConsolePrestigeAchiementsOverview : MonoBehaviour
{
	public DialogFadeInOut _FadeInOut;

	void Awake()
	{
		ButtonConsolePrestigeAchievement.EventButtonSelected += EvButtonSelectTechnicianSelected;
		ButtonConsolePrestigeAchievementOverview.EventButtonSelected += EvButtonOverviewTechniciansSelected;

		DialogConsolePrestigeAchievements.EventShowed += EvDialogPrestigeAchievementsShowed;
	}

	void OnDestroy()
	{
		ButtonConsolePrestigeAchievement.EventButtonSelected -= EvButtonSelectTechnicianSelected;
		ButtonConsolePrestigeAchievementOverview.EventButtonSelected -= EvButtonOverviewTechniciansSelected;

		DialogConsolePrestigeAchievements.EventShowed -= EvDialogPrestigeAchievementsShowed;
	}

	void EvButtonSelectTechnicianSelected( ButtonConsolePrestigeAchievement pButton )
	{
		_FadeInOut.Visible = false;
	}

	void EvButtonOverviewTechniciansSelected( ButtonConsolePrestigeAchievementOverview pButton )
	{
		_FadeInOut.Visible = true;
	}

	void EvDialogPrestigeAchievementsShowed( DialogConsolePrestigeAchievements pDialog )
	{
		_FadeInOut.SetVisible(false);
	}
}
