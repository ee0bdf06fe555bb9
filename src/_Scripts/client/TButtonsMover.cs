/*
 * Runs a horizontal carousel of menu buttons parented under this object. One button is selected at
 * a time; it slides to the root's local origin, and its neighbours are laid out edge to edge
 * around it according to their current widths. Gamepad virtual buttons and axes, pointer drags
 * (EvBtnDown/EvBtn/EvBtnUp) and the EvSiriTouch* handlers all feed the same state. Horizontal drag
 * builds up in m_vDeltaPos, and each time it crosses m_fDeltaInputToMoveToNext the selection steps
 * with MoveToNextButton or MoveToPrevButton. While the component is enabled, Update damps fling
 * speed, animates the slide through m_fTimer and AlignToSelected, and auto-repeats held
 * left/right. Buttons must be registered after Init and a start chosen with SetFocus, because
 * Update, stepping and the touch handlers do nothing until a button is selected.
 */
using System.Collections.Generic;
using UnityEngine;


public class TButtonsMover : TDialogComponent
{
	/// <summary>
	/// Wraps one button transform and its MovingMenuButton, so the mover can read and set position,
	/// width, selection and drag feedback through one handle.
	/// </summary>
	public class ButtonData
	{
		public Transform _Root;
		public MovingMenuButton _Component;

		public ButtonData(Transform coButton)
		{
			_Root = coButton;
			// Apart from the position properties and Name, every member goes through _Component,
			// so the transform is expected to carry a MovingMenuButton.
			_Component = _Root.GetComponent< MovingMenuButton >();
		}

		public Vector3 LocalPosition
		{
			get { return _Root.localPosition; }
			set { _Root.localPosition = value; }
		}

		public Vector3 GlobalPosition
		{
			get { return _Root.position; }
			set { _Root.position = value; }
		}

		public string Name { get { return _Root.name; } }
		public bool Selected { set { _Component.IsSelected = value; } }

		public bool Enabled
		{
			get { return _Component.Enabled; }
			set { _Component.Enabled = value; }
		}

		/// <summary>
		/// Width follows visibility: fully expanded (1) when shown, collapsed to 0 when hidden.
		/// </summary>
		public void SetVisible(bool bVisible)
		{
			_Component.SetVisible(bVisible);
			_Component.SetWidth(bVisible ? 1 : 0);
		}

		/// <summary>
		/// The clamp matters to AlignToSelected, which subtracts deltas that can leave the range.
		/// For example, 0.2 - 0.5 is stored as 0 rather than -0.2.
		/// </summary>
		public void SetWidth(float fPercent)
		{
			fPercent = Mathf.Clamp01(fPercent);
			_Component.SetWidth(fPercent);
		}

		/// <summary>
		/// GetWidth is the absolute width that AlignToSelected uses to space neighbouring centres.
		/// GetWidthPercent is the 0..1 fraction used for animation timing and width deltas.
		/// </summary>
		public float GetWidth()
		{
			return _Component.GetWidth();
		}

		public float GetWidthPercent()
		{
			return Mathf.Clamp01(_Component.GetWidthPercent());
		}

		/// <summary>
		/// A button without a _Focus reads as zero offset and ignores writes, so drag feedback
		/// silently does nothing for it.
		/// </summary>
		public Vector3 FocusDeltaPos
		{
			get { return _Component._Focus != null ? _Component._Focus.DeltaPos : Vector3.zero; }
			set
			{
				if ( _Component._Focus != null ) _Component._Focus.DeltaPos = value;
			}
		}

		/// <summary>
		/// Marks the drag state on the button's focus. It is set on touch down and cleared when a
		/// step happens, when a slide finishes in Update, or when a release leaves no fling speed.
		/// </summary>
		public bool IsDragging { set { if ( _Component._Focus != null ) _Component._Focus.IsDragging = value; } }
	}

	/// <summary>
	/// Also scales how far from its resting spot a newly selected button starts its slide, in
	/// MoveToNextButton and MoveToPrevButton.
	/// </summary>
	public float _ButtonWidth = 10;													// side of the button in box coords
	public float _MoveTime = 0.5f;										// Time to move to next button
	public AnimationCurve _AnimMoveButton;
	/// <summary>
	/// Interval between auto-repeat steps once left or right has been held longer than
	/// _TimeToStartSpeedUp. The static field is shared by every instance.
	/// </summary>
	public float _TimeBtwSpeedUp = 0.25f;
	public static float _TimeToStartSpeedUp = 0.4f;

	[Header("AppleTV Settings")]
	public float _FocusMaxDeltaX = 10;									// Moving delta of the focus on the scroll screen
	public float _FocusDampingSpeed = 5;								// How fast will be loosing speed after the scroll down
	/// <summary>
	/// Multiplied by the axis x value to give m_fCurrentSpeed, which Update then adds to
	/// m_vDeltaPos each frame.
	/// </summary>
	public float _GamePadScrollSpeed = 100;								// Moving speed of the focus if game pad button is pressed
	public AudioClip _SfxSwitchItem;

	[Header("AppleTV Zombirds Settings")]
	public float _MinDistForLongSwipe = 800;							// Min distance to know if gester was long
	/// <summary>
	/// Swipe speeds are measured in screen widths per second: drag distance divided by Screen.width
	/// and by the seconds since touch down.
	/// </summary>
	public float _MinSpeedForLognSwipe = 0.9f;							// Min speed on touch up to move to next or prev item for long swipe
	public float _MinSpeedForShortSwipe = 0.2f;							// Min speed on touch up to move to next or prev item for short swipe
	/// <summary>
	/// Awake divides the screen width by this to get the drag needed for one step. For example,
	/// 1920 / 3 = 640 pixels per step.
	/// </summary>
	public int _NumElOnFullSwipePressed = 3;							// Number of elements moved while full swipe pressed
	public float _MaxLongSwipeSpeed = 10;								// Max speed for long swipe
	public float _MaxShortSwipeSpeed = 10;								// Max speed for short swipe
	public int _NumFramesToClearDistance = 3;							// Count of frames if speed <5 than cear during counted move
	/// <summary>
	/// A per-frame horizontal move at or below this counts as standing still. A move in the
	/// opposite direction that is larger than this resets the swipe distance.
	/// </summary>
	public float _DistForStop = 10;

