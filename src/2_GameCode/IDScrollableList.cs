using System.Collections.Generic;
using UnityEngine;

// A vertical list of rows that scrolls inside a view of fixed height: the rows are children of _ItemsRoot, which
// moves up as the list scrolls down. Up / Down on the gamepad (held: repeated) move the focus one row, the view
// glides to it; the scrollbar thumb shows where the view is. Input comes only while registered and enabled.
public class IDScrollableList : MonoBehaviour
{
	[Header("Items")]
	public Transform _ItemsRoot;						// moved to scroll (none: this object)
	public IDScrollableItem[] _Items;					// rows set up in the scene, top to bottom
	public float _ViewHeight = 100.0f;					// height of the visible part of the list

	[Header("Scrolling")]
	public float _ScrollDamping = 10.0f;				// how fast the view glides to where it scrolls
	public float _TimeToStartRepeat = 0.4f;			// a held Up / Down starts repeating after this
	public float _TimeBtwRepeat = 0.1f;				// then moves once each this time

	[Header("Scrollbar")]
	public DialogFadeInOut _Scrollbar;
	public Transform _ScrollbarThumb;
	public float _ScrollbarLength = 50.0f;				// thumb's way down from the top to the end of the list

	protected List<IDScrollableItem> m_vItems = new List<IDScrollableItem>();

	private bool m_bInitPerformed;
	private bool m_bScrollingEnabled = true;
	private bool m_bInputsRegistered;
	private int m_nFocusedItem;
	private float m_fScroll;
	private float m_fTargetScroll;
	private Vector3 m_vItemsRootPos;
	private Vector3 m_vThumbPos;

	private GameInput.EVirtualButton m_eHeldButton = GameInput.EVirtualButton.None;
	private float m_fTimerToRepeat;
	private float m_fTimerRepeat;

	// Whether the player may scroll it (the game still can)
	public bool ScrollingEnabled
	{
		get { return m_bScrollingEnabled; }
		set
		{
			m_bScrollingEnabled = value;

			if (!value)
				m_eHeldButton = GameInput.EVirtualButton.None;
		}
	}

	// Fades the scrollbar in or out; it shows only when there is something to scroll
	public bool ScrollbarVisible
	{
		get { return _Scrollbar != null && _Scrollbar.Visible; }
		set
		{
			if (_Scrollbar != null)
				_Scrollbar.Visible = value && MaxScroll > 0.0f;
		}
	}

	// Height of all the rows
	protected float ContentHeight
	{
		get
		{
			int nLast = m_vItems.Count - 1;
			return nLast < 0 ? 0.0f : ItemOffset(nLast) + m_vItems[nLast].Height;
		}
	}

	protected float MaxScroll
	{
		get { return Mathf.Max(0.0f, ContentHeight - _ViewHeight); }
	}

	protected virtual void Awake()
	{
		Init();
	}

	protected virtual void OnDestroy()
	{
		UnregisterInputs();
	}

	protected void Init()
	{
		if (m_bInitPerformed)
			return;

		m_bInitPerformed = true;

		if (_ItemsRoot == null)
			_ItemsRoot = transform;

		m_vItemsRootPos = _ItemsRoot.localPosition;

		if (_ScrollbarThumb != null)
			m_vThumbPos = _ScrollbarThumb.localPosition;

		if (_Items != null)
		{
			for (int i = 0; i < _Items.Length; ++i)
			{
				if (_Items[i] != null)
					m_vItems.Add(_Items[i]);
			}
		}

		ApplyScroll();
	}

	public void RegisterInputs()
	{
		UnregisterInputs();

		GameInput.EventVirtualButtonPressed += EvVirtualButtonPressed;
		GameInput.EventVirtualButtonReleased += EvVirtualButtonReleased;
		m_bInputsRegistered = true;
	}

	public void UnregisterInputs()
	{
		if (m_bInputsRegistered)
		{
			GameInput.EventVirtualButtonPressed -= EvVirtualButtonPressed;
			GameInput.EventVirtualButtonReleased -= EvVirtualButtonReleased;
			m_bInputsRegistered = false;
		}

		m_eHeldButton = GameInput.EVirtualButton.None;
	}

	// Shows the item: the view scrolls to it at once
	public void SetFocusOnItem(int nItemIndex)
	{
		Init();
		SetFocus(nItemIndex, false);
	}

