using System;
using UnityEngine;

// An IDScrollableList of rows added at run time, one under the other, with a selected row: Up / Down move the
// selection, the view keeps it in the middle as far as the list goes, the selected row shows its focus.
public class IDScrollableListVerticalSlots : IDScrollableList
{
	[Header("Slots")]
	public Vector3 _FirstSlotPosition = Vector3.zero;	// where the first row sits under _ItemsRoot
	public DialogFadeInOut _Fader;						// fades the list in and out (none: it is switched on and off)

	private int m_nSelectedSlot;

	// The selected row changed (its index)
	public event Action<int> EventItemSelected;

	public int SelectedSlot
	{
		get { return m_nSelectedSlot; }
	}

	public int NumItems
	{
		get { return m_vItems.Count; }
	}

	// Fades the list and its scrollbar in or out
	public bool Visible
	{
		get { return _Fader != null ? _Fader.Visible : gameObject.activeSelf; }
		set
		{
			if (_Fader != null)
				_Fader.Visible = value;
			else
				gameObject.SetActive(value);

			ScrollbarVisible = value;
		}
	}

	// Shows or hides the list and its scrollbar at once
	public void SetVisible(bool bVisible)
	{
		if (_Fader != null)
			_Fader.SetVisible(bVisible);
		else
			gameObject.SetActive(bVisible);

		SetScrollbarVisible(bVisible);
	}

	public IDScrollableItem GetItem(int nIndex)
	{
		return nIndex >= 0 && nIndex < m_vItems.Count ? m_vItems[nIndex] : null;
	}

	// Empties the list (the rows are not destroyed) and scrolls back to the top
	public void Clear()
	{
		Init();

		for (int i = 0; i < m_vItems.Count; ++i)
		{
			if (m_vItems[i] != null)
				m_vItems[i].Focused = false;
		}

		m_vItems.Clear();
		m_nSelectedSlot = 0;
		ScrollTo(0.0f, false);
	}

	// Adds rows at the end of the list, each in the slot under the last one
	public void AddRange(IDScrollableItem[] tItems)
	{
		Init();

		for (int i = 0; i < tItems.Length; ++i)
		{
			if (tItems[i] == null || m_vItems.Contains(tItems[i]))
				continue;

			Vector3 vPos = _FirstSlotPosition;
			if (m_vItems.Count > 0)
			{
				IDScrollableItem pLast = m_vItems[m_vItems.Count - 1];
				vPos = pLast.COTransform.localPosition + Vector3.down * pLast.Height;
			}

			tItems[i].COTransform.SetParent(_ItemsRoot, false);
			tItems[i].COTransform.localPosition = vPos;
			tItems[i].Focused = false;

			m_vItems.Add(tItems[i]);
		}

		ScrollTo(0.0f, false);
	}

	// Selects the row; the view centres it as far as the list goes
	protected override void SetFocus(int nItemIndex, bool bAnimated)
	{
		if (m_vItems.Count == 0)
		{
			m_nSelectedSlot = 0;
			ScrollTo(0.0f, bAnimated);
			return;
		}

		if (m_nSelectedSlot < m_vItems.Count)
			m_vItems[m_nSelectedSlot].Focused = false;

		m_nSelectedSlot = Mathf.Clamp(nItemIndex, 0, m_vItems.Count - 1);
		m_vItems[m_nSelectedSlot].Focused = true;

		ScrollTo(ItemOffset(m_nSelectedSlot) + (m_vItems[m_nSelectedSlot].Height - _ViewHeight) * 0.5f, bAnimated);

		if (EventItemSelected != null)
			EventItemSelected(m_nSelectedSlot);
	}

	protected override void MoveFocus(int nDirection)
	{
		int nSlot = Mathf.Clamp(m_nSelectedSlot + nDirection, 0, m_vItems.Count - 1);
		if (nSlot != m_nSelectedSlot)
			SetFocus(nSlot, true);
	}
}