	private GameInput.EVirtualButton m_eLastGamePadPressed;
	private bool m_bBlockMovingHorizontal;
	private int m_nNumFramesToZero;
	private int m_nSelectedButtonOnDown;
	/// <summary>
	/// m_fTimerToSpeedUp counts up to _TimeToStartSpeedUp while a direction is held, and
	/// m_fTimerSpeedUp then counts the intervals between repeats.
	/// </summary>
	private float m_fTimerToSpeedUp;
	private float m_fTimerSpeedUp;
	/// <summary>
	/// Progress of the current slide, from 0 to _MoveTime. A value equal to _MoveTime means the
	/// selected button is at rest.
	/// </summary>
	private float m_fTimer;
	private float m_fDeltaInputToMoveToNext;
	/// <summary>
	/// Fling or axis speed, added to m_vDeltaPos each Update frame and damped toward zero.
	/// </summary>
	private float m_fCurrentSpeed;
	private float m_fMaxSpeed;
	/// <summary>
	/// Horizontal distance of the current stroke. It is reset on reversals and pauses, so the
	/// release speed reflects only the latest continuous movement.
	/// </summary>
	private float m_fTotalDeltaSwipe;
	private float m_fTimePressed;
	/// <summary>
	/// Local position the selected button slides from toward Vector3.zero.
	/// </summary>
	private Vector3 m_vStartPos;
	private ButtonData m_SelectedButton;
	private ButtonData m_PrevSelectedButton;

	private bool m_bEnabled = true;

	/// <summary>
	/// -1 means no axis gesture is in progress. Otherwise it holds the index that was selected when
	/// the gesture began.
	/// </summary>
	private int m_nPrevSelectedButtonIndex = -1;
	private int m_nSelectedButtonIndex = -1;
	private int m_nDestButtonIndex = -1;

	private Transform _Root;
	/// <summary>
	/// Copy of the inspector _MoveTime taken in Awake. Each touch or pointer down restores
	/// _MoveTime from it.
	/// </summary>
	private float m_fInitMoveTime = 0.3f;

	private Vector3 m_vLastMousePos = Vector3.zero;
	/// <summary>
	/// Horizontal drag accumulated but not yet turned into a step. It also drives the focus offset
	/// shown on the selected button.
	/// </summary>
	private Vector3 m_vDeltaPos = Vector3.zero;

	private AudioSource m_COAudioSource;


	private List< ButtonData > m_vButtons = new List< ButtonData >();

	public override bool Visible
	{
		set { base.Visible = value; }
		get { return base.Visible; }
	}

	public ButtonData SelectedButton
	{
		get { return m_SelectedButton; }
	}

	public override bool Enabled
	{
		get { return m_bEnabled; }
		set { m_bEnabled = value; }
	}

	/// <summary>
	/// Full screen width in pixels. It is the basis for both the step distance and the swipe speed.
	/// </summary>
	private float TouchWidth
	{
		get { return Screen.width; }
	}

	/// <summary>
	/// When the selection changes, EventComponentUnselected fires for the old transform before
	/// EventComponentSelected fires for the new one.
	/// </summary>
	public event System.Action< Transform > EventComponentUnselected;
	public event System.Action< Transform > EventComponentSelected;
	public event System.Action EventEndShowing;

	protected override void Awake()
	{
		base.Awake();
		m_fInitMoveTime = _MoveTime;
		// Update stays off until input or a step turns it on. m_fDeltaInputToMoveToNext is
		// computed once here, so a later change of screen width does not change it.
		enabled = false;
		_Root = transform;
		m_COAudioSource = GetComponent< AudioSource >();
		m_fDeltaInputToMoveToNext = TouchWidth / _NumElOnFullSwipePressed;
	}

	void OnDestroy()
	{
	}

	/// <summary>
	/// Clears the touch id, fling speed and held direction, so re-enabling does not resume an old
	/// fling or auto-repeat.
	/// </summary>
	void OnDisable()
	{
		m_nTouchID = -1;
		m_fCurrentSpeed = 0;
		m_eLastGamePadPressed = GameInput.EVirtualButton.None;
	}

	/// <summary>
	/// Axes are always forwarded to the selected button. A vertical deflection above 0.1 is left to
	/// that button, and horizontal scrolling is skipped for that update.
	/// </summary>
	public override void EvAxesUpdated(Vector2 axes, bool moved, int PlayerId)
	{
		if ( m_SelectedButton != null )
		{
			m_SelectedButton._Component.EvAxesUpdated(axes, moved, PlayerId);
			if ( Mathf.Abs(axes.y) > 0.1f ) return;
		}

		// Remembers the index at the start of an axis gesture, so the end of the gesture can tell
		// whether any step happened.
		if ( m_nPrevSelectedButtonIndex < 0 ) m_nPrevSelectedButtonIndex = m_nSelectedButtonIndex;

		// For example, axes.x = 0.5 with a speed of 100 adds 50 to m_vDeltaPos per frame before
		// damping.
		m_fCurrentSpeed = axes.x * _GamePadScrollSpeed;
		// When the gesture ends without having stepped, one step is made in the direction of
		// axes.x; a value of 0 counts as previous. The marker is then cleared for the next
		// gesture.
		if ( moved == false )
		{
			if ( m_nPrevSelectedButtonIndex == m_nSelectedButtonIndex )
			{
				if ( axes.x > 0 ) MoveToNextButton();
				else MoveToPrevButton();
			}

			m_nPrevSelectedButtonIndex = -1;
		}

		enabled = true;
	}

