using System;
using UnityEngine;

// The bindings of one control type in DialogConsoleControls. While it has the gamepad, Up/Down select an entry
// (EventOptionSelected tells the entries which one) and Select presses it (rebind, toggle ...).
public class PanelControlsBinding : TDialogComponent
{
	public ButtonConsoleControlType.EControlType _ControlType;

	[ArrayPrettyIndexer(1, "Entry")]
	public ControlsActionBindingEntry[] _Entries;

	public static event Action<ControlsActionBindingEntry> EventOptionSelected;

	private int m_nSelectedEntry = -1;
	private bool m_bBindingKey = false;		// an entry waits for a key: the panel takes no input

	protected override void Awake()
	{
		base.Awake();

		ControlsActionBindingEntry.EventStartBindingKey += EvStartBindingKey;
		ControlsActionBindingEntry.EventEndBindingKey += EvEndBindingKey;
	}

	private void OnDestroy()
	{
		ControlsActionBindingEntry.EventStartBindingKey -= EvStartBindingKey;
		ControlsActionBindingEntry.EventEndBindingKey -= EvEndBindingKey;
	}

	// the entries take this control type, none selected
	public void Init()
	{
		m_nSelectedEntry = -1;
		m_bBindingKey = false;

		for (int i = 0; i < _Entries.Length; i++)
		{
			if (_Entries[i] != null)
			{
				_Entries[i].Init(_ControlType);
			}
		}
	}

	// the panel got the gamepad
	public void SelectFirstEntry()
	{
		SelectEntry(GetNextEntry(-1, 1));
	}

	public override void EvVirtualButtonPressed(GameInput.EVirtualButton eButton, int playerId, Action<TDialogComponent, int, Camera> performAction)
	{
		if (m_bBindingKey)
		{
			return;
		}

		switch (eButton)
		{
		case GameInput.EVirtualButton.Up:
			SelectEntry(GetNextEntry(m_nSelectedEntry, -1));
			break;

		case GameInput.EVirtualButton.Down:
			SelectEntry(GetNextEntry(m_nSelectedEntry, 1));
			break;

		case GameInput.EVirtualButton.Select:
			if (m_nSelectedEntry >= 0)
			{
				_Entries[m_nSelectedEntry].EvButtonControlsPressed(_ControlType);
			}
			break;
		}
	}

	private void SelectEntry(int nEntry)
	{
		if (nEntry < 0 || nEntry == m_nSelectedEntry)
		{
			return;
		}

		m_nSelectedEntry = nEntry;

		if (EventOptionSelected != null)
		{
			EventOptionSelected(_Entries[nEntry]);
		}
	}

	// the next shown entry from nFrom in the direction nStep, the current one at the end of the list
	private int GetNextEntry(int nFrom, int nStep)
	{
		for (int i = nFrom + nStep; i >= 0 && i < _Entries.Length; i += nStep)
		{
			if (_Entries[i] != null && _Entries[i].gameObject.activeInHierarchy)
			{
				return i;
			}
		}
		return nFrom;
	}

	private void EvStartBindingKey(ControlsActionBindingEntry pEntry)
	{
		m_bBindingKey = true;
	}

	private void EvEndBindingKey(ControlsActionBindingEntry pEntry)
	{
		m_bBindingKey = false;
	}
}
