/*
 * Shows the gamepad "select" icon only while the selected achievement has a star ready to collect,
 * and hides it when the overview button is selected. After each change it re-aligns the icons
 * through an optional AlignConsoleButtons component on the same object.
 */
using UnityEngine;

public class DialogConsolePrestigeAchievementsGamepadIcons : MonoBehaviour
{
	public GameObject _IconSelect;

	void Awake()
	{
		ButtonConsolePrestigeAchievement.EventButtonSelected += EvButtonPrestigeAchievementSelected;
		ButtonConsolePrestigeAchievementOverview.EventButtonSelected += EvButtonOverviewSelected;
	}

	void OnDestroy()
	{
		ButtonConsolePrestigeAchievement.EventButtonSelected -= EvButtonPrestigeAchievementSelected;
		ButtonConsolePrestigeAchievementOverview.EventButtonSelected -= EvButtonOverviewSelected;
	}

	void EvButtonPrestigeAchievementSelected( ButtonConsolePrestigeAchievement pButton )
	{
		_IconSelect.SetActive(pButton.IsStarReadyToCollect);

		AlignIcons();
	}

	void EvButtonOverviewSelected( ButtonConsolePrestigeAchievementOverview pButton )
	{
		_IconSelect.SetActive(false);

		AlignIcons();
	}

	void AlignIcons()
	{
		AlignConsoleButtons pAlignButtons = GetComponent<AlignConsoleButtons>();

		if(pAlignButtons != null)
		{
			pAlignButtons.Align();
		}
	}
}