	// Update is called once per frame
	void Update()
	{
		if ( m_SelectedButton == null ) return;

		// MoveTowards removes _FocusDampingSpeed per second. For example, a speed of 10 damped at
		// 5 stops after 2 seconds. Because the speed is added once per frame, the distance covered
		// depends on frame rate.
		if ( m_fCurrentSpeed != 0 )
		{
			m_fCurrentSpeed = Mathf.MoveTowards(m_fCurrentSpeed, 0, _FocusDampingSpeed * Time.unscaledDeltaTime);
			UpdateFocusMoving();
		}

		// Slide animation: the curve value drives both the position lerp and the width passed to
		// AlignToSelected. On the last frame the button snaps to zero and full width, so the rest
		// state does not depend on the curve's end value.
		if ( m_fTimer < _MoveTime )
		{
			m_fTimer += Time.unscaledDeltaTime;
			if ( m_fTimer >= _MoveTime )
			{
				m_fTimer = _MoveTime;
				m_SelectedButton.LocalPosition = Vector3.zero;
				AlignToSelected(1);
			}
			else
			{
				float fAnim = _AnimMoveButton.Evaluate(m_fTimer / _MoveTime);
				m_SelectedButton.LocalPosition = Vector3.Lerp(m_vStartPos, Vector3.zero, fAnim);
				AlignToSelected(fAnim);
			}
		}
		else
		{
			m_SelectedButton.IsDragging = false;
		}

		// Auto-repeat: after holding for _TimeToStartSpeedUp (0.4 s), a step happens every
		// _TimeBtwSpeedUp (0.25 s). Subtracting the interval instead of zeroing keeps the leftover
		// time, so the rate stays even. Only Left and Right are ever stored here, so any value
		// other than Left means next.
		if ( m_eLastGamePadPressed != GameInput.EVirtualButton.None )
		{
			if ( m_fTimerToSpeedUp < _TimeToStartSpeedUp )
			{
				m_fTimerToSpeedUp += Time.unscaledDeltaTime;
			}
			else
			{
				m_fTimerSpeedUp += Time.unscaledDeltaTime;
				if ( m_fTimerSpeedUp >= _TimeBtwSpeedUp )
				{
					m_fTimerSpeedUp -= _TimeBtwSpeedUp;

					if ( m_eLastGamePadPressed == GameInput.EVirtualButton.Left ) MoveToPrevButton();
					else MoveToNextButton();
				}
			}
		}
	}

	/// <summary>
	/// Does nothing at the last index or when nothing is selected. The start position and timer are
	/// read from the neighbour before Select changes the index. A partly expanded neighbour gets a
	/// shorter slide: a width percent of 0.4 with _MoveTime 0.5 starts the timer at 0.2, leaving
	/// 0.3 s.
	/// </summary>
	public virtual void MoveToNextButton()
	{
		if ( m_SelectedButton != null && m_nSelectedButtonIndex < m_vButtons.Count - 1 )
		{
			m_vStartPos = m_vButtons[m_nSelectedButtonIndex + 1].LocalPosition + new Vector3(_ButtonWidth * m_vButtons[m_nSelectedButtonIndex + 1].GetWidthPercent(), 0, 0);
			m_fTimer = _MoveTime * m_vButtons[m_nSelectedButtonIndex + 1].GetWidthPercent();
			Select(m_vButtons[m_nSelectedButtonIndex + 1].Name);
			PlayAudio(_SfxSwitchItem);
			enabled = true;
		}
	}

	/// <summary>
	/// Mirror of MoveToNextButton. It does nothing at index 0, and the previous button starts its
	/// slide to the left of its current spot.
	/// </summary>
	public virtual void MoveToPrevButton()
	{
		if ( m_SelectedButton != null && m_nSelectedButtonIndex > 0 )
		{
			m_fTimer = _MoveTime * m_vButtons[m_nSelectedButtonIndex - 1].GetWidthPercent();
			m_vStartPos = m_vButtons[m_nSelectedButtonIndex - 1].LocalPosition - new Vector3(_ButtonWidth * m_vButtons[m_nSelectedButtonIndex - 1].GetWidthPercent(), 0, 0);
			Select(m_vButtons[m_nSelectedButtonIndex - 1].Name);
			PlayAudio(_SfxSwitchItem);
			enabled = true;
		}
	}


	void PlayAudio(AudioClip clip)
	{
		// Plays only when both the AudioSource and the clip exist. The clip replaces whatever the
		// source was playing.
		if ( m_COAudioSource && clip )
		{
			m_COAudioSource.clip = clip;
			m_COAudioSource.Play();
		}
	}

	/// Init buttons in internal array
	public virtual void Init()
	{
		// Empties the list and forgets the selection, but leaves the button transforms, timers and
		// speed untouched.
		m_vButtons.Clear();
		m_SelectedButton = null;
		m_nSelectedButtonIndex = -1;
		m_PrevSelectedButton = null;
		m_vStartPos = Vector3.zero;
	}


	/// Explicit add of buttons. Note : this method does not take into account the current button layout
	public void AddButton(Transform coButton, int index = -1)
	{
		if ( coButton.parent != _Root )
		{
			coButton.parent = _Root;
		}

		// Any index outside 0..Count, including the default -1, appends to the end.
		if ( index >= 0 && index <= m_vButtons.Count )
		{
			m_vButtons.Insert(index, new ButtonData(coButton));
		}
		else
		{
			m_vButtons.Add(new ButtonData(coButton));
		}
	}