	// Scrolls the view down by fDelta (up when negative); the view glides there
	public void ScrollItemsAnimated(float fDelta)
	{
		Init();
		ScrollTo(m_fTargetScroll + fDelta, true);

		// the focus follows: the last row whose top the view has reached
		m_nFocusedItem = 0;
		while (m_nFocusedItem + 1 < m_vItems.Count && ItemOffset(m_nFocusedItem + 1) <= m_fTargetScroll + 0.001f)
		{
			++m_nFocusedItem;
		}
	}

	public void SetScrollbarVisible(bool bVisible)
	{
		if (_Scrollbar != null)
			_Scrollbar.SetVisible(bVisible && MaxScroll > 0.0f);
	}

	// Focus on a row: here the view brings its top to the top of the view, as far as the list goes
	protected virtual void SetFocus(int nItemIndex, bool bAnimated)
	{
		int nLastTop = m_vItems.Count - 1;
		for (int i = 0; i < m_vItems.Count; ++i)
		{
			if (ItemOffset(i) >= MaxScroll - 0.001f)
			{
				nLastTop = i;
				break;
			}
		}

		m_nFocusedItem = Mathf.Clamp(nItemIndex, 0, Mathf.Max(0, nLastTop));
		ScrollTo(m_vItems.Count > 0 ? ItemOffset(m_nFocusedItem) : 0.0f, bAnimated);
	}

	// Up / Down: the next row up or down
	protected virtual void MoveFocus(int nDirection)
	{
		SetFocus(m_nFocusedItem + nDirection, true);
	}

	// Scroll of the view, kept within the list; at once or gliding there
	protected void ScrollTo(float fScroll, bool bAnimated)
	{
		m_fTargetScroll = Mathf.Clamp(fScroll, 0.0f, MaxScroll);

		if (!bAnimated)
		{
			m_fScroll = m_fTargetScroll;
			ApplyScroll();
		}
	}

	// How far below the first row's top a row's top is
	protected float ItemOffset(int nItemIndex)
	{
		return m_vItems[0].COTransform.localPosition.y - m_vItems[nItemIndex].COTransform.localPosition.y;
	}

	private void ApplyScroll()
	{
		_ItemsRoot.localPosition = m_vItemsRootPos + Vector3.up * m_fScroll;

		if (_ScrollbarThumb != null)
		{
			float fMaxScroll = MaxScroll;
			float fRatio = fMaxScroll > 0.0f ? Mathf.Clamp01(m_fScroll / fMaxScroll) : 0.0f;
			_ScrollbarThumb.localPosition = m_vThumbPos + Vector3.down * (fRatio * _ScrollbarLength);
		}
	}

	protected virtual void Update()
	{
		if (m_eHeldButton != GameInput.EVirtualButton.None)
		{
			if (m_fTimerToRepeat < _TimeToStartRepeat)
			{
				m_fTimerToRepeat += Time.unscaledDeltaTime;
			}
			else
			{
				m_fTimerRepeat += Time.unscaledDeltaTime;
				if (m_fTimerRepeat >= _TimeBtwRepeat)
				{
					m_fTimerRepeat -= _TimeBtwRepeat;
					MoveFocus(m_eHeldButton == GameInput.EVirtualButton.Down ? 1 : -1);
				}
			}
		}

		if (m_fScroll != m_fTargetScroll)
		{
			m_fScroll = Mathf.Lerp(m_fScroll, m_fTargetScroll, Mathf.Clamp01(_ScrollDamping * Time.unscaledDeltaTime));

			if (Mathf.Abs(m_fScroll - m_fTargetScroll) < 0.01f)
				m_fScroll = m_fTargetScroll;

			ApplyScroll();
		}
	}

	private void EvVirtualButtonPressed(GameInput.EVirtualButton eButton, int nPlayerID)
	{
		if (!m_bScrollingEnabled || !isActiveAndEnabled || m_vItems.Count == 0)
			return;

		if (eButton == GameInput.EVirtualButton.Up || eButton == GameInput.EVirtualButton.Down)
		{
			m_eHeldButton = eButton;
			m_fTimerToRepeat = 0.0f;
			m_fTimerRepeat = 0.0f;

			MoveFocus(eButton == GameInput.EVirtualButton.Down ? 1 : -1);
		}
	}

	private void EvVirtualButtonReleased(GameInput.EVirtualButton eButton, int nPlayerID)
	{
		if (eButton == m_eHeldButton)
			m_eHeldButton = GameInput.EVirtualButton.None;
	}
}
