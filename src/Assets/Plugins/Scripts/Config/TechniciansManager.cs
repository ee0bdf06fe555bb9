/*
 * Tracks which technician (a Copilot entry) is active and persists the player's choice through
 * PlayerPrefsWrapper under "SelectedCopilot". At singleton start it restores the saved id,
 * defaulting to 1. SelectTechnician checks the entry's prestige requirement against
 * PrestigeManager. A permanent selection also records the id, so a later temporary one can be
 * undone when the select-stage console dialog starts initializing. Listeners learn of each
 * selection and whether it was allowed through EventTechnicianSelected.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TechniciansManager :TSingleton<TechniciansManager>
{
	/// <summary>
	/// Raised with the requested id and true when that technician was applied, or false when the
	/// prestige check failed.
	/// </summary>
	public static event Action<int, bool> EventTechnicianSelected;

	#region Public variables
	[ArrayPrettyIndexerAttribute(1, "Technician")]
	public Copilot[] _AllCopilots;
	#endregion

	#region Internal variables
	private Copilot m_pSelectedTechnician;
	/// <summary>
	/// Id of the last non-temporary selection; it stays -1 until one happens, so ResetTempCopilot
	/// does nothing before then.
	/// </summary>
	private int m_nStoredTechnicianNumber = -1;
	#endregion

	#region TSingleton

	protected override void Awake()
	{
		base.Awake();
		// Only the surviving singleton instance subscribes, and OnDestroy unsubscribes under the
		// same check.
		if(this == singleton)
		{
			DialogConsoleSelectStage.EventStartInitializing += EvDialogSelectStageConsoleStartInitializing;
		}
	}

	protected override void OnDestroy()
	{
		if(this == singleton)
		{
			DialogConsoleSelectStage.EventStartInitializing -= EvDialogSelectStageConsoleStartInitializing;
		}
		base.OnDestroy();
	}

	protected override void SingletonStart()
	{
		base.SingletonStart();
		SelectTechnician(PlayerPrefsWrapper.GetIntSecure("SelectedCopilot", 1));
	}

	#endregion

	#region Callbacks

	private void EvDialogSelectStageConsoleStartInitializing(DialogConsoleSelectStage coDialog)
	{
		ResetTempCopilot();
	}

	#endregion
	private void ResetTempCopilot()
	{
		// Re-applies the stored permanent choice, replacing any temporary selection made since.
		if(m_nStoredTechnicianNumber > 0)
		{
			SelectTechnician(m_nStoredTechnicianNumber);
		}
	}

	/// <summary>
	/// Linear search by _CopilotNumber rather than array index; returns null when no entry carries
	/// that number.
	/// </summary>
	public Copilot GetTechnician(int nTechnicianId)
	{
		foreach(var technician in _AllCopilots)
		{
			if(technician._CopilotNumber == nTechnicianId)
			{
				return technician;
			}
		}
		return null;
	}

	public bool SelectTechnician(int nTechnicianId, bool temporary = false)
	{
		// Ids are clamped to 1..Length, so for example 0 becomes 1 and 10 with four entries
		// becomes 4; this assumes entry numbers run from 1 to Length.
		nTechnicianId = Mathf.Clamp(nTechnicianId, 1, _AllCopilots.Length);
		
		Copilot newTechnician = GetTechnician(nTechnicianId);
		if(newTechnician != null)
		{
			bool hasEnoughPrestige = newTechnician._PrestigeRequired <= PrestigeManager.singleton.CurrentNumPrestige;
			if (hasEnoughPrestige)
			{
				m_pSelectedTechnician = newTechnician;

				if (!temporary)
				{
					m_nStoredTechnicianNumber = newTechnician._CopilotNumber;
					PlayerPrefsWrapper.SetIntSecure("SelectedCopilot", nTechnicianId);
				}			

				if (EventTechnicianSelected != null)
				{
					EventTechnicianSelected(nTechnicianId, true);
				}

				return true;
			}
			else
			{
				// When prestige is too low, technician 1 becomes the active one, yet a
				// non-temporary call still saves the requested id and reports it with false.
				m_pSelectedTechnician = GetTechnician(1);				

				if (!temporary)
				{
					m_nStoredTechnicianNumber = newTechnician._CopilotNumber;
					PlayerPrefsWrapper.SetIntSecure("SelectedCopilot", nTechnicianId);
				}

				if (EventTechnicianSelected != null)
				{
					EventTechnicianSelected(nTechnicianId, false);
				}
				return false;
			}
		}
		
		return false;
	}
	
	public bool IsInitialized
	{
		get {
			return m_pSelectedTechnician != null;
		}
	}
	
	public bool IsTechnicianSelected
	{
		get {
			// Technician number 1 does not count as a selection, so this is true only for numbers
			// above 1.
			return IsInitialized && SelectedTechnician._CopilotNumber > 1;
		}
	}
	
	public string SelectedTechnicianDescription
	{
		get {
			// These accessors dereference the current technician directly, so they need
			// SingletonStart or a successful lookup to have run first.
			return m_pSelectedTechnician.Description;
		}
	}
	
	
	public string SelectedTechnicianName
	{
		get {
			return m_pSelectedTechnician.Name;
		}
	}
	
	
	public string SelectedTechnicianBrokenName
	{
		get {
			return m_pSelectedTechnician.BrokenName;
		}
	}

	public int NumUnlockedTechnicians
	{
		get {
			int count = 0;
			// Starts at index 1, so the first array entry is never counted; the same applies to
			// AnyTechnicianUnlocked.
			for(int i = 1; i < _AllCopilots.Length; i++)
			{
				if(_AllCopilots[i]._PrestigeRequired <= PrestigeManager.singleton.CurrentNumPrestige)
				{
					count++;
				}
			}
			return count;
		}
	}

	public bool AnyTechnicianUnlocked
	{
		get {
			for(int i = 1; i < _AllCopilots.Length; i++)
			{
				if(_AllCopilots[i]._PrestigeRequired <= PrestigeManager.singleton.CurrentNumPrestige)
				{
					return true;
				}
			}
			return false;
		}
	}
	
	public Copilot SelectedTechnician
	{
		get {
			return m_pSelectedTechnician;
		}
	}

	public int[] GetAllUnlockedTechnicians()
	{
		List<int> unlockedTechnicians = new List<int>();
		// Collects only the leading run of unlocked entries: the loop stops at the first locked
		// one, so unlocked entries after it are left out.
		for(int i = 0; i < _AllCopilots.Length; i++)
		{
			if(_AllCopilots[i].IsUnlocked)
			{
				unlockedTechnicians.Add(_AllCopilots[i]._CopilotNumber);
			}
			else
			{
				break;
			}
		}
		return unlockedTechnicians.ToArray();
	}
}