	/// Explicit removal of buttons. Note : this method does not take into account the current button layout
	public void RemoveButton(Transform coButton)
	{
		ButtonData coRemovedButton = null;
		// Searches from the end and removes only the last entry whose root matches. A button that
		// is not in the list changes nothing.
		for ( int i = m_vButtons.Count - 1; i >= 0; --i )
		{
			if ( m_vButtons[i]._Root == coButton )
			{
				coRemovedButton = m_vButtons[i];
				m_vButtons.RemoveAt(i);
				break;
			}
		}

		if ( coRemovedButton != null )
		{
			// Removing the selected button clears the selection. Otherwise the index is looked up
			// again, because removing an earlier entry shifts the selected one down.
			if ( coRemovedButton == m_SelectedButton )
			{
				m_SelectedButton = null;
				m_nSelectedButtonIndex = -1;
			}
			else if ( m_SelectedButton != null )
				m_nSelectedButtonIndex = m_vButtons.IndexOf(m_SelectedButton);
		}
	}

	// replacement for AddButton(item, index) that is using default index when better
	public void InsertButton(Transform coButton, int nIndex)
	{
		if ( coButton.parent != _Root )
		{
			coButton.parent = _Root;
		}

		// No range check is made: List.Insert throws ArgumentOutOfRangeException for an index
		// outside 0..Count.
		m_vButtons.Insert(nIndex, new ButtonData(coButton));
	}


	/// Return index of button by its name
	public int GetButtonIndex(string strName)
	{
		// Returns the first button with that name, or -1 when none matches.
		for ( int i = 0; i < m_vButtons.Count; ++i )
		{
			if ( m_vButtons[i].Name == strName )
				return i;
		}

		return -1;
	}

	/// Set current focus on provided button
	public void SetFocus(int btnIndex)
	{
		// An out-of-range index falls back to the first button. An empty list leaves the focus
		// unchanged.
		if(btnIndex < 0 || btnIndex >= m_vButtons.Count)
		{
			btnIndex = 0;
		}
		if(m_vButtons.Count > 0)
		{
			SetFocus(m_vButtons[btnIndex].Name);
		}
	}

	/// Set current focus on provided button
	public void SetFocus(string strButtonName)
	{
		// All widths collapse to 0 and the index is forgotten, so Select re-runs even for the
		// button that is already selected. In that case both events fire for the same transform.
		for ( int i = 0; i < m_vButtons.Count; ++i )
		{
			m_vButtons[i].SetWidth(0);
		}

		m_nSelectedButtonIndex = -1;

		Select(strButtonName);
		if ( m_SelectedButton == null )
		{
			// if there is no button selected, select first one
			if ( m_vButtons.Count > 0 ) Select(m_vButtons[0].Name);
		}

		// The timer is set to its end so no slide plays; the lerp at fraction 1 puts the button at
		// zero. AlignToSelected receives the curve's value at 1, so the widths match the curve's
		// end value.
		if ( m_SelectedButton != null && m_nSelectedButtonIndex >= 0 )
		{
			m_fTimer = _MoveTime;
			m_SelectedButton.LocalPosition = Vector3.Lerp(m_vStartPos, Vector3.zero, m_fTimer / _MoveTime);
			AlignToSelected(_AnimMoveButton.Evaluate(m_fTimer / _MoveTime));
		}
	}

	public ButtonData GetFocusBtn()
	{
		return m_SelectedButton;
	}

	public string GetFocusName()
	{
		// Returns an empty string when nothing is selected.
		return m_SelectedButton != null ? m_SelectedButton.Name : string.Empty;
	}

	/// Select next button in the list
	public void Select(string strButtonName)
	{
		// Matches by transform name, so when names repeat, the first button with that name wins.
		int nButtonIndex = -1;
		for ( int i = 0; i < m_vButtons.Count; ++i )
		{
			if ( m_vButtons[i]._Root.name == strButtonName )
			{
				nButtonIndex = i;
				break;
			}
		}

		// An unknown name, or the button that is already selected, changes nothing and raises no
		// events. Handlers of EventComponentUnselected still see the old SelectedButton, because
		// it is replaced only afterward.
		if ( nButtonIndex >= 0 && nButtonIndex != m_nSelectedButtonIndex )
		{
			if ( m_SelectedButton != null )
			{
				m_PrevSelectedButton = m_SelectedButton;
				m_SelectedButton.Selected = false;
				if ( EventComponentUnselected != null ) EventComponentUnselected(m_SelectedButton._Root);
			}

			m_SelectedButton = m_vButtons[nButtonIndex];
			m_nSelectedButtonIndex = nButtonIndex;
			m_SelectedButton.Selected = true;
			if ( EventComponentSelected != null ) EventComponentSelected(m_SelectedButton._Root);
		}
	}

	public void AlignToSelected(float fPercent)
	{
		if ( m_SelectedButton != null )
		{
			// The selected button grows by fPosDelta and every other button shrinks by the same
			// amount, clamped. For example, the selected button going 0.4 to 0.7 gives a delta of
			// 0.3, a previous selection at 0.6 drops to 0.3, and collapsed buttons stay at 0.
			float fPosDelta = fPercent - m_SelectedButton.GetWidthPercent();
			m_SelectedButton.SetWidth(fPercent);

			for ( int i = m_nSelectedButtonIndex + 1; i < m_vButtons.Count; ++i )
			{
				m_vButtons[i].SetWidth(m_vButtons[i].GetWidthPercent() - fPosDelta);
			}

			for ( int i = m_nSelectedButtonIndex - 1; i >= 0; --i )
			{
				m_vButtons[i].SetWidth(m_vButtons[i].GetWidthPercent() - fPosDelta);
			}

			// Positions are chained outward from the selected button, whose own position the
			// caller sets. Each neighbour's centre sits half of each width away from the one
			// before it. Widths must be set first, because this pass reads GetWidth.
			for ( int i = m_nSelectedButtonIndex + 1; i < m_vButtons.Count; ++i )
			{
				m_vButtons[i].LocalPosition = m_vButtons[i - 1].LocalPosition + new Vector3(m_vButtons[i - 1].GetWidth() / 2 + m_vButtons[i].GetWidth() / 2, 0, 0);
			}

			for ( int i = m_nSelectedButtonIndex - 1; i >= 0; --i )
			{
				m_vButtons[i].LocalPosition = m_vButtons[i + 1].LocalPosition - new Vector3(m_vButtons[i + 1].GetWidth() / 2 + m_vButtons[i].GetWidth() / 2, 0, 0);
			}
		}
	}

