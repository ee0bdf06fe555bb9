/*
 * Shows one technician as locked or unlocked in the unlock dialog. Each time the dialog is shown,
 * the state comes from the previous prestige total. A technician that is still locked then follows
 * the dialog's counting animation until the count reaches the required prestige. At that point it
 * switches to the just-unlocked object, saves its copilot number and raises
 * EventTechnicianUnlocked.
 */
using UnityEngine;

public class UnlockTechnicianController : MonoBehaviour
{
	public int	_TechnicianID;

	[Header("States")]
	public GameObject	_StateUnlocked;
	public GameObject	_StateLocked;
	public GameObject	_JustUnlocked;

	public bool	Unlocked
	{
		get { return m_bUnlocked; }
		private set
		{
			m_bUnlocked = value;
			_StateUnlocked.SetActive(m_bUnlocked);
			_StateLocked.SetActive(!m_bUnlocked);
		}
	}

	public int PointsToUnlock
	{
		get { return m_pTechnician._PrestigeRequired; }
	}

	public Copilot Technician
	{
		// Looked up once by _TechnicianID and then cached.
		get
		{
			if (m_pTechnician == null)
			{
				m_pTechnician = TechniciansManager.singleton.GetTechnician(_TechnicianID);
			}
			return m_pTechnician;
		}
	}

	private bool		m_bUnlocked;
	private Copilot		m_pTechnician;

	public static event System.Action<UnlockTechnicianController> EventTechnicianUnlocked;
	
	void Awake()
	{
		DialogConsoleUnlockTechnician.EventShowed += EvDialogUnlockTechnicianShowed;
	}

	void OnDestroy()
	{
		DialogConsoleUnlockTechnician.EventAnimationUpdated -= EvNumPrestigeUpdated;
		DialogConsoleUnlockTechnician.EventShowed -= EvDialogUnlockTechnicianShowed;
	}

	private void		EvDialogUnlockTechnicianShowed(DialogConsoleUnlockTechnician pDialog)
	{
		Unlocked = PrestigeManager.singleton.PrevNumPrestige >= Technician._PrestigeRequired;
		
		_JustUnlocked.SetActive(false);
		
		// Removed first so repeated dialog shows never subscribe twice; only a locked technician
		// listens.
		DialogConsoleUnlockTechnician.EventAnimationUpdated -= EvNumPrestigeUpdated;
		
		if (! Unlocked)
			DialogConsoleUnlockTechnician.EventAnimationUpdated += EvNumPrestigeUpdated;
	}
	
	private void		EvNumPrestigeUpdated(int nCurrentNumPrestige)
	{
		// With 50 required, counts of 48 and 49 do nothing and 50 unlocks. The handler then
		// unsubscribes, so it fires only once.
		if (nCurrentNumPrestige >= Technician._PrestigeRequired)
		{
			// Sets the field directly instead of Unlocked, so the unlocked object stays hidden and
			// the just-unlocked one shows instead.
			m_bUnlocked = true;
			_StateLocked.SetActive(false);
			_JustUnlocked.SetActive(true);
			
			DialogConsoleUnlockTechnician.EventAnimationUpdated -= EvNumPrestigeUpdated;

			PlayerPrefsWrapper.SetInt("NewCopilotUnlocked", Technician._CopilotNumber);

			if (EventTechnicianUnlocked != null)
				EventTechnicianUnlocked(this);
		}
	}
}
