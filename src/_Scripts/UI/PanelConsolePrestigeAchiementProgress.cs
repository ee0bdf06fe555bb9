/*
 * Fills in the details panel for the selected achievement, using one of three layouts: progress,
 * ready to collect, or all stars collected. Selecting a new achievement while the panel is showing
 * fades it out first. When the fade-out ends, the panel is refilled with the latest selection and
 * fades back in. Selecting the overview, or showing the dialog, clears the selection so that a
 * pending fade-out does not bring the panel back.
 */
using UnityEngine;

public class PanelConsolePrestigeAchiementProgress : MonoBehaviour
{
	[Header("Fader")]
	public DialogFadeInOut _FadeInOut;

	[Header("State Max")]
	public GameObject _StateMax;
	public TextMesh _TextNameStatePerfect;
	public TextMesh _TextDescriptionStatePerfect;
	public SOColor _ColorMaxProgress;

	[Header("State Collect")]
	public GameObject _StateCollect;
	public TextMesh _TextRewardStateCollect;
	public TextMesh _TextNameStateCollect;
	public TextMesh _TextDescriptionStateCollect;

	[Header("State Progress")]
	public GameObject _StateProgress;
	public TextMesh _TextRewardStateProgress;
	public TextMesh _TextNameStateProgress;
	public TextMesh _TextDescriptionStateProgress;

	[Header("Colors")]
	public SOColor _ColorHasProgress;

	/// <summary>
	/// The achievement the panel should show next. A null value means the panel stays hidden once
	/// its fade-out ends.
	/// </summary>
	ButtonConsolePrestigeAchievement m_pSelectedAchievement;

	void Awake()
	{
		ButtonConsolePrestigeAchievement.EventButtonSelected += EvButtonPrestiveAchievementSelected;
		ButtonConsolePrestigeAchievementOverview.EventButtonSelected += EvButtonPrestiveAchievementOverviewSelected;

		DialogConsolePrestigeAchievements.EventShowed += EvDialogPrestigeAchievementsShowed;

		_FadeInOut._EvEndHiding += EvPanelEndHiding;
	}

	void OnDestroy()
	{
		ButtonConsolePrestigeAchievement.EventButtonSelected -= EvButtonPrestiveAchievementSelected;
		ButtonConsolePrestigeAchievementOverview.EventButtonSelected -= EvButtonPrestiveAchievementOverviewSelected;

		DialogConsolePrestigeAchievements.EventShowed -= EvDialogPrestigeAchievementsShowed;
	}

	/// <summary>
	/// Because it reads the stored selection at the moment the fade ends, fast repeated selections
	/// show only the last one, with no stale content in between.
	/// </summary>
	void EvPanelEndHiding()
	{
		if(m_pSelectedAchievement != null)
		{
			Init(m_pSelectedAchievement);
			_FadeInOut.Visible = true;
		}
	}

	void EvButtonPrestiveAchievementSelected( ButtonConsolePrestigeAchievement pButton )
	{
		m_pSelectedAchievement = pButton;

		if(_FadeInOut.Visible == false)
		{
			Init(m_pSelectedAchievement);
			_FadeInOut.Visible = true;
		}
		else
		{
			_FadeInOut.Visible = false;
		}
	}

	/// <summary>
	/// The all-collected check comes first, so an achievement whose stars are all collected shows
	/// the max layout whatever its ready-to-collect flag says.
	/// </summary>
	void Init( ButtonConsolePrestigeAchievement pButton )
	{
		if(pButton.IsAllStarsCollected == false)
		{
			if(pButton.IsStarReadyToCollect == false)
			{
				InitStateProgress(pButton);
			}
			else
			{
				InitStateCollect(pButton);
			}
		}
		else
		{
			InitStateMax(pButton);
		}
	}

	void InitStateMax( ButtonConsolePrestigeAchievement pButton )
	{
		_StateMax.SetActive(true);
		_StateCollect.SetActive(false);
		_StateProgress.SetActive(false);

		_TextNameStatePerfect.text = pButton.AchievementName;
		_TextDescriptionStatePerfect.text = pButton.Description;
	}

	void InitStateCollect( ButtonConsolePrestigeAchievement pButton )
	{
		_StateMax.SetActive(false);
		_StateCollect.SetActive(true);
		_StateProgress.SetActive(false);

		_TextRewardStateCollect.text = pButton.NumPrestigeReadyToCollect.ToString();
		_TextNameStateCollect.text = pButton.AchievementName;
		_TextDescriptionStateCollect.text = pButton.Description;
	}

	void InitStateProgress( ButtonConsolePrestigeAchievement pButton )
	{
		_StateMax.SetActive(false);
		_StateCollect.SetActive(false);
		_StateProgress.SetActive(true);

		_TextRewardStateProgress.text = pButton.PrestigeToCollect.ToString();
		_TextNameStateProgress.text = pButton.AchievementName;
		_TextDescriptionStateProgress.text = pButton.Description;
	}

	void EvDialogPrestigeAchievementsShowed( DialogConsolePrestigeAchievements pDialog )
	{
		m_pSelectedAchievement = null;
		_FadeInOut.SetVisible(false);
	}

	void EvButtonPrestiveAchievementOverviewSelected( ButtonConsolePrestigeAchievementOverview pButton )
	{
		m_pSelectedAchievement = null;
		_FadeInOut.Visible = false;
	}
}