	/// <summary>
	/// Direct crossfade: the selected button gets fPercent and the previously selected button gets
	/// 1 - fPercent. Other widths are left as they are, then the same outward layout pass runs.
	/// </summary>
	public void AlignToSelected2(float fPercent)
	{
		if ( m_SelectedButton != null )
		{
			m_SelectedButton.SetWidth(fPercent);
			if ( m_PrevSelectedButton != null ) m_PrevSelectedButton.SetWidth(1 - fPercent);

			for ( int i = m_nSelectedButtonIndex + 1; i < m_vButtons.Count; ++i )
			{
				m_vButtons[i].LocalPosition = m_vButtons[i - 1].LocalPosition + new Vector3(m_vButtons[i - 1].GetWidth() / 2 + m_vButtons[i].GetWidth() / 2, 0, 0);
			}

			for ( int i = m_nSelectedButtonIndex - 1; i >= 0; --i )
			{
				m_vButtons[i].LocalPosition = m_vButtons[i + 1].LocalPosition - new Vector3(m_vButtons[i + 1].GetWidth() / 2 + m_vButtons[i].GetWidth() / 2, 0, 0);
			}
		}
	}


	/// <summary>
	/// IndexOf compares ButtonData by reference, since the class does not override Equals.
	/// </summary>
	int GetButtonIndex(ButtonData cData)
	{
		return m_vButtons.IndexOf(cData);
	}

	public override void EvVirtualButtonPressed(GameInput.EVirtualButton eButton, int playerId, System.Action< TDialogComponent, int, Camera > performAction)
	{
		// While disabled, every virtual button, Select and forwarding included, is ignored.
		if ( m_bEnabled == false )
			return;

		if ( eButton == GameInput.EVirtualButton.Left )
		{
			{
				// Left steps only when Up and Down are not also held, so diagonals do not scroll.
				// The held direction is stored for auto-repeat in Update.
				if ( GameInput.GetVirtualKey(GameInput.EVirtualButton.Up) == false && GameInput.GetVirtualKey(GameInput.EVirtualButton.Down) == false )
				{
					MoveToPrevButton();
					m_eLastGamePadPressed = eButton;
					enabled = true;
				}
			}
		}
		else if ( eButton == GameInput.EVirtualButton.Right )
		{
			{
				if ( GameInput.GetVirtualKey( GameInput.EVirtualButton.Up ) == false && GameInput.GetVirtualKey( GameInput.EVirtualButton.Down ) == false )
				{
					MoveToNextButton();
					m_eLastGamePadPressed = eButton;
					enabled = true;
				}
			}
		}
		else if ( eButton == GameInput.EVirtualButton.Select )
		{
			EvGamePadBtnDown(performAction, playerId);
		}
		else if ( m_SelectedButton != null )
		{
			m_SelectedButton._Component.EvVirtualButtonPressed(eButton, playerId, performAction);
		}
	}

	public override void EvVirtualButtonReleased(GameInput.EVirtualButton eButton, int playerId, System.Action< TDialogComponent, int, Camera > performAction)
	{
		base.EvVirtualButtonReleased(eButton, playerId, performAction);

		// Releasing left or right stops auto-repeat. Update keeps running only while a slide is
		// still in progress.
		if ( eButton == GameInput.EVirtualButton.Left || eButton == GameInput.EVirtualButton.Right )
		{
			m_eLastGamePadPressed = GameInput.EVirtualButton.None;
			m_fTimerSpeedUp = 0;
			m_fTimerToSpeedUp = 0;
			enabled = m_fTimer < _MoveTime;
		}

		// Every release is also forwarded to the selected button, including left and right.
		if ( m_SelectedButton != null )
		{
			m_SelectedButton._Component.EvVirtualButtonReleased(eButton, playerId, performAction);
		}
	}

	public override void EvGamePadBtnDown(System.Action< TDialogComponent, int, Camera > performAction, int playerId = -1)
	{
		if ( m_SelectedButton != null )
		{
			m_SelectedButton._Component.EvGamePadBtnDown(performAction, playerId);
		}
	}

	/// <summary>
	/// Starts a new gesture with all drag and speed state cleared. The touch id stays -1 for these
	/// touches. The time of pressing is the basis for the release speed.
	/// </summary>
	public override bool EvSiriTouchDown(int nID, Vector3 vPos, Camera coCamera)
	{
		m_nTouchID = -1;
		m_fCurrentSpeed = 0;
		m_vLastMousePos = vPos;
		m_vDeltaPos = Vector3.zero;
		m_fTimePressed = Time.unscaledTime;
		m_fTotalDeltaSwipe = 0;
		m_nNumFramesToZero = 0;
		m_nSelectedButtonOnDown = m_nSelectedButtonIndex;

		// return to initial animations with adding of new button
		_MoveTime = m_fInitMoveTime;

		if ( m_nSelectedButtonIndex != -1 ) m_vButtons[m_nSelectedButtonIndex].IsDragging = true;

		return true;
	}

