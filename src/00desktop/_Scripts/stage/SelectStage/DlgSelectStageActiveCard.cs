/*
 * Shows the player's first active card with its remaining time as a "MM:SS" countdown, and drives
 * the DlgSelectStageMsgActiveCard popup that shows the card's short description. Init runs on each
 * select-stage initialization and picks the card and icon. While the component is enabled, Update
 * refreshes the countdown, and at zero it hides the popup and disables itself.
 * DlgSelectStageMessagesManager decides when Show or ShowNow is called. m_bVisible keeps repeated
 * Show and Hide calls from reaching the popup twice.
 */
using UnityEngine;

public class DlgSelectStageActiveCard : MonoBehaviour 
{
	public TextMesh _TimeLeft;
	public AudioSource _SfxJustCollected;
	public DlgSelectStageMsgActiveCard _PopUpActiveCard;

	[Header("Icon Settings")]
	public GameObject _IconNormalCard;
	public GameObject _IconChristmasCard;
	public int _ChristamsCardNumber = 31;

	private bool m_bVisible;
	private CardsManager.CardData m_SelectedCard;

	public bool IsActive 		{ get { return (m_SelectedCard != null); } }
	public bool IsJustUnlocked	{ get { return (m_SelectedCard != null) ? m_SelectedCard.IsJustCollected : false; } }

	private void Awake()
	{
		// Update must not run until Init has picked a card, so the component starts disabled.
		this.enabled = false;
		DialogConsoleSelectStage.EventStartInitializing += Init;
	}

	private void OnDestroy()
	{
		DialogConsoleSelectStage.EventStartInitializing -= Init;
	}

	private void Start()
	{
		
	}

	public void Init(DialogConsoleSelectStage pDialog)
	{
		m_SelectedCard = CardsManager.singleton.GetFirstActiveCard();
		if (m_SelectedCard != null)
		{
			UpdateTimeLeft();
			// A just-collected card stays frozen here; Show enables ticking after playing its
			// collection sound.
			this.enabled = !m_SelectedCard.IsJustCollected;

			// Exactly one icon is active: the special icon only when the card number equals
			// _ChristamsCardNumber (31 by default).
			_IconChristmasCard.SetActive(m_SelectedCard._Card._CardNumber == _ChristamsCardNumber);
			_IconNormalCard.SetActive(m_SelectedCard._Card._CardNumber != _ChristamsCardNumber);
		}
		else
		{
			this.enabled = false;
		}
		_PopUpActiveCard.HideNow();
	}

	private void Update()
	{
		UpdateTimeLeft();
	}

	private void UpdateTimeLeft()
	{
		// With no card, or once the time reaches zero, the popup is hidden and ticking stops until
		// the next Init.
		if (m_SelectedCard != null)
		{
			_TimeLeft.text = FormatTime(m_SelectedCard.TimeLeft);

			if (m_SelectedCard.TimeLeft <= 0f)
			{
				Hide();
				this.enabled = false;
			}
		}
		else
		{
			Hide();
			this.enabled = false;
		}
	}

	/// <summary>
	/// Splits seconds into whole minutes and floored seconds. For example, 125.7 gives 2 minutes,
	/// then 5.7 floored to 5, so the result is "02:05". Zero or negative time returns "--:--".
	/// </summary>
	private string FormatTime(float fSeconds)
	{
		if (fSeconds > 0f)
		{
			int nMinutes = (int)(fSeconds / 60f);
			fSeconds -= (nMinutes * 60);
			return nMinutes.ToString("D2") + ":" + Mathf.FloorToInt(fSeconds).ToString("D2");
		}
		return "--:--";
	}

	public void Show()
	{
		// Show animates the popup, while ShowNow places it at once. Newlines in the localized
		// description become spaces so it stays on one line.
		if (!m_bVisible && (m_SelectedCard != null))
		{
			// Play the sfx
			if ((m_SelectedCard != null) && (m_SelectedCard.IsJustCollected))
			{
				m_SelectedCard.InitJustCollected();
				_SfxJustCollected.Play();
				this.enabled = true;
			}

			_PopUpActiveCard.Show(LocalizationManager.singleton.GetText(m_SelectedCard._Card._ShortDescriptionID).Replace("\n", " "));
			m_bVisible = true;
		}
	}

	public void ShowNow()
	{
		if (!m_bVisible && (m_SelectedCard != null))
		{
			_PopUpActiveCard.ShowNow(LocalizationManager.singleton.GetText(m_SelectedCard._Card._ShortDescriptionID).Replace("\n", " "));
			m_bVisible = true;
		}
	}

	public void Hide()
	{
		if (m_bVisible)
		{
			_PopUpActiveCard.Hide();
			m_bVisible = false;
		}
	}

	[System.Diagnostics.Conditional("DEBUG_CARDS")]
	private void Log(string strMessage)
	{
		Debug.Log(GetType().Name + " -> " + strMessage);
	}
}
