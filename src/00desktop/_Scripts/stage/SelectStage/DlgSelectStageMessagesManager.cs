/*
 * Queues select-stage popups (stage unlocked, nightmare unlocked) so that they appear one at a
 * time. The active-card popup is shown only after the queue has drained. The head of m_vMessages
 * is always the popup currently showing. Its end-of-hide event removes it and shows the next one,
 * and an empty queue raises the static EventAllMessagesShowed. EvAllMessagesShowed hooks that
 * event only until its first call, and then shows the active card. Hiding the dialog cuts the
 * queue short at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class DlgSelectStageMessagesManager : MonoBehaviour 
{
	public DlgMessagePopupCenterFadeInOut _PopUpNightmareUnlocked;
	public DlgSelectStageMsgStageUnlocked _PopUpStageUnlocked;
	public DlgSelectStageActiveCard _ActiveCard;
	public float _DelayToShowWelcomeGift = 0.5f;

	private bool m_bStageUnlocked;
	protected List<MessageData> m_vMessages = new List<MessageData>();

	/// <summary>
	/// Wraps one popup and its text, and forwards its show and hide completion. The hide handler is
	/// attached only after showing ends, so a hide that happens before the show finishes is not
	/// forwarded. Each subscription is removed before it is added so that handlers never stack.
	/// </summary>
	protected class MessageData
	{
		protected DlgMessagePopup m_pMessagePopUp;
		protected string m_strMessage;

		public event System.Action EventEndShowingMsg;
		public event System.Action EventEndHidingMsg;

		public MessageData(DlgMessagePopup pMessagePopUp, string strMessage)
		{
			m_pMessagePopUp = pMessagePopUp;
			m_strMessage = strMessage;
		}

		public void Show()
		{
			if (m_pMessagePopUp != null)
			{
				m_pMessagePopUp.EventEndShowingMsg -= EvEndShowing;
				m_pMessagePopUp.EventEndShowingMsg += EvEndShowing;
				// An empty text uses the popup's own content, as the nightmare message does.
				if (string.IsNullOrEmpty(m_strMessage))
					m_pMessagePopUp.Show();
				else
					m_pMessagePopUp.Show(m_strMessage);
			}
		}

		public void HideNow()
		{
			if (m_pMessagePopUp != null)
			{
				m_pMessagePopUp.EventEndShowingMsg -= EvEndShowing;
				m_pMessagePopUp.EventEndHidingMsg -= EvEndHiding;
				m_pMessagePopUp.HideNow();
			}
		}

		private void EvEndShowing()
		{
			m_pMessagePopUp.EventEndShowingMsg -= EvEndShowing;
			m_pMessagePopUp.EventEndHidingMsg -= EvEndHiding;		// Just in case :)
			m_pMessagePopUp.EventEndHidingMsg += EvEndHiding;

			if (EventEndShowingMsg != null)
				EventEndShowingMsg();
		}

		private void EvEndHiding()
		{
			m_pMessagePopUp.EventEndHidingMsg -= EvEndHiding;
			if (EventEndHidingMsg != null)
				EventEndHidingMsg();
		}
	}

	public static event System.Action EventAllMessagesShowed;

	private void Awake()
	{
		DialogConsoleSelectStage.EventIntroCompleted +=			EvIntroCompleted;
		DialogConsoleSelectStage.EventIntroStageJustUnlocked += EvIntroStageUnlocked;
		DialogConsoleSelectStage.EventIntroPromptStageUnlocked +=EvIntroPromptStageUnlocked;
		DialogConsoleSelectStage.EventEndInitializing +=		EvDialogEndInitialized;
		DialogConsoleSelectStage.EventNightmareUnlocked +=		EvHightmareUnlocked;
		DialogConsoleSelectStage.EventDialogHided += DialogConsoleSelectStage_EventDialogHided;
	}

	private void OnDestroy()
	{
		DialogConsoleSelectStage.EventIntroCompleted -= EvIntroCompleted;
		DialogConsoleSelectStage.EventIntroStageJustUnlocked -= EvIntroStageUnlocked;
		DialogConsoleSelectStage.EventIntroPromptStageUnlocked -= EvIntroPromptStageUnlocked;
		DialogConsoleSelectStage.EventEndInitializing -= EvDialogEndInitialized;
		DialogConsoleSelectStage.EventNightmareUnlocked -= EvHightmareUnlocked;
		DialogConsoleSelectStage.EventDialogHided -= DialogConsoleSelectStage_EventDialogHided;
		EventAllMessagesShowed -= EvAllMessagesShowed;
	}
	void DialogConsoleSelectStage_EventDialogHided (DialogConsoleSelectStage obj)
	{
		// HideNow also detaches the popup handlers, so no end-of-hide callback advances the
		// cleared queue.
		if (m_vMessages.Count > 0)
		{
			for (int i = 0; i < m_vMessages.Count; i++)
				m_vMessages[i].HideNow();
			m_vMessages.Clear();
		}
	}

	private void EvDialogEndInitialized(DialogConsoleSelectStage pDialog)
	{
		// The card is placed at once only when nothing else will appear first: no stage unlock, no
		// nightmare message, and no freshly collected card, which needs the animated Show with its
		// sound.
		if (!pDialog.IsStageJustUnlocked() && !pDialog.IsStageUnlockedButNotPressed && _ActiveCard.IsActive && !_ActiveCard.IsJustUnlocked && !DialogConsoleSelectStage.ShowNightmareUnlocked)
			_ActiveCard.ShowNow();
	}

	private void EvIntroStageUnlocked(NormalStageData pStageData)
	{
		// Normal stages show their 1-based index as two digits, so index 4 gives "05". A bonus
		// stage shows its own number instead.
		if (string.IsNullOrEmpty(pStageData._BonusStageNumber))
			ShowMessage(_PopUpStageUnlocked, (pStageData.SelectedStageIndex + 1).ToString("D2"));
		else
			ShowMessage(_PopUpStageUnlocked, pStageData._BonusStageNumber);
	}

	private void EvIntroPromptStageUnlocked(NormalStageData pStageData)
	{
		if (string.IsNullOrEmpty(pStageData._BonusStageNumber))
			ShowMessage(_PopUpStageUnlocked, (pStageData.SelectedStageIndex+1).ToString("D2"));
		else
			ShowMessage(_PopUpStageUnlocked, pStageData._BonusStageNumber);

		// Subscribed here without an active-card check, and EvAllMessagesShowed checks IsActive
		// itself.
		EventAllMessagesShowed -= EvAllMessagesShowed;
		EventAllMessagesShowed += EvAllMessagesShowed;
	}

	private void EvIntroCompleted()
	{
		// We showed all the messages, so we have to show the card message
		if (_ActiveCard.IsActive)
		{
			// With nothing queued the card shows now. Otherwise it waits for the queue to drain.
			if (m_vMessages.Count == 0)
				_ActiveCard.Show();
			else
			{
				EventAllMessagesShowed -= EvAllMessagesShowed;
				EventAllMessagesShowed += EvAllMessagesShowed;
			}
		}
	}

	private void ShowMessage(DlgMessagePopup pMessage, string strMessage)
	{
		m_vMessages.Add(new MessageData(pMessage, strMessage));

		// Later messages only join the queue, and EvStageMsgEndHiding starts them in turn.
		if (m_vMessages.Count == 1)		// That means that it is the first one and we have to show it
		{
			m_vMessages[0].EventEndHidingMsg -= EvStageMsgEndHiding;
			m_vMessages[0].EventEndHidingMsg += EvStageMsgEndHiding;
			m_vMessages[0].Show();
		}
	}

	private void EvStageMsgEndHiding()
	{
		if (m_vMessages.Count > 0)
		{
			m_vMessages[0].EventEndHidingMsg -= EvStageMsgEndHiding;
			m_vMessages.RemoveAt(0);
		}

		if (m_vMessages.Count > 0)			// There are more messages
		{		
			m_vMessages[0].EventEndHidingMsg -= EvStageMsgEndHiding;
			m_vMessages[0].EventEndHidingMsg += EvStageMsgEndHiding;
			m_vMessages[0].Show();
		}
		else									// There are not more messages to show
		{
			// Indide the message will select the EvAllMessagesShowed if it exist so we have to check null here!!
			if (EventAllMessagesShowed != null)
				EventAllMessagesShowed();
		}
	}

	private void EvAllMessagesShowed()
	{
		// Detaching first makes this a one-shot, so the card is shown once per drained queue.
		EventAllMessagesShowed -= EvAllMessagesShowed;
		if (_ActiveCard.IsActive)
			_ActiveCard.Show();
	}

	private void EvHightmareUnlocked()
	{
		ShowMessage(_PopUpNightmareUnlocked, string.Empty);
	}
}