	public override bool EvSiriTouchUp(int nID, Vector3 vPos, Camera coCamera)
	{
		if ( m_nSelectedButtonIndex != -1 )
		{
			// Only the movement since the last update is classified. It goes to the button as
			// vertical drag when the button supports HasDragUpDown and the movement is at least
			// half as vertical as horizontal, or when the gesture is already locked vertical.
			// Otherwise only x is kept.
			Vector3 vDeltaPos = vPos - m_vLastMousePos;

			if ( m_vButtons[m_nSelectedButtonIndex]._Component.HasDragUpDown )
			{
				if ( Mathf.Abs(vDeltaPos.y) >= Mathf.Abs(vDeltaPos.x) * 0.5f || m_bBlockMovingHorizontal  )
				{
					vDeltaPos.x = 0;
					m_fTotalDeltaSwipe = 0;
					m_vButtons[m_nSelectedButtonIndex]._Component.EvDragUpDown(vDeltaPos);
				}
				else
				{
					vDeltaPos.y = 0;
				}
			}
			else
			{
				vDeltaPos.y = 0;
			}

			m_fTotalDeltaSwipe += Mathf.Abs(vDeltaPos.x);
			// Speed in screen widths per second. For example, 960 px over 0.5 s on a 1920-wide
			// screen gives 1.0. When the last delta has no x, the sign comes from the accumulated
			// drag.
			float fTime = Time.unscaledTime - m_fTimePressed;
			if ( fTime > 0 )
				m_fCurrentSpeed = Mathf.Sign(vDeltaPos.x != 0f ? vDeltaPos.x : m_vDeltaPos.x) * (m_fTotalDeltaSwipe / TouchWidth / fTime);
			else m_fCurrentSpeed = 0;

			// A long swipe becomes a fixed fling that Update damps. A short swipe makes exactly
			// one step, but only when no slide is running. Anything slower is dropped.
			if ( Mathf.Abs(m_fCurrentSpeed) >= _MinSpeedForLognSwipe && m_fTotalDeltaSwipe >= _MinDistForLongSwipe )
			{
				m_fCurrentSpeed = Mathf.Sign(m_fCurrentSpeed) * _MaxLongSwipeSpeed;
			}
			else if ( Mathf.Abs(m_fCurrentSpeed) >= _MinSpeedForShortSwipe )
			{
				if ( m_fTimer >= _MoveTime )
				{
					if ( Mathf.Sign(m_fCurrentSpeed) > 0 )
					{
						m_fCurrentSpeed = 0;
						MoveToNextButton();
					}
					else
					{
						m_fCurrentSpeed = 0;
						MoveToPrevButton();
					}
				}
			}
			else m_fCurrentSpeed = 0;

			m_fTotalDeltaSwipe = 0;
			m_vDeltaPos.x += vDeltaPos.x;

			// The drag state stays on while a fling continues, and Update is started only for a
			// fling.
			m_vButtons[m_nSelectedButtonIndex].IsDragging = !(m_fCurrentSpeed == 0);
			if ( m_fCurrentSpeed != 0 ) enabled = true;
		}

		m_bBlockMovingHorizontal = false;
		return true;
	}

	public override void EvSiriTouchUpdate(TDialog.InputData cInputData)
	{
		if ( m_nSelectedButtonIndex != -1 )
		{
			Vector3 vDeltaPos = cInputData.vPos - m_vLastMousePos;

			if ( m_vButtons[m_nSelectedButtonIndex]._Component.HasDragUpDown )
			{
				// Once a vertical drag is chosen, m_bBlockMovingHorizontal keeps the rest of the
				// gesture vertical until touch up.
				if ( Mathf.Abs(vDeltaPos.y) > Mathf.Abs(vDeltaPos.x) * 0.5f || m_bBlockMovingHorizontal)
				{
					vDeltaPos.x = 0;
					m_fTotalDeltaSwipe = 0;
					m_vButtons[m_nSelectedButtonIndex]._Component.EvDragUpDown(vDeltaPos);
					m_bBlockMovingHorizontal = true;
				}
				else
				{
					vDeltaPos.y = 0;
				}
			}
			else
			{
				vDeltaPos.y = 0;
			}

			// Unity's Mathf.Sign(0) is 1, so before any horizontal drag has built up, only a
			// leftward move counts as a reversal. After _NumFramesToClearDistance still frames,
			// the stroke distance is cleared so a pause ends the swipe.
			if ( Mathf.Sign(vDeltaPos.x) != Mathf.Sign(m_vDeltaPos.x) && Mathf.Abs(vDeltaPos.x) > _DistForStop )
			{
				m_fTotalDeltaSwipe = 0;
			}
			else if ( m_fTotalDeltaSwipe > 0 && Mathf.Abs(vDeltaPos.x) <= _DistForStop )
			{
				m_nNumFramesToZero++;
				if ( m_nNumFramesToZero >= _NumFramesToClearDistance )
				{
					m_fTotalDeltaSwipe = 0;
					m_nNumFramesToZero = 0;
				}
			}

			m_fTotalDeltaSwipe += Mathf.Abs(vDeltaPos.x);
			m_vDeltaPos.x += vDeltaPos.x;

			// One threshold is subtracted and the remainder kept. For example, with a threshold of
			// 640 a drag of 700 steps once and leaves 60. At either end the drag is clamped to
			// ±threshold, so the focus offset never exceeds _FocusMaxDeltaX.
			if ( Mathf.Abs(m_vDeltaPos.x) >= m_fDeltaInputToMoveToNext )
			{
				if ( m_vDeltaPos.x >= 0 )
				{
					if ( m_nSelectedButtonIndex < m_vButtons.Count - 1 )
					{
						m_vDeltaPos.x -= Mathf.Sign(m_vDeltaPos.x) * m_fDeltaInputToMoveToNext;
						m_vButtons[m_nSelectedButtonIndex].IsDragging = false;
						MoveToNextButton();
					}
					else
					{
						m_vDeltaPos.x = Mathf.Clamp(m_vDeltaPos.x, -m_fDeltaInputToMoveToNext, m_fDeltaInputToMoveToNext);
						m_vButtons[m_nSelectedButtonIndex].FocusDeltaPos = new Vector3(_FocusMaxDeltaX * (m_vDeltaPos.x / m_fDeltaInputToMoveToNext), 0, 0);
					}
				}
				else
				{
					if ( m_nSelectedButtonIndex > 0 )
					{
						m_vDeltaPos.x -= Mathf.Sign(m_vDeltaPos.x) * m_fDeltaInputToMoveToNext;
						m_vButtons[m_nSelectedButtonIndex].IsDragging = false;
						MoveToPrevButton();
					}
					else
					{
						m_vDeltaPos.x = Mathf.Clamp(m_vDeltaPos.x, -m_fDeltaInputToMoveToNext, m_fDeltaInputToMoveToNext);
						m_vButtons[m_nSelectedButtonIndex].FocusDeltaPos = new Vector3(_FocusMaxDeltaX * (m_vDeltaPos.x / m_fDeltaInputToMoveToNext), 0, 0);
					}
				}
			}
			else
			{
				// Below the threshold the focus shifts in proportion: 320 / 640 × 10 gives an
				// offset of 5.
				m_vButtons[m_nSelectedButtonIndex].FocusDeltaPos = new Vector3(_FocusMaxDeltaX * (m_vDeltaPos.x / m_fDeltaInputToMoveToNext), 0, 0);
			}
		}

		// The last position is updated even with no selection, so the next delta starts from here.
		m_vLastMousePos = cInputData.vPos;
	}


	/// <summary>
	/// Same stepping as a drag but driven by m_fCurrentSpeed, with at most one step per frame.
	/// Reaching an end stops the fling and zeroes the accumulated drag instead of clamping it.
	/// </summary>
	void UpdateFocusMoving()
	{
		m_vDeltaPos.x += m_fCurrentSpeed;

		if ( Mathf.Abs(m_vDeltaPos.x) >= m_fDeltaInputToMoveToNext )
		{
			if ( m_vDeltaPos.x >= 0 )
			{
				if ( m_nSelectedButtonIndex < m_vButtons.Count - 1 )
				{
					m_vDeltaPos.x -= Mathf.Sign(m_vDeltaPos.x) * m_fDeltaInputToMoveToNext;
					m_vButtons[m_nSelectedButtonIndex].IsDragging = false;
					MoveToNextButton();
				}
				else
				{
					m_fCurrentSpeed = 0;
					m_vDeltaPos = Vector3.zero;

					m_vButtons[m_nSelectedButtonIndex].IsDragging = false;
				}
			}
			else
			{
				if ( m_nSelectedButtonIndex > 0 )
				{
					m_vDeltaPos.x -= Mathf.Sign(m_vDeltaPos.x) * m_fDeltaInputToMoveToNext;
					m_vButtons[m_nSelectedButtonIndex].IsDragging = false;
					MoveToPrevButton();
				}
				else
				{
					m_fCurrentSpeed = 0;
					m_vDeltaPos = Vector3.zero;

					m_vButtons[m_nSelectedButtonIndex].IsDragging = false;
				}
			}
		}
		else
		{
			m_vButtons[m_nSelectedButtonIndex].FocusDeltaPos = new Vector3(_FocusMaxDeltaX * (m_vDeltaPos.x / m_fDeltaInputToMoveToNext), 0, 0);
		}
	}

	public override bool EvBtnDown(Ray coRay, int nID, Vector3 vPos, Camera coCamera, System.Action< TDialogComponent, int, Camera > performAction)
	{
		// Same reset as EvSiriTouchDown, except that the pointer id is recorded.
		m_nTouchID = nID;
		m_fCurrentSpeed = 0;
		m_vLastMousePos = vPos;
		m_vDeltaPos = Vector3.zero;
		m_fTimePressed = Time.unscaledTime;
		m_fTotalDeltaSwipe = 0;
		m_nNumFramesToZero = 0;
		m_nSelectedButtonOnDown = m_nSelectedButtonIndex;

		// return to initial animations with adding of new button
		_MoveTime = m_fInitMoveTime;

		if ( m_nSelectedButtonIndex != -1 ) m_vButtons[m_nSelectedButtonIndex].IsDragging = true;

		return true;
	}

	public override void EvBtn(TDialog.InputData cInputData)
	{
		// With no recorded id, the current event's id and position are adopted, so the first move
		// after a reset yields a zero delta.
		if ( m_nTouchID == -1 )
		{
			m_vLastMousePos = cInputData.vPos;
			m_nTouchID = cInputData.nID;
		}

		// While disabled, only the last position is tracked. Vertical drag is forwarded per event
		// without the vertical lock used by the Siri path.
		if ( Enabled )
		{
			if ( m_nSelectedButtonIndex != -1 )
			{
				Vector3 vDeltaPos = cInputData.vPos - m_vLastMousePos;
				Vector3 vTouchDelta = cInputData.vPos - GameInput.GetTouchDownPos(cInputData.nID);

				if ( m_vButtons[m_nSelectedButtonIndex]._Component.HasDragUpDown && Mathf.Abs(vDeltaPos.y) > Mathf.Abs(vDeltaPos.x) * 0.5f )
				{
					m_vButtons[m_nSelectedButtonIndex]._Component.EvDragUpDown(vDeltaPos);
				}
				else
				{
					vDeltaPos.y = 0;
				}

				if ( Mathf.Sign(vDeltaPos.x) != Mathf.Sign(m_vDeltaPos.x) && Mathf.Abs(vDeltaPos.x) > _DistForStop )
				{
					m_fTotalDeltaSwipe = 0;
				}
				else if ( m_fTotalDeltaSwipe > 0 && Mathf.Abs(vDeltaPos.x) <= _DistForStop )
				{
					m_nNumFramesToZero++;
					if ( m_nNumFramesToZero >= _NumFramesToClearDistance )
					{
						m_fTotalDeltaSwipe = 0;
						m_nNumFramesToZero = 0;
					}
				}

				m_fTotalDeltaSwipe += Mathf.Abs(vDeltaPos.x);
				m_vDeltaPos.x += vDeltaPos.x;

				if ( Mathf.Abs(m_vDeltaPos.x) >= m_fDeltaInputToMoveToNext )
				{
					if ( m_vDeltaPos.x >= 0 )
					{
						if ( m_nSelectedButtonIndex < m_vButtons.Count - 1 )
						{
							m_vDeltaPos.x -= Mathf.Sign(m_vDeltaPos.x) * m_fDeltaInputToMoveToNext;
							m_vButtons[m_nSelectedButtonIndex].IsDragging = false;
							MoveToNextButton();
						}
						else
						{
							m_vDeltaPos.x = Mathf.Clamp(m_vDeltaPos.x, -m_fDeltaInputToMoveToNext, m_fDeltaInputToMoveToNext);
							m_vButtons[m_nSelectedButtonIndex].FocusDeltaPos = new Vector3(_FocusMaxDeltaX * (m_vDeltaPos.x / m_fDeltaInputToMoveToNext), 0, 0);
						}
					}
					else
					{
						if ( m_nSelectedButtonIndex > 0 )
						{
							m_vDeltaPos.x -= Mathf.Sign(m_vDeltaPos.x) * m_fDeltaInputToMoveToNext;
							m_vButtons[m_nSelectedButtonIndex].IsDragging = false;
							MoveToPrevButton();
						}
						else
						{
							m_vDeltaPos.x = Mathf.Clamp(m_vDeltaPos.x, -m_fDeltaInputToMoveToNext, m_fDeltaInputToMoveToNext);
							m_vButtons[m_nSelectedButtonIndex].FocusDeltaPos = new Vector3(_FocusMaxDeltaX * (m_vDeltaPos.x / m_fDeltaInputToMoveToNext), 0, 0);
						}
					}
				}
				else
				{
					m_vButtons[m_nSelectedButtonIndex].FocusDeltaPos = new Vector3(_FocusMaxDeltaX * (m_vDeltaPos.x / m_fDeltaInputToMoveToNext), 0, 0);
				}
			}
		}

		m_vLastMousePos = cInputData.vPos;
	}

	/// <summary>
	/// The release logic matches EvSiriTouchUp, except where noted below.
	/// </summary>
	public override bool EvBtnUp(Ray coRay, int nID, Vector3 vPos, Camera coCamera, System.Action< TDialogComponent, int, Camera > performAction)
	{
		if ( m_nSelectedButtonIndex != -1 )
		{
			if ( Enabled )
			{
				Vector3 vDeltaPos = vPos - m_vLastMousePos ;

				if ( m_vButtons[m_nSelectedButtonIndex]._Component.HasDragUpDown )
				{
					if ( Mathf.Abs(vDeltaPos.y) >= Mathf.Abs(vDeltaPos.x) * 0.5f || m_bBlockMovingHorizontal)
					{
						vDeltaPos.x = 0;
						m_fTotalDeltaSwipe = 0;
						m_vButtons[m_nSelectedButtonIndex]._Component.EvDragUpDown(vDeltaPos);
					}
					else
					{
						vDeltaPos.y = 0;
					}
				}
				else
				{
					vDeltaPos.y = 0;
				}

				m_fTotalDeltaSwipe += Mathf.Abs(vDeltaPos.x);
				float fTime = Time.unscaledTime - m_fTimePressed;
				if ( fTime > 0 )
					m_fCurrentSpeed = Mathf.Sign(vDeltaPos.x != 0f ? vDeltaPos.x : m_vDeltaPos.x) * (m_fTotalDeltaSwipe / TouchWidth / fTime);
				else m_fCurrentSpeed = 0;

				if ( Mathf.Abs(m_fCurrentSpeed) >= _MinSpeedForLognSwipe && m_fTotalDeltaSwipe >= _MinDistForLongSwipe )
				{
					m_fCurrentSpeed = Mathf.Sign(m_fCurrentSpeed) * _MaxLongSwipeSpeed;
				}
				else if ( Mathf.Abs(m_fCurrentSpeed) >= _MinSpeedForShortSwipe )
				{
					if ( m_fTimer >= _MoveTime )
					{
						Vector3 vTouchDelta = vPos - GameInput.GetTouchDownPos(nID);

						// A short swipe steps only if the whole gesture since touch down was
						// mostly horizontal. For example, x 200 and y 40 passes, since 40 < 50.
						if ( Mathf.Abs(vTouchDelta.y) < Mathf.Abs(vTouchDelta.x) * 0.25f )
						{
							if ( Mathf.Sign(m_fCurrentSpeed) > 0 )
							{
								m_fCurrentSpeed = 0;
								MoveToNextButton();
							}
							else
							{
								m_fCurrentSpeed = 0;
								MoveToPrevButton();
							}
						}
					}
				}
				else m_fCurrentSpeed = 0;

				m_fTotalDeltaSwipe = 0;
				m_vDeltaPos.x += vDeltaPos.x;

				m_vButtons[m_nSelectedButtonIndex].IsDragging = !(m_fCurrentSpeed == 0);
				if ( m_fCurrentSpeed != 0 ) enabled = true;
			}
			else
			{
				enabled = false;
				m_fTotalDeltaSwipe = 0;
				m_fCurrentSpeed = 0;
			}
		}

		// The vertical lock and touch id are always cleared, ending the gesture whatever the
		// state.
		m_bBlockMovingHorizontal = false;
		m_nTouchID = -1;
		return true;
	}

	public override void EvEndShowing()
	{
		// The base handling runs first, then EventEndShowing is raised for subscribers.
		base.EvEndShowing();

		if ( EventEndShowing != null )
			EventEndShowing();
	}
}
